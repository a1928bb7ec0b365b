using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// The start: registers every scene, loads Boot, then plays the commands read from standard input.
public static class Program
{
	const int DragMoves = 5;
	static readonly FieldInfo _heartIndex = typeof(MainCharacter).GetField("_currentIndexOfHeart", BindingFlags.NonPublic | BindingFlags.Instance);

	public static void Main()
	{
		Start();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			int comment = line.IndexOf('#');
			line = (comment < 0 ? line : line.Substring(0, comment)).Trim();
			if (line.Length > 0)
			{
				Execute(line);
				Print(StateLine());
			}
		}
	}

	// A fresh game: every scene registered, Boot loaded and its first frame run (the managers started),
	// the fade groups printed as they fire.
	public static void Start()
	{
		Host.Clear();
		Boot.Register();
		MainMenuScene.Register();
		Levels.Register();
		BossLevels.Register();
		Stories.Register();
		Host.LoadLevel("Boot");
		FadeManager.Instance.OnFadeEvent += onFade;
		Host.Step();
	}

	static void onFade(FadeGroups group, ref float duration)
	{
		Print("fade: " + group);
	}

	// Lines of the start go where the stand-ins' lines go.
	static void Print(string line)
	{
		Host.Lines.Add(line);
		Host.Out?.Invoke(line);
	}

	public static void Execute(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
		case "load":
			MainManager.Instance.LoadScene(arg);
			break;
		case "wait":
			Host.Run(int.Parse(arg));
			break;
		case "hold":
			Host.SetButton(arg, true);
			break;
		case "release":
			Host.SetButton(arg, false);
			break;
		case "key":
			Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
			Host.Step();
			break;
		case "tap":
			Tap(arg);
			break;
		case "drag":
			int space = arg.LastIndexOf(' ');
			Drag(arg.Substring(0, space).Trim(), float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture));
			break;
		case "alert":
			EtceteraAndroid.AnswerAlert(arg);
			break;
		case "focus":
			Host.Focus(bool.Parse(arg));
			break;
		case "show":
			break;
		default:
			Print("unknown command: " + line);
			break;
		}
	}

	// Mouse down for a frame, then up for a frame, on the middle of the object's box.
	public static void Tap(string name)
	{
		Vector3 centre;
		if (find(name, out centre))
		{
			Vector3 screen = toScreen(centre);
			Host.SetMouse(screen, true);
			Host.Step();
			Host.SetMouse(screen, false);
			Host.Step();
		}
	}

	// Mouse down on the object, moved dx world units across over a few frames, released.
	public static void Drag(string name, float dx)
	{
		Vector3 centre;
		if (find(name, out centre))
		{
			Host.SetMouse(toScreen(centre), true);
			Host.Step();
			for (int i = 1; i <= DragMoves; i++)
			{
				Host.SetMouse(toScreen(centre + new Vector3(dx * i / DragMoves, 0, 0)), true);
				Host.Step();
			}
			Host.SetMouse(toScreen(centre + new Vector3(dx, 0, 0)), false);
			Host.Step();
		}
	}

	// Only an active UI object in view can be touched.
	static bool find(string name, out Vector3 centre)
	{
		centre = Vector3.zero;
		BoxCollider box = null;
		foreach (UI_BaseClass ui in UnityEngine.Object.FindObjectsOfType<UI_BaseClass>())
		{
			if (ui.name == name)
			{
				box = ui.GetComponent<BoxCollider>();
				break;
			}
		}
		if (!box)
		{
			Print("no object to touch: " + name);
			return false;
		}
		centre = box.bounds.center;
		Vector3 screen = toScreen(centre);
		if (screen.x < 0 || screen.x > Screen.width || screen.y < 0 || screen.y > Screen.height)
		{
			Print("out of view: " + name);
			return false;
		}
		return true;
	}

	static Vector3 toScreen(Vector3 world)
	{
		return InputManager.Instance.InputCamera.WorldToScreenPoint(world);
	}

	// The scene; in a level the hero and the HUD as its digits show it; in the menus the focus, language, volumes.
	public static string StateLine()
	{
		string line = "state: " + Application.loadedLevelName;
		if (GameSceneManager.Instance)
		{
			if (MainCharacter.Instance)
			{
				Vector3 pos = MainCharacter.Instance.transform.position;
				Vector2 speed = MainCharacter.Instance.Speed;
				line += " hero=" + num(pos.x) + "," + num(pos.y) + " speed=" + num(speed.x) + "," + num(speed.y)
					+ " hearts=" + ((int)_heartIndex.GetValue(MainCharacter.Instance) + 1);
			}
			LevelGUI gui = LevelGUI.Instance;
			string time = digits(gui.TimerDigitsArr);
			line += " score=" + int.Parse(digits(gui.ScoreDigitsArr)) + " coins=" + int.Parse(digits(gui.CoinsCountDigitsArr))
				+ " time=" + time.Substring(0, 1) + ":" + time.Substring(1) + " bullets=" + int.Parse(digits(gui.BulletCountDigitsArr));
		}
		else if (MainMenu.Instance)
		{
			int chapter = MainMenu.Instance.ChaptersItemScroller.CurrentItem;
			ItemScroller levels = MainMenu.Instance.ChapterItemsArr[chapter];
			line += " chapter=" + (chapter + 1) + " level=" + levels.ItemsArr[levels.CurrentItem].GetComponent<LevelIcon>().LevelId
				+ " language=" + LocalizeManager.Instance.LanguageId + " sfx=" + num(SoundManager.Instance.SFX_SENVolume)
				+ " music=" + num(SoundManager.Instance.MusicVolume);
		}
		return line;
	}

	// the digit sprites' frames, most significant first
	static string digits(PackedSprite[] digitsArr)
	{
		string text = "";
		foreach (PackedSprite digit in digitsArr)
		{
			text = digit.GetCurAnim().GetCurPosition() + text;
		}
		return text;
	}

	static string num(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
