/*
 * Builds soul doors and feeds them by killing enemies placed through EnemyTests. It then checks
 * the gauge, the door's children, the opening animation, the sounds, the speech, the camera shake
 * and the object the door notifies. The notified PostSoulDoorAction is a StopSpawningAlphas that
 * switches the spawner off, a DoorTrapThings room, or nothing. FixUltraCrad feeds its door by
 * itself after its enemies are gone.
 */
using System;
using UnityEngine;
using Xunit;

/// J11: souls feed a door, the last one opens it; trap rooms; FixUltraCrad.
public class SoulDoorTests
{
	/// A soul door as a scene holds it: a 20-wide trigger at pX, its door, particles, gauge,
	/// opening animation, sounds and the spot souls fly to.
	static DeathDoor Door(float pX, int pSouls, PostSoulDoorAction pNotif)
	{
		GameObject _root = new GameObject("Doors");
		_root.SetActive(false);
		// The trigger is 20 wide around pX, so a door at 0 spans x -10 to 10.
		GameObject _d = Level.Box(_root, "DeathDoor", new Vector3(pX, 2, 0), new Vector3(20, 6, 4), true);
		DeathDoor _door = _d.AddComponent<DeathDoor>();
		Level.Set(_door, "soulsNeeded", pSouls);
		Level.Set(_door, "notifTarget", pNotif);
		Level.Set(_door, "playSound", true);
		Level.Set(_door, "door", Level.Child(_d, "Door"));
		GameObject _particles = Level.Child(_d, "Particles");
		_particles.SetActive(false);
		Level.Set(_door, "particles", _particles);
		Animation _anim = _d.AddComponent<Animation>();
		_anim.AddClip(new AnimationClip { name = "open", length = 1 }, "open");
		Level.Set(_door, "DoorAnim", _anim);
		Level.Set(_door, "gaugeLevelRenderer", Level.Child(_d, "Gauge").AddComponent<Renderer>());
		foreach (string _name in new[] { "openSound", "closeSound", "getSoul", "getLastSoul" })
			Level.Set(_door, _name, Level.Sound(_d, _name));
		// Door is created first and Particles second, so Child(door, 0) is the door and
		// Child(door, 1) the particles.
		_door.soulDestination = Level.Child(_d, "SoulDestination", new Vector3(0, 3, 0)).transform;
		_root.SetActive(true);
		return _door;
	}

	static FmodEventAudioSource Sound(Component pOwner, string pName)
	{
		// Finds the door's sound by its child name among the FmodEventAudioSources under pOwner.
		// It returns null when none has that name.
		return Array.Find(pOwner.GetComponentsInChildren<FmodEventAudioSource>(), s => s.name == pName);
	}

	static GameObject Child(Component pOwner, int pIndex) { return pOwner.transform.GetChild(pIndex).gameObject; }

	[Fact]
	public void J11_AlphasKilledNearADoorDropSoulsThatFeedItAndTheLastOpensItAndNotifies()
	{
		Level _l = EnemyTests.At(24, 3);
		StopSpawningAlphas _stop = new GameObject("StopSpawning").AddComponent<StopSpawningAlphas>();
		_stop.desactivate = true;
		_stop.spawns = new[] { _l.spawn };
		DeathDoor _door = Door(0, 2, _stop);
		Material _gauge = _door.GetComponentInChildren<Renderer>().material;
		AlphaEnemy _a = EnemyTests.Place<AlphaEnemy>(_l.alphaPrefab, -1), _b = EnemyTests.Place<AlphaEnemy>(_l.alphaPrefab, -3),
			_c = EnemyTests.Place<AlphaEnemy>(_l.alphaPrefab, -5);
		Play.Frames(3);
		// RemoveEnemy with true drops an AlphaSoul. Within 2 s the soul reaches the door: getSoul
		// plays once, the gauge's _soulLevel rises above 0 and the door is still closed.
		EnemyManager.Instance.RemoveEnemy(_a, true);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<AlphaSoul>());
		Play.Seconds(2);
		Assert.Equal(1, Sound(_door, "getSoul").playCount);
		float _level = _gauge.GetFloat("_soulLevel");
		Assert.True(_level > 0);
		Assert.True(Child(_door, 0).activeSelf);
		EnemyManager.Instance.RemoveEnemy(_b, true);
		Play.Seconds(2);
		Assert.True(_gauge.GetFloat("_soulLevel") > _level);
		// The second soul fills the two-soul door. The door hides and the particles show. The open
		// animation, the open and last-soul sounds, speech 3 and the camera shake all start, and
		// the notified StopSpawningAlphas has switched the spawner off.
		Assert.False(Child(_door, 0).activeSelf);
		Assert.True(Child(_door, 1).activeSelf);
		Assert.True(_door.GetComponent<Animation>().isPlaying);
		Assert.True(Sound(_door, "openSound").isPlaying && Sound(_door, "getLastSoul").isPlaying);
		Assert.True(_l.data.speechs[3].isPlaying);
		Assert.True(_l.shake.GetShake() > 0);
		Assert.False(_l.spawn.gameObject.activeSelf);
		EnemyManager.Instance.RemoveEnemy(_c, true);
		// A kill once the door is open leaves no AlphaSoul behind.
		Assert.Null(UnityEngine.Object.FindObjectOfType<AlphaSoul>());
	}

	[Fact]
	public void J11_ATrapRoomClosesOnEntryReopensOnDeathAndNeverClosesOnceItsDoorIsFed()
	{
		Level _l = EnemyTests.At(0);
		GameObject _root = new GameObject("Trap");
		_root.SetActive(false);
		// The room trigger spans x 7 to 11. Its wall sits 3 units further right and starts
		// inactive.
		GameObject _room = Level.Box(_root, "Room", new Vector3(9, 1, 0), new Vector3(4, 4, 4), true);
		DoorTrapThings _trap = _room.AddComponent<DoorTrapThings>();
		GameObject _wall = Level.Box(_room, "Wall", new Vector3(3, 0, 0), new Vector3(1, 4, 4), false);
		Level.Set(_trap, "doorCollider", _wall);
		Level.Set(_trap, "animTarget", _room.AddComponent<Animation>());
		Level.Set(_trap, "closeSound", Level.Sound(_room, "closeSound"));
		StopSpawningAlphas _stop = _room.AddComponent<StopSpawningAlphas>();
		_stop.smallEnemyPrefab = _l.minionPrefab;
		_stop.spawns = new[] { _l.spawn };
		_root.SetActive(true);
		DeathDoor _door = Door(30, 1, _trap);
		Play.Frames(2);
		Assert.False(_wall.activeSelf);
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(1);
		Input.SetAxis("Horizontal", 0);
		// One second of running right takes the hero into the room, which closes the wall and
		// plays its close sound.
		Assert.True(_wall.activeSelf);
		Assert.True(Sound(_trap, "closeSound").isPlaying);
		// PageDown with no enemy on him kills the hero, and his death reopens the wall.
		Play.Press(KeyCode.PageDown);
		Assert.False(_wall.activeSelf);
		_door.Feed();
		// After the one-soul door is fed, every prefab of the spawner is the minion prefab.
		Assert.All(_l.spawn.enemyPrefabs, p => Assert.Same(_l.minionPrefab, p));
		Play.Seconds(4.2f);
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(0.6f);
		// Running back in puts him between x 7.5 and 10, inside the room, and the wall stays open
		// because its door was fed.
		Assert.InRange(_l.hero.transform.position.x, 7.5f, 10);
		Assert.False(_wall.activeSelf);
	}

	[Fact]
	public void J11_FixUltraCradFeedsItsDoorFiveSecondsAfterItsLastEnemyAndTheExtraSoulsDoNotReopenIt()
	{
		Level _l = EnemyTests.At(24, 3);
		DeathDoor _door = Door(0, 1, null);
		NormalEnemy _a = EnemyTests.Place<NormalEnemy>(_l.minionPrefab, -14), _b = EnemyTests.Place<NormalEnemy>(_l.minionPrefab, -12);
		FixUltraCrad _fix = new GameObject("FixUltraCrad").AddComponent<FixUltraCrad>();
		_fix.door = _door;
		_fix.enemies = new[] { _a.gameObject, _b.gameObject };
		Play.Frames(2);
		// RemoveEnemy with false drops no AlphaSoul. With one enemy left, the door stays closed
		// 5.5 s later.
		EnemyManager.Instance.RemoveEnemy(_a, false);
		Play.Seconds(5.5f);
		Assert.True(Child(_door, 0).activeSelf);
		EnemyManager.Instance.RemoveEnemy(_b, false);
		Play.Seconds(4.9f);
		// After the last enemy goes, the door is still closed at 4.9 s and open at 5.1 s.
		Assert.True(Child(_door, 0).activeSelf);
		Play.Seconds(0.2f);
		Assert.False(Child(_door, 0).activeSelf);
		Assert.Equal(1, Sound(_door, "openSound").playCount);
		Assert.Equal(1, Sound(_door, "getLastSoul").playCount);
		// Each opening sound plays once while getSoul plays twice, so the extra soul does not open
		// the door again.
		Assert.Equal(2, Sound(_door, "getSoul").playCount);
	}
}
