// Stand-in for UnityEngine.Transform (the Unity engine is not here): position, rotation and
// scale in a parent hierarchy; changing the parent keeps the world position and rotation.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Vector3 position
		{
			get
			{
				if(parentTransform == null)
					return localPosition;

				// Built from the parent's world rotation and lossyScale rather than a chain of
				// matrices, so under a non-uniformly scaled ancestor with rotated descendants the
				// result can differ from Unity's.
				return parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition) + parentTransform.position;
			}
			set
			{
				if(parentTransform == null)
				{
					localPosition = value;
					return;
				}

				Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				Vector3 scale = parentTransform.lossyScale;
				localPosition = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Finds a descendant by a path of child names such as "a/b/c".
		/// </summary>
		public Transform Find(string path)
		{
			Transform current = this;

			foreach(string part in path.Split('/'))
			{
				Transform next = null;

				for(int i = 0; i < current.children.Count && next == null; i++)
				{
					if(current.children[i].name == part)
						next = current.children[i];
				}

				if(next == null)
					return null;

				current = next;
			}

			return current;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;

			if(direction.sqrMagnitude > 0.0f)
				rotation = Quaternion.LookRotation(direction);
		}

		/// <summary>
		/// Moves this transform under a new parent, keeping its local values.
		/// </summary>
		internal void SetParent(Transform newParent)
		{
			// Unity's public SetParent(parent) keeps the world position by default; this one keeps
			// local values, and the parent setter saves and restores the world values around it.
			if(parentTransform != null)
				parentTransform.children.Remove(this);

			parentTransform = newParent;

			if(newParent != null)
				newParent.children.Add(this);

			Host.Refresh(gameObject, true);
		}

		private static float Divide(float value, float scale)
		{
			return scale == 0.0f ? 0.0f : value / scale;
		}
	}
}
