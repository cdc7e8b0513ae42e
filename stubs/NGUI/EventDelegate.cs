// Stand-in for NGUI's EventDelegate (the NGUI library is not here): a listener of a toggle or a
// progress bar, named by object and method as the inspector would wire it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a method by name on a behaviour's object.
/// </summary>
public class EventDelegate
{
	private readonly MonoBehaviour receiver;
	private readonly string method;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		receiver = target;
		method = methodName;
	}

	/// <summary>
	/// Sends the method's message to the target's object; nothing when the target is gone.
	/// </summary>
	public void Execute()
	{
		if (receiver == null)
			return;

		receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Executes each listener once, in order (listeners added meanwhile wait for the next change).
	/// </summary>
	public static void Execute(List<EventDelegate> listeners)
	{
		if (listeners == null)
			return;

		foreach (EventDelegate listener in listeners.ToArray())
		{
			if (listener != null)
				listener.Execute();
		}
	}
}
