using System;
using UnityEngine;
using Xunit;

/// J19: level flow.
public class LevelFlowTests
{
	/// A cFade on pOn, fading its own screen texture from clear to black in a second.
	public static cFade Fade(GameObject pOn, GameObject pRoot)
	{
		cFade _f = pOn.AddComponent<cFade>();
		_f.tweenColorScript = Level.Child(pRoot, "FadeTexture").AddComponent<TweenColor>();
		_f.to = new Color(0, 0, 0);
		_f.duration = 1;
		return _f;
	}

	[Fact]
	public void AtTheLevelsEndTheScreenFadesOutTheHeroIsWalkedOnAndTheNextLevelIsAsked()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		GameObject _end = Level.Box(_root, "LD1End", new Vector3(6, 1, 0), new Vector3(1, 4, 4), true);
		TweenColor _tween = Fade(_end, _root).tweenColorScript;
		_tween.gameObject.SetActive(false);
		_end.AddComponent<LD1End>();
		Level.Set(Level.Box(_root, "Exit", new Vector3(10, 1, 0), new Vector3(1, 4, 4), true).AddComponent<NewLevelLoad>(), "levelName", "LD2");
		_root.SetActive(true);
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(0.8f);
		Input.SetAxis("Horizontal", 0);
		Assert.True(_tween.gameObject.activeSelf && _tween.enabled);
		Assert.False(_l.character.canMove || _l.character.canJump);
		Assert.Equal("", Application.loadedLevelName);
		Play.Seconds(1.2f);
		Assert.Equal("LD2", Application.loadedLevelName);
		Assert.Equal(1f, _tween.value.a);
	}

	[Fact]
	public void LevelOneHoldsTheHeroInHisFallForItsDelayThenGivesControlBackFiveSecondsLater()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		GameObject _begin = Level.Child(_root, "LD1Begin");
		TweenColor _tween = Fade(_begin, _root).tweenColorScript;
		_begin.AddComponent<LD1Begin>().delayBeforeStartAnimation = 2;
		_root.SetActive(true);
		Animator _animator = _l.model.GetComponent<Animator>();
		Play.Seconds(1.9f);
		Assert.True(_animator.currentState == "fall" && _animator.speed == 0 && _tween.gameObject.activeSelf);
		Assert.Equal(0, _l.data.fallShout.playCount);
		Play.Seconds(0.2f);
		Assert.True(_animator.speed == 1 && !_tween.gameObject.activeSelf && !_l.character.canMove);
		Assert.Equal(1, _l.data.fallShout.playCount);
		Play.Seconds(5);
		Assert.True(_l.character.canMove && _l.character.canJump);
		Assert.Equal(1, _l.data.fallShout.playCount);
	}

	[Fact]
	public void LevelTwoWalksTheHeroInUntilItsTriggerThenClosesTheWayBack()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		GameObject _begin = Level.Box(_root, "LD2Begin", new Vector3(4, 1, 0), new Vector3(1, 4, 4), true);
		TweenColor _tween = Fade(_begin, _root).tweenColorScript;
		GameObject _wall = Level.Child(_root, "Wall");
		_wall.SetActive(false);
		Level.Set(_begin.AddComponent<LD2Begin>(), "collider", _wall);
		_root.SetActive(true);
		Play.Seconds(0.5f);
		Assert.True(_tween.enabled && !_l.character.canMove && _l.hero.transform.position.x > 1.5f);
		Play.Seconds(0.5f);
		float _x = _l.hero.transform.position.x;
		Play.Seconds(0.5f);
		Assert.Equal(_x, _l.hero.transform.position.x, 2);
		Assert.True(_l.character.canMove && _wall.activeSelf && !_tween.gameObject.activeSelf);
	}

	static void Timed(Action<GameObject> pBuild, float pSeconds, Func<bool> pAsked)
	{
		Engine.Clear();
		GameObject _scene = new GameObject("Scene");
		_scene.SetActive(false);
		pBuild(_scene);
		_scene.SetActive(true);
		Play.Seconds(pSeconds - 0.1f);
		Assert.False(pAsked());
		Play.Seconds(0.2f);
		Assert.True(pAsked());
	}

	[Fact]
	public void TimedScenesAskForTheNextLevelOrQuitAfterTheirDelay()
	{
		Func<bool> _menu = () => Application.loadedLevelName == "MainMenu_Graphique";
		Timed(o => o.AddComponent<InitGame>(), 11, () => Application.loadedLevel == 1);
		Timed(o => Level.Set(o.AddComponent<NewLevelLoad>(), "end", true), 10, () => Application.isQuitRequested);
		Timed(o => o.AddComponent<GraphiqueNightEnd>().delay = 4, 4, _menu);
		Timed(o => o.AddComponent<ReloadMainMenu>(), 30, _menu);
	}

	[Fact]
	public void TheEndAsksForItsLevelOnJumpAndTheLoadingScreenOnProcess()
	{
		HazardTests.Level(out GameObject _root);
		Level.Set(_root.AddComponent<NewLevelLoad>(), "levelName", "Credits");
		_root.AddComponent<EndEnd>();
		Loading _loading = Level.Child(_root, "Loading").AddComponent<Loading>();
		_loading.oldCamera = Level.Child(_root, "OldCamera").AddComponent<Camera>();
		_loading.transitionObject = Level.Child(_root, "Transition");
		GameObject _screen = Level.Child(_loading.gameObject, "Screen");
		_screen.SetActive(false);
		Level.Set(_loading.loadLvlScript = _loading.gameObject.AddComponent<NewLevelLoad>(), "levelName", "LD1");
		_root.SetActive(true);
		Play.Frames(2);
		Play.Press("Jump");
		Assert.Equal("Credits", Application.loadedLevelName);
		_loading.Process();
		Assert.Equal("LD1", Application.loadedLevelName);
		Assert.True(_screen.activeSelf && !_loading.oldCamera.gameObject.activeSelf && !_loading.transitionObject.activeSelf);
	}

	[Fact]
	public void TimedObjectsAppearAfterTheirDelay()
	{
		HazardTests.Level(out GameObject _root);
		cAnimRetard _retard = _root.AddComponent<cAnimRetard>();
		_retard.gameObjectToDeactive = Level.Child(_root, "Late");
		_retard.delay = 2;
		GameObject _delayed = Level.Child(_root, "Delayed");
		Animation _anim = _delayed.AddComponent<Animation>();
		_anim.clip = new AnimationClip { name = "show", length = 2 };
		GameObject _child = Level.Child(_delayed, "Child");
		_child.SetActive(false);
		_delayed.AddComponent<DelayAnim>();
		_root.SetActive(true);
		Play.Seconds(1.9f);
		Assert.False(_retard.gameObjectToDeactive.activeSelf);
		Play.Seconds(0.2f);
		Assert.True(_retard.gameObjectToDeactive.activeSelf);
		Play.Seconds(4.8f);
		Assert.False(_child.activeSelf || _anim.isPlaying);
		Play.Seconds(0.2f);
		Assert.True(_child.activeSelf && _anim.isPlaying);
	}

	[Fact]
	public void EntryTriggersPlayTheirSoundsAndSpeechesOnceWhereTheySaySo()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		GameObject _t = Level.Box(_root, "Entry", new Vector3(8, 1, 0), new Vector3(1, 4, 4), true);
		_t.AddComponent<StartSpeech>().speechNumber = 1;
		FmodEventAudioSource _sound = Level.Sound(_t, "bell");
		_t.AddComponent<PlaySoundOnPlayer>().audios = new[] { _sound };
		_t.AddComponent<PlayFallSoundIntro>().withVoice = false;
		GameObject _door = Level.Child(_root, "Door");
		_door.SetActive(false);
		Level.Set(_t.AddComponent<ActivateOnEnter>(), "target", _door);
		cFallenGround _fallen = _t.AddComponent<cFallenGround>();
		_fallen.fadeScript = Fade(_t, _root);
		_root.SetActive(true);
		Play.Frames(2);
		for (int i = 0; i < 2; i++)
		{
			_l.hero.transform.position = new Vector3(8, 1, 0);
			Play.Frames(2);
			_l.hero.transform.position = new Vector3(0, 1, 0);
			Play.Frames(2);
		}
		Assert.Equal(1, _l.data.speechs[1].playCount);
		Assert.Equal(2, _sound.playCount);
		Assert.Equal(2, _l.data.woodBreak.playCount);
		Assert.Equal(0, _l.data.fallShout.playCount);
		Assert.True(_door.activeSelf && _fallen.fadeScript.tweenColorScript.enabled);
	}
}
