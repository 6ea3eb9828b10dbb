using UnityEngine;

public class BillBoard : MonoBehaviour {
	
	Camera cam;
	Vector3 lookAtPosition;
	
	// Use this for initialization
	void Start () {
		cam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		lookAtPosition = cam.transform.position;
		// Turns the forward axis toward the main camera each frame. Camera.main is cached once in
		// Start.
		transform.LookAt(lookAtPosition);
	}
}
