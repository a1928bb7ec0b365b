using Xunit;

public class SmokeTests
{
	[Fact]
	public void BootGoesOnToTheMainMenu()
	{
		Play.Fresh();
		Assert.True(Play.Printed("scene: MainMenu"));
		Assert.True(Play.Printed("fade: mainMenuIn"));
		Play.NoErrors();
	}
}
