/*
 * Reports a finished run's steps and pickups to Google Play Games leaderboards and achievements,
 * then pays in-game gold for each achievement that became completed during that report. sendResult
 * starts a coroutine which, when the local user is signed in, loads every achievement's completion
 * state, submits a score and the unlock or increment calls, then loads the states again. IDs that
 * went from incomplete to complete earn their achievRewards amount, added to the "gold" preference
 * and logged with GameAnalytics under the matching achievNames label. Start keeps one persistent
 * instance and fills both dictionaries, so it has to run before any result is sent.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GooglePlayGames;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using UnityEngine.SocialPlatforms;
public class newPlayerController : MonoBehaviour {
    /// <summary>
    /// Result of the tag search in Start, used only there to decide whether this copy survives.
    /// </summary>
    GameObject[] sendResultsObj;

    /// <summary>
    /// Gold paid per achievement ID; it holds the same seventeen keys as achievNames, and the
    /// payout loop reads both by indexer.
    /// </summary>
    public Dictionary<string, int> achievRewards;
    /// <summary>
    /// Readable label per achievement ID, passed to GameAnalytics as the item of the gold resource
    /// event.
    /// </summary>
    public Dictionary<string, string> achievNames;

    /// <summary>
    /// Shown when the newPlayer achievement is reported successfully; if it is not assigned, a
    /// preference flag is stored instead.
    /// </summary>
    public GameObject newPlayerRewardPanel;

	// Use this for initialization
	void Start () {
        // A copy loaded with a later scene finds the persisting object plus itself, so it sees
        // more than one tagged object and removes itself; the first copy survives scene changes.
        sendResultsObj = GameObject.FindGameObjectsWithTag("sendResults");
        if (sendResultsObj.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
        // Runs only on the surviving copy, so the dictionaries exist just on the persistent
        // instance.
        achievmentsInit();
    }

    void achievmentsInit()
    {
        achievRewards = new Dictionary<string, int>();
        achievRewards.Add("CgkIrtWPh9kVEAIQBA", 1);
        achievRewards.Add("CgkIrtWPh9kVEAIQBQ", 10);
        achievRewards.Add("CgkIrtWPh9kVEAIQAg", 20);
        
        achievRewards.Add("CgkIrtWPh9kVEAIQBg", 1);
        achievRewards.Add("CgkIrtWPh9kVEAIQBw", 3);
        achievRewards.Add("CgkIrtWPh9kVEAIQEA", 10);
        achievRewards.Add("CgkIrtWPh9kVEAIQEQ", 20);

        achievRewards.Add("CgkIrtWPh9kVEAIQCQ", 1);
        achievRewards.Add("CgkIrtWPh9kVEAIQCg", 10);
        achievRewards.Add("CgkIrtWPh9kVEAIQCw", 20);

        achievRewards.Add("CgkIrtWPh9kVEAIQDA", 1);
        achievRewards.Add("CgkIrtWPh9kVEAIQDQ", 3);
        achievRewards.Add("CgkIrtWPh9kVEAIQEg", 10);
        achievRewards.Add("CgkIrtWPh9kVEAIQEw", 20);

        achievRewards.Add("CgkIrtWPh9kVEAIQDg", 10);
        achievRewards.Add("CgkIrtWPh9kVEAIQDw", 20);

        achievRewards.Add("CgkIrtWPh9kVEAIQFA", 50);

        achievNames = new Dictionary<string, string>();
        achievNames.Add("CgkIrtWPh9kVEAIQBA", "snail");
        achievNames.Add("CgkIrtWPh9kVEAIQBQ", "cat");
        achievNames.Add("CgkIrtWPh9kVEAIQAg", "cheetah");

        achievNames.Add("CgkIrtWPh9kVEAIQBg", "tortoise");
        achievNames.Add("CgkIrtWPh9kVEAIQBw", "rabbit");
        achievNames.Add("CgkIrtWPh9kVEAIQEA", "zebra");
        achievNames.Add("CgkIrtWPh9kVEAIQEQ", "antelope");

        achievNames.Add("CgkIrtWPh9kVEAIQCQ", "catcherButterflyes");
        achievNames.Add("CgkIrtWPh9kVEAIQCg", "catcherChicks");
        achievNames.Add("CgkIrtWPh9kVEAIQCw", "catcherElephants");

        achievNames.Add("CgkIrtWPh9kVEAIQDA", "catcherCockroaches");
        achievNames.Add("CgkIrtWPh9kVEAIQDQ", "catcherSquirrels");
        achievNames.Add("CgkIrtWPh9kVEAIQEg", "catcherBoars");
        achievNames.Add("CgkIrtWPh9kVEAIQEw", "catcherRhinos");

        achievNames.Add("CgkIrtWPh9kVEAIQDg", "frequentGuest");
        achievNames.Add("CgkIrtWPh9kVEAIQDw", "permanentResident");

        achievNames.Add("CgkIrtWPh9kVEAIQFA", "newPlayer");
    }
   
    /// <summary>
    /// Public entry for a finished run; the coroutine lets the caller return at once while the
    /// platform callbacks complete later.
    /// </summary>
    public void sendResult(ObscuredInt steps, ObscuredInt pickups) {
        StartCoroutine(sendResultCor(steps, pickups));
    }

    public IEnumerator sendResultCor(ObscuredInt steps, ObscuredInt pickups)
    {

        // Defers all reporting by one frame before checking sign-in.
        yield return null;
            // When the user is not signed in, nothing is reported and no gold is paid.
            if (Social.localUser.authenticated)
            {


                // Snapshot of completion per achievement ID before this run's reports, later
                // compared with a second load to detect new unlocks.
                Dictionary<string, bool> previousCompleted = new Dictionary<string, bool>();
                Social.LoadAchievements((IAchievement[] achievements) =>
                {

                    // An empty load skips everything below, including the leaderboard score.
                    if (achievements.Length > 0)
                    {
                        foreach (IAchievement a in achievements)
                        {
                            previousCompleted[a.id] = a.completed;
                        }


                        // Game style 0 reports to one leaderboard and any other value to the
                        // other; the score is the sum, so 120 steps and 30 pickups submit 150.
                        if (cameraController.gameStyle == 0)
                        {
                            Social.ReportScore(steps + pickups, "CgkIrtWPh9kVEAIQAQ", (bool success) =>
                            {
                            });
                        }
                        else
                        {
                            Social.ReportScore(steps + pickups, "CgkIrtWPh9kVEAIQAw", (bool success) =>
                            {
                            });
                        }



                        // Threshold achievements are unlocked outright with 100 percent progress
                        // once a single run reaches 100, 1000 or 10000 steps, and only while still
                        // incomplete in the snapshot.
                        if (steps >= 100 && previousCompleted["CgkIrtWPh9kVEAIQBA"] == false)
                        {
                            Social.ReportProgress("CgkIrtWPh9kVEAIQBA", 100.0, (bool success) =>
                            {
                            });
                        }
                        if (steps >= 1000 && previousCompleted["CgkIrtWPh9kVEAIQBQ"] == false)
                        {

                            Social.ReportProgress("CgkIrtWPh9kVEAIQBQ", 100.0, (bool success) =>
                            {
                            });
                        }
                        if (steps >= 10000 && previousCompleted["CgkIrtWPh9kVEAIQAg"] == false)
                        {

                            Social.ReportProgress("CgkIrtWPh9kVEAIQAg", 100.0, (bool success) =>
                            {
                            });
                        }

                        // Incremental achievements accumulate across runs; these two receive the
                        // raw step count.
                        if (previousCompleted["CgkIrtWPh9kVEAIQBg"] == false)
                        {

                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQBg", steps, (bool success) =>
                            {
                            });

                        }

                        if (previousCompleted["CgkIrtWPh9kVEAIQBw"] == false)
                        {

                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQBw", steps, (bool success) =>
                            {
                            });

                        }

                        // Integer division then floor: 1234 steps adds 123 here and 12 in the next
                        // block, and fewer than 10 steps adds 0.
                        if (previousCompleted["CgkIrtWPh9kVEAIQEA"] == false)
                        {

                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQEA", (int)Mathf.Floor(steps / 10), (bool success) =>
                            {
                            });

                        }

                        if (previousCompleted["CgkIrtWPh9kVEAIQEQ"] == false)
                        {

                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQEQ", (int)Mathf.Floor(steps / 100), (bool success) =>
                            {
                            });

                        }

                        // The pickup achievements mirror the step ones: thresholds of 100, 1000
                        // and 10000, then raw, divided by 10 and divided by 100 increments.
                        if (pickups >= 100 && previousCompleted["CgkIrtWPh9kVEAIQCQ"] == false)
                        {
                            // Achievement unlocked
                            Social.ReportProgress("CgkIrtWPh9kVEAIQCQ", 100.0, (bool success) =>
                            {
                            });
                        }
                        if (pickups >= 1000 && previousCompleted["CgkIrtWPh9kVEAIQCg"] == false)
                        {
                            Social.ReportProgress("CgkIrtWPh9kVEAIQCg", 100.0, (bool success) =>
                            {
                            });
                        }
                        if (pickups >= 10000 && previousCompleted["CgkIrtWPh9kVEAIQCw"] == false)
                        {
                            Social.ReportProgress("CgkIrtWPh9kVEAIQCw", 100.0, (bool success) =>
                            {
                            });
                        }

                        if (previousCompleted["CgkIrtWPh9kVEAIQDA"] == false)
                        {
                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQDA", pickups, (bool success) =>
                            {
                            });

                        }

                        if (previousCompleted["CgkIrtWPh9kVEAIQDQ"] == false)
                        {
                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQDQ", pickups, (bool success) =>
                            {
                            });

                        }

                        if (previousCompleted["CgkIrtWPh9kVEAIQEg"] == false)
                        {

                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQEg", (int)Mathf.Floor(pickups / 10), (bool success) =>
                            {
                            });

                        }

                        if (previousCompleted["CgkIrtWPh9kVEAIQEw"] == false)
                        {

                            ((PlayGamesPlatform)Social.Active).IncrementAchievement("CgkIrtWPh9kVEAIQEw", (int)Mathf.Floor(pickups / 100), (bool success) =>
                            {
                            });

                        }

                        // Reported on every run until it shows as completed, so the first
                        // signed-in run with a non-empty load unlocks it.
                        if (previousCompleted["CgkIrtWPh9kVEAIQFA"] == false)
                        {

                            Social.ReportProgress("CgkIrtWPh9kVEAIQFA", 100.0, (bool success) =>
                            {
                                // Only a successful report shows the reward panel, or sets the
                                // "newPlayer" flag when no panel is assigned.
                                if (success)
                                {
                                    if (newPlayerRewardPanel != null)
                                    {
                                        newPlayerRewardPanel.SetActive(true);
                                    }
                                    else
                                    {
                                        ObscuredPrefs.SetBool("newPlayer",true);
                                    }
                                }
                            });
                        }

                        // countDays comes from the obscured preferences; reaching 7 unlocks one
                        // achievement and 28 another.
                        if (ObscuredPrefs.GetInt("countDays") >= 7 && previousCompleted["CgkIrtWPh9kVEAIQDg"] == false)
                        {
                            Social.ReportProgress("CgkIrtWPh9kVEAIQDg", 100.0, (bool success) =>
                            {
                            });
                        }

                        if (ObscuredPrefs.GetInt("countDays") >= 28 && previousCompleted["CgkIrtWPh9kVEAIQDw"] == false)
                        {
                            Social.ReportProgress("CgkIrtWPh9kVEAIQDw", 100.0, (bool success) =>
                            {
                            });
                        }


                        //AFTER ALL ACHIEVMENTS!!
                        Dictionary<string, bool> completed = new Dictionary<string, bool>();
                        // Second load after all reports, so the comparison below can see which
                        // achievements changed state in this run.
                        Social.LoadAchievements((IAchievement[] achievements2) =>
                        {

                            if (achievements.Length > 0)
                            {
                                foreach (IAchievement a in achievements2)
                                {
                                    completed[a.id] = a.completed;
                                }

                                foreach (KeyValuePair<string, bool> ach in previousCompleted)
                                {
                                    // Gold is paid only for a false-to-true change between the two
                                    // loads; for example, if the 1000-step achievement flips, gold
                                    // rises by 10, and already completed achievements pay nothing
                                    // again.
                                    if (previousCompleted[ach.Key] != completed[ach.Key] && completed[ach.Key] == true)
                                    {
                                        ObscuredPrefs.SetInt("gold", ObscuredPrefs.GetInt("gold") + achievRewards[ach.Key]);
                                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "gold", achievRewards[ach.Key], "achievment", achievNames[ach.Key]);
                                    }

                                }
                                // Refreshes the gold shown by the market controller on the main
                                // camera, when that camera exists.
                                GameObject cameraObj = GameObject.FindWithTag("MainCamera");
                                if (cameraObj != null)
                                {
                                    marketController markC = cameraObj.GetComponent<marketController>();
                                    markC.getGold();

                                }
                            }
                        });

                    }
                });

            }
    }
}
