// Stand-in for NGUI's NGUITools (the NGUI library is not here): the one helper the game calls.
using UnityEngine;

/// <summary>
/// Interface helpers.
/// </summary>
public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab under the parent, at the parent's origin with no rotation and scale one.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = (GameObject)Object.Instantiate(prefab);

		Transform childTransform = child.transform;
		if (parent != null)
			childTransform.parent = parent.transform;

		childTransform.localPosition = Vector3.zero;
		childTransform.localRotation = Quaternion.identity;
		childTransform.localScale = Vector3.one;

		return child;
	}
}
