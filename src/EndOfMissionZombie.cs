/*
 * Drives an animated zombie through the Animator integer "AnimationState". StartAnimation waits
 * 2.5 seconds and then sets MoveIn, and the public OnMoveInDone and OnLaughDone callbacks advance
 * it to Laugh and then MoveOut.
 */
using UnityEngine;
using System.Collections;

public class EndOfMissionZombie : MonoBehaviour
{
	/// <summary>
	/// These numeric values are what gets written to the AnimationState parameter, so the
	/// Animator's transitions are keyed to them.
	/// </summary>
	private enum ZombieStates : int
	{
		Idle = 0,
		MoveIn = 1,
		Laugh = 2,
		MoveOut = 3
	}
	
	private Animator animator;
	
	void Awake()
	{
		animator = GetComponent<Animator>() ;
	}
	
	void OnDestroy()
	{
		animator = null;
	}
		
	public void StartAnimation()
	{
		StartCoroutine(WaitAndMoveIn(2.5f));
	}
	
	public void OnMoveInDone()
	{
		animator.SetInteger("AnimationState", (int)ZombieStates.Laugh);
	}
	
	public void OnLaughDone()
	{
		animator.SetInteger("AnimationState", (int)ZombieStates.MoveOut);
	}
	
	public void PlayLaughSound()
	{
		SoundManager.Instance.PlayClip(SoundManager.Instance.ZSS.SndFailZombieLaughter, Vector3.zero, false);
	}
	
	private IEnumerator WaitAndMoveIn(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		animator.SetInteger("AnimationState", (int)ZombieStates.MoveIn);
	}
}
