/*
 * Builds the main menu scene (camera points with panels and links, menu sounds, credits, new game
 * and quit buttons) and the level's pause UI, then drives them with keys, axes and direct calls.
 * Camera tests go through AssertAt, which checks the camera position and the point's panel. Pause
 * tests read the static InGameMenu.inPause and Time.timeScale. xUnit calls Dispose after each
 * test, which clears inPause so a paused test does not leave the next one paused. The fields hold
 * what the last MainMenu or PauseLevel call wired, so a test calls one of them first.
 */
using System;
using UnityEngine;
using Xunit;

/// J15 main menu, J18 pause and in-game menu, J21 credits.
public class MenuTests : IDisposable
{
	public void Dispose() { InGameMenu.inPause = false; }

	GameObject cam, uiRoot, fade;
	MainMenuCameraPoint home, options, credits;
	MenuController controller;
	MenuSound sound;
	CameraPointChange creditsButton;
	NewGame newGame;
	QuitGame quit;

	// The main menu scene: points MenuRoot (first), Options and Credits with their panels, the
	// menu sounds, and the buttons on the root panel.
	// pTimeScale is the one the engine carries over from the level that asked for the menu.
	void MainMenu(float pTimeScale = 1)
	{
		Engine.Clear();
		// The time scale is set before the scene is built. A test can then pass the one left by
		// the pause and see whether the menu runs again.
		Time.timeScale = pTimeScale;
		GameObject _root = new GameObject("MainMenu");
		// Components are added and wired while the root is inactive. The root is activated only at
		// the end, once every field is set.
		_root.SetActive(false);
		cam = Level.Child(_root, "Camera");
		home = Point(_root, "MenuRoot", Vector3.zero, true);
		options = Point(_root, "Options", new Vector3(10, 0, 0), false);
		credits = Point(_root, "Credits", new Vector3(0, 0, 10), false);
		// MenuRoot links to Options and Credits, and each of those links only back to MenuRoot.
		// Options to Credits is therefore not a link.
		Links(home, options, credits);
		Links(options, home);
		Links(credits, home);
		controller = _root.AddComponent<MenuController>();
		Level.Set(controller, "camTransfrom", cam.transform);
		Level.Set(controller, "firstCameraPoint", home);
		sound = Level.Child(_root, "MenuSound").AddComponent<MenuSound>();
		foreach (string _name in new[] { "mouvement", "unselect", "select", "startGame", "startGameAnim", "credits", "rotolanSounds" })
			Level.Set(sound, _name, Level.Sound(sound.gameObject, _name));
		// rotolanSounds is the menu music that the credits point mutes and restores.
		sound.rotolanSounds.playOnAwake = true;
		creditsButton = Level.Child(home.panel, "CreditsButton").AddComponent<CameraPointChange>();
		creditsButton.cameraPoint = credits;
		CameraPointChange _back = credits.panel.AddComponent<CameraPointChange>();
		_back.cameraPoint = home;
		// CreditsBack on the credits panel uses this back change to return to MenuRoot.
		credits.panel.AddComponent<CreditsBack>().pointChange = _back;
		newGame = Level.Child(home.panel, "NewGame").AddComponent<NewGame>();
		newGame.animator = Level.Child(_root, "Rotolan").AddComponent<Animator>();
		fade = Level.Child(_root, "FadeTexture");
		fade.SetActive(false);
		cFade _fade = Level.Child(_root, "MenuEnd").AddComponent<cFade>();
		_fade.tweenColorScript = fade.AddComponent<TweenColor>();
		_fade.duration = 1;
		newGame.menuEnd = _fade.gameObject.AddComponent<MenuEnd>();
		uiRoot = Level.Child(_root, "UI Root");
		uiRoot.AddComponent<UIRoot>();
		quit = Level.Child(home.panel, "Quit").AddComponent<QuitGame>();
		// The Yes and No children are made in that order, so Yes is child 0 and No is child 1 of
		// each QuitAsk instance. Each gets a QuitGame pointing at the prefab.
		quit.QuitAskPrefab = Engine.Prefab(new GameObject("QuitAsk"));
		foreach (string _name in new[] { "Yes", "No" })
			Level.Child(quit.QuitAskPrefab, _name).AddComponent<QuitGame>().QuitAskInstance = quit.QuitAskPrefab;
		_root.SetActive(true);
		Play.Frames(2);
	}

	static MainMenuCameraPoint Point(GameObject pRoot, string pName, Vector3 pPosition, bool pShown)
	{
		MainMenuCameraPoint _p = Level.Child(pRoot, pName, pPosition).AddComponent<MainMenuCameraPoint>();
		_p.panel = Level.Child(pRoot, pName + "Panel");
		_p.panel.SetActive(pShown);
		return _p;
	}

	static void Links(MainMenuCameraPoint pPoint, params MainMenuCameraPoint[] pLinked)
	{
		Level.Set(pPoint, "linkedPoints", pLinked);
		// Every link gets a 1-second transition, which is why the tests wait 1.1 s before checking
		// that the camera has arrived.
		Level.Set(pPoint, "linkedPointsTransitionTime", Array.ConvertAll(pLinked, p => 1f));
	}

	void AssertAt(MainMenuCameraPoint pPoint)
	{
		Assert.True(Vector3.Distance(cam.transform.position, pPoint.transform.position) < 0.05f);
		Assert.True(pPoint.panel.activeSelf);
	}

	[Fact]
	public void PAndOEaseBetweenPointsAndNewGameFadesOutToTheIntro()
	{
		MainMenu();
		// P moves from MenuRoot to Options, and the root panel hides at once. Halfway through the
		// 1 s ease, x is between 3 and 7 of the 10 units. At 1.1 s the camera is there and select
		// has played once. O then returns home with one unselect.
		Play.Press(KeyCode.P);
		Assert.False(home.panel.activeSelf);
		Play.Seconds(0.5f);
		Assert.InRange(cam.transform.position.x, 3, 7);
		Play.Seconds(0.6f);
		AssertAt(options);
		Assert.Equal(1, sound.select.playCount);
		Play.Press(KeyCode.O);
		Play.Seconds(1.1f);
		AssertAt(home);
		Assert.Equal(1, sound.unselect.playCount);

		// StartNewGame stops the menu music, starts both start-game sounds and sets the animator's
		// newGame bool. The fade texture is still off at 1.9 s and showing with its tween at 2.1
		// s. ReallyGo then loads Intro.
		newGame.StartNewGame();
		Assert.False(sound.rotolanSounds.isPlaying);
		Assert.True(sound.startGame.isPlaying && sound.startGameAnim.isPlaying && newGame.animator.GetBool("newGame"));
		Play.Seconds(1.9f);
		Assert.False(fade.activeSelf);
		Play.Seconds(0.2f);
		Assert.True(fade.activeSelf && fade.GetComponent<TweenColor>().enabled);
		newGame.ReallyGo();
		Assert.Equal("Intro", Application.loadedLevelName);
	}

	[Fact]
	public void UnknownAndUnlinkedPointsDoNothing()
	{
		MainMenu();
		// "Nowhere" names no point and "MenuRoot" is the current one, so neither moves the camera.
		controller.CameraMove("Nowhere");
		controller.CameraMove("MenuRoot");
		Play.Seconds(1.1f);
		AssertAt(home);
		Play.Press(KeyCode.P);
		Play.Seconds(1.1f);
		// Credits is not linked from Options, so the camera stays there. Only the P move played a
		// select or unselect sound.
		controller.CameraMove("Credits");
		Play.Seconds(1.1f);
		AssertAt(options);
		Assert.Equal(1, sound.select.playCount + sound.unselect.playCount);
	}

	[Fact]
	public void TheCreditsPointSwapsTheMusicAndCancelGoesBack()
	{
		MainMenu();
		// Change on the credits button starts the credits music and drops the menu music volume to
		// 0.
		creditsButton.Change();
		Assert.True(sound.credits.isPlaying);
		Assert.Equal(0f, sound.rotolanSounds.volume);
		Play.Seconds(1.1f);
		AssertAt(credits);
		Input.SetAxis("Cancel", 1);
		Play.Frames(1);
		// One frame of Cancel on the credits point stops the credits music, restores volume 100
		// and eases the camera home.
		Input.SetAxis("Cancel", 0);
		Assert.False(sound.credits.isPlaying);
		Assert.Equal(100f, sound.rotolanSounds.volume);
		Play.Seconds(1.1f);
		AssertAt(home);
	}

	[Fact]
	public void QuitAsksUnderTheUIRootNoClosesAndYesQuits()
	{
		MainMenu();
		quit.AskQuit();
		// The question is instantiated as UI Root's first child. Child 1 of it is No and child 0
		// is Yes.
		GameObject _ask = uiRoot.transform.GetChild(0).gameObject;
		_ask.transform.GetChild(1).GetComponent<QuitGame>().NotQuit();
		Play.Frames(1);
		// After a frame the destroyed question compares equal to null through Unity's overloaded
		// ==.
		Assert.True(_ask == null);
		Assert.False(Application.isQuitRequested);
		quit.AskQuit();
		uiRoot.transform.GetChild(0).GetChild(0).GetComponent<QuitGame>().Quit();
		Assert.True(Application.isQuitRequested);
	}

	GameObject blackScreen, menuPanel, optionPanel;
	InGameMenuController menu;

	// The level's in-game UI: the pause screen and the in-game menu.
	Level PauseLevel()
	{
		Level _l = Play.Level();
		GameObject _ui = new GameObject("InGameUI");
		_ui.SetActive(false);
		blackScreen = Level.Child(_ui, "BlackScreen");
		blackScreen.AddComponent<UIWidget>();
		blackScreen.AddComponent<TweenAlpha>();
		menuPanel = Level.Child(_ui, "Menu");
		optionPanel = Level.Child(_ui, "Options");
		// The options panel is left active here. The pause must hide it, as the next test asserts.
		blackScreen.SetActive(false);
		menuPanel.SetActive(false);
		InGameMenu _pause = _ui.AddComponent<InGameMenu>();
		Level.Set(_pause, "blackScreen", blackScreen);
		Level.Set(_pause, "menuPanel", menuPanel);
		Level.Set(_pause, "optionPanel", optionPanel);
		menu = _ui.AddComponent<InGameMenuController>();
		Level.Set(menu, "menuRootPanel", menuPanel);
		Level.Set(menu, "optionRootPanel", optionPanel);
		_ui.SetActive(true);
		Play.Frames(5);
		return _l;
	}

	[Fact]
	public void EscapePausesTimeAndTheHeroAndShowsTheMenuThenResumes()
	{
		Level _l = PauseLevel();
		// Escape pauses. inPause is set, time stops and the black screen and menu panel show.
		Play.Press(KeyCode.Escape);
		Assert.True(InGameMenu.inPause);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(blackScreen.activeSelf && menuPanel.activeSelf);
		Assert.False(optionPanel.activeSelf);
		Vector3 _at = _l.hero.transform.position;
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(0.5f);
		// With time at 0, half a second of right input leaves the hero where he was. A second
		// Escape resumes, and he then runs more than a unit in half a second.
		Assert.True(_at == _l.hero.transform.position);
		Play.Press(KeyCode.Escape);
		Assert.False(InGameMenu.inPause || blackScreen.activeSelf || menuPanel.activeSelf);
		Play.Seconds(0.5f);
		Assert.True(_l.hero.transform.position.x > _at.x + 1);
	}

	[Fact]
	public void ThePauseAxisTogglesOnlyWhenRisingAndJoystickButton7Toggles()
	{
		PauseLevel();
		// Holding the axis at 1 for two frames toggles once. A drop to 0.5 and a return to 1
		// toggles again, which unpauses and restores time scale 1.
		Input.SetAxis("Pause", 1);
		Play.Frames(2);
		Assert.True(InGameMenu.inPause);
		Input.SetAxis("Pause", 0.5f);
		Play.Frames(1);
		Input.SetAxis("Pause", 1);
		Play.Frames(1);
		Assert.False(InGameMenu.inPause);
		Assert.Equal(1f, Time.timeScale);
		Play.Press(KeyCode.JoystickButton7);
		Assert.True(InGameMenu.inPause);
	}

	/// <summary>
	/// One frame at 1, then one at 0, so each call is a single rise of the axis.
	/// </summary>
	static void Axis(string pAxis)
	{
		Input.SetAxis(pAxis, 1);
		Play.Frames(1);
		Input.SetAxis(pAxis, 0);
		Play.Frames(1);
	}

	[Fact]
	public void MenuOpensAndClosesTheMenuCancelLeavesOptionsAndBackAsksForTheMainMenu()
	{
		PauseLevel();
		Axis("Menu");
		Assert.True(menuPanel.activeSelf);
		// Menu closes the panel again, and Cancel with nothing open leaves it closed.
		Axis("Menu");
		Axis("Cancel");
		Assert.False(menuPanel.activeSelf);
		Axis("Menu");
		menu.OpenOptions();
		// With options open, Menu leaves the options panel up and the menu panel hidden. Cancel
		// then goes back from options to the menu panel.
		Axis("Menu");
		Assert.True(optionPanel.activeSelf && !menuPanel.activeSelf);
		Axis("Cancel");
		Assert.True(menuPanel.activeSelf && !optionPanel.activeSelf);
		// Escape pauses before BackToMainMenu loads MainMenu.
		Play.Press(KeyCode.Escape);
		menu.BackToMainMenu();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The main menu, loaded from the pause, runs its time again.
		MainMenu(Time.timeScale);
		Play.Press(KeyCode.P);
		Play.Seconds(1.1f);
		AssertAt(options);
	}

	[Fact]
	public void CreditsHideEveryNameOnEnableAndShowEachAtItsTime()
	{
		Engine.Clear();
		GameObject _credits = new GameObject("Credits");
		_credits.SetActive(false);
		CreditsScript _script = _credits.AddComponent<CreditsScript>();
		_script.names = Level.Child(_credits, "Names").transform;
		// The two names are due at 0.5 s and 1 s, and each has a 2-second Show clip.
		_script.times = new[] { 0.5f, 1f };
		UILabel[] _labels = new UILabel[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject _name = Level.Child(_script.names.gameObject, "Name" + i);
			_name.AddComponent<Animation>().clip = new AnimationClip { name = "Show", length = 2 };
			_labels[i] = Level.Child(_name, "Label").AddComponent<UILabel>();
		}
		// Two runs: each enable hides both labels again and restarts the schedule. At 0.6 s the
		// first name is shown and animating and the second is not. At 1.1 s the second is shown
		// too.
		for (int _run = 0; _run < 2; _run++)
		{
			_credits.SetActive(true);
			Assert.False(_labels[0].enabled || _labels[1].enabled);
			Play.Seconds(0.6f);
			Assert.True(_labels[0].enabled && _labels[0].transform.parent.GetComponent<Animation>().isPlaying);
			Assert.False(_labels[1].enabled);
			Play.Seconds(0.5f);
			Assert.True(_labels[1].enabled);
			_credits.SetActive(false);
		}
	}
}
