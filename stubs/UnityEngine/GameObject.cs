// Stand-in for UnityEngine.GameObject (the Unity engine is not here): a named object holding its
// Transform and components; SendMessage calls a method, public or private, on every component.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isActive = true;
		internal bool isAsset;
		internal bool isKept;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform newTransform = new Transform();
			newTransform.owner = this;
			components.Add(newTransform);
			Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return isActive; }
		}

		public bool activeInHierarchy
		{
			get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if(isActive == value)
				return;

			isActive = value;
			Host.Refresh(this, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach(RequireComponent required in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				if(GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			}

			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.owner = this;
			components.Add(component);
			Host.Refresh(this, false);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type componentType)
		{
			for(int i = 0; i < components.Count; i++)
			{
				if(componentType.IsInstanceOfType(components[i]) && !components[i].isDestroyed)
					return components[i];
			}

			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			// Unlike Unity, which returns a GameObject's own components whether it is active or
			// not, this gives an empty array when the object is inactive in the hierarchy, since
			// Collect is asked to skip inactive objects.
			Collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		/// <summary>
		/// This object and its children, depth first; inactive ones only when asked.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive, false);
			return found.ToArray();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if(isDestroyed || !activeInHierarchy)
				return;

			bool received = false;

			foreach(Component component in components.ToArray())
			{
				if(component is MonoBehaviour && !component.isDestroyed)
					received |= Host.Call((MonoBehaviour)component, methodName, value, true);
			}

			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		private void Collect<T>(List<T> found, bool includeInactive, bool selfOnly)
		{
			if(!includeInactive && !activeInHierarchy)
				return;

			for(int i = 0; i < components.Count; i++)
			{
				if(components[i] is T && !components[i].isDestroyed)
					found.Add((T)(object)components[i]);
			}

			if(selfOnly)
				return;

			for(int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.Collect(found, includeInactive, false);
		}
	}
}
