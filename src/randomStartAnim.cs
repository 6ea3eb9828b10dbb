using UnityEngine;

public class randomStartAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The integer overload picks a whole second from 0 to 899, so copies start out of step.
		animation["Take 001"].time = Random.Range(0,900);
		animation.Play("Take 001");
	}
}
