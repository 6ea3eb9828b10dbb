using UnityEngine;

public class RotateAround : MonoBehaviour {

	public Transform Target;
	protected Vector3 m_TargetPosition;

	public float Speed = 1.0f;

	// Use this for initialization
	void Start () {
		// The pivot is read once here, so later moves of Target don't shift it.
		m_TargetPosition = Target.position;
	}
	
	// Update is called once per frame
	void Update () {
		transform.RotateAround( m_TargetPosition, Vector3.up, Time.deltaTime * Speed );
	}
}
