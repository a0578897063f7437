/*
 * Hands the server replies and connection events on to the screens. Network triggers an event per
 * reply type; every handler added for that type is called, in the order added. A handler may
 * remove itself (or another) while the event is being handed out: a handler removed before its
 * turn is not called. Connected and disconnected events go to the one handler the current screen
 * has set.
 */
using System;
using System.Collections.Generic;

using BRIVONOR;

public class NetworkHandler : Singleton<NetworkHandler>
{
	public delegate void delegateOnReceivedPacket<T>(T packet);
	public delegate void ServerConnectedHandler(ServerType server);
	public delegate void ServerDisconnectedHandler(ServerType server, int error, string err_msg);

	public ServerConnectedHandler OnServerConnectedHandler = null;
	public ServerDisconnectedHandler OnServerDisconnectedHandler = null;

	Dictionary<Type, List<Delegate>> m_G2C_Handlers = new Dictionary<Type, List<Delegate>>();
	Dictionary<Type, List<Delegate>> m_L2C_Handlers = new Dictionary<Type, List<Delegate>>();

	public NetworkHandler()
	{
	}

	static void AddHandler(Dictionary<Type, List<Delegate>> handlers, Type type, Delegate handler)
	{
		List<Delegate> list;
		if (!handlers.TryGetValue(type, out list))
		{
			list = new List<Delegate>();
			handlers.Add(type, list);
		}

		// A screen that adds its handler again each time it opens still gets one call.
		if (!list.Contains(handler))
			list.Add(handler);
	}

	static void RemoveHandler(Dictionary<Type, List<Delegate>> handlers, Type type, Delegate handler)
	{
		List<Delegate> list;
		if (handlers.TryGetValue(type, out list))
			list.Remove(handler);
	}

	static void Trigger<T>(Dictionary<Type, List<Delegate>> handlers, T packet)
	{
		List<Delegate> list;
		if (!handlers.TryGetValue(typeof(T), out list) || list.Count == 0)
			return;

		foreach (Delegate handler in list.ToArray())
		{
			if (list.Contains(handler))
				((delegateOnReceivedPacket<T>)handler)(packet);
		}
	}

	public void Add_G2C_Handler<T>(delegateOnReceivedPacket<T> handler)
	{
		AddHandler(m_G2C_Handlers, typeof(T), handler);
	}

	public void Remove_G2C_Handler<T>(delegateOnReceivedPacket<T> handler)
	{
		RemoveHandler(m_G2C_Handlers, typeof(T), handler);
	}

	public void Trigger_G2C_Event<T>(T packet)
	{
		Trigger(m_G2C_Handlers, packet);
	}

	public void Add_L2C_Handler<T>(delegateOnReceivedPacket<T> handler)
	{
		AddHandler(m_L2C_Handlers, typeof(T), handler);
	}

	public void Remove_L2C_Handler<T>(delegateOnReceivedPacket<T> handler)
	{
		RemoveHandler(m_L2C_Handlers, typeof(T), handler);
	}

	public void Trigger_L2C_Event<T>(T packet)
	{
		Trigger(m_L2C_Handlers, packet);
	}

	public void ServerConnected(ServerType server)
	{
		if (OnServerConnectedHandler != null)
			OnServerConnectedHandler(server);
	}

	public void ServerDisconnected(ServerType server, int error, string err_msg)
	{
		if (OnServerDisconnectedHandler != null)
			OnServerDisconnectedHandler(server, error, err_msg);
	}

	/// <summary>
	/// Starts the connection; the result comes through ServerConnected or ServerDisconnected. A
	/// connect that cannot even start (no network) is reported at once as NoneNetwork.
	/// </summary>
	public void ConnectToServer(ServerType server)
	{
		if (!Network.Instance.ConnectTo(server))
		{
			ServerDisconnected(server, (int)DisconnectErrorCode.NoneNetwork, "Please check \nyour network connection.");
		}
	}
}
