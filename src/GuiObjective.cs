/*
 * One objective row in the HUD. Initialize picks an icon for kill or run-away missions and sets
 * the text, UpdateText replaces the text, and SetAsDone colours it green on success or red
 * otherwise.
 */
using UnityEngine;

public class GuiObjective : MonoBehaviour
{
	public UILabel ObjectiveLabel;
	public UISprite ObjectiveSprite;
	
	public void Initialize(MissionStyle missionStyle, string objectiveText)
	{
		// Other mission styles leave the sprite as it is on the prefab.
		if(missionStyle == MissionStyle.KillAction)
		{
			ObjectiveSprite.spriteName = "IngameIcon_Kill";
		}
		else if(missionStyle == MissionStyle.RunAwayAction)
		{
			ObjectiveSprite.spriteName = "IngameIcon_Runnaway";
		}
		ObjectiveLabel.text = objectiveText;
	}
	
	public void UpdateText(string updatedText)
	{
		ObjectiveLabel.text = updatedText;
	}
	
	public void SetAsDone(bool isSuccessMission)
	{
		if(isSuccessMission)
			ObjectiveLabel.color = Color.green;
		else
			ObjectiveLabel.color = Color.red;
	}
}
