// Stand-ins for UnityEngine's assets and their loading (the Unity engine is not here, and no art
// exists): textures, sounds and materials are blank placeholders; prefabs and asset bundles are
// described by plain text files, one line an object: its path below the root, then
// `: Component, Component` (a component may be followed by `field=value` words).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>
		/// The folder of the game's resources, copied next to the program.
		/// </summary>
		internal static string Folder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>
		/// A texture, sound or material is a blank placeholder named after the path; a TextAsset is
		/// the text of Resources/path.txt (null when missing); a GameObject is the prefab that file
		/// describes, or an empty one.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.Name + ":" + path;
			Object asset;

			if(loaded.TryGetValue(key, out asset) && asset != null)
				return asset;

			string file = Path.Combine(Folder, path + ".txt");
			string assetName = Path.GetFileName(path);

			if(systemTypeInstance == typeof(TextAsset))
				asset = File.Exists(file) ? new TextAsset { name = assetName, text = File.ReadAllText(file) } : null;
			else if(systemTypeInstance == typeof(GameObject))
				asset = File.Exists(file) ? Placeholder.Prefab(assetName, File.ReadAllLines(file)) : Host.Prefab(assetName);
			else if(typeof(Texture).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(AudioClip) || systemTypeInstance == typeof(Material))
				asset = (Object)Activator.CreateInstance(systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance);
			else
				return null;

			if(asset != null)
				asset.name = assetName;

			loaded[key] = asset;
			return asset;
		}

		internal static void Reset()
		{
			loaded.Clear();
		}
	}

	public class AssetBundle : Object
	{
		private readonly List<GameObject> prefabs = new List<GameObject>();
		private readonly List<string> scenes = new List<string>();

		/// <summary>
		/// The bundle's prefabs; its scenes become loadable.
		/// </summary>
		public Object[] LoadAll()
		{
			Host.bundleScenes.UnionWith(scenes);
			return prefabs.ToArray();
		}

		/// <summary>
		/// Reads a bundle: `prefab NAME` sections of placeholder lines and `scene NAME` lines. Any
		/// other text is no bundle.
		/// </summary>
		internal static AssetBundle Read(string text)
		{
			string[] lines = text.Split('\n');
			AssetBundle bundle = null;
			List<string> section = null;
			string prefabName = null;

			foreach(string rawLine in lines)
			{
				string line = rawLine.TrimEnd('\r');

				if(line.StartsWith("prefab ") || line.StartsWith("scene "))
				{
					bundle = bundle ?? new AssetBundle();
					bundle.AddPrefab(prefabName, section);
					section = null;

					if(line.StartsWith("scene "))
						bundle.scenes.Add(line.Substring(6).Trim());
					else
					{
						prefabName = line.Substring(7).Trim();
						section = new List<string>();
					}
				}
				else if(section != null && line.Trim().Length > 0)
					section.Add(line);
				else if(bundle == null && line.Trim().Length > 0)
					return null;
			}

			if(bundle != null)
				bundle.AddPrefab(prefabName, section);

			return bundle;
		}

		private void AddPrefab(string prefabName, List<string> section)
		{
			if(section != null)
				prefabs.Add(Placeholder.Prefab(prefabName, section));
		}
	}

	/// <summary>
	/// Builds a placeholder prefab from its plain text description.
	/// </summary>
	internal static class Placeholder
	{
		internal static GameObject Prefab(string name, IEnumerable<string> lines)
		{
			GameObject root = Host.Prefab(name);

			foreach(string line in lines)
			{
				if(line.Trim().Length == 0)
					continue;

				int colon = line.IndexOf(':');
				string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				GameObject target = path.Length == 0 ? root : MakePath(root, path);

				if(colon < 0)
					continue;

				foreach(string entry in line.Substring(colon + 1).Split(','))
				{
					string[] words = entry.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);

					if(words.Length == 0)
						continue;

					Component component = target.AddComponent(FindType(words[0]));

					for(int i = 1; i < words.Length; i++)
						SetValue(component, words[i]);
				}
			}

			return root;
		}

		private static GameObject MakePath(GameObject root, string path)
		{
			Transform current = root.transform;

			foreach(string part in path.Split('/'))
			{
				Transform next = current.Find(part);

				if(next == null)
				{
					GameObject child = new GameObject(part);
					child.isAsset = true;
					child.transform.SetParent(current);
					next = child.transform;
				}

				current = next;
			}

			return current.gameObject;
		}

		private static Type FindType(string typeName)
		{
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(typeName) ?? assembly.GetType("UnityEngine." + typeName);

				if(type != null)
					return type;
			}

			throw new InvalidDataException("Unknown component in a placeholder: " + typeName);
		}

		private static void SetValue(Component component, string assignment)
		{
			string[] parts = assignment.Split('=');
			FieldInfo field = component.GetType().GetField(parts[0]);
			field.SetValue(component, Convert.ChangeType(parts[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
