/*
 * drives the game through gameHost to send a result of steps and pickups, then checks what
 * follows: the leaderboard scores recorded by PlayGamesPlatform, the gold kept in ObscuredPrefs
 * and shown by the market, and the resource lines the program writes. each test first goes through
 * testGame.start, which by default empties the store.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class resultTests {
	/// <summary>
	/// the tap carries both numbers after colons, e.g. sendResult:150:20, and the tenth of a second
	/// run lets the result's work finish before any assert
	/// </summary>
	static void sendResult (int steps, int pickups) {
		gameHost.tap("sendResult:" + steps + ":" + pickups);
		gameHost.run(0.1f);
	}

	[Fact]
	public void aResultReachesTheLeaderboardAndPaysTheNewPlayerAndSnailRewards () {
		cameraController.gameStyle = 0;
		testGame.start();
		string output = testGame.output(() => sendResult(150, 20));
		// the score is steps plus pickups, 150 + 20 = 170, on the board used with gameStyle 0
		Assert.Equal(170, PlayGamesPlatform.Instance.scores["CgkIrtWPh9kVEAIQAQ"]);
		// 1 gold for snail and 50 for newPlayer give 51
		Assert.Equal("51", gameScenes.market.goldText.text);
		Assert.True(gameScenes.newPlayerRewardPanel.activeSelf);
		Assert.Contains("resource Source 1 gold achievment snail", output);
		Assert.Contains("resource Source 50 gold achievment newPlayer", output);
	}

	[Fact]
	public void eachAchievementPaysOnceWhenCompleted () {
		cameraController.gameStyle = 1;
		testGame.start();
		ObscuredPrefs.SetInt("countDays", 28);
		sendResult(950, 499);
		Assert.Equal(1449, PlayGamesPlatform.Instance.scores["CgkIrtWPh9kVEAIQAw"]);
		// with gameStyle 1 the score, 950 + 499 = 1449, goes to its own board, and the gameStyle 0
		// board gets nothing
		Assert.False(PlayGamesPlatform.Instance.scores.ContainsKey("CgkIrtWPh9kVEAIQAQ"));
		// snail 1, catcherButterflyes 1, newPlayer 50, frequentGuest 10, permanentResident 20
		Assert.Equal(82, ObscuredPrefs.GetInt("gold"));
		// tortoise and catcherCockroaches reach their totals
		sendResult(100, 1);
		// only the two newly completed achievements add gold, 82 to 84; the ones paid by the first
		// result are not paid again
		Assert.Equal(84, ObscuredPrefs.GetInt("gold"));
		Assert.Equal("84", gameScenes.market.goldText.text);
	}

	[Fact]
	public void withoutASignedInUserNothingIsReportedOrPaid () {
		testGame.start();
		// a freshly built platform, never authenticated, replaces the signed-in one left by start
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
		PlayGamesPlatform.Activate();
		sendResult(150, 20);
		Assert.Empty(PlayGamesPlatform.Instance.scores);
		Assert.Equal(0, ObscuredPrefs.GetInt("gold"));
	}

	[Fact]
	public void oneSendResultsObjectLivesAndWithoutItsPanelTheRewardIsSaved () {
		testGame.start();
		GameObject results = GameObject.FindWithTag("sendResults");
		SceneManager.LoadScene("Menu");
		gameHost.run(1);
		// loading the Menu again must not leave a second sendResults object beside the first
		Assert.Equal(new[] { results }, GameObject.FindGameObjectsWithTag("sendResults"));
		sendResult(150, 20);
		// with the panel not shown, the newPlayer reward is still marked in the store
		Assert.False(gameScenes.newPlayerRewardPanel.activeSelf);
		Assert.True(ObscuredPrefs.GetBool("newPlayer"));
	}
}
