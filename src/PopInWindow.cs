/*
 * Plays a scale tween each time the window is enabled and rewinds it on disable. OnScalingDone
 * snaps the container to full scale.
 */
using UnityEngine;

public class PopInWindow : MonoBehaviour 
{
	public Transform ScaleableContainer;
	public TweenScale ScaleTween;
	protected GameObject localObject;

	void Awake()
	{
		localObject = gameObject;
	}

	void OnDestroy()
	{
		localObject = null;
	}

	protected virtual void OnEnable()
	{
		ScaleTween.PlayForward();
	}

	void OnDisable()
	{
		ScaleTween.ResetToBeginning();
	}

	public void OnScalingDone()
	{
		ScaleableContainer.localScale = Vector3.one;
	}
}
