using GooglePlayGames;
using UnityEngine;
using Xunit;

public class startTests {
	[Fact]
	public void theSplashGrowsAndFadesInTheLogoThenTheMenuStandsSignedIn () {
		game.reset(true);
		program.start();
		program.run(0.5f);
		Assert.Equal("Logo", scenes.current);
		Assert.InRange(scenes.logo.transform.localScale.x, 0.51f, 0.6f);
		Assert.InRange(scenes.logo.GetComponent<CanvasGroup>().alpha, 0.3f, 0.99f);

		program.run(0.6f);
		Assert.Equal("Menu", scenes.current);
		Assert.IsType<PlayGamesPlatform>(Social.Active);
		Assert.True(Social.localUser.authenticated);
		Assert.True(menuController.isAuth);
	}
}
