/*
 * Starts an asynchronous load of levelName when a Player-tagged collider enters or when LoadLvl is
 * called. When end is set, Start also waits ten seconds and then quits the application.
 */
using UnityEngine;
using System.Collections;

public class NewLevelLoad : MonoBehaviour
{
    [SerializeField] private bool end;
    [SerializeField] private string levelName;

	private IEnumerator Start()
	{
		if(end)
		{
			yield return new WaitForSeconds(10.0f);
			Application.Quit();
		}

		yield break;
	}



    void OnTriggerEnter (Collider other)
    {

        if (other.CompareTag("Player"))
        {
                LoadLvl();
        }

    }

    public void LoadLvl()
    {


        Application.LoadLevelAsync(levelName);

    }
}
