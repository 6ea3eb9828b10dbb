/*
 * The tests drive the hero through simulated axes, keys and mouse buttons, stepping frames and
 * seconds with Play. Spawn places enemies that stay still and registers them with the enemy
 * manager, so counts of carried and listed enemies can be checked. Get and Level.Set read and
 * write private fields by reflection, and missile fields are set on the prefab before a throw so
 * the spawned missile inherits them.
 */
using UnityEngine;
using Xunit;

/// J3, J4, J5: throwing carried enemies, melee, and the mouse mode.
public class AttackTests
{
	/// <summary>
	/// The header uses spawnID −1 and the enemy's own type, and the tests later count the manager's
	/// Enemies list.
	/// </summary>
	public static GameObject Spawn(Level pLevel, GameObject pPrefab, float pX)
	{
		// Held still where it stands: its collider on, its walk-in and its Enemy script never started.
		GameObject _e = (GameObject)Object.Instantiate(pPrefab, new Vector3(pX, 0.5f, 0), Quaternion.identity);
		_e.GetComponent<cPreSpawn>().enabled = false;
		_e.collider.enabled = true;
		pLevel.enemies.AddEnemy(new EnemyManager.sEnemyHeaderData { enemy = _e, enemyType = _e.GetComponent<Enemy>().type, spawnID = -1 });
		return _e;
	}

	/// <summary>
	/// Only fields declared on the object's type, or public inherited ones, are found. A wrong name
	/// makes GetField return null, so GetValue throws, and a wrong T fails the cast.
	/// </summary>
	public static T Get<T>(object pTarget, string pField)
	{
		return (T)pTarget.GetType().GetField(pField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(pTarget);
	}

	[Fact]
	public void AimingWithEnemiesShowsTheArrowAndShootThrowsOneAtAMinion()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		// Each press adds a carried enemy, so after one throw 2 − 1 = 1 remains.
		Play.Press(KeyCode.PageUp);
		Play.Press(KeyCode.PageUp);
		GameObject _minion = Spawn(_l, _l.minionPrefab, 6);
		Input.SetAxis("HorizontalAiming", 1);
		Play.Frames(1);
		Assert.True(Get<Transform>(_l.attack, "ArrowPivot").gameObject.activeSelf);
		Assert.Equal(0.5f, _l.character.speedReductionFactor);
		// Aimed the other way, the body turns until it faces that side, then stays.
		Input.SetAxis("HorizontalAiming", -1);
		Play.Frames(12);
		Assert.True(_l.hero.transform.forward.z < -0.99f);
		Input.SetAxis("HorizontalAiming", 1);
		Input.SetAxis("Shoot", 1);
		Play.Frames(1);
		Input.SetAxis("Shoot", 0);
		Assert.True(_l.shake.GetShake() > 0);
		Play.Frames(20);
		Assert.Equal(1, _l.data.EnemiesNumber);
		Assert.True(_minion == null);
		Assert.Empty(_l.enemies.Enemies);
	}

	/// Carries one more enemy, throws it right along the aiming stick and lets it fly for 0.5 s.
	static void Throw()
	{
		Play.Press(KeyCode.PageUp);
		Input.SetAxis("HorizontalAiming", 1);
		Input.SetAxis("Shoot", 1);
		Play.Frames(1);
		Input.SetAxis("Shoot", 0);
		Input.SetAxis("HorizontalAiming", 0);
		Play.Frames(25);
	}

	[Fact]
	public void AMissileBouncesOffWallsUntilItsReboundsAreSpent()
	{
		Level _l = Play.Level();
		// Set on the prefab, this gives each later missile one rebound.
		Level.Set(Get<GameObject>(_l.attack, "missilePrefab").GetComponent<MissileMovement>(), "rebounds", 1);
		Level.Box(null, "Wall", new Vector3(3.5f, 3, 0), new Vector3(1, 6, 4), false);
		Play.Frames(5);
		Throw();
		MissileMovement _m = Object.FindObjectOfType<MissileMovement>();
		// Met in its straight flight, the wall sends it back and spends a rebound.
		Assert.True(_m.transform.forward.x < -0.9f && _m.transform.position.x < 3);
		Assert.Equal(0, Get<int>(_m, "rebounds"));
		Assert.True(_m.collider.enabled);
		Play.Frames(30);
		// With no rebounds left, the next hit turns the collider off and plays the wall splat. The
		// missile is gone 1.2 s later.
		Assert.False(_m.collider.enabled);
		Assert.True(Get<FmodEventAudioSource>(_m, "missileSprotchWall").isPlaying);
		Play.Seconds(1.2f);
		Assert.True(_m == null);
	}

	[Fact]
	public void AMissileKillsMinionsUntilItsLifeIsSpentAndAnAlphaOnlyWhenItsAlphaLifeRunsOut()
	{
		Level _l = Play.Level();
		MissileMovement _prefab = Get<GameObject>(_l.attack, "missilePrefab").GetComponent<MissileMovement>();
		// With a life of 2, the missile kills the minions at 5 and 7, spares the one at 9, and
		// passes the alpha at 3 without killing it.
		Level.Set(_prefab, "enemyLife", 2);
		Level.Set(_prefab, "alphaEnemyLife", 2);
		Play.Frames(5);
		GameObject _alpha = Spawn(_l, _l.alphaPrefab, 3), _a = Spawn(_l, _l.minionPrefab, 5), _b = Spawn(_l, _l.minionPrefab, 7), _c = Spawn(_l, _l.minionPrefab, 9);
		Throw();
		Assert.True(_a == null && _b == null);
		Assert.True(_alpha != null && _c != null);
		Assert.Null(Object.FindObjectOfType<MissileMovement>());
		// This applies only to the next missile, which kills the alpha first and spends its life
		// before reaching the minion at 9.
		Level.Set(_prefab, "alphaEnemyLife", 1);
		Throw();
		Assert.True(_alpha == null && _c != null);
		Assert.Single(_l.enemies.Enemies);
	}

	[Fact]
	public void AnyInteractionElementStopsAMissileAndAWeakPointBreaksItsLinksAtTheEndOfItsLife()
	{
		Level _l = Play.Level();
		// The plain element at 5 stops the first missile. Once it is removed, the weak point at 7
		// is hit by the next two throws.
		GameObject _rock = Level.Box(null, "Rock", new Vector3(5, 1, 0), Vector3.one, true), _linked = new GameObject("Linked");
		_rock.AddComponent<InteractionElement>();
		WeakPoint _weak = Level.Box(null, "WeakPoint", new Vector3(7, 1, 0), Vector3.one, true).AddComponent<WeakPoint>();
		InteractionElement _chained = new GameObject("Chained").AddComponent<InteractionElement>();
		_weak.destructible = _chained.destructible = true;
		Level.Set(_weak, "life", 2);
		Level.Set(_weak, "linkedObject", _linked);
		Level.Set(_weak, "linkedInteractionElement", _chained);
		Play.Frames(5);
		Throw();
		Assert.Null(Object.FindObjectOfType<MissileMovement>());
		Object.Destroy(_rock);
		Throw();
		Assert.True(_weak != null);
		Throw();
		// Its life of 2 ends on the second hit, which also destroys the linked object and the
		// destructible chained element.
		Assert.True(_weak == null && _linked == null && _chained == null);
	}

	[Fact]
	public void AttackRightOpensTheVolumesStopsTheHeroAndThrowsTheMinionTheyTouch()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		// The minion at 2.2 is within reach of the melee volume.
		GameObject _minion = Spawn(_l, _l.minionPrefab, 2.2f), _volume = Get<GameObject>(_l.attack, "attackObject");
		Input.SetAxis("AttackRight", 1);
		Play.Frames(1);
		Assert.True(_volume.activeSelf);
		Assert.False(_l.character.canMove);
		Play.Frames(3);
		Assert.True(_minion == null);
		// The touched minion is turned into a thrown missile rather than simply removed.
		Assert.NotNull(Object.FindObjectOfType<MissileMovement>());
		Assert.Equal(0, _l.data.EnemiesNumber);
		Play.Seconds(0.2f);
		Assert.False(_volume.activeSelf);
		Assert.True(_l.character.canMove);
	}

	[Fact]
	public void AnAlphaMakesTheAttackFailAndANewOneNeedsAFreshPressAfterTheDelay()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		GameObject _alpha = Spawn(_l, _l.alphaPrefab, 2.2f), _volume = Get<GameObject>(_l.attack, "attackObject");
		// Console output is captured only for the failed attack and restored before the checks, so
		// any "Error" text written in that span fails the test.
		System.IO.TextWriter _out = System.Console.Out;
		System.IO.StringWriter _log = new System.IO.StringWriter();
		System.Console.SetOut(_log);
		Input.SetAxis("AttackRight", 1);
		Play.Frames(3);
		System.Console.SetOut(_out);
		Assert.DoesNotContain("Error", _log.ToString());
		Assert.False(_volume.activeSelf);
		Assert.True(_l.character.canMove);
		Assert.True(_l.model.GetComponent<Animator>().GetBool("attackFailed"));
		Assert.True(_l.shake.GetShake() > 0.1f);
		Assert.True(_alpha != null);
		Object.Destroy(_alpha);
		// A release and a fresh press inside the delay give no attack. Holding for 1 s gives none
		// either, and only a new press after that opens the volume.
		Input.SetAxis("AttackRight", 0);
		Play.Frames(1);
		Input.SetAxis("AttackRight", 1);
		Play.Frames(1);
		Assert.False(_volume.activeSelf);
		Play.Seconds(1);
		Assert.False(_volume.activeSelf);
		Input.SetAxis("AttackRight", 0);
		Play.Frames(1);
		Input.SetAxis("AttackRight", 1);
		Play.Frames(1);
		Assert.True(_volume.activeSelf);
	}

	static void Keys(params KeyCode[] pKeys)
	{
		foreach (KeyCode _k in pKeys)
			Play.Press(_k);
	}

	/// <summary>
	/// The code ends with Return.
	/// </summary>
	static readonly KeyCode[] konami = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow,
		KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A, KeyCode.Return };

	/// The pixel the main camera shows a world point at.
	static Vector3 ScreenPoint(Vector3 pWorld)
	{
		Camera _c = Camera.main;
		Vector3 _p = Quaternion.Inverse(_c.transform.rotation) * (pWorld - _c.transform.position);
		float _tan = Mathf.Tan(_c.fieldOfView * 0.5f * Mathf.Deg2Rad);
		return new Vector3((_p.x / _p.z / (_tan * _c.aspect) + 1) * Screen.width / 2, (_p.y / _p.z / _tan + 1) * Screen.height / 2, 0);
	}

	[Fact]
	public void TheKonamiCodeSwitchesToTheMouseWhichAimsThrowsAndHits()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		Play.Press(KeyCode.PageUp);
		GameObject _minion = Spawn(_l, _l.minionPrefab, 5);
		// The minion is raised to y = 4, so only an upward aim can reach it.
		_minion.transform.position = new Vector3(5, 4, 0);
		Keys(konami);
		Input.SetMouseButton(1, true);
		// Right button held means aiming. The cursor is placed over the minion on each of three
		// frames, and releasing the button throws.
		for (int i = 0; i < 3; i++)
		{
			Input.mousePosition = ScreenPoint(_minion.transform.position);
			Play.Frames(1);
		}
		Assert.True(Get<Transform>(_l.attack, "ArrowPivot").gameObject.activeSelf);
		Input.SetMouseButton(1, false);
		Play.Frames(20);
		Assert.True(_minion == null);
		Assert.Equal(0, _l.data.EnemiesNumber);
		// In mouse mode the left button opens the melee volume.
		Input.SetMouseButton(0, true);
		Play.Frames(1);
		Assert.True(Get<GameObject>(_l.attack, "attackObject").activeSelf);
	}

	[Fact]
	public void AWrongKeyRestartsTheCodeButCountsAsItsFirstKeyWhenItIsOne()
	{
		Level _l = Play.Level();
		GameObject _volume = Get<GameObject>(_l.attack, "attackObject");
		Play.Frames(5);
		// Z after B breaks the code, so A and Return complete nothing and the left button stays
		// inert.
		Keys(konami[0], konami[1], konami[2], konami[3], konami[4], konami[5], konami[6], konami[7], konami[8], KeyCode.Z, konami[9], konami[10]);
		Input.SetMouseButton(0, true);
		Play.Frames(1);
		Assert.False(_volume.activeSelf);
		Input.SetMouseButton(0, false);
		// After Up Up Down Down, the next Up is wrong but counts as a new first key, and the rest
		// of the code completes the sequence.
		Keys(konami[0], konami[1], konami[2], konami[3]);
		Keys(konami);
		Input.SetMouseButton(0, true);
		Play.Frames(1);
		Assert.True(_volume.activeSelf);
	}
}
