// Stand-in for the Unity engine (UnityEngine): application, scenes, screen, time, prefs, debug output and social platform.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer,
		WindowsEditor, IPhonePlayer, PS3, XBOX360, Android, LinuxPlayer, FlashPlayer, MetroPlayerX86, WP8Player
	}

	public static class Application
	{
		/// <summary>
		/// Unity reports the platform the player actually runs on, while this stub always reports
		/// Android.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get { return World.LoadedLevelName; } }
		public static int loadedLevel { get { return World.LoadedLevel; } }

		public static void LoadLevel(string name) { World.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { World.RequestLoad(name, true); }

		/// <summary>
		/// Unity closes the running player here (and ignores the call in the editor), but this stub
		/// only raises a host flag and prints.
		/// </summary>
		public static void Quit()
		{
			Host.QuitRequested = true;
			Host.Print("quit");
		}

		public static void OpenURL(string url) { Host.Print("url: " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// Unity reports the real screen size, while this stub fixes it at 1136 by 640.
		/// </summary>
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
		public static bool fullScreen = true;
	}

	public static class Time
	{
		/// <summary>
		/// Unity measures elapsed real time, scaled and capped by maximumDeltaTime; here every
		/// frame lasts exactly the host's frame time, and maximumDeltaTime caps nothing.
		/// </summary>
		public static float deltaTime { get { return Host.FrameTime; } }
		public static float time { get { return (float)(World.FrameCount * (double)Host.FrameTime); } }
		public static int frameCount { get { return World.FrameCount; } }
		public static float maximumDeltaTime = 1 / 3f;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void SetFloat(string key, float value) { _values[key] = value; }
		public static void SetString(string key, string value) { _values[key] = value; }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void DeleteKey(string key) { _values.Remove(key); }
		public static void DeleteAll() { _values.Clear(); }
		/// <summary>
		/// Unity writes the preferences to disk here; this stub keeps them only in memory, so they
		/// are gone when the process ends.
		/// </summary>
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print("log: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Host.Print("warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Host.Print("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	// A local user that signs in at once; reported progress and scores are kept and printed.
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get { return "Player"; } }
			public string id { get { return "local"; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Host.Print("signed in");
				callback?.Invoke(true);
			}

			internal void SignOut() { authenticated = false; }
		}

		static readonly LocalUser _localUser = new LocalUser();
		internal static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		internal static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		public static ILocalUser localUser { get { return _localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Progress[achievementID] = progress;
			Host.Print("achievement: " + achievementID + " " + progress.ToString("0.###", CultureInfo.InvariantCulture));
			callback?.Invoke(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Scores[board] = score;
			Host.Print("score: " + board + " " + score);
			callback?.Invoke(true);
		}

		public static void ShowAchievementsUI() { Host.Print("achievements ui"); }
		public static void ShowLeaderboardUI() { Host.Print("leaderboard ui"); }

		internal static void Clear()
		{
			Progress.Clear();
			Scores.Clear();
			_localUser.SignOut();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}
