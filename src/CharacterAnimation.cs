/*
 * Drives the character's Animator, found among its children. ChangeMainState fires the
 * PlayNewAction trigger and sets the MainState integer, while StopAnimate disables the Animator.
 * The Animator is fetched lazily and again on OnMeshIsLoaded, since the loaded mesh brings it.
 */
using UnityEngine;

public class CharacterAnimation : MonoBehaviour 
{
	#region Enums and structs
	
	/// <summary>
	/// The implicit numbering sets the integers sent to the Animator, so inserting or reordering
	/// members changes which state plays.
	/// </summary>
	public enum MainState : int
	{
		Idle = 0,
		Walk,
		Eat1,
		Eat2,
		Shamble,
		Crawl,
		Run,
		ElectricShock,
		Melting,
		OnFire,
		Carry,
		FireworksExplosion,
		Attack
	}
	#endregion
	
	private Animator animator;
	
	#region Unity methods
	
	private void OnDestroy()
	{
		animator = null;
	}
	#endregion

	public void ChangeMainState(CharacterAnimation.MainState newState)
	{
		if(animator == null)
		{
			if(!TryFetchAnimator())
				return;
		}
		
		animator.SetTrigger("PlayNewAction");
		animator.SetInteger("MainState", (int)newState);
	}
	
	public void StopAnimate()
	{
		if(animator == null)
		{
			if(!TryFetchAnimator())
				return;
		}
		
		animator.enabled = false;
	}
	
	private bool TryFetchAnimator()
	{
		animator = GetComponentInChildren<Animator>();
		
        return animator != null;
	}
	
	private void OnMeshIsLoaded()
	{
		// Refetching picks up the new mesh's Animator after a skin load replaces the old one.
		TryFetchAnimator();
	}
}
