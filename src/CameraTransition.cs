/*
 * Forwards its stored camera mode, offset, pitch and target to the main camera's
 * CameraBehaviour.Change when the player enters or DoTransition is called.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CameraTransition : MonoBehaviour {
	
	[SerializeField] private CameraBehaviour.CamType camType;
	[SerializeField] private Vector3 offset;
	[SerializeField] private float rotationX;

	[SerializeField] private Transform target;

	private CameraBehaviour cam;

	void Awake(){
		// Forced to trigger so OnTriggerEnter fires.
		collider.isTrigger = true;
		cam = Camera.main.GetComponent<CameraBehaviour>();
	}
	
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		
		if (other.tag == "Player") {
			
			cam.Change(camType, offset, rotationX, target);
			
		}
		
	}

	public void DoTransition(){
		cam.Change(camType, offset, rotationX, target);
	}


}
