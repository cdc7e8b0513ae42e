using UnityEngine;

/// <summary>
/// One objective of a level. A kill mission counts the kills MissionManager reports and is done at
/// TargetCount; a run-away mission fails when the escapes reach MissionManager.EscapeLimit and
/// otherwise counts as done.
/// </summary>
public class Mission : MonoBehaviour
{
	#region Fields
	
	public MissionStyle Style;
	
	/// <summary>
	/// Kills a kill mission needs; run-away missions use MissionManager.EscapeLimit instead.
	/// </summary>
	public int TargetCount;
	
	/// <summary>
	/// Translation key of the objective text, shown followed by the progress.
	/// </summary>
	public string ObjectiveKey = string.Empty;
	
	private GuiObjective guiObjective;
	
	/// <summary>
	/// Kills so far for a kill mission, escapes so far for a run-away mission.
	/// </summary>
	private int progress;
	
	private bool isFailed;
	#endregion
	
	#region Properties
	
	public bool IsDone
	{
		get
		{
			if(Style == MissionStyle.RunAwayAction)
				return !isFailed;
			
			return progress >= TargetCount;
		}
	}
	
	public bool IsFailed
	{
		get { return isFailed; }
	}
	#endregion
	
	#region Objective
	
	public void InitializeGuiObjective(GuiObjective objective)
	{
		guiObjective = objective;
		
		if(Style == MissionStyle.RunAwayAction)
			progress = MissionManager.Instance.CurrentEscapes;
		
		guiObjective.Initialize(Style, GetObjectiveText());
	}
	
	/// <summary>
	/// Called by MissionManager for every kill; a kill mission stops counting at its target.
	/// </summary>
	public void ReportKill()
	{
		if(Style != MissionStyle.KillAction || IsDone)
			return;
		
		progress++;
		
		UpdateObjective();
		
		if(IsDone && guiObjective != null)
			guiObjective.SetAsDone(true);
	}
	
	/// <summary>
	/// Called by MissionManager with the current escape count; a run-away mission fails once the
	/// count reaches the escape limit, and stays failed.
	/// </summary>
	public void ReportEscapes(int escapes)
	{
		if(Style != MissionStyle.RunAwayAction || isFailed || escapes == progress)
			return;
		
		progress = escapes;
		
		UpdateObjective();
		
		int escapeLimit = MissionManager.Instance.EscapeLimit;
		
		if(escapeLimit != -1 && progress >= escapeLimit)
		{
			isFailed = true;
			
			if(guiObjective != null)
				guiObjective.SetAsDone(false);
		}
	}
	
	private void UpdateObjective()
	{
		if(guiObjective == null)
			return;
		
		guiObjective.UpdateText(GetObjectiveText());
	}
	
	/// <summary>
	/// The translated objective and its progress, e.g. "Kill zombies 1/2". Without an escape
	/// limit a run-away mission shows only the escapes so far.
	/// </summary>
	private string GetObjectiveText()
	{
		string text = Translator.GetText(ObjectiveKey) + " " + progress;
		
		if(Style == MissionStyle.KillAction)
			return text + "/" + TargetCount;
		
		int escapeLimit = MissionManager.Instance.EscapeLimit;
		
		if(escapeLimit != -1)
			return text + "/" + escapeLimit;
		
		return text;
	}
	#endregion
}
