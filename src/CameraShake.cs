/*
 * After Shake, each frame sets the listed anchors to a random offset scaled by the intensity,
 * lowers the intensity by the decay and zeroes the offsets once it reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour 
{
	public UIAnchor[] AffectedAnchors;
	
	private float shakeDecay;
	private float shakeIntensity;
	
	#region Hidden methods
	void Update()
	{
		if (shakeIntensity > 0)
		{
			float x = Random.Range(0.0f, 0.5f) * shakeIntensity;
			float y = Random.Range(0.0f, 0.5f) * shakeIntensity;
			
			for (int i = 0; i < AffectedAnchors.Length; i++)
			{
				AffectedAnchors[i].relativeOffset.Set(x, y);
			}
			
			// E.g. intensity 1 with decay 0.25 shakes for four frames.
			shakeIntensity -= shakeDecay;
			
			if (shakeIntensity <= 0)
			{
				for (int i = 0; i < AffectedAnchors.Length; i++)
				{
					AffectedAnchors[i].relativeOffset.Set(0, 0);
				}
			}
		}
	}
	#endregion
	
	public void Shake(float shakeIntensity, float shakeDecay)
	{
		this.shakeIntensity = shakeIntensity;
		this.shakeDecay = shakeDecay;
	}
}
