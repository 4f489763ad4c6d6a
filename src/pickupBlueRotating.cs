using UnityEngine;

public class pickupBlueRotating : MonoBehaviour {
 
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (cameraController.gameover == "false")
            this.transform.RotateAround(transform.position, new Vector3(0, 30, 0), 150 * Time.deltaTime);
    }
}
