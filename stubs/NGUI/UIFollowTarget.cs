// Stand-in for NGUI's UIFollowTarget (the NGUI library is not here): keeps an interface object
// over a world object. With no screen to project onto, it takes the target's position plus the
// offset.
using UnityEngine;

/// <summary>
/// Moves its object to the target's position plus <see cref="Offset"/> each frame; nothing
/// once the target is gone.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	/// <summary>
	/// Kept for the game; nothing is projected.
	/// </summary>
	public Camera gameCamera;

	/// <summary>
	/// Kept for the game; nothing is projected.
	/// </summary>
	public Camera uiCamera;

	public Vector3 Offset;

	/// <summary>
	/// Kept for the game; there is no distance scaling.
	/// </summary>
	public bool distanceScale = true;

	private void Update()
	{
		if (target == null)
			return;

		transform.position = target.position + Offset;
	}
}
