/*
 * Tints this particle trail with the player's saved colour and, each frame, keeps it just below
 * the player, facing away from playerController.direction. Start reads ObscuredPrefs only once,
 * and Update needs player to be assigned before the first frame.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class moveStepLine : MonoBehaviour {

	public GameObject player;
	// Use this for initialization
	void Start () {

		var main = GetComponent<ParticleSystem> ().main;

		if (ObscuredPrefs.HasKey ("playerColor")) {

			main.startColor = new ParticleSystem.MinMaxGradient (ObscuredPrefs.GetColor ("playerColor"));

		}

		// This check runs after the saved colour is applied, so the name "whiteColor" overrides
		// that colour with mid grey.
		if (ObscuredPrefs.GetString ("playerColorName") == "whiteColor") {
			main.startColor = new ParticleSystem.MinMaxGradient(new Color(0.5f,0.5f,0.5f));
		}

	}

	// Update is called once per frame
	void Update () {
		transform.position = new Vector3 (player.transform.position.x, player.transform.position.y -0.05f, player.transform.position.z);
		transform.rotation = Quaternion.LookRotation (-playerController.direction);
	}
}
