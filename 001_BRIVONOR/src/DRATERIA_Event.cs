using System.Collections.Generic;

/// <summary>
/// Named events: listeners are added and removed by name and TriggerEvent calls each of them
/// with the parameters.
/// </summary>
public static class DRATERIA_Event
{
	public delegate void EventWithParams(params object[] param);

	private static Dictionary<string, EventWithParams> mEvents = new Dictionary<string, EventWithParams>();

	public static void AddEventWithParams(string name, EventWithParams handler)
	{
		EventWithParams current;
		mEvents.TryGetValue(name, out current);
		mEvents[name] = current + handler;
	}

	public static void RemoveEventWithParams(string name, EventWithParams handler)
	{
		EventWithParams current;
		if (mEvents.TryGetValue(name, out current))
		{
			current -= handler;
			if (current == null) mEvents.Remove(name);
			else mEvents[name] = current;
		}
	}

	public static void TriggerEvent(string name, params object[] param)
	{
		EventWithParams current;
		if (mEvents.TryGetValue(name, out current))
			current(param);
	}
}
