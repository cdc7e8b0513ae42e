using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a fresh engine: everything reset, the game's static state as at start, its
/// own PlayerPrefs folder, and the host program's scene builders registered.
/// </summary>
public abstract class GameTest : IDisposable
{
	private static List<KeyValuePair<FieldInfo, object>> initialStatics;

	private readonly List<string> dataPaths = new List<string>();

	protected GameTest()
	{
		NewDevice();
	}

	public void Dispose()
	{
		Host.Reset();

		foreach(string path in dataPaths)
		{
			if(Directory.Exists(path))
				Directory.Delete(path, true);
		}
	}

	/// <summary>
	/// Starts over as on another device: nothing saved, nothing loaded.
	/// </summary>
	protected void NewDevice()
	{
		Host.Reset();
		string path = Path.Combine(Path.GetTempPath(), "zombie-tests", Guid.NewGuid().ToString("N"));
		dataPaths.Add(path);
		Application.persistentDataPath = path;
		RestoreStatics();
		Scenes.Register();
	}

	/// <summary>
	/// Loads the scene and runs its first frame.
	/// </summary>
	protected static void Start(string scene)
	{
		Host.Start(scene);
		Host.Frame();
	}

	/// <summary>
	/// Makes the device an Android handheld, as the host's "handheld" argument does.
	/// </summary>
	protected static void Handheld()
	{
		SystemInfo.deviceType = DeviceType.Handheld;
		Application.platform = RuntimePlatform.Android;
	}

	protected static T Find<T>(string name) where T : Component
	{
		return Host.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// The game keeps state in static fields, which the engine's reset does not reach: they are
	/// put back to their first values, collections emptied and refilled.
	/// </summary>
	private static void RestoreStatics()
	{
		if(initialStatics == null)
		{
			initialStatics = new List<KeyValuePair<FieldInfo, object>>();

			foreach(Type type in typeof(GuiManager).Assembly.GetTypes())
			{
				if(type.IsGenericTypeDefinition)
					continue;

				RuntimeHelpers.RunClassConstructor(type.TypeHandle);

				foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!field.IsLiteral)
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
			}
		}

		foreach(KeyValuePair<FieldInfo, object> entry in initialStatics)
		{
			object current = entry.Key.GetValue(null);

			if(!entry.Key.IsInitOnly)
				entry.Key.SetValue(null, Copy(entry.Value));
			else if(current is Array)
				Array.Copy((Array)entry.Value, (Array)current, ((Array)current).Length);
			else if(current is IList)
			{
				((IList)current).Clear();

				foreach(object item in (IList)entry.Value)
					((IList)current).Add(item);
			}
			else if(current is IDictionary)
			{
				((IDictionary)current).Clear();

				foreach(DictionaryEntry item in (IDictionary)entry.Value)
					((IDictionary)current).Add(item.Key, item.Value);
			}
		}
	}

	private static object Copy(object value)
	{
		if(value is Array)
			return ((Array)value).Clone();

		if(value is IList || value is IDictionary)
			return Activator.CreateInstance(value.GetType(), value);

		return value;
	}
}
