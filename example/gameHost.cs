// The host's part, played here in Unity's place: the two scenes built in code with every field wired as
// in the scene files, frames run about 60 a second, and each argument a tap that reaches the handler a
// button of the scene is wired to (a toggle flips first; a swatch is tapped by its name; Escape is the
// back key; sendResult:STEPS:PICKUPS hands a result on as the game would).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds both scenes by hand and keeps what it makes in static fields, so gameHost can reach their
/// handlers and read their state back for screen.
/// </summary>
public static class gameScenes {
	/// <summary>
	/// Set by whichever builder ran last; screen chooses its report by it, so each builder sets it
	/// first.
	/// </summary>
	public static string current;
	public static GameObject logo;
	public static menuController menu;
	public static marketController market;
	public static GameObject optionsPanel, marketPanel, checkInetPanel, cheaterPanel, newPlayerRewardPanel;
	public static GameObject player, stepLine, firstFloor;
	/// <summary>
	/// Maps a swatch's name to its object and is refilled on each Menu build; tap looks a name up
	/// here before it searches for handlers.
	/// </summary>
	public static readonly Dictionary<string, GameObject> swatches = new Dictionary<string, GameObject>();

	/// <summary>
	/// start calls this before loading Logo, because the scene names given here are the ones
	/// LoadScene is asked for.
	/// </summary>
	public static void register () {
		Host.AddScene("Logo", buildLogo);
		Host.AddScene("Menu", buildMenu);
	}

	static void buildLogo () {
		current = "Logo";
		logo = new GameObject("LogoCompany");
		// The logo starts invisible; screen reads this alpha and the x scale back.
		logo.AddComponent<CanvasGroup>().alpha = 0;
		new GameObject("Canvas").AddComponent<loadMenu>().LogoCompany = logo;
	}

	/// <summary>
	/// The tag is set at creation, and parenting with false keeps the local transform values rather
	/// than the world ones.
	/// </summary>
	static GameObject make (string name, GameObject parent = null, bool active = true, string tag = "Untagged") {
		GameObject made = new GameObject(name) { tag = tag };
		if (parent != null)
			made.transform.SetParent(parent.transform, false);
		made.SetActive(active);
		return made;
	}

	static T part<T> (string name, GameObject parent = null) where T : Component, new() {
		return make(name, parent).AddComponent<T>();
	}

	static void buildMenu () {
		current = "Menu";
		// One camera object carries both controllers and cameraController, so a handler name given
		// to tap is searched for on all three.
		GameObject camera = make("Main Camera", tag: "MainCamera");
		menu = camera.AddComponent<menuController>();
		market = camera.AddComponent<marketController>();
		camera.AddComponent<cameraController>();

		GameObject music = make("Music", tag: "Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<musicController>();

		player = make("Player", tag: "Player");
		player.transform.position = new Vector3(0, 1.5f, 0);
		player.AddComponent<MeshRenderer>();
		player.AddComponent<playerController>();
		GameObject playerTexture = make("playerTexture", player);
		playerTexture.AddComponent<MeshRenderer>();

		stepLine = make("stepLine");
		stepLine.AddComponent<ParticleSystem>();
		stepLine.AddComponent<moveStepLine>().player = player;

		GameObject pickup = Host.Prefab("pickup");
		pickup.AddComponent<MeshRenderer>();
		GameObject bluePickup = Host.Prefab("pickupBlue");
		bluePickup.AddComponent<MeshRenderer>();
		bluePickup.AddComponent<pickupBlueRotating>();
		GameObject floorPrefab = Host.Prefab("floor");
		firstFloor = make("firstFloor", tag: "noPickup");
		firstFloor.transform.position = new Vector3(0, 1, 0);
		Material floorAlpha = new Material { name = "floorAlpha", color = new Color(1, 1, 1, 0.4f) };
		// The floor prefab and the first floor are wired alike, so the prefab's own controller
		// also points back at the prefab.
		foreach (GameObject floor in new[] { floorPrefab, firstFloor }) {
			floor.transform.localScale = new Vector3(1, 0.5f, 1);
			floor.AddComponent<MeshRenderer>();
			floorController controller = floor.AddComponent<floorController>();
			controller.floorPrefab = floorPrefab;
			controller.pickupPrefab = pickup;
			controller.bluePickupPrefab = bluePickup;
			controller.floorAlpha = floorAlpha;
		}

		GameObject clickSound = make("clickSound");
		clickSound.AddComponent<AudioSource>();
		// Every panel starts inactive; screen lists a panel only while it is active in the
		// hierarchy.
		optionsPanel = make("options", active: false);
		optionsPanel.AddComponent<CanvasGroup>();
		marketPanel = make("shop", active: false);
		marketPanel.AddComponent<CanvasGroup>();
		checkInetPanel = make("noConnection", active: false);
		cheaterPanel = make("cheater", active: false, tag: "cheaterPanel");
		newPlayerRewardPanel = make("newPlayerReward", active: false);
		GameObject abilities = make("abilities", marketPanel);
		// Colours start hidden and abilities shown, but screen counts either one as open only
		// while the shop panel is active too.
		GameObject cubicColors = make("colours", marketPanel, false);

		menu.optionsPanel = optionsPanel;
		menu.cheaterPanel = cheaterPanel;
		menu.marketPanel = marketPanel;
		menu.checkInetPanel = checkInetPanel;
		// The chained assignment gives menu and market the same button object, and the click sound
		// and clip below are shared the same way.
		menu.showAdButton = market.showAdButton = part<Button>("showAdButton", marketPanel);
		menu.musicToggleObj = part<Toggle>("musicToggle", optionsPanel);
		menu.soundToggleObj = part<Toggle>("soundToggle", optionsPanel);
		menu.Debug = part<Text>("debugText");
		menu.clickSound = market.clickSound = clickSound;
		menu.clickClip = market.clickClip = new AudioClip();

		market.marketPanel = marketPanel;
		market.checkInetPanel = checkInetPanel;
		market.extralifeButton = part<Button>("extralifeButton", abilities);
		market.x2scoreButton = part<Button>("x2scoreButton", abilities);
		market.slowmoButton = part<Button>("slowmoButton", abilities);
		market.extralifeButton2 = part<Button>("extralifeButton2", abilities);
		market.x2scoreButton2 = part<Button>("x2scoreButton2", abilities);
		market.slowmoButton2 = part<Button>("slowmoButton2", abilities);
		market.extralifeText = part<Text>("extralifeText", abilities);
		market.x2scoreText = part<Text>("x2scoreText", abilities);
		market.slowmoText = part<Text>("slowmoText", abilities);
		market.goldText = part<Text>("goldText");
		market.player = player;
		market.playerTexture = playerTexture;
		market.abilitiesButton = part<Button>("abilitiesButton", marketPanel);
		// The abilities button starts not interactable, while cubicColorButton keeps the default
		// of true.
		market.abilitiesButton.interactable = false;
		market.cubicColorButton = part<Button>("cubicColorButton", marketPanel);
		market.abilities = abilities;
		market.cubicColors = cubicColors;
		market.buyColorButton = part<Button>("buyColorButton", cubicColors);
		market.buyTextureButton = part<Button>("buyTextureButton", cubicColors);
		market.box = make("box");
		market.box.AddComponent<MeshRenderer>();
		market.boxTexture = make("boxTexture");
		market.boxTexture.AddComponent<MeshRenderer>();

		// Cleared before refilling, so only the swatches of the scene just built can be tapped.
		swatches.Clear();
		colourSwatch(cubicColors, "whiteColor", 0, new Color(235f / 255f, 235f / 255f, 235f / 255f));
		colourSwatch(cubicColors, "blueColor", 1, new Color(0.2f, 0.4f, 1));
		colourSwatch(cubicColors, "goldColor", 4, new Color(1, 0.8f, 0.2f));
		// number is the value the swatch passes to selectColorController.isPurchased when it
		// checks its lock or is tapped.
		textureSwatch(cubicColors, "playerTexture1", 8);
		textureSwatch(cubicColors, "playerTexture2", 9);

		make("sendResults", tag: "sendResults").AddComponent<newPlayerController>().newPlayerRewardPanel = newPlayerRewardPanel;
	}

	static void colourSwatch (GameObject parent, string name, int number, Color color) {
		selectColorController swatch = part<selectColorController>(name, parent);
		swatch.colorName = name;
		swatch.color = color;
		swatch.number = number;
		swatch.lockObject = make("lock", swatch.gameObject);
		swatches[name] = swatch.gameObject;
	}

	static void textureSwatch (GameObject parent, string name, int number) {
		selectTextureController swatch = part<selectTextureController>(name, parent);
		swatch.textureName = name;
		swatch.texture = (Material)Resources.Load("Materials/" + name, typeof(Material));
		swatch.number = number;
		swatch.lockObject = make("lock", swatch.gameObject);
		swatches[name] = swatch.gameObject;
	}
}

public static class gameHost {
	// milliseconds slept after each frame, for about 60 frames a second
	public static int pace = 1000 / 60;

	/// <summary>
	/// Two seconds of frames pass before the first argument, and each report is printed after its
	/// frames have run.
	/// </summary>
	static void Main (string[] args) {
		start();
		run(0.5f);
		Console.WriteLine(screen());
		run(1.5f);
		Console.WriteLine(screen());
		foreach (string arg in args) {
			Console.WriteLine("> " + arg);
			tap(arg);
			run(1);
			Console.WriteLine(screen());
		}
	}

	public static void start () {
		gameScenes.register();
		SceneManager.LoadScene("Logo");
	}

	public static void run (float seconds) {
		// Each frame advances game time by exactly 1/60 s whatever the real delay: run(0.5f) gives
		// 30 frames, run(1.5f) gives 90, and run(0.51f) gives 31, since frames 0 to 30 are all
		// below 30.6.
		for (int frame = 0; frame < seconds * 60; frame++) {
			Host.RunFrame(1f / 60);
			Thread.Sleep(pace);
		}
	}

	public static void tap (string name) {
		// Escape is only pressed as a key; no handler is searched for it.
		if (name == "Escape") {
			Host.PressKey(KeyCode.Escape);
			return;
		}
		// A swatch holds only one of the two components, so the ?. calls only the one it has.
		if (gameScenes.swatches.TryGetValue(name, out GameObject swatch)) {
			swatch.GetComponent<selectColorController>()?.setSelectedColor();
			swatch.GetComponent<selectTextureController>()?.setSelectedTexture();
			return;
		}
		// The toggle is flipped before the handler of the same name runs below, so that handler
		// reads the new value.
		if (name == "onMusicChange")
			gameScenes.menu.musicToggleObj.isOn = !gameScenes.menu.musicToggleObj.isOn;
		if (name == "onSoundChange")
			gameScenes.menu.soundToggleObj.isOn = !gameScenes.menu.soundToggleObj.isOn;
		// For sendResult:12:3, words is sendResult, 12 and 3, and arguments holds 12 and 3 boxed
		// as ObscuredInt; a plain name gives no arguments, and a part that is not a number makes
		// int.Parse throw.
		string[] words = name.Split(':');
		object[] arguments = words.Skip(1).Select(w => (object)(ObscuredInt)int.Parse(w)).ToArray();
		// Every script whose type has a public method of that name with as many parameters gets it
		// called, so one tap can reach several scripts or none; the parameters must take
		// ObscuredInt, because the boxed values are passed unchanged.
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
			MethodInfo handler = script.GetType().GetMethod(words[0]);
			if (handler != null && handler.GetParameters().Length == arguments.Length)
				handler.Invoke(script, arguments);
		}
	}

	public static string screen () {
		if (gameScenes.current == "Logo")
			return string.Format("Logo: the company logo at scale {0:0.00}, alpha {1:0.00}", gameScenes.logo.transform.localScale.x, gameScenes.logo.GetComponent<CanvasGroup>().alpha);
		marketController market = gameScenes.market;
		// The open panels are printed in this order.
		GameObject[] panels = { gameScenes.optionsPanel, gameScenes.marketPanel, market.abilities, market.cubicColors, gameScenes.checkInetPanel, gameScenes.cheaterPanel, gameScenes.newPlayerRewardPanel };
		string open = string.Join(" ", panels.Where(p => p.activeInHierarchy).Select(p => p.name));
		// The music object is found by its tag, which only the Menu builder sets.
		AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
		// Pickups are counted as the floors' child objects.
		floorController[] floors = UnityEngine.Object.FindObjectsOfType<floorController>();
		// The texture shown is the material on the player's texture child, or none when it has no
		// material.
		Material texture = market.playerTexture.GetComponent<MeshRenderer>().material;
		return string.Format("Menu: gold {0} | extra lives {1}, x2 score {2}, slow-mo {3} | open: {4} | music {5} at {6:0.00} | {7} floors, {8} pickups | player colour {9}, texture {10}",
			market.goldText.text, market.extralifeText.text, market.x2scoreText.text, market.slowmoText.text, open == "" ? "nothing" : open,
			music.isPlaying ? "playing" : "paused", music.volume, floors.Length, floors.Sum(f => f.transform.childCount),
			gameScenes.player.GetComponent<MeshRenderer>().material.color, texture == null ? "none" : texture.name);
	}
}
