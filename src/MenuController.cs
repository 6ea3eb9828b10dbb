/*
 * Moves the main-menu camera between named MainMenuCameraPoint objects. Start places the camera on
 * the first point and indexes every point in the scene by name. CameraMove starts a move only when
 * the target exists and is linked from the current point, and uses that link's time. Move hides
 * the old panel, eases the camera across and then shows the new panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuController : MonoBehaviour 
{
	[SerializeField] private Transform					camTransfrom;
	[SerializeField] private MainMenuCameraPoint		firstCameraPoint;
	private MainMenuCameraPoint							currentCameraPoint;
	private Dictionary<string, MainMenuCameraPoint>		cameraPoints;

	// Use this for initialization
	void Start () 
	{
		// Clears a pause state left from gameplay, its frozen time scale too.
		InGameMenu.inPause = false;
		Time.timeScale = 1;

		Screen.showCursor = false;
		camTransfrom.position = firstCameraPoint.GetTransform.position;
		camTransfrom.rotation = firstCameraPoint.GetTransform.rotation;
		currentCameraPoint = firstCameraPoint;
		MainMenuCameraPoint[] arrayCameraPoints = FindObjectsOfType<MainMenuCameraPoint>();
		string[]	keys = new string[arrayCameraPoints.Length];
		for (int i = 0; i < arrayCameraPoints.Length; i++)
		{
			keys[i] = arrayCameraPoints[i].Name;
		}
		cameraPoints = Utils.CreateDictionnary<string, MainMenuCameraPoint>(keys, arrayCameraPoints);
	}

	public void CameraMove(string nextPoint)
	{
		// A target that the current point does not link to is ignored.
		if (cameraPoints.ContainsKey(nextPoint) && currentCameraPoint.LinkedPointsDic.ContainsKey(cameraPoints[nextPoint]))
		{
			StartCoroutine(Move(cameraPoints[nextPoint], currentCameraPoint.LinkedPointsDic[cameraPoints[nextPoint]]));
		}
	}

	private IEnumerator Move(MainMenuCameraPoint point, float time)
	{
		if (point == firstCameraPoint)
		{
			MenuSound.instance.unselect.Play();
		}
		else
		{
			MenuSound.instance.select.Play();
		}

		currentCameraPoint.panel.SetActive(false);
		Vector3 basePosition = currentCameraPoint.GetTransform.position;
		// destination is the offset from the start to the target, not a world position; it goes to
		// EaseInOutQuad beside the start value.
		Vector3 destination = point.GetTransform.position - basePosition;
		float			_t = 0.0f;

		while (_t < time)
		{
			camTransfrom.position = new Vector3(Utils.EaseInOutQuad(_t, basePosition.x, destination.x, time), 
												Utils.EaseInOutQuad(_t, basePosition.y, destination.y, time),
												Utils.EaseInOutQuad(_t, basePosition.z, destination.z, time));
			camTransfrom.rotation = Quaternion.Slerp(currentCameraPoint.GetTransform.rotation,
				point.GetTransform.rotation, _t / time);
			_t += Time.deltaTime;
			yield return null;
		}
		// currentCameraPoint changes only after the move ends, so CameraMove checks links against
		// the old point while the camera travels.
		currentCameraPoint = point;
		currentCameraPoint.panel.SetActive(true);
		yield break;
	}

	private void	Update()
	{
		// P and O are keyboard shortcuts to the Options and MenuRoot points, subject to the same
		// link check.
		if (Input.GetKeyUp(KeyCode.P))
			CameraMove("Options");
		if (Input.GetKeyUp(KeyCode.O))
			CameraMove("MenuRoot");
	}
	
}
