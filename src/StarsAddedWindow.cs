/*
 * The OK button closes the stars-added pop-in and broadcasts "OnClosingStarsAddedWindow" through
 * MessagePump.
 */
using UnityEngine;

public class StarsAddedWindow : PopInWindow
{
	public void OnClickingOk()
	{
		localObject.SetActive(false);
		MessagePump.Instance.SendMsg("OnClosingStarsAddedWindow");
	}
}
