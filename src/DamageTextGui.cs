/*
 * A floating score label placed over a hit target. Initialize sets the text to "+score", adds "xN"
 * for combos, and picks an icon per score type. Each frame the label then drifts upward and fades
 * out.
 */
using UnityEngine;

public class DamageTextGui : MonoBehaviour
{
	public enum ScoreType : int { Headshot, Damage, Hit, FireTrap, LightningTrap, ToxicTrap }

	public UILabel scoreLabel;
	public UISprite scoreTypeSprite;

	private UIFollowTarget localFollow;
	private UIWidget localWidget;
	
	private float startTime;
	
	private void Awake()
	{
		localFollow = GetComponent<UIFollowTarget>();
		localWidget = GetComponent<UIWidget>();
		localFollow.distanceScale = false;
	}
	
	private void OnDestroy()
	{
		localFollow = null;
		localWidget = null;
	}
	
	private void Start()
	{
		// The fade clock starts one second after Start, so the label stays fully opaque for its
		// first second.
		startTime = Time.time + 1.0f;
	}
	
	private void Update()
	{
		UpdateAlpha();
		UpdatePosition();
	}
	
	public void Initialize(ScoreType scoreType, int score, int comboCount)
	{
		// A score of 50 with a comboCount of 3 shows "+50 x3"; a comboCount of 1 or 0 shows "+50".
		if(comboCount > 1)
			scoreLabel.text = "+" + score.ToString() + " x" + comboCount.ToString();
		else
			scoreLabel.text = "+" + score.ToString();
		
		if(scoreType == ScoreType.Headshot)
		{
			scoreTypeSprite.spriteName = "IconHit_Headshoot";
		}
		else if(scoreType == ScoreType.Damage)
		{
			scoreTypeSprite.spriteName = "IconHit_Default";
		}
		else if(scoreType == ScoreType.Hit)
		{
			scoreTypeSprite.spriteName = "IconHit_Default";
		}
		else if(scoreType == ScoreType.FireTrap)
		{
			scoreTypeSprite.spriteName = "IconHit_Trap01";	
		}
		else if(scoreType == ScoreType.LightningTrap)
		{
			scoreTypeSprite.spriteName = "IconHit_Trap02";
		}
		else if(scoreType == ScoreType.ToxicTrap)
		{
			scoreTypeSprite.spriteName = "IconHit_Trap03";
		}
			
		scoreTypeSprite.MakePixelPerfect();
	}
	
	private void UpdateAlpha()
	{
		// At t seconds past startTime the alpha is 1 - 0.5t, clamped by Lerp. It is fully
		// transparent two seconds after fading begins, which is three after Start, and before
		// startTime the negative factor clamps to 1.
		localWidget.alpha = Mathf.Lerp(1.0f, 0.0f, (Time.time - startTime) * 0.5f);
	}
	
	private void UpdatePosition()
	{
		// The offset rises by 0.2 units per second of frame time, so the drift speed does not
		// depend on frame rate.
		localFollow.Offset += Vector3.up * 0.2f * Time.deltaTime;
	}
}
