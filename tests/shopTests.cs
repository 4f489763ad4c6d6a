/*
 * exercises the market through gameHost taps: the shop panel fading in and out with its boxes'
 * material alpha following the panel's CanvasGroup, switching tabs, buying abilities with gold
 * that counts down on screen, rewarded ads and their view limit, and colour and texture swatches
 * with their purchase flags. gold is seeded straight into ObscuredPrefs, and the tests read back
 * the store, the market's texts and button states, and the resource lines written to the console.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class shopTests {
	/// <summary>
	/// the alpha of this colour is what the shop fades drive
	/// </summary>
	static Color boxColour (GameObject box) {
		return box.GetComponent<MeshRenderer>().material.color;
	}

	[Fact]
	public void theShopFadesInWithItsBoxesSwitchesTabsAndFadesOut () {
		testGame.start();
		marketController market = gameScenes.market;
		CanvasGroup shop = gameScenes.marketPanel.GetComponent<CanvasGroup>();
		gameHost.tap("ShowMarketClick");
		gameHost.run(0.1f);
		// a tenth of a second in, the fade is under way, neither 0 nor 1
		Assert.InRange(shop.alpha, 0.1f, 0.9f);
		// the box fades in step with the panel
		Assert.Equal(shop.alpha, boxColour(market.box).a);
		gameHost.run(1);
		Assert.Equal(1, boxColour(market.boxTexture).a);

		gameHost.tap("cubicColorsClick");
		Assert.True(market.cubicColors.activeSelf);
		Assert.False(market.abilities.activeSelf);
		// the button of the tab on show is disabled
		Assert.False(market.cubicColorButton.interactable);
		gameHost.tap("abilitiesClick");
		Assert.True(market.abilities.activeSelf);
		Assert.False(market.cubicColors.activeSelf);
		Assert.False(market.abilitiesButton.interactable);

		gameHost.tap("OKMarketClick");
		gameHost.run(1);
		Assert.False(gameScenes.marketPanel.activeSelf);
		// after fading out the panel is deactivated and the box is fully transparent
		Assert.Equal(0, boxColour(market.box).a);
	}

	[Fact]
	public void abilitiesCostTheirGoldThatCountsDown () {
		testGame.start();
		marketController market = gameScenes.market;
		ObscuredPrefs.SetInt("gold", 28);
		gameHost.tap("getGold");
		string output = testGame.output(() => {
			gameHost.tap("buyLife");
			gameHost.run(0.3f);
			// the shown gold counts down over time, so part way through it sits strictly between
			// the starting 28 and the final 13
			Assert.InRange(int.Parse(market.goldText.text), 14, 27);
			gameHost.run(1);
		});
		// 28 less the 15 paid for the extra life leaves 13
		Assert.Equal("13", market.goldText.text);
		Assert.Equal("1", market.extralifeText.text);
		Assert.Equal(1, ObscuredPrefs.GetInt("extralife"));
		Assert.Contains("resource Sink 15 gold shop buyExtraLife", output);
		Assert.Contains("resource Source 1 extralife shop buyExtraLife", output);

		gameHost.tap("buySlowMo");
		gameHost.run(1);
		gameHost.tap("buyX2Score");
		gameHost.run(1);
		// the remaining 13 gold covers slow motion and double score together, leaving 0
		Assert.Equal("0", market.goldText.text);
		Assert.Equal(1, ObscuredPrefs.GetInt("slowmo"));
		Assert.Equal(1, ObscuredPrefs.GetInt("x2score"));
		Assert.False(market.x2scoreButton.interactable);
		// with its button disabled, a second double score is not bought
		gameHost.tap("buyX2Score");
		Assert.Equal(1, ObscuredPrefs.GetInt("x2score"));
	}

	[Fact]
	public void aFinishedAdGives7GoldUntil15ViewsAndWithNoAdTheNoConnectionPanelOpens () {
		testGame.start();
		marketController market = gameScenes.market;
		Advertisement.noAdToBeHad = true;
		gameHost.tap("ShowRewardedAd");
		// with no ad to be had, the no-connection panel is still closed at 5 seconds and open by 7
		gameHost.run(5);
		Assert.False(gameScenes.checkInetPanel.activeSelf);
		gameHost.run(2);
		Assert.True(gameScenes.checkInetPanel.activeSelf);
		gameHost.tap("okNotConnection");
		Assert.False(gameScenes.checkInetPanel.activeSelf);

		Advertisement.noAdToBeHad = false;
		// from 13 views, one finished ad pays 7 and keeps the button on; the next reaches 15 and
		// turns it off
		ObscuredPrefs.SetInt("adsViewed", 13);
		gameHost.tap("ShowRewardedAd");
		gameHost.run(1);
		Assert.Equal("7", market.goldText.text);
		Assert.True(market.showAdButton.interactable);
		gameHost.tap("ShowRewardedAd");
		gameHost.run(1);
		Assert.Equal(15, ObscuredPrefs.GetInt("adsViewed"));
		Assert.False(market.showAdButton.interactable);
		Assert.Equal(1, Localization.Internal.selected[-1591028636]);
		// once the limit is reached a tap pays nothing: the two finished ads give 7 + 7 = 14
		gameHost.tap("ShowRewardedAd");
		gameHost.run(1);
		Assert.Equal("14", market.goldText.text);
	}

	[Fact]
	public void aFreeSwatchIsAppliedAndALockedOneOnlyOnceBought () {
		testGame.start();
		gameHost.tap("ShowMarketClick");
		gameHost.run(1);
		gameHost.tap("cubicColorsClick");
		gameHost.run(0.1f);
		// blue is free and unlocked, gold is locked
		Assert.False(gameScenes.swatches["blueColor"].GetComponent<selectColorController>().lockObject.activeSelf);
		Assert.True(gameScenes.swatches["goldColor"].GetComponent<selectColorController>().lockObject.activeSelf);
		gameHost.tap("blueColor");
		gameHost.tap("goldColor");
		gameHost.tap("playerTexture2");
		gameHost.tap("buyColorClick");
		// with no gold the locked colour and the second texture are not bought, so blue is applied
		// and playerTexture1 stays stored
		gameHost.tap("OKMarketClick");
		gameHost.run(1);
		Assert.Equal(1, gameScenes.player.GetComponent<MeshRenderer>().material.color.b);
		Assert.Equal("blueColor", ObscuredPrefs.GetString("playerColorName"));
		Assert.Equal("playerTexture1", ObscuredPrefs.GetString("playerTexture"));
		Assert.Equal("1111000010000000", ObscuredPrefs.GetString("Purchased"));

		ObscuredPrefs.SetInt("gold", 30);
		gameHost.tap("ShowMarketClick");
		gameHost.run(1);
		gameHost.tap("buyColorClick");
		gameHost.tap("buyTextureClick");
		// colour and texture together cost 30 - 5 = 25 gold, and two more flags in Purchased turn
		// to 1
		Assert.Equal(5, ObscuredPrefs.GetInt("gold"));
		Assert.Equal("1111100011000000", ObscuredPrefs.GetString("Purchased"));
		Assert.False(gameScenes.swatches["goldColor"].GetComponent<selectColorController>().lockObject.activeSelf);
		gameHost.tap("OKMarketClick");
		gameHost.run(1);

		// a restart that keeps the store must bring back the bought gold colour and the second
		// texture
		testGame.start(false);
		Assert.Equal(0.2f, gameScenes.player.GetComponent<MeshRenderer>().material.color.b);
		Assert.Equal("playerTexture2", gameScenes.market.playerTexture.GetComponent<MeshRenderer>().material.name);
	}
}
