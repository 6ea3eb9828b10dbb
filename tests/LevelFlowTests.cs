/*
 * Builds small scenes from Level.Scene and Box triggers, adds the level-flow components and checks
 * what each does. The checks cover the hero's move and jump locks, the screen fade, the loaded
 * level name and the sounds played. Fade wires a cFade to a TweenColor on the root's FadeTexture
 * child, and tests read that tween's active state, enabled flag and alpha to see the fade. Timed
 * checks that a component's effect is absent a tenth of a second before its delay and present a
 * tenth after.
 */
using System;
using UnityEngine;
using Xunit;
using static HazardTests;
using static Level;

/// J19: level flow.
public class LevelFlowTests
{
	/// A cFade on pOn over its own screen texture, clear to black in a second.
	public static TweenColor Fade(GameObject pOn, GameObject pRoot, bool pShown)
	{
		// The cFade goes on the trigger or root that starts it, and its tween goes on the shared
		// FadeTexture. pShown decides whether that texture is active before the scene starts.
		cFade _f = pOn.AddComponent<cFade>();
		(_f.tweenColorScript = Child(pRoot, "FadeTexture").AddComponent<TweenColor>()).gameObject.SetActive(pShown);
		_f.to = new Color(0, 0, 0);
		_f.duration = 1;
		return _f.tweenColorScript;
	}

	[Fact]
	public void LevelEndFadesLocksWalksOnAndAsksTheNext()
	{
		Level _l = Scene(out GameObject _root);
		GameObject _end = Box(_root, "LD1End", new Vector3(6, 1, 0), new Vector3(1, 4, 4), true);
		TweenColor _fade = Fade(_end, _root, false);
		_end.AddComponent<LD1End>();
		Fields(Box(_root, "Exit", new Vector3(10, 1, 0), new Vector3(1, 4, 4), true).AddComponent<NewLevelLoad>(), "levelName", "LD2");
		_root.SetActive(true);
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(0.8f);
		Input.SetAxis("Horizontal", 0);
		// After 0.8 s of right input the hero has reached the LD1End box at x 6. With input
		// released, it must have shown and started the fade and taken both move and jump away.
		Assert.True(_fade.gameObject.activeSelf && _fade.enabled && !_l.character.canMove && !_l.character.canJump);
		Play.Seconds(1.2f);
		// Within 1.2 more seconds he is walked on to the Exit box at x 10, whose NewLevelLoad
		// loads LD2. By then the fade's alpha has reached 1.
		Assert.True(Application.loadedLevelName == "LD2" && _fade.value.a == 1);
	}

	[Fact]
	public void LevelTwoWalksTheHeroInUntilItsTrigger()
	{
		Level _l = Scene(out GameObject _root);
		GameObject _begin = Box(_root, "LD2Begin", new Vector3(4, 1, 0), new Vector3(1, 4, 4), true), _wall = Child(_root, "Wall");
		TweenColor _fade = Fade(_begin, _root, true);
		_wall.SetActive(false);
		// The Wall child starts inactive and is given to LD2Begin as its collider.
		Fields(_begin.AddComponent<LD2Begin>(), "collider", _wall);
		_root.SetActive(true);
		Play.Seconds(0.5f);
		// For the first half second LD2Begin walks the hero right past x 1.5 with his control off
		// and the shown fade running.
		Assert.True(_fade.enabled && !_l.character.canMove && _l.hero.transform.position.x > 1.5f);
		Play.Seconds(0.5f);
		float _x = _l.hero.transform.position.x;
		Play.Seconds(0.5f);
		// x is unchanged over the last half second, so he has stopped. Control is back, the wall
		// has been switched on and the fade texture hidden.
		Assert.True(_l.hero.transform.position.x == _x && _l.character.canMove && _wall.activeSelf && !_fade.gameObject.activeSelf);

		// The intro locks him until its animation gives control back, the jump with it.
		_l = Scene(out _root);
		Fade(_root, _root, true);
		IntroBegin _intro = _root.AddComponent<IntroBegin>();
		_root.SetActive(true);
		Play.Frames(2);
		Assert.False(_l.character.canMove || _l.character.canJump);
		// ActivePlayerControl is called directly in place of the intro animation. The jump after
		// it must lift him above 1.2, from a ground y of 1.
		_intro.ActivePlayerControl();
		Play.Press("Jump");
		Assert.True(_l.hero.transform.position.y > 1.2f);
	}

	/// <summary>
	/// Each call builds a new scene and lets pBuild add components to the still inactive root. It
	/// then checks pDone is false at pSeconds - 0.1 and true at pSeconds + 0.1. With pSeconds 11
	/// the checks fall at 10.9 s and 11.1 s, rounded to whole frames by Play.Seconds.
	/// </summary>
	static void Timed(Action<GameObject> pBuild, float pSeconds, Func<Level, bool> pDone)
	{
		Level _l = Scene(out GameObject _root);
		pBuild(_root);
		_root.SetActive(true);
		Play.Seconds(pSeconds - 0.1f);
		Assert.False(pDone(_l));
		Play.Seconds(0.2f);
		Assert.True(pDone(_l));
	}

	[Fact]
	public void TimedScenesLoadQuitOrGiveControlAndTimedObjectsAppearAfterTheirDelay()
	{
		Func<Level, bool> _menu = l => Application.loadedLevelName == "MainMenu_Graphique";
		// InitGame loads level index 1 after 11 seconds.
		Timed(o => o.AddComponent<InitGame>(), 11, l => Application.loadedLevel == 1);
		// With end set, NewLevelLoad asks the application to quit after 10 seconds.
		Timed(o => Fields(o.AddComponent<NewLevelLoad>(), "end", true), 10, l => Application.isQuitRequested);
		Timed(o => o.AddComponent<GraphiqueNightEnd>().delay = 4, 4, _menu);
		Timed(o => o.AddComponent<ReloadMainMenu>(), 30, _menu);
		// LD1Begin with a 2 s delay before its animation has given control back and is playing the
		// fall shout by 7 seconds.
		Timed(o => { Fade(o, o, true); o.AddComponent<LD1Begin>().delayBeforeStartAnimation = 2; }, 7, l => l.character.canMove && l.data.fallShout.isPlaying);
		GameObject _late = null;
		// _late is assigned inside the builder, so the check lambda reads the Late child made for
		// this run.
		Timed(o => Fields(o.AddComponent<cAnimRetard>(), "gameObjectToDeactive", _late = Child(o, "Late"), "delay", 2f), 2, l => _late.activeSelf);
		// Late starts inactive, and DelayAnim activates it by 7 seconds.
		Timed(o => { (_late = Child(o, "Late")).SetActive(false); o.AddComponent<DelayAnim>(); }, 7, l => _late.activeSelf);
	}

	[Fact]
	public void EndLoadsOnJumpAndLoadingOnProcess()
	{
		Scene(out GameObject _root);
		// NewLevelLoad (to Credits) and EndEnd share the root, so the Jump press below loads
		// Credits.
		Fields(_root.AddComponent<NewLevelLoad>(), "levelName", "Credits").gameObject.AddComponent<EndEnd>();
		Loading _loading = Child(_root, "Loading").AddComponent<Loading>();
		Child(_loading.gameObject, "Screen").SetActive(false);
		Fields(_loading, "oldCamera", Child(_root, "OldCamera").AddComponent<Camera>(), "transitionObject", Child(_root, "Transition"),
			"loadLvlScript", Fields(_loading.gameObject.AddComponent<NewLevelLoad>(), "levelName", "LD1"));
		_root.SetActive(true);
		Play.Frames(2);
		Play.Press("Jump");
		Assert.Equal("Credits", Application.loadedLevelName);
		// Process is called directly. It loads LD1 through its loadLvlScript and activates Screen,
		// the first child of Loading, which started inactive. It also turns off the old camera and
		// the transition object.
		_loading.Process();
		Assert.True(Application.loadedLevelName == "LD1" && _loading.transform.GetChild(0).gameObject.activeSelf
			&& !_loading.oldCamera.gameObject.activeSelf && !_loading.transitionObject.activeSelf);
	}

	[Fact]
	public void EntryTriggersPlayOnceWhereTheySaySo()
	{
		Level _l = Scene(out GameObject _root);
		GameObject _t = Box(_root, "Entry", new Vector3(8, 1, 0), new Vector3(1, 4, 4), true), _door = Child(_root, "Door");
		_t.AddComponent<StartSpeech>().speechNumber = 1;
		FmodEventAudioSource _bell = Sound(_t, "bell");
		_t.AddComponent<PlaySoundOnPlayer>().audios = new[] { _bell };
		_t.AddComponent<PlayFallSoundIntro>().withVoice = false;
		_door.SetActive(false);
		Fields(_t.AddComponent<ActivateOnEnter>(), "target", _door);
		TweenColor _fade = Fade(_t, _root, false);
		_t.AddComponent<cFallenGround>().fadeScript = _t.GetComponent<cFade>();
		_root.SetActive(true);
		// Even i put the hero in the Entry trigger at x 8 and odd i move him out to x 0, with two
		// frames each, so he enters twice and leaves twice.
		for (int i = 0; i < 4; i++)
		{
			_l.hero.transform.position = new Vector3(i % 2 == 0 ? 8 : 0, 1, 0);
			Play.Frames(2);
		}
		// Over the two entries the speech plays once, while the bell and the wood break play each
		// time. withVoice false keeps the fall shout silent.
		Assert.True(_l.data.speechs[1].playCount == 1 && _bell.playCount == 2 && _l.data.woodBreak.playCount == 2 && _l.data.fallShout.playCount == 0);
		// The door was activated by ActivateOnEnter, and the fade, hidden at start, was shown and
		// started by cFallenGround.
		Assert.True(_door.activeSelf && _fade.gameObject.activeSelf && _fade.enabled);
	}
}
