// The engine stand-in's own host API (not Unity's): the host program and the tests reset the
// engine, register the scenes' builders, load the first scene, run frames of a fixed length and
// press keys. It also runs the life cycle, coroutines, destruction and scene loading that Unity
// runs for the game's scripts. The game's code never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		#region Fields

		/// <summary>
		/// Seconds of game time in one frame.
		/// </summary>
		public static float FrameLength = 1.0f / 30.0f;

		/// <summary>
		/// Builds the scenes of a loaded asset bundle, which have no builder of their own.
		/// </summary>
		public static Action DefaultScene;

		/// <summary>
		/// Every line that Debug wrote since the last reset.
		/// </summary>
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<string> bundleScenes = new HashSet<string>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static int frameCount;

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<string> sceneOrder = new List<string>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		private static List<Action> laterActions = new List<Action>();
		private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		private static string sceneToLoad;
		private static int suspended;

		#endregion

		/// <summary>
		/// Raised by Reset, so that stand-ins with static state clear it.
		/// </summary>
		public static event Action OnReset;

		/// <summary>
		/// Raised after a scene has been built, with its name.
		/// </summary>
		public static event Action<string> SceneLoaded;

		/// <summary>
		/// Raised before a scene's objects are destroyed to load the next one, with its name.
		/// </summary>
		public static event Action<string> SceneEnding;

		#region Host API

		/// <summary>
		/// Destroys every object and asset and clears the engine's state; PlayerPrefs are read again
		/// from their file.
		/// </summary>
		public static void Reset()
		{
			foreach(GameObject go in objects.ToArray())
			{
				if(go.transform.parent == null)
					DestroyNow(go);
			}

			objects.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			bundleScenes.Clear();
			destroyQueue.Clear();
			laterActions.Clear();
			keysPressed.Clear();
			keysDown.Clear();
			Log.Clear();
			sceneToLoad = null;
			DefaultScene = null;
			frameCount = 0;
			Time.Reset();
			Random.seed = 0;
			Resources.Reset();
			WWW.Reset();
			Application.Reset();
			PlayerPrefs.Forget();

			if(OnReset != null)
				OnReset();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;

			if(!sceneOrder.Contains(name))
				sceneOrder.Add(name);
		}

		/// <summary>
		/// Loads the first scene at once.
		/// </summary>
		public static void Start(string scene)
		{
			LoadScene(scene);
		}

		/// <summary>
		/// A new empty GameObject that is an asset: outside the scene and without a life cycle.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.isAsset = true;
			return prefab;
		}

		/// <summary>
		/// Any live object of the scene with that name, active or not.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach(GameObject go in objects)
			{
				if(go.name == name && !go.isDestroyed && !IsAsset(go))
					return go;
			}

			return null;
		}

		public static void PressKey(KeyCode key)
		{
			keysPressed.Add(key);
		}

		/// <summary>
		/// Runs the action at the start of the next frame.
		/// </summary>
		public static void Later(Action action)
		{
			laterActions.Add(action);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameLength - 0.0001f);

			for(int i = 0; i < frames; i++)
				Frame();
		}

		public static void Frame()
		{
			frameCount++;
			Time.Advance(FrameLength);
			keysDown.Clear();
			keysDown.UnionWith(keysPressed);
			keysPressed.Clear();

			List<Action> actions = laterActions;
			laterActions = new List<Action>();

			foreach(Action action in actions)
				Guard(action);

			WWW.CompletePending();

			foreach(MonoBehaviour behaviour in LiveBehaviours())
			{
				if(!behaviour.started && IsRunning(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start", null, false);
				}
			}

			// Only Start, Update, coroutines and OnGUI run in a frame: no FixedUpdate or
			// LateUpdate is ever sent, although Unity calls both each frame, so a script relying
			// on them does nothing here.
			foreach(MonoBehaviour behaviour in LiveBehaviours())
			{
				if(behaviour.started && IsRunning(behaviour))
					Call(behaviour, "Update", null, false);
			}

			foreach(MonoBehaviour behaviour in LiveBehaviours())
			{
				foreach(Coroutine coroutine in behaviour.coroutines.ToArray())
				{
					if(coroutine.frame < frameCount && IsReady(coroutine))
						Step(behaviour, coroutine);
				}
			}

			foreach(MonoBehaviour behaviour in LiveBehaviours())
			{
				// OnGUI is called once a frame here, whereas Unity calls it several times a frame,
				// for layout and repaint and again for each input event.
				if(IsRunning(behaviour))
					Call(behaviour, "OnGUI", null, false);
			}

			EndOfFrame();
		}

		/// <summary>
		/// Sends OnApplicationQuit to every live script, as the engine does when the player quits.
		/// </summary>
		public static void Quit()
		{
			// Only OnApplicationQuit is sent and the prefs saved; no object is disabled or
			// destroyed, whereas Unity follows the quit message with OnDisable and OnDestroy on
			// its scripts.
			foreach(MonoBehaviour behaviour in LiveBehaviours())
				Call(behaviour, "OnApplicationQuit", null, false);

			PlayerPrefs.Save();
		}

		#endregion

		#region Engine internals

		internal static bool CanLoad(string scene)
		{
			return scenes.ContainsKey(scene) || bundleScenes.Contains(scene);
		}

		internal static void RequestLoad(string scene)
		{
			if(!CanLoad(scene))
			{
				Debug.LogError("Level '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}

			sceneToLoad = scene;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if(ReferenceEquals(obj, null))
				return;

			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();

			foreach(GameObject go in objects.ToArray())
			{
				if(go.isDestroyed || IsAsset(go) || !go.activeInHierarchy)
					continue;

				foreach(Component component in go.components)
				{
					if(component is T && !component.isDestroyed)
						found.Add((T)(object)component);
				}
			}

			return found.ToArray();
		}

		/// <summary>
		/// Brings the life cycle of a GameObject (and its children when asked) up to date with its
		/// active and enabled state: Awake once, then OnEnable or OnDisable.
		/// </summary>
		internal static void Refresh(GameObject go, bool withChildren)
		{
			if(suspended > 0 || go.isDestroyed || IsAsset(go))
				return;

			bool isActive = go.activeInHierarchy;

			foreach(Component component in go.components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;

				if(behaviour == null)
					continue;

				if(!isActive)
				{
					if(behaviour.onEnableCalled)
					{
						behaviour.onEnableCalled = false;
						Call(behaviour, "OnDisable", null, false);
					}

					behaviour.StopAllCoroutines();
					continue;
				}

				if(!behaviour.awoken)
				{
					behaviour.awoken = true;
					Call(behaviour, "Awake", null, false);
				}

				if(behaviour.enabled && !behaviour.onEnableCalled && !behaviour.isDestroyed)
				{
					behaviour.onEnableCalled = true;
					Call(behaviour, "OnEnable", null, false);
				}
				else if(!behaviour.enabled && behaviour.onEnableCalled)
				{
					behaviour.onEnableCalled = false;
					Call(behaviour, "OnDisable", null, false);
				}
			}

			if(withChildren)
			{
				foreach(Transform child in go.transform.children.ToArray())
					Refresh(child.gameObject, true);
			}
		}

		/// <summary>
		/// Calls a method by name, public or private, declared on the behaviour's class or a base
		/// class, with no argument or the one given. Exceptions are logged as the engine does.
		/// </summary>
		internal static bool Call(MonoBehaviour behaviour, string methodName, object value, bool withValue)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), methodName);

			if(method == null)
				return false;

			object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { withValue ? value : null };

			try
			{
				object result = method.Invoke(behaviour, arguments);

				// Any called method that returns an IEnumerator, Update or a SendMessage target
				// included, is started as a coroutine here, whereas Unity runs only some messages,
				// such as Start, as coroutines and refuses an Update coroutine with an error.
				if(result is IEnumerator)
					behaviour.StartCoroutine((IEnumerator)result);
			}
			catch(TargetInvocationException e)
			{
				Debug.LogError("Exception in " + behaviour.GetType().Name + "." + methodName + ": " + e.InnerException);
			}

			return true;
		}

		/// <summary>
		/// Resumes a coroutine up to its next yield.
		/// </summary>
		internal static void Step(MonoBehaviour behaviour, Coroutine coroutine)
		{
			coroutine.frame = frameCount;
			bool hasMore;

			try
			{
				hasMore = coroutine.routine.MoveNext();
			}
			catch(Exception e)
			{
				Debug.LogError("Exception in a coroutine of " + behaviour.GetType().Name + ": " + e);
				hasMore = false;
			}

			if(!hasMore)
			{
				coroutine.isDone = true;
				behaviour.coroutines.Remove(coroutine);
				return;
			}

			coroutine.waitFor = coroutine.routine.Current;

			if(coroutine.waitFor is WaitForSeconds)
				coroutine.resumeAt = Time.time + ((WaitForSeconds)coroutine.waitFor).seconds;
		}

		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject;

			if(source == null && original is Component)
				source = ((Component)original).gameObject;

			if(source == null)
				return (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);

			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			suspended++;
			GameObject copy;

			try
			{
				copy = CopyTree(source, null, copies);
				copy.name = source.name + "(Clone)";

				foreach(KeyValuePair<Object, Object> pair in copies)
				{
					if(pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, copies);
				}
			}
			finally
			{
				suspended--;
			}

			Refresh(copy, true);
			return original is Component ? copies[original] : copy;
		}

		internal static bool IsAsset(GameObject go)
		{
			for(Transform current = go.transform; current != null; current = current.parentTransform)
			{
				if(current.gameObject.isAsset)
					return true;
			}

			return false;
		}

		#endregion

		#region Private methods

		private static void LoadScene(string scene)
		{
			List<GameObject> kept = new List<GameObject>();

			if(SceneEnding != null && Application.loadedLevelName.Length > 0)
				SceneEnding(Application.loadedLevelName);

			foreach(GameObject go in objects.ToArray())
			{
				if(go.isDestroyed || go.transform.parent != null || IsAsset(go))
					continue;

				if(go.isKept)
					kept.Add(go);
				else
					DestroyNow(go);
			}

			Application.loadedLevelName = scene;
			Application.loadedLevel = sceneOrder.IndexOf(scene);

			Action build;

			if(!scenes.TryGetValue(scene, out build))
				build = DefaultScene;

			int before = objects.Count;
			suspended++;

			try
			{
				if(build != null)
					build();
			}
			finally
			{
				suspended--;
			}

			if(SceneLoaded != null)
				SceneLoaded(scene);

			foreach(GameObject go in objects.GetRange(before, objects.Count - before))
			{
				if(go.transform.parent == null)
					Refresh(go, true);
			}

			foreach(GameObject go in kept)
			{
				foreach(MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>())
					Call(behaviour, "OnLevelWasLoaded", Application.loadedLevel, true);
			}
		}

		private static void EndOfFrame()
		{
			foreach(KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if(entry.Value <= Time.time)
				{
					destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}

			if(sceneToLoad != null)
			{
				string scene = sceneToLoad;
				sceneToLoad = null;
				LoadScene(scene);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if(obj.isDestroyed)
				return;

			GameObject go = obj as GameObject;

			if(go == null)
			{
				Component component = obj as Component;

				if(component is Transform)
					go = component.gameObject;
				else if(component != null)
				{
					EndComponent(component);
					component.owner.components.Remove(component);
					return;
				}
				else
				{
					obj.isDestroyed = true;
					return;
				}
			}

			if(go.transform.parentTransform != null)
				go.transform.parentTransform.children.Remove(go.transform);

			DestroyTree(go);
		}

		private static void DestroyTree(GameObject go)
		{
			foreach(Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);

			foreach(Component component in go.components.ToArray())
				EndComponent(component);

			go.isDestroyed = true;
			objects.Remove(go);
		}

		private static void EndComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;

			if(behaviour != null)
			{
				if(behaviour.onEnableCalled)
				{
					behaviour.onEnableCalled = false;
					Call(behaviour, "OnDisable", null, false);
				}

				behaviour.StopAllCoroutines();

				if(behaviour.awoken)
					Call(behaviour, "OnDestroy", null, false);
			}

			component.isDestroyed = true;
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

			foreach(GameObject go in objects.ToArray())
			{
				if(go.isDestroyed || IsAsset(go) || !go.activeInHierarchy)
					continue;

				foreach(Component component in go.components)
				{
					if(component is MonoBehaviour && !component.isDestroyed && ((MonoBehaviour)component).awoken)
						behaviours.Add((MonoBehaviour)component);
				}
			}

			return behaviours;
		}

		private static bool IsRunning(MonoBehaviour behaviour)
		{
			return !behaviour.isDestroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static bool IsReady(Coroutine coroutine)
		{
			if(coroutine.waitFor is WaitForSeconds)
				return Time.time >= coroutine.resumeAt;

			if(coroutine.waitFor is WWW)
				return ((WWW)coroutine.waitFor).isDone;

			if(coroutine.waitFor is Coroutine)
				return ((Coroutine)coroutine.waitFor).isDone;

			return true;
		}

		private static MethodInfo FindMethod(Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			MethodInfo method;

			if(methodCache.TryGetValue(key, out method))
				return method;

			for(Type current = type; current != null && method == null; current = current.BaseType)
			{
				foreach(MethodInfo candidate in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(candidate.Name == methodName && candidate.GetParameters().Length <= 1)
					{
						method = candidate;
						break;
					}
				}
			}

			methodCache[key] = method;
			return method;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.isActive = source.isActive;
			copy.tag = source.tag;
			copies[source] = copy;
			copies[source.transform] = copy.transform;

			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;

			if(parent != null)
				copy.transform.SetParent(parent);

			foreach(Component component in source.components)
			{
				if(component is Transform || component.isDestroyed)
					continue;

				Component componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
				componentCopy.owner = copy;
				copy.components.Add(componentCopy);
				copies[component] = componentCopy;

				if(component is Behaviour)
					((Behaviour)componentCopy).enabled = ((Behaviour)component).enabled;
			}

			foreach(Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, copies);

			return copy;
		}

		/// <summary>
		/// Copies the fields Unity serializes (public ones and [SerializeField] ones); references to
		/// objects inside the copied tree point at their copies.
		/// </summary>
		private static void CopyFields(Object source, Object target, Dictionary<Object, Object> copies)
		{
			for(Type type = source.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unlike Unity, whose serializer skips field types it cannot serialize (a
					// Dictionary, say) and leaves the clone's own initial value, every public or
					// [SerializeField] instance field that is not readonly or NonSerialized is
					// copied here, whatever its type.
					if(field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && !field.IsDefined(typeof(SerializeField))))
						continue;

					field.SetValue(target, MapValue(field.GetValue(source), copies));
				}
			}
		}

		private static object MapValue(object value, Dictionary<Object, Object> copies)
		{
			Object obj = value as Object;

			if(!ReferenceEquals(obj, null))
			{
				Object copy;
				return copies.TryGetValue(obj, out copy) ? copy : obj;
			}

			Array array = value as Array;

			if(array != null)
			{
				Array arrayCopy = (Array)array.Clone();

				for(int i = 0; i < arrayCopy.Length; i++)
					arrayCopy.SetValue(MapValue(array.GetValue(i), copies), i);

				return arrayCopy;
			}

			IList list = value as IList;

			if(list != null && value.GetType().IsGenericType)
			{
				IList listCopy = (IList)Activator.CreateInstance(value.GetType());

				foreach(object item in list)
					listCopy.Add(MapValue(item, copies));

				return listCopy;
			}

			// Any other value is shared as it is: a class instance held in a field, or in a copied
			// array or list, ends up referenced by both the original and the clone, where Unity's
			// serializer gives the clone its own copy of a serializable class.
			return value;
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch(Exception e)
			{
				Debug.LogError("Exception: " + e);
			}
		}

		#endregion
	}
}
