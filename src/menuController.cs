/*
 * Runs the main menu. At start it begins platform sign-in, restores the music and sound toggles,
 * updates the day streak and the daily ad counter, and seeds the default player look. The options
 * panel fades in and out like the market, and Escape closes the topmost open panel through the
 * marketController on the same object, or kills the process when none is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;


public class menuController : MonoBehaviour {
	
	#region Variables
	/// <summary>
	/// Set asynchronously by the sign-in callback, so it reads false until authentication returns.
	/// </summary>
	public static bool isAuth = false;
	public GUISkin skin;
	
	private CanvasGroup canvasAlpha;
	public GameObject optionsPanel;
	public GameObject cheaterPanel;
	public GameObject marketPanel;
	public GameObject checkInetPanel;
	
	public Button showAdButton;
	
	private bool MusicOn;
	private bool SoundOn;
	
	public Toggle musicToggleObj;
	public Toggle soundToggleObj;
	
	public Text Debug;
	
	public static bool cheaterDetected = false;
	
	public GameObject clickSound;
	public AudioClip clickClip;
	
	private bool cheaterSended = false;
	
	#endregion
	
	#region UnityMethods - THIS ARE METHODS FROM THE INSPECTOR
	///^ UNITY METHODS
	
	// Use this for initialization
	void Start () {
		isAuth = false;
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				isAuth = true;
			} else {
				isAuth = false;
			}
		});
		
		// MENU
		canvasAlpha = optionsPanel.GetComponent<CanvasGroup>();
		canvasAlpha.alpha = 0;
		
		if(!ObscuredPrefs.HasKey("Sound")){
			ObscuredPrefs.SetInt("Sound", 1);
		}
		
		// A toggle is on when its stored value is 1 or its key is absent, so a fresh install
		// starts with both on; the Sound key is created just above.
		musicToggleObj.isOn = (ObscuredPrefs.GetInt("Music") == 1) ? true : !ObscuredPrefs.HasKey ("Music");
		
		soundToggleObj.isOn = (ObscuredPrefs.GetInt("Sound") == 1) ? true : !ObscuredPrefs.HasKey ("Sound");		
		
		
		checkPlayedDays();
		
		cheaterDetected = false;
		
		defaultSetup();
	}
	
	void onCheaterDetection() {
		// Runs only once, so the design event and the panel are not triggered again on repeated
		// detections.
		if(!cheaterSended) {
			cheaterDetected = true;
			cheaterPanel.SetActive(true);
			GameAnalytics.NewDesignEvent("cheater", 1);
			cheaterSended = true;
		}
	}
	
	
	public void cheaterQuit() {
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	
	/// <summary>
	/// Writes each default only when its key is absent, so a saved look is never overwritten.
	/// </summary>
	public void defaultSetup() {
		if(!ObscuredPrefs.HasKey("playerTexture")) {
			ObscuredPrefs.SetString("playerTexture", "playerTexture1");
		}
		if(!ObscuredPrefs.HasKey("playerColorName")) {
			ObscuredPrefs.SetString("playerColorName", "whiteColor");
		}
		if(!ObscuredPrefs.HasKey("playerColor")) {
			ObscuredPrefs.SetColor("playerColor", new Color(235f/255f, 235f/255f, 235f/255f));
		}
	}
	
	void Update() {
		
		// Escape priority: the connection panel first, then the market, then the options panel;
		// with none open the process is killed.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			
			marketController mark = GetComponent<marketController>();
			
			if(checkInetPanel.activeSelf){
				mark.okNotConnection();
			} else 
			if(!optionsPanel.activeSelf){
				
				if(!marketPanel.activeSelf){
					System.Diagnostics.Process.GetCurrentProcess().Kill();
				} else {
					mark.OKMarketClick();
				}
				
			} else {
				OKClick();
			}
			
			
		}
		
	}
	
	#endregion
	
	#region IEnumerator - THIS ARE CUSTOM METHODS
	
	/// <summary>
	/// Stores seconds since the Unix epoch. A visit less than 172800 s (two days) after the last
	/// one on a different day of the month increments countDays; a longer gap resets it to 1.
	/// Example: last visit 30 hours ago on the 14th, now the 15th, so the count increments.
	/// </summary>
	void checkPlayedDays() {
		int lastTime = ObscuredPrefs.GetInt ("lastTime");
		int lastDay = ObscuredPrefs.GetInt ("lastDay");
		int countDays = ObscuredPrefs.GetInt ("countDays");
		
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		int curTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds; // in seconds
		
		int diffTime = curTime - lastTime;
		
		if (diffTime < 172800) { //if last date less than 2 days
			if (System.DateTime.Now.Day != lastDay) { //if the next day +1
				ObscuredPrefs.SetInt ("countDays", countDays + 1); //save next day
			}
		} else {
			ObscuredPrefs.SetInt ("countDays", 1);
		}
		
		// The ad counter is cleared whenever the local day of the month changes, regardless of the
		// gap.
		if (System.DateTime.Now.Day != lastDay) { 
			//reset ad's on next day
			ObscuredPrefs.SetInt ("adsViewed", 0);
		}
		
		ObscuredPrefs.SetInt ("lastTime", curTime);
		ObscuredPrefs.SetInt ("lastDay", System.DateTime.Now.Day);
	}
	
	private IEnumerator showOptions() {
		yield return null;
		if(canvasAlpha.alpha < 1) {
			canvasAlpha.alpha += 0.05f;
			StartCoroutine(showOptions());
		}
	}
	
	private IEnumerator hideOptions() {
		yield return null;
		// Unlike showOptions, this subtracts before checking, then deactivates the panel at 0 or
		// schedules the next frame.
		canvasAlpha.alpha -= 0.05f;
		if(canvasAlpha.alpha <= 0) {
			optionsPanel.SetActive(false);
		}else {
			StartCoroutine (hideOptions());
		}
	}
	
	public void OKClick() {
		// Saves the toggles only once the fade-in has finished, so clicks during a fade are
		// ignored.
		if(canvasAlpha.alpha == 1){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			//binary - save setup
			ObscuredPrefs.SetInt ("Music", musicToggleObj.isOn ? 1 : 0);
			ObscuredPrefs.SetInt ("Sound", soundToggleObj.isOn ? 1 : 0);
			
			ObscuredPrefs.Save();
			
			StartCoroutine (hideOptions());
		}
	}
	
	/// <summary>
	/// Acts as a toggle: when the panel is already open or fading, the click goes to OKClick
	/// instead.
	/// </summary>
	public void ShowOptionsClick() {
		if(!optionsPanel.activeSelf && canvasAlpha.alpha == 0){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			optionsPanel.SetActive(true);
			StartCoroutine(showOptions());
		} else {
			OKClick();
		}
	}
	
	/// <summary>
	/// Only plays or pauses the source tagged Music; the choice is saved later by OKClick.
	/// </summary>
	public void onMusicChange() {
		bool isOn = musicToggleObj.isOn;
		
		GameObject objMusic = GameObject.FindWithTag ("Music");
		AudioSource musicSource = objMusic.GetComponent<AudioSource>();
		
		if(isOn) {
			musicSource.Play();
		} else {
			musicSource.Pause();
		}
	}
	
	public void onSoundChange() {
		// Sound is saved immediately, so the click sounds elsewhere follow the toggle at once.
		ObscuredPrefs.SetInt ("Sound", soundToggleObj.isOn ? 1 : 0);
	}
	
	/// <summary>
	/// Debug reset: adds 50 gold, clears the ad counter and the unlock string, and deletes the look
	/// and audio keys so the next Start restores their defaults, then refreshes the market buttons.
	/// </summary>
	public void debugBuyButton() {
		Debug.text = ObscuredPrefs.GetString ("playerColorHTML") + "\n" + ObscuredPrefs.GetString ("playerColor");
		ObscuredPrefs.SetInt ("gold", ObscuredPrefs.GetInt("gold") + 50);
		ObscuredPrefs.SetBool ("guide", false);
		ObscuredPrefs.SetInt ("adsViewed", 0);
		ObscuredPrefs.SetBool ("newPlayer", false);
		ObscuredPrefs.SetString ("Purchased", "1111000010000000");
		ObscuredPrefs.DeleteKey ("playerColorHTML");
		ObscuredPrefs.DeleteKey ("playerColorName");
		ObscuredPrefs.DeleteKey ("playerColor");
		ObscuredPrefs.DeleteKey ("Music");
		ObscuredPrefs.DeleteKey ("Sound");
		
		showAdButton.interactable = true;
		
		marketController mark = GetComponent<marketController>();
		mark.getGold ();
	}
	#endregion
}
