/*
 * starts the program on an empty store and checks the Logo splash half a second in, already
 * scaling up and fading in, then the Menu by 1.1 seconds with Play Games active and the user
 * signed in.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class startTests {
	[Fact]
	public void theSplashGrowsAndFadesInTheLogoThenTheMenuStandsSignedIn () {
		testGame.reset(true);
		gameHost.start();
		gameHost.run(0.5f);
		Assert.Equal("Logo", gameScenes.current);
		Assert.InRange(gameScenes.logo.transform.localScale.x, 0.51f, 0.6f);
		Assert.InRange(gameScenes.logo.GetComponent<CanvasGroup>().alpha, 0.3f, 0.99f);

		gameHost.run(0.6f);
		Assert.Equal("Menu", gameScenes.current);
		Assert.IsType<PlayGamesPlatform>(Social.Active);
		Assert.True(Social.localUser.authenticated);
		Assert.True(menuController.isAuth);
	}
}
