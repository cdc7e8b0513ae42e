// Stand-in for NGUI's UIImageButton (the NGUI library is not here): a button that keeps whether
// it can be pressed. The host's clicks are messages and do not read it.
using UnityEngine;

/// <summary>
/// A button drawn with images.
/// </summary>
public class UIImageButton : MonoBehaviour
{
	/// <summary>
	/// Whether the button can be pressed.
	/// </summary>
	public bool isEnabled = true;
}
