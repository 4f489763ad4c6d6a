/*
 * Holds a run's state in static fields that other scripts read, and Start resets every field
 * except gameStyle when a new game begins.
 */
using UnityEngine;

public class cameraController : MonoBehaviour {

	public static int gameStyle;
	public static int noPickup;
	public static int steps;
	public static int floorAlphaCount;
	public static int noFloorHeight;
	public static float floorHeight;
	public static string gameover = "false";

	// a new game starts
	void Start () {
		noPickup = 0;
		steps = 0;
		floorAlphaCount = 0;
		noFloorHeight = 0;
		floorHeight = 0;
		gameover = "false";
	}
}
