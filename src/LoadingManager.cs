/*
 * Keeps one persistent full-screen fader used when switching scenes. LoadLevel picks the target
 * scene and starts FadingOut. Update then lerps currentColor each frame until t reaches 1, loads
 * the scene and sets Waiting. OnLevelWasLoaded restarts the clock in FadingIn, and the component
 * disables itself when that fade ends. While enabled, OnGUI draws BlackPixel tinted with
 * currentColor.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
	private enum LoadingState
	{
		FadingOut,
		Waiting,
		FadingIn
	}
	
	#region Private
	
	private static LoadingManager instance = null;

	/// <summary>
	/// Start disables the component until the first LoadLevel call.
	/// </summary>
	private LoadingState currentState = LoadingState.FadingIn;
	
	private float fadeLength = 0.5f;
	private float fadeStartTime;

	private Color blackColor = new Color(1,1,1,1);
	private Color alphaColor = new Color(1,1,1,0);
	private Color currentColor;
	
	private int levelToLoad;

	private bool isInitialized = false;
	#endregion

	#region Public

	public Texture2D BlackPixel;

	public static LoadingManager Instance 
	{
		get 
		{
			return instance;
		}
	}

	void Awake()
	{
		// Warning about multiple instances of a singleton class do not apply - http://unity3d.com/support/documentation/Components/SCPT-Instantiating-Prefabs.html
		var objects = FindObjectsOfType<LoadingManager>();
		
		// A second copy destroys itself, so the first copy remains as instance.
		if (objects.Length > 1)
		{
			Destroy (gameObject);
			return;
		}
		
		instance = this;
	}

	void OnDestroy()
	{
		if (instance != null)
		{
			// Only the registered instance clears the static reference.
			if (instance.GetInstanceID() == GetInstanceID())
			{
				instance = null;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad (gameObject);

		if (!isInitialized)
		{
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (currentState == LoadingState.FadingOut)
		{
			FadingOut();
		}
		else if (currentState == LoadingState.FadingIn)
		{
			FadingIn();
		}
	}

	void OnGUI()
	{
		DrawBlackBox();
	}

	public void LoadLevel(int levelToLoad, bool didFail = false)
	{
		int currentLevel = SceneInfo.GetCurrentLevelId();

		// See if we have unlocked this new region
		bool nextLevelIsBossLevel = levelToLoad == 3;

		// And check if it is not already unlocked
		bool currentLevelIsBossLevel = currentLevel == 3;

		// True for ids 2, 12, 22 and so on; for example, 12 gives (12-2)%10 == 0.
		bool levelIsStoryScene = (currentLevel - 2) % 10 == 0;
		bool storyNotSeen = ProgressManager.GetProgress() + 2 <= currentLevel;

		// Redirects to scene 2 and hands the origin and destination to StoryGui. With levelToLoad
		// 3 the progress test means progress must be 0, for example when going from MainMenu (1)
		// to 3 on a fresh save.
		if (nextLevelIsBossLevel && currentLevel != 2 && ProgressManager.GetProgress() + 3 <= levelToLoad && !didFail)
		{
			StoryGui.LastLevel = currentLevel;
			StoryGui.LevelToLoad = levelToLoad;

			this.levelToLoad = 2;
		}
		else if (!currentLevelIsBossLevel && levelIsStoryScene && storyNotSeen && currentLevel != levelToLoad && currentLevel != 2 && !didFail)
		{
			StoryGui.LastLevel = currentLevel;
			StoryGui.LevelToLoad = levelToLoad;

			this.levelToLoad = 2;
		}
		else
		{
			this.levelToLoad = levelToLoad;
		}

		// The fade-out starts fully transparent at the current time.
		currentState = LoadingState.FadingOut;
		fadeStartTime = Time.time;

		currentColor = alphaColor;

		enabled = true;

		isInitialized = true;
	}

	public void GotoRegionWindowInMainMenu(bool nextArea, bool hasFailed = false)
	{
		// Since we are not going through the MissionSuccessGui, store the last played level here as well
		if (nextArea)
		{
			MainMenu.LastLevelId = SceneInfo.GetCurrentLevelId ();
		}

		MainMenu.ShouldGotoRegionWindow = true;

		LoadLevel(SceneInfo.GetSceneId("MainMenu"), hasFailed);
	}
	
	private void DrawBlackBox()
	{
		GUI.color = currentColor;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackPixel);
	}
	
	private void FadingOut()
	{
		// Color.Lerp clamps t; for example, 0.25 s into the 0.5 s fade gives t = 0.5, which is
		// halfway.
		float t = (Time.time - fadeStartTime) / fadeLength;
		
		currentColor = Color.Lerp(alphaColor, blackColor, t);
		
		if (t >= 1)
		{
			LoadLevel();
		}
	}
	
	private void FadingIn()
	{
		float t = (Time.time - fadeStartTime) / fadeLength;
		
		currentColor = Color.Lerp(blackColor, alphaColor, t);
		
		if (t >= 1)
		{
			enabled = false;
		}
	}
	
	// Loads the level specified
	private void LoadLevel()
	{
		// Waiting makes Update stop advancing, so the load is requested once.
		currentState = LoadingState.Waiting;
		Application.LoadLevel(SceneInfo.GetSceneName(levelToLoad));
	}

	
	private void OnLevelWasLoaded(int level)
	{
		// The fade-in is timed from when the new scene arrives.
		fadeStartTime = Time.time;
		currentState = LoadingState.FadingIn;
	}

	#endregion
}
