/*
 * Fade copies the stored colors, duration and delay into its TweenColor and enables it. Awake
 * disables the tween so nothing plays before Fade is called. ActiveTexture and DeactiveTexture
 * toggle the tween's game object.
 */
using UnityEngine;

public class cFade : MonoBehaviour 
{
	public TweenColor		tweenColorScript;
	public Color 			from;
	public Color			to;
	public float 			duration;
	public float 			startDelay;
	// Use this for initialization
	void Awake () {
		tweenColorScript.enabled = false;
	}
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void	Fade()
	{
		tweenColorScript.from = from;
		tweenColorScript.to = to;
		tweenColorScript.duration = duration;
		tweenColorScript.delay = startDelay;
		tweenColorScript.enabled = true;
	}
	
	public void DeactiveTexture()
	{
		tweenColorScript.gameObject.SetActive(false);
	}
	
	public void ActiveTexture()
	{
		tweenColorScript.gameObject.SetActive(true);
	}
}
