/*
 * Lazily creates a singleton component that caches assets loaded from Resources/Graphics by name.
 * The first GetObject call loads and stores an asset, and later calls return the stored object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceLoader : MonoBehaviour 
{
	private static ResourceLoader instance;
	public static ResourceLoader Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject loaderObject = new GameObject("ResourceLoader");
				instance = loaderObject.AddComponent<ResourceLoader>();
			}

			return instance;
		}
	}

	private void OnDestroy()
	{
		instance = null;
		loadedObjects.Clear();
	}

	private Dictionary<string, Object> loadedObjects = new Dictionary<string, Object>();

	/// <summary>
	/// Load from resources. The object must be set in Resources/Graphics.
	/// </summary>
	/// <param name="objectName">Object name.</param>
	/// <param name="objectType">Object type.</param>
	public Object GetObject(string objectName, System.Type objectType)
	{
		if (loadedObjects.ContainsKey(objectName))
		{
			return loadedObjects[objectName];
		}

		Object newObject = Resources.Load("Graphics/" + objectName, objectType);
		// A null result from a failed load is cached as well. The key ignores objectType, so each
		// name maps to a single object.
		loadedObjects.Add(objectName, newObject);

		return newObject;
	}

	public void PreloadObject(string objectName, System.Type objectType)
	{
		GetObject(objectName, objectType);
	}
}
