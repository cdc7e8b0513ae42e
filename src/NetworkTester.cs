using UnityEngine;
using System.Collections;

/// <summary>
/// Created on demand by IsConnected to host the check coroutine.
/// </summary>
public class NetworkTester : MonoBehaviour 
{
	private static NetworkTester instance;

	private static bool canConnectToUrl = false;
	
	/// <summary>
	/// Checks if user is connected to internet.
	/// </summary>
	/// <returns><c>true</c>, if connected, <c>false</c> otherwise.</returns>
	public static bool IsConnected()
	{
		// IsConnected returns the result of the last completed request. Until one finishes it
		// returns false.
		if (instance == null)
		{
			GameObject testerObject = new GameObject ("NetworkTester");
			instance = testerObject.AddComponent<NetworkTester>();
		}

		CheckUrl();

		if (!canConnectToUrl)
		{
			return false;
		}
		
		return true;
	}

	// To not make calls to Google too often, we only check every 3 sec
	private static float lastCheck = float.MinValue;
	private static float checkInterval = 3f; // Check every 3 sec

	/// <summary>
	/// Checks a url.
	/// </summary>
	private static void CheckUrl()
	{
		if (Time.time - lastCheck < checkInterval)
		{
			return;
		}

		instance.StartCoroutine(instance.WWWSolution());
	}
	
	/// <summary>
	/// Tests the presence of internet with WWW class
	/// </summary>
	/// <returns>The solution.</returns>
	private IEnumerator WWWSolution()
	{
		WWW www = new WWW ("http://www.google.com");
		
		// wait till complete
		yield return www;
		
		canConnectToUrl = string.IsNullOrEmpty(www.error);
		
		if (!canConnectToUrl) 
		{
			Debug.Log ("WWW Error: " + www.error);
		}

		// The interval is measured from when a request finished, not when it started.
		lastCheck = Time.time;
	}
}
