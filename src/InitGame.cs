/*
 * Loads the scene at build index 1 eleven seconds after start.
 */
using UnityEngine;
using System.Collections;

public class InitGame : MonoBehaviour 
{
	// Use this for initialization
    private IEnumerator Start () 
	{
		yield return new WaitForSeconds(11);
	    Application.LoadLevel(1);
	}
}
