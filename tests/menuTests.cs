/*
 * Tests the menu scene through its taps and stored prefs: detection of a pref altered by hand, the
 * options panel and its toggles, the music object across scene loads, the day count between
 * visits, the defaults of a fresh store, the order in which the back key closes panels, and the
 * debug reset. Most checks restart the game to see that prefs written before are read back.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class menuTests {
	[Fact]
	public void aValueAlteredByHandShowsTheCheaterPanelAndSendsOneEvent () {
		testGame.start();
		gameHost.tap("debugBuyButton");
		string[] lines = File.ReadAllLines(ObscuredPrefs.path);
		int gold = Array.FindIndex(lines, l => l.StartsWith("gold\t"));
		string[] parts = lines[gold].Split('\t');
		// Swapping the first character of the stored text between A and B changes the decoded
		// value. Its check then no longer matches, and reading gold reports cheating.
		parts[1] = (parts[1][0] == 'A' ? "B" : "A") + parts[1].Substring(1);
		lines[gold] = string.Join("\t", parts);
		File.WriteAllLines(ObscuredPrefs.path, lines);

		string output = testGame.output(() => testGame.start(false));
		Assert.True(gameScenes.cheaterPanel.activeSelf);
		// Exactly one matching output line proves the cheater design event is sent just once.
		Assert.Single(Regex.Matches(output, "design cheater"));
	}

	[Fact]
	public void optionsFadeInAndOutAndSaveTheToggles () {
		testGame.start();
		CanvasGroup options = gameScenes.optionsPanel.GetComponent<CanvasGroup>();
		AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
		gameHost.tap("ShowOptionsClick");
		gameHost.run(0.1f);
		Assert.InRange(options.alpha, 0.1f, 0.9f);
		gameHost.run(1);
		Assert.Equal(1, options.alpha);

		gameHost.tap("onMusicChange");
		Assert.False(music.isPlaying);
		gameHost.tap("onSoundChange");
		// Sound is stored by its toggle at once, before OK is tapped.
		Assert.Equal(0, ObscuredPrefs.GetInt("Sound"));
		gameHost.tap("OKClick");
		gameHost.run(1);
		Assert.False(gameScenes.optionsPanel.activeSelf);
		Assert.Equal(0, options.alpha);
		Assert.Equal(0, ObscuredPrefs.GetInt("Music"));

		testGame.start(false);
		Assert.False(gameScenes.menu.musicToggleObj.isOn);
		Assert.False(gameScenes.menu.soundToggleObj.isOn);
	}

	[Fact]
	public void oneMusicObjectLivesAcrossScenesAndFadesInTo06 () {
		testGame.start();
		GameObject music = GameObject.FindWithTag("Music");
		SceneManager.LoadScene("Menu");
		gameHost.run(6);
		// After Menu loads, the same music object is the only one tagged Music, and it is still
		// playing.
		Assert.Equal(new[] { music }, GameObject.FindGameObjectsWithTag("Music"));
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		Assert.InRange(music.GetComponent<AudioSource>().volume, 0.6f, 0.603f);
	}

	[Fact]
	public void daysPlayedGrowOnANewDayAndStartAgainAfterTwoDays () {
		testGame.start();
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// last visit: seconds ago, days ago; then countDays and adsViewed expected
		foreach (int[] visit in new[] { new[] { 86400, 1, 4, 0 }, new[] { 3 * 86400, 3, 1, 0 }, new[] { 60, 0, 3, 5 } }) {
			ObscuredPrefs.SetInt("lastTime", now - visit[0]);
			ObscuredPrefs.SetInt("lastDay", DateTime.Now.AddDays(-visit[1]).Day);
			ObscuredPrefs.SetInt("countDays", 3);
			ObscuredPrefs.SetInt("adsViewed", 5);
			testGame.start(false);
			Assert.Equal(visit[2], ObscuredPrefs.GetInt("countDays"));
			Assert.Equal(visit[3], ObscuredPrefs.GetInt("adsViewed"));
		}
	}

	[Fact]
	public void aFreshStoreGetsTheDefaultsAndTheSavedColourIsPutOnThePlayer () {
		testGame.start();
		Assert.Equal("playerTexture1", ObscuredPrefs.GetString("playerTexture"));
		Assert.Equal("whiteColor", ObscuredPrefs.GetString("playerColorName"));
		Assert.Equal(235f / 255f, ObscuredPrefs.GetColor("playerColor").g);
		// Going by the Purchased flags, colours 0 to 3 and texture 8 start unlocked.
		Assert.Equal("1111000010000000", ObscuredPrefs.GetString("Purchased"));
		Assert.True(ObscuredPrefs.HasKey("gold"));
		Assert.Equal("0", gameScenes.market.goldText.text);
		Assert.Equal(235f / 255f, gameScenes.player.GetComponent<MeshRenderer>().material.color.g);
		Assert.Equal("playerTexture1", gameScenes.market.playerTexture.GetComponent<MeshRenderer>().material.name);

		ObscuredPrefs.SetColor("playerColor", new Color(1, 0, 0));
		testGame.start(false);
		Assert.Equal(0, gameScenes.player.GetComponent<MeshRenderer>().material.color.g);
	}

	[Fact]
	public void theBackKeyClosesTheNoConnectionPanelThenTheShopThenTheOptions () {
		testGame.start();
		gameHost.tap("ShowMarketClick");
		gameHost.run(1);
		gameHost.tap("hasNotConnection");
		// Each back press closes only the topmost panel: first the no-connection panel, leaving
		// the shop open.
		gameHost.tap("Escape");
		gameHost.run(0.1f);
		Assert.False(gameScenes.checkInetPanel.activeSelf);
		Assert.True(gameScenes.marketPanel.activeSelf);
		gameHost.tap("Escape");
		gameHost.run(1);
		Assert.False(gameScenes.marketPanel.activeSelf);

		gameHost.tap("ShowOptionsClick");
		gameHost.run(1);
		gameHost.tap("Escape");
		gameHost.run(1);
		Assert.False(gameScenes.optionsPanel.activeSelf);
	}

	[Fact]
	public void theDebugButtonGives50GoldAndResets () {
		testGame.start();
		ObscuredPrefs.SetInt("adsViewed", 15);
		ObscuredPrefs.SetBool("newPlayer", true);
		ObscuredPrefs.SetString("Purchased", "1111111111111111");
		// The ad button is disabled first so the test can see the reset make it interactable
		// again.
		gameHost.tap("disableAdButton");
		gameHost.tap("debugBuyButton");
		Assert.Equal("50", gameScenes.market.goldText.text);
		Assert.Equal(0, ObscuredPrefs.GetInt("adsViewed"));
		Assert.False(ObscuredPrefs.GetBool("newPlayer"));
		Assert.Equal("1111000010000000", ObscuredPrefs.GetString("Purchased"));
		// The debug reset removes these four keys entirely rather than setting them.
		Assert.DoesNotContain(new[] { "playerColorName", "playerColor", "Music", "Sound" }, ObscuredPrefs.HasKey);
		Assert.True(gameScenes.menu.showAdButton.interactable);
	}
}
