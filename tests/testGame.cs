using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// the engine's state is shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class testGame {
	// a new start of the program, through the splash to the Menu standing for a second
	public static void start (bool emptyStore = true) {
		reset(emptyStore);
		gameHost.start();
		gameHost.run(2);
	}

	// what a new process would not have: the store (unless kept), the objects kept across scenes, the statics
	public static void reset (bool emptyStore) {
		// keeping the store lets a test restart over what an earlier run saved
		if (emptyStore)
			File.Delete(ObscuredPrefs.path);
		foreach (string tag in new[] { "Music", "sendResults" })
			foreach (GameObject kept in GameObject.FindGameObjectsWithTag(tag))
				UnityEngine.Object.Destroy(kept);
		// statics outlive a test and would carry one test's market choice into the next
		marketController.selectedColorName = null;
		marketController.selectedTextureName = null;
		Advertisement.noAdToBeHad = false;
		gameHost.pace = 0;
	}

	// what the program writes while the action runs
	public static string output (Action action) {
		TextWriter console = Console.Out;
		StringWriter written = new StringWriter();
		Console.SetOut(written);
		try {
			action();
		} finally {
			// restored in finally, so a throwing action still leaves the console as it was
			Console.SetOut(console);
		}
		return written.ToString();
	}
}
