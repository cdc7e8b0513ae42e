using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The host: with no engine to be had, it does the engine's part of starting the game. It
/// registers the scenes' builders, loads scene 0 (the splash screen) and runs frames, then reads
/// commands from standard input, one a line, until the end. With the argument "handheld" the
/// device is an Android handheld. The commands:
///   wait SECONDS | key Escape | click OBJECT METHOD [ARG] | hit OBJECT | shoot |
///   trap OBJECT TYPE | drag OBJECT VALUE | show OBJECT | quit
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		Host.Reset();

		if(args.Length > 0 && args[0] == "handheld")
		{
			SystemInfo.deviceType = DeviceType.Handheld;
			Application.platform = RuntimePlatform.Android;
		}

		Host.SceneLoaded += scene => Console.WriteLine("Loaded scene: " + scene);
		Host.SceneEnding += scene =>
		{
			if(scene == "SplashScreen")
				Console.Write(Show(Host.Find("SplashScreenGui")));
		};
		Scenes.Register();
		Host.Start("SplashScreen");
		Host.Frame();

		string line;

		while((line = Console.ReadLine()) != null)
		{
			if(line.Trim() == "quit")
				break;

			if(line.Trim().Length > 0)
				Run(line.Trim().Split(' '));
		}

		Host.Quit();
	}

	/// <summary>
	/// Carries out one command, then runs a frame so that its effect shows.
	/// </summary>
	public static void Run(string[] words)
	{
		switch(words[0])
		{
			case "wait":
				Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				return;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "click":
				Click(words);
				break;
			case "hit":
				Hit(Find(words[1]));
				break;
			case "shoot":
				if(Find("Player") != null)
					Player.Instance.ShotsFired++;
				break;
			case "trap":
				GameObject trapped = Find(words[1]);

				if(trapped != null)
					trapped.GetComponent<Character>().HitByTrap((Trap.TrapType)Enum.Parse(typeof(Trap.TrapType), words[2]));
				break;
			case "drag":
				GameObject slider = Find(words[1]);

				if(slider != null)
					slider.GetComponent<UIProgressBar>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "show":
				Console.Write(Show(Find(words[1])));
				return;
			default:
				Console.WriteLine("Unknown command: " + words[0]);
				return;
		}

		Host.Frame();
	}

	/// <summary>
	/// What an NGUI button does: the message to its target object.
	/// </summary>
	private static void Click(string[] words)
	{
		GameObject target = Find(words[1]);

		if(target == null)
			return;

		if(words.Length < 4)
		{
			target.SendMessage(words[2]);
			return;
		}

		int number;
		object argument = int.TryParse(words[3], out number) ? (object)number : words[3];
		target.SendMessage(words[2], argument);
	}

	/// <summary>
	/// What the gun does with a shot that hits a zombie: the shot is counted, the zombie is hit
	/// where it stands, and the score and its damage text are shown. With no such object, or no
	/// player, nothing happens.
	/// </summary>
	private static void Hit(GameObject target)
	{
		if(target == null || Find("Player") == null)
			return;

		Character zombie = target.GetComponent<Character>();
		Player.Instance.ShotsFired++;

		if(!zombie.IsAlive)
			return;

		zombie.Hit(zombie.GetPosition() + Vector3.up, Vector3.forward);
		zombie.SpawnDamageText(1, DamageTextGui.ScoreType.Hit);
		Player.Instance.Score += 100;
	}

	/// <summary>
	/// Whether the object is active, its position, and the visible labels and sprites on it and
	/// its children.
	/// </summary>
	public static string Show(GameObject target)
	{
		if(target == null)
			return "Not found\n";

		StringBuilder text = new StringBuilder();
		text.AppendLine(target.name + (target.activeInHierarchy ? " active" : " inactive") + " at " + target.transform.position);

		foreach(UIWidget widget in target.GetComponentsInChildren<UIWidget>())
		{
			if(!widget.enabled)
				continue;

			if(widget is UILabel)
				text.AppendLine("  " + widget.name + ": " + ((UILabel)widget).text);
			else if(widget is UISprite)
				text.AppendLine("  " + widget.name + " [" + ((UISprite)widget).spriteName + "]");
		}

		return text.ToString();
	}

	private static GameObject Find(string name)
	{
		GameObject target = Host.Find(name);

		if(target == null)
			Console.WriteLine("No object named " + name);

		return target;
	}
}
