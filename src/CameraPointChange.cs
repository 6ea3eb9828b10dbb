/*
 * Asks the MenuController to move the camera to the assigned point. Going to the point named
 * "Credits" plays the credits sound and sets rotolanSounds to 0, and any other point stops credits
 * and restores 100.
 */
using UnityEngine;

public class CameraPointChange : MonoBehaviour 
{
	public MainMenuCameraPoint cameraPoint;
	private MenuController controller;

	// Use this for initialization
	void Start () 
	{
		controller = FindObjectOfType<MenuController>();
	}

	public void Change()
	{
		controller.CameraMove(cameraPoint.Name);
		if (cameraPoint.Name == "Credits")
		{
			MenuSound.instance.credits.Play();
			MenuSound.instance.rotolanSounds.SetVolume(0);
		}
		else
		{
			MenuSound.instance.credits.Stop();
			MenuSound.instance.rotolanSounds.SetVolume(100);
		}
	}
}
