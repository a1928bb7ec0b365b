using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the start does: a fresh Boot that goes on to the main menu.
public static class Play
{
	public static void Fresh()
	{
		PortalManager.MyVersionType = VersionTypes.Free;
		Program.Start();
		Host.Run(120);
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
		Assert.Empty(Host.Lines.Where(l => l.StartsWith("error:")));
	}
}
