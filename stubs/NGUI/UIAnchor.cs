// Stand-in for NGUI's UIAnchor (the NGUI library is not here): keeps the offset the camera shake
// sets. With no screen there is nothing to anchor to.
using UnityEngine;

/// <summary>
/// Keeps an offset relative to the screen (a field, so that <c>relativeOffset.Set</c> changes it).
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}
