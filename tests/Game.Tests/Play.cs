using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the start does: a fresh Boot that goes on to the main menu.
public static class Play
{
	public static void Fresh()
	{
		// Tests that change the version put Free back; setting it here too keeps one test from
		// starting in another's version.
		PortalManager.MyVersionType = VersionTypes.Free;
		Program.Start();
		Host.Run(120);
	}

	// a fresh game, level 1 picked in the main menu
	public static void Level1(bool gun)
	{
		Fresh();
		PurchaseManager.Instance.GunUnlocked = gun;
		Do("tap Play", "wait 60", "tap Chapters", "wait 60", "tap Chapter1Levels", "wait 30");
	}

	public static bool Sounding(string clip)
	{
		// a.clip is checked first, as a source may have no clip.
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip && a.clip.name == clip);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Execute(command);
		}
	}

	public static bool Printed(string line)
	{
		return Host.Lines.Contains(line);
	}

	public static void NoErrors()
	{
		Assert.DoesNotContain(Host.Lines, l => l.StartsWith("error:"));
	}
}
