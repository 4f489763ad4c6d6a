/*
 * Runs the splash screen: the company logo grows and fades in each frame while the Menu scene
 * loads asynchronously after a one-second wait. On start it also begins cheat detection and
 * activates the Google Play Games platform.
 */
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class loadMenu : MonoBehaviour {
    public GameObject LogoCompany;
    CanvasGroup canvasAlpha;
    float alpha;
    /// <summary>
    /// Static, so other scenes can read it after this splash scene is unloaded.
    /// </summary>
    public static bool cheaterDetected;
    bool cheaterSended;

    float logoScale = 0.5f;
    private void Start()
    {
        canvasAlpha = LogoCompany.GetComponent<CanvasGroup>();

        StartCoroutine(loadMenuStart());

        cheaterDetected = false;
        // Both detectors report to the same handler, which acts only on the first detection.
        ObscuredCheatingDetector.StartDetection(onCheaterDetection);
        SpeedHackDetector.StartDetection(onCheaterDetection);

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    void onCheaterDetection()
    {
        // The handler acts once, even if several detections fire.
        if (cheaterSended == false)
        {
            cheaterDetected = true;
            // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden panels
            // tagged cheaterPanel can be found and shown.
            foreach (GameObject panel in Resources.FindObjectsOfTypeAll<GameObject>())
                if (panel.tag == "cheaterPanel")
                    panel.SetActive(true);
            GameAnalytics.NewDesignEvent("cheater", 1);
            cheaterSended = true;
        }
    }

    void Update()
    {
        // The logo grows 0.001 per frame up to 1.4. Alpha rises 0.02 per frame, so it reaches full
        // opacity in about 50 frames, and only while the scale is below 1.3.
        if (logoScale < 1.4f)
            logoScale += 0.001f;
        if (logoScale < 1.3f && alpha < 1)
            alpha += 0.02f;


        LogoCompany.transform.localScale = new Vector3(logoScale, logoScale, logoScale);
        canvasAlpha.alpha = alpha;
    }

    IEnumerator loadMenuStart()
    {
        yield return new WaitForSeconds(1);
        // The coroutine polls isDone each frame; the scene switches automatically when loading
        // finishes.
        AsyncOperation async = SceneManager.LoadSceneAsync("Menu");
        while (!async.isDone)
        {
            yield return null;
        }
    }

}
