/*
 * Toggles the pause menu from the Pause axis, Escape or joystick button 7. While the static
 * inPause flag is set, time is frozen and the black screen and menu panel are shown.
 * MenuController clears the flag when the main menu starts.
 */
using UnityEngine;

public class InGameMenu : MonoBehaviour
{
	[SerializeField] private GameObject		blackScreen;
	[SerializeField] private GameObject		menuPanel;
	[SerializeField] private GameObject		optionPanel;

	[SerializeField] private UIKeyNavigation		startSelected;



	public static bool	inPause = false;              
	

	private float		pauseAxis;
	private float		oldPauseAxis;

	void	Update () 
	{
		oldPauseAxis = pauseAxis;
		pauseAxis = Input.GetAxis("Pause");
		if ((pauseAxis == 1 && oldPauseAxis <= 0.5f) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown("joystick button 7"))
		{
			ChangeMenuState();
		}
	}
	
	public void	ChangeMenuState()
	{
		oldPauseAxis = 1;
		// Flips timeScale between 0 and 1, because |1-1| is 0 and |0-1| is 1.
		Time.timeScale = Mathf.Abs(Time.timeScale - 1);
		inPause = !inPause;
		blackScreen.SetActive(inPause);
		menuPanel.SetActive(inPause);
		optionPanel.SetActive(false);
		TweenAlpha tween = blackScreen.GetComponent<TweenAlpha>();

		tween.ResetToBeginning();
		tween.Play();
	}
}
