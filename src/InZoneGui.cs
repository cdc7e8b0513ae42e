/*
 * A reusable icon that follows a zombie on screen, handed out by GuiManager.SpawnInZoneInfo.
 * Initialize picks the icon for the damage type, retargets the follow component and activates the
 * object; Deactivate hides it and marks it free for reuse. localObject is only set by Initialize,
 * so Deactivate must not run first.
 */
using UnityEngine;

public class InZoneGui : MonoBehaviour
{
	public UISprite Icon;
	
	private GameObject localObject;
	
	private UIFollowTarget followTarget;
	
	private bool isActive = false;
	
	public bool IsActive { get { return isActive; }}
	
	public void Initialize(DamageTextGui.ScoreType damageType, Transform zombieTransform, Vector3 offset)
	{
		if(localObject == null)
			localObject = this.gameObject;

		// Camera setup runs once per instance; later reuses only change the target and offset.
		if(followTarget == null)
		{
			followTarget = GetComponent<UIFollowTarget>();
			followTarget.uiCamera = UICamera.currentCamera;
			followTarget.gameCamera = Camera.main;
			followTarget.distanceScale = false;
		}
		
		// Damage and Hit share the default icon; the mapping matches DamageTextGui.Initialize.
		if(damageType == DamageTextGui.ScoreType.Headshot)
		{
			Icon.spriteName = "IconHit_Headshoot";
		}
		else if(damageType == DamageTextGui.ScoreType.Damage)
		{
			Icon.spriteName = "IconHit_Default";
		}
		else if(damageType == DamageTextGui.ScoreType.Hit)
		{
			Icon.spriteName = "IconHit_Default";
		}
		else if(damageType == DamageTextGui.ScoreType.FireTrap)
		{
			Icon.spriteName = "IconHit_Trap01";	
		}
		else if(damageType == DamageTextGui.ScoreType.LightningTrap)
		{
			Icon.spriteName = "IconHit_Trap02";
		}
		else if(damageType == DamageTextGui.ScoreType.ToxicTrap)
		{
			Icon.spriteName = "IconHit_Trap03";
		}
			
		Icon.MakePixelPerfect();
		
		followTarget.target = zombieTransform;
		followTarget.Offset = offset;
		
		localObject.SetActive(true);

		// This is the flag GuiManager checks when choosing a free marker to reuse.
		isActive = true;
	}
	
	public void Deactivate()
	{
		localObject.SetActive(false);
		isActive = false;
	}
}
