// Stand-in for the game's connector to Facebook (the service is not rebuilt): records the app
// events; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facebook app events.
/// </summary>
public class FacebookWrap
{
	/// <summary>
	/// An app event: its name, the parameter's name (null for a plain value) and the value.
	/// </summary>
	public sealed record Event(string Name, string Parameter, float Value);

	private static FacebookWrap instance;

	private readonly List<Event> events = new List<Event>();
	private int initializations;

	static FacebookWrap()
	{
		Host.OnReset += () => instance = null;
	}

	public static FacebookWrap Instance
	{
		get { return instance ??= new FacebookWrap(); }
	}

	/// <summary>
	/// Every event sent, in order.
	/// </summary>
	public IReadOnlyList<Event> Events
	{
		get { return events; }
	}

	/// <summary>
	/// How often InitializeFacebook was called.
	/// </summary>
	public int Initializations
	{
		get { return initializations; }
	}

	public void InitializeFacebook()
	{
		initializations++;
	}

	public void SendEvent(string name, float value)
	{
		events.Add(new Event(name, null, value));
	}

	public void SendEvent(string name, string parameter, int value)
	{
		events.Add(new Event(name, parameter, value));
	}
}
