using UnityEngine;

/// <summary>
/// The radio message shown during a level; the static Instance is valid only while this scene
/// object exists.
/// </summary>
public class NarrativeRadio : MonoBehaviour
{
	private static NarrativeRadio instance;
	
	#region Fields
	
	public GameObject RadioContainer;
	#endregion
	
	#region Properties
	
	public static NarrativeRadio Instance
	{
		get { return instance; }
	}
	#endregion
	
	#region Unity methods
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	#endregion
	
	#region Narrative
	
	/// <summary>
	/// True hides the radio message, false shows it again.
	/// </summary>
	public void HideNarrative(bool isHidden)
	{
		RadioContainer.SetActive(!isHidden);
	}
	#endregion
}
