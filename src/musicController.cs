/*
 * Keeps one music player alive across scene loads and fades it in while the saved "Music" setting
 * is 1. Start sets that setting to 1 if it is missing, and destroys this copy when more than one
 * "Music"-tagged object exists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class musicController : MonoBehaviour {
	
	GameObject[] soundObj;
	AudioSource music;
	void Awake () {

	}
	// Use this for initialization
	void Start () {
		if (!ObscuredPrefs.HasKey ("Music")) {
			ObscuredPrefs.SetInt ("Music", 1);
		}
		soundObj = GameObject.FindGameObjectsWithTag ("Music");

		if (soundObj.Length > 1)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		GameObject.DontDestroyOnLoad(this.gameObject);

		music = GetComponent<AudioSource> ();
		if (ObscuredPrefs.GetInt ("Music") == 1) {
			music.Play();
			music.volume = 0;
		}
		else {
			music.Pause ();
		}


	}

	// Update is called once per frame
	void Update () {
		if (ObscuredPrefs.GetInt("Music") == 1 && music.volume <0.6f) {
			// At 0.002 per frame, the volume goes from 0 to 0.6 in about 300 frames, so the fade
			// depends on frame rate (about 5 seconds at 60 fps).
			music.volume += 0.002f;
		}	
	}
}
