using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends a message to every registered object; made on first use and kept across scenes. Objects
/// destroyed since they registered are skipped and dropped.
/// </summary>
public class MessagePump : MonoBehaviour
{
	private static MessagePump instance;
	
	#region Fields
	
	private List<GameObject> listeners = new List<GameObject>();
	#endregion
	
	#region Properties
	
	public static MessagePump Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject("MessagePump");
				instance = go.AddComponent<MessagePump>();
				
				DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	#endregion
	
	#region Unity methods
	
	private void OnDestroy()
	{
		instance = null;
	}
	#endregion
	
	#region Messages
	
	/// <summary>
	/// An object registered twice still gets each message once.
	/// </summary>
	public void Register(GameObject listener)
	{
		if(listeners.Contains(listener))
			return;
		
		listeners.Add(listener);
	}
	
	/// <summary>
	/// Calls the method named message on every registered object that is still alive; an inactive
	/// object stays registered but gets nothing, and objects without the method are left alone.
	/// </summary>
	public void SendMsg(string message, object value = null)
	{
		listeners.RemoveAll(listener => listener == null);
		
		// A copy, so a receiver may register new objects while the message goes round.
		GameObject[] receivers = listeners.ToArray();
		
		for(int i = 0; i < receivers.Length; i++)
		{
			receivers[i].SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
}
