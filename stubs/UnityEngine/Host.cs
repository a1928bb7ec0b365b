// Stand-in for the Unity engine (UnityEngine): the host's handle on the engine (scenes, frames, input, output).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 60f;

		public static Action<string> Out = Console.WriteLine;
		public static readonly List<string> Lines = new List<string>();
		public static bool QuitRequested;

		internal static void Print(string line)
		{
			Lines.Add(line);
			Out?.Invoke(line);
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!World.Scenes.ContainsKey(name)) World.SceneOrder.Add(name);
			World.Scenes[name] = build;
		}

		public static void LoadLevel(string name) { Application.LoadLevel(name); }
		public static void Step() { World.Step(); }

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Clear()
		{
			World.Clear();
			Input.Clear();
			Social.Clear();
			PlayerPrefs.DeleteAll();
			Random.Reset();
			Lines.Clear();
			QuitRequested = false;
			Screen.fullScreen = true;
			global::Store.Clear();
			global::AdColony.Clear();
			global::EtceteraAndroid.Clear();
		}

		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void SetMouse(Vector3 screenPos, bool down) { Input.SetMouse(screenPos, down); }

		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour mb in World.LiveScripts()) Messages.Send(mb, "OnApplicationFocus", focus);
		}

		public static void MakePrefab(GameObject go) { World.MakePrefab(go); }
	}
}
