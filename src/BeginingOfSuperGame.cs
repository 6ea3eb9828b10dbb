/*
 * When the player first enters this trigger, it starts a timed coroutine. The coroutine swaps the
 * player's animator controller and weapon to the guitar and locks movement briefly. It then starts
 * music, rumble, hands and a camera transition, and enables extra objects. About 46 seconds after
 * entry it plays the falling-wall animation and calls FinalEnd.StartTransition.
 */
using UnityEngine;
using System.Collections;

public class BeginingOfSuperGame : MonoBehaviour {

	public RuntimeAnimatorController guitarAnimator;

	public GameObject Guitar;

	public Hands hands;

	public FmodEventAudioSource music;
	public CameraTransition transition;
	public GameObject[] objectsToEnable;

	public Animation wallQuiTombe;

	public GameObject blackScreen;
	public FmodEventAudioSource rumble;

	public FinalEnd endTransition;

	private CharacterData player;

	private bool hasBeenActivated = false;

	void OnTriggerEnter(Collider other) {
	
		// The hasBeenActivated flag makes the sequence run only once, even if the player leaves
		// and re-enters the trigger.
		if (other.tag == "Player" && !hasBeenActivated){
	
			hasBeenActivated = true;

			player = other.GetComponent<CharacterData>();

			StartCoroutine(StartTheThing());
	
		}
	
	}

	IEnumerator StartTheThing(){

		Animator animator = player.transform.GetComponentInChildren<Animator>();

		animator.runtimeAnimatorController = guitarAnimator;

		player.GetComponent<WeightManager>().godMode = true;

		player.luth.SetActive(false);

		player.guitar.SetActive(true);

		Guitar.SetActive(false);
		
		player.GetComponent<CharacterAttack>().enabled = false;

		animator.SetTrigger("lootGuitar");

		player.characterMovement.canMove = false;
		player.characterMovement.canJump = false;

		// Movement and jumping stay disabled for one second after the lootGuitar trigger fires.
		yield return new WaitForSeconds(1f);

		player.characterMovement.canMove = true;
		player.characterMovement.canJump = true;

		player.GetComponent<GuitarAttack>().enabled = true;

		music.Play();
		rumble.Play();

		hands.gameObject.SetActive(true);

		transition.enabled = true;
		transition.DoTransition();

		yield return new WaitForSeconds(1f);

		for (int i = 0; i < objectsToEnable.Length; i++){

			objectsToEnable[i].SetActive(true);

		}

		yield return new WaitForSeconds(43f);

		animator.SetTrigger("EndArena");

		yield return new WaitForSeconds(1);

		wallQuiTombe.Play();

		// Waiting 0.2 s less than the clip length starts the end transition just before the wall
		// animation finishes; a 3 s clip gives a 2.8 s wait.
		yield return new WaitForSeconds(wallQuiTombe.clip.length - 0.2f);

		endTransition.StartTransition();

	}
}
