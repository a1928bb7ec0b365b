/*
 * Runs the program through Main with commands fed on standard input, and checks that the start
 * goes from Boot to the main menu. It also loads every listed scene, menu, levels and story ids,
 * for 300 frames with no error lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start as a user runs it: commands on standard input, lines out.
public class StartTests
{
	[Fact]
	public void TheStartGoesOnToTheMainMenuAndPrintsItsState()
	{
		TextReader input = Console.In;
		// Main reads its commands from Console.In. The old reader is put back in finally so later
		// tests get the real input.
		Console.SetIn(new StringReader("wait 120\nshow\n"));
		try
		{
			Program.Main();
		}
		finally
		{
			Console.SetIn(input);
		}
		Assert.True(Play.Printed("scene: Boot"));
		Assert.True(Play.Printed("scene: MainMenu"));
		Assert.True(Play.Printed("fade: mainMenuIn"));
		Assert.Equal(2, Host.Lines.Count(l => l.StartsWith("state: MainMenu ")));
		Play.NoErrors();
	}

	[Theory]
	[InlineData("MainMenu")]
	[InlineData("1")]
	[InlineData("2")]
	[InlineData("3")]
	[InlineData("12")]
	[InlineData("24")]
	[InlineData("36")]
	[InlineData("0")]
	[InlineData("10")]
	[InlineData("22")]
	[InlineData("34")]
	public void EachSceneLoadsAndRuns300Frames(string scene)
	{
		Play.Fresh();
		Play.Do("load " + scene, "wait 300");
		Assert.True(Play.Printed("scene: " + scene));
		Play.NoErrors();
	}
}
