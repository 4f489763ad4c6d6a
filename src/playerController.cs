/*
 * Keeps the player's speed and heading in static fields, and Start turns the heading back to
 * forward.
 */
using UnityEngine;

public class playerController : MonoBehaviour {

	public static float speed = 3;
	public static int dir;
	public static Vector3 direction = Vector3.forward;

	public bool floorGodMode;

	// the player starts ahead
	void Start () {
		dir = 0;
		direction = Vector3.forward;
	}
}
