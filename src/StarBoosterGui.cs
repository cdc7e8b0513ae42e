/*
 * A singleton star counter label. Start loads the saved star count, AddStars adds a relative
 * amount and SetStars sets an absolute one; both refresh the label. Instance is null before Awake
 * and after destruction.
 */
using UnityEngine;

public class StarBoosterGui : MonoBehaviour
{
	private static StarBoosterGui instance;
	
	public UILabel StarCounter;
	
	private int numberOfStars = 0;
	
	public static StarBoosterGui Instance { get { return instance; } }
	public int NumberOfStars { get { return numberOfStars; } }
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	private void Start()
	{
		// numberOfStars starts at 0, so adding the saved count is the same as setting it.
		AddStars(ProgressManager.GetStars());
	}

	public void AddStars(int starsToAdd)
	{
		numberOfStars += starsToAdd;
		SetStars(numberOfStars);
	}
	
	public void SetStars(int stars)
	{
		numberOfStars = stars;
		StarCounter.text = numberOfStars.ToString();
	}
}
