using UnityEngine;

namespace Common
{
	/// <summary>
	/// Marks a field the inspector shows but does not let the user edit.
	/// </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
}
