/*
 * Starting a new game stops rotolanSounds, plays the start sounds and sets the animator's
 * "newGame" flag. Two seconds later it begins menuEnd's transition, and ReallyGo loads the "Intro"
 * scene.
 */
using UnityEngine;
using System.Collections;

public class NewGame : MonoBehaviour 
{
	public MenuEnd			menuEnd;
	public Animator			animator;
	
	public void StartNewGame()
	{
		StartCoroutine(PlaySoundAndGo());
	}

	private IEnumerator PlaySoundAndGo()
	{
		MenuSound.instance.rotolanSounds.Stop();
		MenuSound.instance.startGame.Play();
		MenuSound.instance.startGameAnim.Play();
		animator.SetBool("newGame", true);
		yield return new WaitForSeconds(2);
		menuEnd.StartTransition();
	}
	
	public void ReallyGo()
	{
		Application.LoadLevel("Intro");
	}
}
