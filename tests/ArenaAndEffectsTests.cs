/*
 * Each test builds a scene under a root with the Level and HazardTests helpers, activates it, and
 * advances time with Play before checking state. The timed checks bracket each expected moment
 * with a pair of steps, one before it and one after it. The tests cover the final arena's
 * timeline, enemy death effects, the ambience components and the rodeo area.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static HazardTests;
using static Level;

/// J20: the final arena; J22: effects and ambience.
public class ArenaAndEffectsTests
{
	/// <summary>
	/// The clip takes the object's name. The fan test relies on this when it looks up its state as
	/// "Take 001".
	/// </summary>
	static Animation Clip(GameObject pOn, float pLength)
	{
		Animation _a = pOn.AddComponent<Animation>();
		_a.clip = new AnimationClip { name = pOn.name, length = pLength };
		return _a;
	}

	[Fact]
	public void ArenaGivesTheGuitarPlaysTheHandsThenEndsAfter46Seconds()
	{
		Level _l = Scene(out GameObject _root);
		BeginingOfSuperGame _b = Box(_root, "Arena", new Vector3(6, 1, 0), new Vector3(1, 4, 4), true).AddComponent<BeginingOfSuperGame>();
		GameObject _hands = Child(_root, "Hands"), _rocks = Child(_root, "Rocks"), _end = Child(_root, "FinalEnd");
		Animation _hand = Clip(Child(_hands, "Hand0"), 9);
		ParticleSystem _burst = Child(_rocks, "Burst").AddComponent<ParticleSystem>();
		// Hands fire at 10 s and rocks at 20 s, both counted from when the hands come on. Checks
		// at 9.9 s and 10.1 s after that bracket the hand, and a check at 20.1 s sees the rocks.
		_b.hands = Fields(_hands.AddComponent<Hands>(), "constantShake", 0.3f, "handShake", 1f, "handTimes", new[] { 10f }, "rocks", new[] { _rocks }, "rockTimes", new[] { 20f });
		_hands.SetActive(false);
		_b.guitarAnimator = new RuntimeAnimatorController();
		_b.Guitar = Child(_root, "GuitarPickup");
		_b.music = Sound(_root, "music");
		_b.rumble = Sound(_root, "rumble");
		_b.transition = Fields(Box(_root, "CameraTransition", Vector3.zero, Vector3.one, true).AddComponent<CameraTransition>(), "camType", CameraBehaviour.CamType.Fixe);
		(_b.objectsToEnable = new[] { Child(_root, "Pillar") })[0].SetActive(false);
		_b.wallQuiTombe = Clip(Child(_root, "Wall"), 2);
		TweenColor _fade = LevelFlowTests.Fade(_end, _root, false);
		_b.endTransition = _end.AddComponent<FinalEnd>();
		_root.SetActive(true);
		// The hero is put at the arena box's centre so that the arena takes it over.
		_l.hero.transform.position = new Vector3(6, 1, 0);
		Play.Frames(2);
		Animator _animator = _l.model.GetComponent<Animator>();
		Assert.Same(_b.guitarAnimator, _animator.runtimeAnimatorController);
		Assert.True(_l.weight.godMode && _l.data.guitar.activeSelf && !_l.data.luth.activeSelf && !_b.Guitar.activeSelf);
		Assert.False(_l.attack.enabled || _l.character.canMove);
		Play.Seconds(1);
		Assert.True(_l.character.canMove && _l.hero.GetComponent<GuitarAttack>().enabled && _b.music.isPlaying && _b.rumble.isPlaying && _hands.activeSelf);
		// The field is private, so it is read by reflection with the NonPublic flag.
		Assert.Equal(CameraBehaviour.CamType.Fixe, _l.cameraBehaviour.GetType().GetField("camType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_l.cameraBehaviour));
		Play.Seconds(9.9f);
		Assert.True(_b.objectsToEnable[0].activeSelf && !_hand.isPlaying);
		Play.Seconds(0.2f);
		Assert.True(_hand.isPlaying && _l.shake.GetShake() > 0.5f && !_burst.isPlaying);
		Play.Seconds(10);
		Assert.True(_burst.isPlaying && _l.shake.GetShake() >= 0.27f);
		// The total is now 1 + 9.9 + 0.2 + 10 + 24.7 = 45.8 s: the end flag is set but the wall
		// has not yet fallen.
		Play.Seconds(24.7f);
		Assert.True(_animator.GetBool("EndArena") && !_b.wallQuiTombe.isPlaying);
		Play.Seconds(0.3f);
		// At 46.1 s the wall plays, and the fade stays hidden until the 2 s wall clip has run out.
		Assert.True(_b.wallQuiTombe.isPlaying && !_fade.gameObject.activeSelf);
		Play.Seconds(1.8f);
		Assert.True(_fade.gameObject.activeSelf && _fade.enabled);
	}

	[Fact]
	public void DeathEffectsRunAndGoAfterTheirLife()
	{
		Level _l = Scene(out GameObject _root);
		GameObject _blood = Engine.Prefab(new GameObject("Blood")), _boom = Engine.Prefab(new GameObject("Boom"));
		Fields(_blood.AddComponent<BloodFX>(), "delay", 0.2f, "speed", 2f);
		Child(_blood, "Splash").AddComponent<Renderer>();
		_boom.AddComponent<BouquetteExplosion>();
		// The minion prefab now points at both effect prefabs, so killing an instance spawns them.
		Fields(_l.minionPrefab.GetComponent<Enemy>(), "bloodFX", _blood, "explosionDumie", _boom);
		_root.SetActive(true);
		Enemy _enemy = ((GameObject)Object.Instantiate(_l.minionPrefab, new Vector3(-10, 0.5f, 0), Quaternion.identity)).GetComponent<Enemy>();
		Load(_l, 1);
		EnemyManager.Instance.RemoveEnemy(_enemy, true);
		_l.weight.RemoveEnemy(true);
		Play.Frames(1);
		BloodFX _fx = Object.FindObjectOfType<BloodFX>();
		Object _explosion = Object.FindObjectOfType<BouquetteExplosion>(), _debris = Object.FindObjectOfType<EnemyDeathFeedBack>();
		Material _splash = _fx.transform.GetChild(0).renderer.material;
		// Unity's == null holds for destroyed objects, so this checks the enemy is gone and the
		// splash has not started.
		Assert.True(_enemy == null && _splash.GetFloat("_play") == 0);
		Play.Seconds(0.45f);
		// With delay 0.2 and speed 2, the window centres on (0.45 − 0.2) × 2 = 0.5.
		Assert.InRange(_splash.GetFloat("_play"), 0.4f, 0.6f);
		Play.Seconds(0.45f);
		// At 0.9 s the explosion is still there, and the debris has moved more than 0.5 away from
		// the hero.
		Assert.True(_explosion != null && Vector3.Distance(((Component)_debris).transform.position, _l.hero.transform.position) > 0.5f);
		Play.Seconds(0.2f);
		// At 1.1 s every effect has destroyed itself, and the splash ends at its full value of 1.
		Assert.True(_fx == null && _explosion == null && _debris == null && _splash.GetFloat("_play") == 1);
	}

	[Fact]
	public void AmbienceSoundEasesWithDistanceFMODFixSetsItsSourceAndAnimStartsAtRandom()
	{
		Level _l = Scene(out GameObject _root);
		Fake3dSound _f = Child(_root, "Torch", new Vector3(10, 1, 0)).AddComponent<Fake3dSound>();
		// The torch is heard within 5 units, and its volume moves at sondChangeSpeed per second.
		_f.distance = 5;
		_f.sondChangeSpeed = 100;
		_f.audioSource = Sound(_f.gameObject, "crackle");
		FMODFix _fix = Sound(_root, "wind").gameObject.AddComponent<FMODFix>();
		_fix.ev = new FmodEvent("windLoop");
		_fix.volume = 40;
		Animation _fan = Clip(Child(_root, "Take 001"), 1000);
		_fan.gameObject.AddComponent<randomStartAnim>();
		_root.SetActive(true);
		Play.Frames(2);
		// The 1000 s clip is no longer at time 0, which shows a random start.
		Assert.True(_fan["Take 001"].time >= 1 && _fan.isPlaying);
		FmodEventAudioSource _wind = _fix.GetComponent<FmodEventAudioSource>();
		Assert.True(_wind.getSource().name == "windLoop" && _wind.volume == 40 && _f.audioSource.volume == 0);
		_l.hero.transform.position = new Vector3(6, 1, 0);
		Play.Seconds(1.1f);
		// At 4 units from the torch, inside the 5-unit distance, the volume has risen to about
		// 100.
		Assert.InRange(_f.audioSource.volume, 100, 102);
		_l.hero.transform.position = new Vector3(0, 1, 0);
		Play.Seconds(0.5f);
		// At 10 units the volume falls at 100 per second, so half a second later it is near 100 −
		// 50 = 50.
		Assert.InRange(_f.audioSource.volume, 47, 55);
	}

	[Fact]
	public void ARodeoAreaGrowsDestroysTheEnemiesItReachesUnhiddenAndGoes()
	{
		Level _l = Scene(out GameObject _root);
		GameObject _area = Box(_root, "Rodeo", new Vector3(-10, 1, 0), Vector3.one, true);
		// Rays only see FloorLayer, so only the wall can hide an enemy from the area.
		Fields(_area.AddComponent<RodeoArea>(), "size", 16f, "time", 0.5f, "raycastMask", (LayerMask)(1 << FloorLayer));
		Box(_root, "Wall", new Vector3(-8, 1, 0), new Vector3(0.5f, 4, 4), false).layer = FloorLayer;
		_root.SetActive(true);
		GameObject[] _enemies = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// The enemy at −12.5 is in open floor, while the one at −6.5 is behind the wall at −8.
			// Each is held still like in Spawn but is not registered with the manager.
			_enemies[i] = (GameObject)Object.Instantiate(_l.minionPrefab, new Vector3(i == 0 ? -12.5f : -6.5f, 0.5f, 0), Quaternion.identity);
			_enemies[i].GetComponent<cPreSpawn>().enabled = false;
			_enemies[i].collider.enabled = true;
		}
		Play.Seconds(0.1f);
		// At 0.1 s the area is still growing toward size 16 and has not yet reached the first
		// enemy.
		Assert.True(_enemies[0] != null && _area.transform.localScale.x < 7);
		Play.Seconds(0.5f);
		Assert.True(_enemies[0] == null && _enemies[1] != null && _area == null);
	}
}
