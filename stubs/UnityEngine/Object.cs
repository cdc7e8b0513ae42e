// Stand-in for UnityEngine.Object (the Unity engine is not here): the base of everything the
// engine keeps; a destroyed object compares equal to null, as in Unity.
namespace UnityEngine
{
	public class Object
	{
		private static int nextId;

		private readonly int instanceId = ++nextId;
		private string objectName = string.Empty;

		internal bool isDestroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aIsNull = IsNull(a);
			bool bIsNull = IsNull(b);

			if(aIsNull || bIsNull)
				return aIsNull && bIsNull;

			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if(other == null)
				return isDestroyed;

			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// Removes the object at the end of the frame, or after the given seconds of game time.
		/// </summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			Host.Destroy(obj, t);
		}

		public static Object Instantiate(Object original)
		{
			return Host.Instantiate(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Host.Instantiate(original);
			Transform copyTransform = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			copyTransform.position = position;
			copyTransform.rotation = rotation;
			return copy;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.isKept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.FindObjectsOfType<T>();
		}

		private static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.isDestroyed;
		}
	}
}
