/*
 * Shows a quit confirmation by adding QuitAskPrefab under the scene's UIRoot. Quit exits the
 * application, and NotQuit destroys the QuitAskInstance object.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour 
{
	public GameObject QuitAskInstance;
	public GameObject QuitAskPrefab;
	private UIRoot root;
	// Use this for initialization
	void OnEnable () 
	{
		root = FindObjectOfType<UIRoot>();
	}

	public void AskQuit()
	{
		NGUITools.AddChild(root.gameObject, QuitAskPrefab);
	}

	public void Quit()
	{
		Application.Quit();
	}

	public void NotQuit()
	{
		Destroy(QuitAskInstance);
	}
}
