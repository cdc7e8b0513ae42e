// Stand-in for NGUI's UICamera (the NGUI library is not here): names the camera that draws the
// interface. There is no input handling.
using UnityEngine;

/// <summary>
/// Marks its object's camera as the interface camera when it wakes.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>
	/// The interface camera (the last one to wake), else null.
	/// </summary>
	public static Camera currentCamera;

	static UICamera()
	{
		Host.OnReset += () => currentCamera = null;
	}

	private void Awake()
	{
		currentCamera = GetComponent<Camera>();
	}
}
