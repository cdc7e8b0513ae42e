// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the Unity engine is not
// here): the life cycle is run by Host, coroutines are stepped once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			owner.SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(isEnabled == value)
					return;

				isEnabled = value;

				if(owner != null)
					Host.Refresh(owner, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool onEnableCalled;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// Runs the routine up to its first yield now; the rest is stepped by the host each frame.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Unlike Unity, which logs an error and starts nothing when the GameObject is
			// inactive, this stub starts the routine and runs its first step whatever the object's
			// state.
			Coroutine coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			Host.Step(this, coroutine);
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			for(int i = 0; i < coroutines.Count; i++)
				coroutines[i].isDone = true;

			coroutines.Clear();
		}
	}

	public sealed class Coroutine
	{
		internal readonly IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int frame;
		internal bool isDone;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Holds one required type only, while Unity's attribute also has constructors taking two
		/// or three types.
		/// </summary>
		public readonly Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
