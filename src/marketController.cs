/*
 * Runs an in-game shop panel. It fades the panel and two preview meshes in and out, sells three
 * consumable counters and colour or texture unlocks for gold, and pays gold for finished rewarded
 * ads. Every balance and inventory value lives in ObscuredPrefs, so each purchase reads the stored
 * gold, writes the new value at once and lets getGold refresh the label and the price-gated
 * buttons. The current colour or texture pick is held in the static selected* fields, and
 * OKMarketClick applies it to the player only after the panel has fully faded in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using UnityEngine.Advertisements;

public class marketController : MonoBehaviour {
	
	#region Variables
	/// <summary>
	/// Alpha of the market CanvasGroup doubles as its open state: ShowMarketClick acts only at
	/// exactly 0 and OKMarketClick only at exactly 1, so clicks during a fade are ignored.
	/// </summary>
	private CanvasGroup canvasAlphaMarket;
	public GameObject marketPanel;
	public GameObject checkInetPanel;
	
	public Button showAdButton;
	public Button extralifeButton;
	public Button x2scoreButton;
	public Button slowmoButton;
	
	public Button extralifeButton2;
	public Button x2scoreButton2;
	public Button slowmoButton2;
	
	public Text extralifeText;
	public Text x2scoreText;
	public Text slowmoText;
	
	public Text goldText;
	
	public GameObject clickSound;
	public AudioClip clickClip;
	
	/// <summary>
	/// Static, so the pick is shared by every instance; a null selectedColorName or
	/// selectedTextureName tells OKMarketClick that nothing was chosen.
	/// </summary>
	public static Color selectedColor;
	public static string selectedColorName;
	
	public GameObject player;
	public GameObject playerTexture;
	
	public Button abilitiesButton;
	public Button cubicColorButton;
	
	public GameObject abilities;
	public GameObject cubicColors;
	
	private Color playerColorFromFile;
	
	public static int selectedColorPrice;
	public static int selectedColorNumber;
	
	public static GameObject selectedColorObject;
	
	public static int selectedTexturePrice;
	public static int selectedTextureNumber;
	
	public static GameObject selectedTextureObject;
	
	public static Material selectedTexture;
	
	public static string selectedTextureName;
	
	public Button buyColorButton;
	public Button buyTextureButton;
	
	public GameObject box;
	public GameObject boxTexture;
	
	/// <summary>
	/// Counts readiness retries in showAd; while it is nonzero ShowRewardedAd ignores clicks, so
	/// only one retry chain runs at a time.
	/// </summary>
	private int tryAd = 0;
	
	#endregion
	
	
	///^ PUBLIC METHODS
	
	// Use this for initialization
	void Start () {
		// MARKET
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		
		canvasAlphaMarket = marketPanel.GetComponent<CanvasGroup>();
		// Start hidden so the first ShowMarketClick passes its alpha == 0 check.
		canvasAlphaMarket.alpha = 0;
		
		// Falls back to the object tagged Player when none was assigned in the inspector.
		if(player == null)
			player = GameObject.FindWithTag("Player");
		
		if (ObscuredPrefs.HasKey ("playerColor")) {		
			player.GetComponent<MeshRenderer>().material.color = ObscuredPrefs.GetColor("playerColor");
		}
		
		if (ObscuredPrefs.HasKey ("playerTexture")) {		
			// Textures are saved by name and loaded from Resources under Materials/, so the stored
			// string must match a material asset name there.
			playerTexture.GetComponent<MeshRenderer>().material = (Material)Resources.Load("Materials/" + ObscuredPrefs.GetString("playerTexture"), typeof(Material));
		}
		
		extralifeText.text = "" + ObscuredPrefs.GetInt("extralife");
		x2scoreText.text = "" + ObscuredPrefs.GetInt("x2score");
		slowmoText.text = "" + ObscuredPrefs.GetInt("slowmo");
		
		
		// Creates the gold key if absent and sets the button states before the player can click
		// anything.
		getGold();
		
		// SET DISABLE BTN
		disableAdButton();
		
		// PURCHASED
		if(!ObscuredPrefs.HasKey("Purchased")){
			// Seeds the unlock string only on first run; the buy methods overwrite the character
			// at an item's number, so every item number must be a valid index into it.
			ObscuredPrefs.SetString("Purchased", "1111000010000000");
		}
	}
	
	/// <summary>
	/// Recomputes button states from stored gold using fixed thresholds (extra life 15, double
	/// score 5, slow motion 8, colour 10, texture 15). With 9 gold, for example, only the double
	/// score and slow motion buttons stay interactable.
	/// </summary>
	public void getGold () {
		if(!ObscuredPrefs.HasKey("gold")){
			ObscuredPrefs.SetInt("gold", 0);
		}
		int gold = ObscuredPrefs.GetInt("gold");
		goldText.text = "" + gold;
		extralifeButton.interactable = (gold >= 15) ? true : false;
		x2scoreButton.interactable = (gold >= 5) ? true : false;
		slowmoButton.interactable = (gold >= 8) ? true : false;
		
		extralifeButton2.interactable = (gold >= 15) ? true : false;
		x2scoreButton2.interactable = (gold >= 5) ? true : false;
		slowmoButton2.interactable = (gold >= 8) ? true : false;
		
		buyColorButton.interactable = (gold >= 10) ? true : false;
		buyTextureButton.interactable = (gold >= 15) ? true : false;

	}
	
	/// <summary>
	/// Each pass waits a frame, adds 0.05 and restarts itself, so a full fade-in takes about 20
	/// frames; both preview materials get the panel alpha so the meshes fade with the UI.
	/// </summary>
	public IEnumerator showMarket() {
		yield return null;
			if(canvasAlphaMarket.alpha < 1) {
				canvasAlphaMarket.alpha += 0.05f;
				Color color = box.GetComponent<MeshRenderer>().material.color;
				Color colorTexture = boxTexture.GetComponent<MeshRenderer>().material.color;
				box.GetComponent<MeshRenderer>().material.color = new Color (color.r, color.g, color.b, canvasAlphaMarket.alpha);
				boxTexture.GetComponent<MeshRenderer>().material.color = new Color (colorTexture.r, colorTexture.g, colorTexture.b, canvasAlphaMarket.alpha);
				StartCoroutine(showMarket());
			}
	}
	
	/// <summary>
	/// Mirror of showMarket that also deactivates the panel once alpha reaches 0, which
	/// ShowMarketClick requires before it can open again.
	/// </summary>
	private IEnumerator hideMarket() {
		yield return null;
			if(canvasAlphaMarket.alpha > 0) {
				canvasAlphaMarket.alpha -= 0.05f;
				Color color = box.GetComponent<MeshRenderer>().material.color;
				Color colorTexture = boxTexture.GetComponent<MeshRenderer>().material.color;
				box.GetComponent<MeshRenderer>().material.color = new Color (color.r, color.g, color.b, canvasAlphaMarket.alpha);
				boxTexture.GetComponent<MeshRenderer>().material.color = new Color (colorTexture.r, colorTexture.g, colorTexture.b, canvasAlphaMarket.alpha);
			}
			
			if(canvasAlphaMarket.alpha <= 0) {
				marketPanel.SetActive(false);
			} else {
				StartCoroutine (hideMarket());
			}
	}
	
	public void OKMarketClick() {
		if(canvasAlphaMarket.alpha == 1){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			// The colour is both applied and saved, together with its name, so Start can restore
			// it next session.
			if(selectedColorName != null) {
				player.GetComponent<MeshRenderer>().material.color = selectedColor;
				ObscuredPrefs.SetString("playerColorName", selectedColorName);
				ObscuredPrefs.SetColor("playerColor", selectedColor);
			}
			
			if(selectedTextureName != null) {
				playerTexture.GetComponent<MeshRenderer>().material = selectedTexture;
				ObscuredPrefs.SetString("playerTexture", selectedTextureName);
			}
			
			// Flushes the new look to storage before the panel fades out.
			ObscuredPrefs.Save();
			
			StartCoroutine (hideMarket());
		}
	}
	
	public void ShowMarketClick() {
		// Requires the panel to be inactive and fully transparent, so a second click during a fade
		// does nothing.
		if(!marketPanel.activeSelf && canvasAlphaMarket.alpha == 0){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			marketPanel.SetActive(true);
			StartCoroutine(showMarket());
		}
	}
	
	/// <summary>
	/// Animates the gold label from startGold to startGold + amount. Progress grows by deltaTime *
	/// 20 / |amount| per frame, so the run lasts |amount| / 20 seconds: spending 15 takes 0.75 s.
	/// Spending starts the label at 1.1x scale and shrinks it back; earning starts it at 0.9x and
	/// grows it.
	/// </summary>
	private IEnumerator smoothGold (int startGold, int amount, float scale, float progress) {
		float curGold = Mathf.Lerp(startGold, startGold + amount, progress);
		goldText.text = ""+Mathf.Floor(curGold);
		//smooth mini scale
			if(amount < 0){
				goldText.GetComponent<Transform>().localScale = new Vector3(Mathf.Lerp(scale * 1.1f, scale, progress), Mathf.Lerp(scale * 1.1f, scale, progress));
			} else {
				goldText.GetComponent<Transform>().localScale = new Vector3(Mathf.Lerp(scale * 0.9f, scale, progress), Mathf.Lerp(scale * 0.9f, scale, progress));
			}
		yield return null;
		if(progress < 1){
			StartCoroutine(smoothGold(startGold, amount, scale, progress+(Time.deltaTime/(Mathf.Abs(amount))*20)));
		} else {
			// At the end the label is reset from the stored balance and the button states are
			// refreshed, so the floored interpolation never remains on screen.
			getGold();
			goldText.GetComponent<Transform>().localScale = new Vector3(scale, scale);
		}
	}
	
	public void buyLife () {
		// The button state is only a first gate; stored gold is checked again below.
		if(extralifeButton.interactable){
			
			if(!ObscuredPrefs.HasKey("extralife")){
				ObscuredPrefs.SetInt("extralife", 0);
			}
			
			int gold = ObscuredPrefs.GetInt("gold");
			
			if(gold >= 15) {
				// The animation starts from the old balance while the new one is written right
				// after, so stored gold is already final during the animation.
				StartCoroutine (smoothGold (gold, -15, goldText.GetComponent<Transform>().localScale.x, 0));
				if(ObscuredPrefs.GetInt("Sound") == 1){
					clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
				}
				ObscuredPrefs.SetInt("gold", gold - 15);
				ObscuredPrefs.SetInt("extralife", ObscuredPrefs.GetInt("extralife") + 1);				
				
				
				
				// Analytics events are sent only outside the editor.
				if(!Application.isEditor){
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", 15, "shop", "buyExtraLife");
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "extralife", 1, "shop", "buyExtraLife");
				}
				
				extralifeText.text = "" + ObscuredPrefs.GetInt("extralife");
			}
		}
	}
	
	public void buyX2Score () {
		if(x2scoreButton.interactable){
			
			if(!ObscuredPrefs.HasKey("x2score")){
				ObscuredPrefs.SetInt("x2score", 0);
			}
			
			int gold = ObscuredPrefs.GetInt("gold");
			
			if(gold >= 5) {
				// Same pattern as buyLife at a price of 5 gold.
				StartCoroutine (smoothGold (gold, -5, goldText.GetComponent<Transform>().localScale.x, 0));
				if(ObscuredPrefs.GetInt("Sound") == 1){
					clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
				}
				ObscuredPrefs.SetInt("gold", gold - 5);
				ObscuredPrefs.SetInt("x2score", ObscuredPrefs.GetInt("x2score") + 1);
				
				
				
				if(!Application.isEditor){
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", 5, "shop", "buyX2Score");
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "doubleScore", 1, "shop", "buyX2Score");
				}
				
				
				x2scoreText.text = "" + ObscuredPrefs.GetInt("x2score");
			}
		}
	}
	
	public void buySlowMo () {
		if(slowmoButton.interactable){
			
			if(!ObscuredPrefs.HasKey("slowmo")){
				ObscuredPrefs.SetInt("slowmo", 0);
			}
			
			int gold = ObscuredPrefs.GetInt("gold");
			
			if(gold >= 8) {
				// Same pattern as buyLife at a price of 8 gold.
				StartCoroutine (smoothGold (gold, -8, goldText.GetComponent<Transform>().localScale.x, 0));
				if(ObscuredPrefs.GetInt("Sound") == 1){
					clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
				}
				ObscuredPrefs.SetInt("gold", gold - 8);
				ObscuredPrefs.SetInt("slowmo", ObscuredPrefs.GetInt("slowmo") + 1);
				
				
				
				if(!Application.isEditor){
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", 8, "shop", "buySlowMo");
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "slowMo", 1, "shop", "buySlowMo");
				}
				
				slowmoText.text = "" + ObscuredPrefs.GetInt("slowmo");
			}
		}
	}
	
	public void ShowRewardedAd() {
		int adsViewed = ObscuredPrefs.GetInt ("adsViewed");
		// Allows at most 15 ads per day; checkPlayedDays in menuController clears adsViewed when
		// the day changes.
		if(adsViewed < 15 && tryAd == 0) {
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			StartCoroutine(showAd ());
		}
	}
	
	/// <summary>
	/// Called at Start and after each finished ad, so the button locks as soon as the daily cap is
	/// reached.
	/// </summary>
	public void disableAdButton() {
		int adsViewed = ObscuredPrefs.GetInt ("adsViewed");
		if(adsViewed >= 15) {
			showAdButton.interactable = false;
			Localization.Internal.Custom(-1591028636, 1);
		}
	}
	
	private IEnumerator showAd () {
		// Routes the ad result to HandleShowResult, which pays out only when the ad finishes.
		ShowOptions options = new ShowOptions {
			resultCallback = HandleShowResult
		};
		if(!Advertisement.IsReady () && tryAd < 15) {
			// The wait scales with frame time: at 60 fps (deltaTime about 0.0167) it is about 0.4
			// s, and at 30 fps it is about 0.2 s.
			yield return new WaitForSeconds(0.4f/(60*(Time.deltaTime)));
			tryAd++;
			StartCoroutine(showAd ());
		}
		if(Advertisement.IsReady()){
			Advertisement.Show(options);
			tryAd = 0;
		} else if (tryAd >= 15){
			hasNotConnection();
			tryAd = 0;
		}
	}

	private void HandleShowResult (ShowResult result)
	{
		switch (result) {
		// A finished ad raises the daily count, rechecks the cap and adds 7 gold, animated from
		// the balance read before the write.
		case ShowResult.Finished:
				ObscuredPrefs.SetInt("adsViewed", ObscuredPrefs.GetInt("adsViewed") + 1);
				disableAdButton();
				StartCoroutine (smoothGold (ObscuredPrefs.GetInt("gold"), 7, goldText.GetComponent<Transform>().localScale.x, 0));
				ObscuredPrefs.SetInt("gold", ObscuredPrefs.GetInt("gold") + 7);
				
				GameAnalytics.NewDesignEvent("AdWatched", 1);
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "gold", 7, "reward", "videoAd");
			break;
		// Failed and skipped ads grant nothing.
		case ShowResult.Failed:
			break;
		case ShowResult.Skipped:
			break;
		}
	}
	
	public void hasNotConnection() {
		checkInetPanel.SetActive(true);
	}
	
	public void okNotConnection() {
		if(ObscuredPrefs.GetInt("Sound") == 1){
			clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
		}
		checkInetPanel.SetActive(false);
	}
	
	public void abilitiesClick () {
		// Tab switching: the active tab's button is made non-interactable, which also serves as
		// the guard against clicking it again.
		if(abilitiesButton.interactable){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			abilities.SetActive(true);
			cubicColors.SetActive(false);
			
			abilitiesButton.interactable = false;
			cubicColorButton.interactable = true;
		}
	}
	
	public void cubicColorsClick () {
		if(cubicColorButton.interactable){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			abilities.SetActive(false);
			cubicColors.SetActive(true);
			
			abilitiesButton.interactable = true;
			cubicColorButton.interactable = false;
		}
	}
	
	/// <summary>
	/// Charges selectedColorPrice and marks the item owned by writing '1' at index
	/// selectedColorNumber of Purchased; number 5, for example, sets the sixth character. It then
	/// refreshes the buttons and has the picked object's selectColorController recheck its lock and
	/// select itself.
	/// </summary>
	public void buyColorClick () {
		int gold = ObscuredPrefs.GetInt("gold");
		string purchased = ObscuredPrefs.GetString("Purchased");
		
		if(gold >= selectedColorPrice){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			//buy
			ObscuredPrefs.SetInt("gold", gold - selectedColorPrice);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(purchased);
			
			sb[selectedColorNumber] = '1';
			purchased = sb.ToString();
			
			ObscuredPrefs.SetString("Purchased", purchased);
			
			if(!Application.isEditor){		
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", selectedColorPrice, "shop", "buyColor_" + selectedColorNumber);
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "colors", 1, "shop", "buyColor_" + selectedColorNumber);
			}
			
			getGold();
			
			selectedColorObject.GetComponent<selectColorController>().checkLock();
			selectedColorObject.GetComponent<selectColorController>().setSelectedColor();
			
		}
	}
	
	public void buyTextureClick () {
		int gold = ObscuredPrefs.GetInt("gold");
		string purchased = ObscuredPrefs.GetString("Purchased");
		
		if(gold >= selectedTexturePrice){
			if(ObscuredPrefs.GetInt("Sound") == 1){
				clickSound.GetComponent<AudioSource>().PlayOneShot(clickClip);
			}
			
			//buy
			ObscuredPrefs.SetInt("gold", gold - selectedTexturePrice);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(purchased);
			
			// Textures write into the same Purchased string as colours, so their numbers share one
			// index space.
			sb[selectedTextureNumber] = '1';
			purchased = sb.ToString();
			
			ObscuredPrefs.SetString("Purchased", purchased);
			
			if(!Application.isEditor){
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", selectedTexturePrice, "shop", "buyTexture_" + selectedTextureNumber);
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "textures", 1, "shop", "buyTexture_" + selectedTextureNumber);
			}
			
			getGold();
			
			// Has the picked texture object recheck its lock and make itself the current selection
			// after the purchase.
			selectedTextureObject.GetComponent<selectTextureController>().checkLock();
			selectedTextureObject.GetComponent<selectTextureController>().setSelectedTexture();
		}
	}
}
