// Stand-in for the OneSignal push SDK (the push service is not rebuilt): keeps what Init was
// given, including the handler; no notification arrives on its own.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Push notifications.
/// </summary>
public static class OneSignal
{
	/// <summary>
	/// Called when a notification arrives.
	/// </summary>
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	static OneSignal()
	{
		Host.OnReset += () =>
		{
			AppId = null;
			ProjectNumber = null;
			Handler = null;
		};
	}

	/// <summary>
	/// The app id given to Init, else null.
	/// </summary>
	public static string AppId { get; private set; }

	/// <summary>
	/// The project number given to Init, else null.
	/// </summary>
	public static string ProjectNumber { get; private set; }

	/// <summary>
	/// The handler given to Init, else null (a test may call it to deliver a notification).
	/// </summary>
	public static NotificationReceived Handler { get; private set; }

	public static void Init(string appId, string projectNumber, NotificationReceived handler)
	{
		AppId = appId;
		ProjectNumber = projectNumber;
		Handler = handler;
	}
}
