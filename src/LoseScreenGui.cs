/*
 * The mission-failed screen. Show stores the level id, activates the object, shows the cursor and
 * starts the zombie animation. Start then gathers stats: remaining bullets and zombie escapes,
 * each hidden when its limit is -1. From those it picks a failure header, centres a lone stat,
 * reports the failure to analytics, and disables the next-level button if saved progress is below
 * this level. Start uses levelId and localObject, which only Show sets, so Show must run before
 * the object's first Start.
 */
using UnityEngine;

public class LoseScreenGui : MonoBehaviour
{
	public UILabel LoseHeader;
	public Color FailColor;
	
	public GameObject BulletContainer;
	public GameObject ZombieContainer;
	
	public UILabel ZombieLabel;
	public UILabel BulletsLabel;
	
	public EndOfMissionZombie FailZombie;
	
	public GameObject NextLevelBtn;
	
	private GameObject localObject;

	private int levelId;
	
	void Start()
	{
		InitializeData();

		// Needs localObject, which is null unless Show has already run.
		MessagePump.Instance.Register(localObject);
	}
	
	public void Show(int levelId)
	{
		this.levelId = levelId;
		
		if(localObject == null)
			localObject = this.gameObject;
		
		localObject.SetActive(true);
		
		Screen.showCursor = true;
		
		FailZombie.StartAnimation();
	}

	private void InitializeData()
	{
		bool outOfBullets = false;
		bool zombiesEscaped = false;
		
		if(MissionManager.Instance.BulletRestriction != -1)
		{
			// A BulletRestriction of -1 means no limit; a limit of 20 with 20 shots fired gives 0
			// and marks the player out of bullets.
			int remainingBullets = MissionManager.Instance.BulletRestriction - Player.Instance.ShotsFired;
			BulletsLabel.text = remainingBullets.ToString();
			
			if(remainingBullets <= 0)
				outOfBullets = true;
		}
		else
			BulletContainer.SetActive(false);
		
		if(MissionManager.Instance.EscapeLimit != -1)
		{
			int currentZombieEscapes = MissionManager.Instance.CurrentEscapes;
			int maxEscapes = MissionManager.Instance.EscapeLimit;
			
			ZombieLabel.text = currentZombieEscapes + "/" + maxEscapes;
			
			// With a limit of 5, the label reads "5/5" and escapes count as the failure reason.
			if(currentZombieEscapes >= maxEscapes)
				zombiesEscaped = true;
		}
		else
			ZombieContainer.SetActive(false);
		
		SetLoseReason(outOfBullets, zombiesEscaped);
		
		PositionStats();
		
		AnalyticsReport();

		// When saved progress is below this level's id, every UIImageButton on the next-level
		// button is disabled.
		if(ProgressManager.GetProgress() < levelId)
		{
			ToggleNextLevelBtn(false);
		}
	}
	
	private void SetLoseReason(bool outOfBullets, bool zombiesEscaped)
	{
		// Running out of bullets takes precedence when both reasons apply; if neither applies, the
		// header keeps its existing text.
		if(outOfBullets)
		{
			BulletsLabel.color = FailColor;
			LoseHeader.text = Translator.GetText("OutOfBullets");
		}
		else if(zombiesEscaped)
		{
			ZombieLabel.color = FailColor;
			LoseHeader.text = Translator.GetText("ZombiesEscaped");
		}
	}
	
	private void AnalyticsReport()
	{
		AnalyticsManager.ReportLevelFailed(levelId);
	}
	
	private void PositionStats()
	{
		// With both stats visible the layout stays as is. With one visible, that one moves to the
		// local origin; with both hidden, the bullet container is moved.
		if(ZombieContainer.activeSelf && BulletContainer.activeSelf)
			return;
		
		if(ZombieContainer.activeSelf)
			ZombieContainer.transform.localPosition = Vector3.zero;
		else
			BulletContainer.transform.localPosition = Vector3.zero;
	}
	
	private void ToggleNextLevelBtn(bool isActive)
	{
		UIImageButton[] imageButtons = NextLevelBtn.GetComponents<UIImageButton>();
		
		for (int i = 0; i < imageButtons.Length; i++) 
		{
			imageButtons[i].isEnabled = isActive;
		}
	}
	
	public void OnWindowDoneFading()
	{
	}
}
