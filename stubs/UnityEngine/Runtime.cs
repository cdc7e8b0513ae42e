// Stand-ins for UnityEngine's static services (the Unity engine is not here): game time, input,
// the application and its scenes, the screen, the device, logging and the plain device pieces.
// Values marked settable are set by the host program or a test; the game's code only reads them.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float timeScale = 1.0f;

		internal static void Advance(float frameLength)
		{
			deltaTime = frameLength * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0.0f;
			deltaTime = 0.0f;
			timeScale = 1.0f;
		}
	}

	public static class Input
	{
		/// <summary>
		/// True in the frame after the host pressed the key.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return Host.keysDown.Contains(key);
		}
	}

	public enum KeyCode
	{
		None,
		Escape,
		Return,
		Space
	}

	public static class Application
	{
		private static readonly string defaultDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZombieShooter");

		public static string loadedLevelName { get; internal set; }

		public static int loadedLevel { get; internal set; }

		private static string dataPath;

		/// <summary>
		/// Settable: where PlayerPrefs and the expansion files are kept. The folder exists, as on a
		/// device.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		/// <summary>
		/// Settable: this machine's platform unless the host or a test says otherwise.
		/// </summary>
		public static RuntimePlatform platform { get; set; }

		/// <summary>
		/// Settable: the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; }

		static Application()
		{
			Reset();
		}

		/// <summary>
		/// Loads the scene at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Host.RequestLoad(name);
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return Host.CanLoad(levelName);
		}

		internal static void Reset()
		{
			loadedLevelName = string.Empty;
			loadedLevel = -1;
			persistentDataPath = defaultDataPath;
			platform = RuntimePlatform.LinuxPlayer;
			systemLanguage = SystemLanguage.English;
			SystemInfo.deviceType = DeviceType.Desktop;
			AndroidJavaObject.externalStorageState = "mounted";
		}
	}

	public enum RuntimePlatform
	{
		WindowsPlayer,
		OSXPlayer,
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public enum SystemLanguage
	{
		English,
		German,
		French,
		Spanish,
		Italian,
		Swedish,
		Unknown
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Settable: Desktop here; the host or a test sets Handheld to take the game's Android paths.
		/// </summary>
		public static DeviceType deviceType { get; set; }
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	public static class Screen
	{
		public static bool showCursor = true;
		public static int sleepTimeout;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static ScreenOrientation orientation;
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum ScreenOrientation
	{
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(Convert.ToString(message));
		}

		public static void LogError(object message)
		{
			Write("Error: " + message);
		}

		private static void Write(string line)
		{
			Host.Log.Add(line);
			Console.WriteLine(line);
		}
	}

	/// <summary>
	/// There is no screen to draw on: the colour is kept and drawing does nothing.
	/// </summary>
	public static class GUI
	{
		public static Color color = Color.white;

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	/// <summary>
	/// There is no device to play a movie on: playing one ends at once.
	/// </summary>
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return true;
		}
	}

	public enum FullScreenMovieControlMode
	{
		Full,
		Minimal,
		CancelOnInput,
		Hidden
	}

	public enum FullScreenMovieScalingMode
	{
		None,
		AspectFit,
		AspectFill,
		Fill
	}

	/// <summary>
	/// There is no Java runtime here: the calls the game makes get a device's answers (an installed
	/// package of version 1, mounted storage in a folder under the data path); every other call
	/// answers the default value.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		private const string PackageName = "com.example.zombieshooter";

		/// <summary>
		/// Settable: the state of the device's external storage, "mounted" unless a test says
		/// otherwise.
		/// </summary>
		public static string externalStorageState = "mounted";

		private readonly string className;
		private readonly object[] arguments;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			arguments = args;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Answer<T>(methodName);
		}

		public T Get<T>(string fieldName)
		{
			return Answer<T>(fieldName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Answer<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Answer<T>(fieldName);
		}

		public void Dispose()
		{
		}

		private T Answer<T>(string member)
		{
			switch(className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return (T)(object)new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getPackageName":
					return (T)(object)PackageName;
				case "android.app.Activity.getPackageManager":
					return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getPackageInfo":
					return (T)(object)new AndroidJavaObject("android.content.pm.PackageInfo");
				case "android.content.pm.PackageInfo.versionCode":
					return (T)(object)1;
				case "android.os.Environment.getExternalStorageState":
					return (T)(object)externalStorageState;
				case "android.os.Environment.getExternalStorageDirectory":
					return (T)(object)new AndroidJavaObject("java.io.File", Path.Combine(Application.persistentDataPath, "sdcard"));
				case "java.io.File.getPath":
					return (T)arguments[0];
				default:
					return default(T);
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
