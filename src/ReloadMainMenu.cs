/*
 * Loads the MainMenu_Graphique scene thirty seconds after this object starts.
 */
using System.Collections;
using UnityEngine;

public class ReloadMainMenu : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(30.0f);
		Application.LoadLevel("MainMenu_Graphique");
	}
}
