/*
 * Runs a three-state in-game menu. The Menu axis opens the root panel during play and closes it
 * from the root, and Cancel returns from options to the root. A press counts only on the frame an
 * axis goes from 0 to 1, which the code detects by keeping last frame's values.
 */
using UnityEngine;

public class InGameMenuController : MonoBehaviour 
{
	[SerializeField] private GameObject menuRootPanel;
	[SerializeField] private GameObject optionRootPanel;

	public enum	Menu_State
	{
		IN_GAME,
		ROOT,
		OPTION,
	}
	private Menu_State	state;

	private float		oldCancelAxis;
	private float		cancelAxis;
	private float		oldMenuAxis;
	private float		MenuAxis;
	// Update is called once per frame
	void Update () 
	{
		oldCancelAxis = cancelAxis;
		cancelAxis = Input.GetAxis("Cancel");
		oldMenuAxis = MenuAxis;
		MenuAxis = Input.GetAxis("Menu");

		if (MenuAxis == 1 && oldMenuAxis == 0)
		{
			if (state == Menu_State.IN_GAME)
				OpenMenu();
			else if (state == Menu_State.ROOT)
				CloseMenu();
		}
		// Cancel has no effect in the IN_GAME or ROOT states.
		if (cancelAxis == 1 && oldCancelAxis == 0 && state == Menu_State.OPTION)
			OpenMenu();
	}

	public void OpenMenu()
	{
		optionRootPanel.SetActive(false);
		
		menuRootPanel.SetActive(true);
		state = Menu_State.ROOT;
	}
	
	public void CloseMenu()
	{
		menuRootPanel.SetActive(false);
		state = Menu_State.IN_GAME;
	}

	public void BackToMainMenu()
	{
		Application.LoadLevel("MainMenu");
	}

	public void OpenOptions()
	{
		menuRootPanel.SetActive(false);
		optionRootPanel.SetActive(true);
		state = Menu_State.OPTION;
	}
}
