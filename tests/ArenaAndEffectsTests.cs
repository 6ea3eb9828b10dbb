using UnityEngine;
using Xunit;

/// J20: the final arena; J22: effects and ambience.
public class ArenaAndEffectsTests
{
	static object Get(object pOf, string pField) { return pOf.GetType().GetField(pField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pOf); }

	static Animation Clip(GameObject pOn, float pLength)
	{
		Animation _a = pOn.AddComponent<Animation>();
		_a.clip = new AnimationClip { name = pOn.name, length = pLength };
		return _a;
	}

	static Hands Hands(GameObject pRoot)
	{
		GameObject _h = Level.Child(pRoot, "Hands");
		Hands _hands = _h.AddComponent<Hands>();
		Clip(Level.Child(_h, "Hand0"), 1);
		Clip(Level.Child(_h, "Hand1"), 1);
		GameObject _rocks = Level.Child(pRoot, "Rocks");
		Level.Child(_rocks, "Burst").AddComponent<ParticleSystem>();
		Level.Set(_hands, "constantShake", 0.3f);
		Level.Set(_hands, "handShake", 1f);
		Level.Set(_hands, "handTimes", new[] { 1f, 2f });
		Level.Set(_hands, "rocks", new[] { _rocks });
		Level.Set(_hands, "rockTimes", new[] { 1.5f });
		return _hands;
	}

	[Fact]
	public void EnteringTheArenaGivesTheHeroTheGuitarAndAfter46SecondsTheWallFallsAndTheScreenFadesOut()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		BeginingOfSuperGame _b = Level.Box(_root, "Arena", new Vector3(6, 1, 0), new Vector3(1, 4, 4), true).AddComponent<BeginingOfSuperGame>();
		_b.guitarAnimator = new RuntimeAnimatorController();
		_b.Guitar = Level.Child(_root, "GuitarPickup");
		_b.hands = Hands(_root);
		_b.hands.gameObject.SetActive(false);
		_b.music = Level.Sound(_root, "music");
		_b.rumble = Level.Sound(_root, "rumble");
		_b.transition = Level.Box(_root, "CameraTransition", Vector3.zero, Vector3.one, true).AddComponent<CameraTransition>();
		_b.transition.enabled = false;
		Level.Set(_b.transition, "camType", CameraBehaviour.CamType.Fixe);
		_b.objectsToEnable = new[] { Level.Child(_root, "Pillar") };
		_b.objectsToEnable[0].SetActive(false);
		_b.wallQuiTombe = Clip(Level.Child(_root, "Wall"), 2);
		GameObject _end = Level.Child(_root, "FinalEnd");
		TweenColor _fade = LevelFlowTests.Fade(_end, _root).tweenColorScript;
		_fade.gameObject.SetActive(false);
		_b.endTransition = _end.AddComponent<FinalEnd>();
		_root.SetActive(true);
		Play.Frames(2);
		_l.hero.transform.position = new Vector3(6, 1, 0);
		Play.Frames(2);
		Animator _animator = _l.model.GetComponent<Animator>();
		Assert.Same(_b.guitarAnimator, _animator.runtimeAnimatorController);
		Assert.True(_l.weight.godMode && _l.data.guitar.activeSelf && !_l.data.luth.activeSelf && !_b.Guitar.activeSelf);
		Assert.False(_l.attack.enabled || _l.character.canMove);
		GuitarAttack _guitar = _l.hero.GetComponent<GuitarAttack>();
		Play.Seconds(1);
		Assert.True(_l.character.canMove && _guitar.enabled && _b.music.isPlaying && _b.rumble.isPlaying && _b.hands.gameObject.activeSelf);
		Assert.Equal(CameraBehaviour.CamType.Fixe, Get(_l.cameraBehaviour, "camType"));
		Play.Seconds(1);
		Assert.True(_b.objectsToEnable[0].activeSelf);
		Play.Seconds(43.8f);
		Assert.True(_animator.GetBool("EndArena") && !_b.wallQuiTombe.isPlaying);
		Play.Seconds(0.3f);
		Assert.True(_b.wallQuiTombe.isPlaying && !_fade.gameObject.activeSelf);
		Play.Seconds(1.8f);
		Assert.True(_fade.gameObject.activeSelf && _fade.enabled);
	}

	[Fact]
	public void TheHandsPlayOnTheirTimesWithShakesRocksBurstAndTheShakeKeepsItsFloor()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		Hands _h = Hands(_root);
		_root.SetActive(true);
		Animation _hand0 = _h.transform.GetChild(0).animation, _hand1 = _h.transform.GetChild(1).animation;
		ParticleSystem _burst = _root.transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>();
		Play.Seconds(0.9f);
		Assert.False(_hand0.isPlaying || _burst.isPlaying);
		Play.Seconds(0.2f);
		Assert.True(_hand0.isPlaying && !_hand1.isPlaying && _l.shake.GetShake() > 0.5f);
		Play.Seconds(0.5f);
		Assert.True(_burst.isPlaying && !_hand1.isPlaying);
		Play.Seconds(0.5f);
		Assert.True(_hand1.isPlaying);
		for (int i = 0; i < 200; i++)
		{
			Engine.Frame();
			Assert.True(_l.shake.GetShake() >= 0.27f);
		}
	}

	[Fact]
	public void AnEnemysDeathBleedsAndBurstsAndAShedEnemyFliesOffUntilItsLifeEnds()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		GameObject _blood = Engine.Prefab(new GameObject("Blood")), _boom = Engine.Prefab(new GameObject("Boom"));
		Level.Set(_blood.AddComponent<BloodFX>(), "delay", 0.2f);
		Level.Set(_blood.GetComponent<BloodFX>(), "speed", 2f);
		Level.Child(_blood, "Splash").AddComponent<Renderer>();
		_boom.AddComponent<BouquetteExplosion>();
		Enemy _minion = _l.minionPrefab.GetComponent<Enemy>();
		_minion.bloodFX = _blood;
		Level.Set(_minion, "explosionDumie", _boom);
		_root.SetActive(true);
		Enemy _enemy = ((GameObject)Object.Instantiate(_l.minionPrefab, new Vector3(-10, 0.5f, 0), Quaternion.identity)).GetComponent<Enemy>();
		Play.Frames(2);
		_l.weight.AddEnemy();
		EnemyManager.Instance.RemoveEnemy(_enemy, true);
		_l.weight.RemoveEnemy(true);
		Play.Frames(1);
		BloodFX _fx = Object.FindObjectOfType<BloodFX>();
		BouquetteExplosion _explosion = Object.FindObjectOfType<BouquetteExplosion>();
		EnemyDeathFeedBack _debris = Object.FindObjectOfType<EnemyDeathFeedBack>();
		Material _splash = _fx.transform.GetChild(0).renderer.material;
		Assert.True(_enemy == null && _explosion != null);
		Play.Seconds(0.1f);
		Assert.Equal(0f, _splash.GetFloat("_play"));
		Play.Seconds(0.35f);
		Assert.InRange(_splash.GetFloat("_play"), 0.4f, 0.6f);
		Assert.True(Vector3.Distance(_debris.transform.position, _l.hero.transform.position) > 0.5f);
		Play.Seconds(0.45f);
		Assert.True(_explosion != null && _debris != null);
		Play.Seconds(0.2f);
		Assert.True(_fx == null && _explosion == null && _debris == null);
		Assert.Equal(1f, _splash.GetFloat("_play"));
	}

	[Fact]
	public void ASoundEasesUpNearTheHeroAndDownAwayAndFMODFixSetsItsSourceAtStart()
	{
		Level _l = HazardTests.Level(out GameObject _root);
		Fake3dSound _f = Level.Child(_root, "Torch", new Vector3(10, 1, 0)).AddComponent<Fake3dSound>();
		_f.distance = 5;
		_f.sondChangeSpeed = 100;
		_f.audioSource = Level.Sound(_f.gameObject, "crackle");
		FMODFix _fix = Level.Sound(_root, "wind").gameObject.AddComponent<FMODFix>();
		_fix.ev = new FmodEvent("windLoop");
		_fix.volume = 40;
		_root.SetActive(true);
		Play.Frames(2);
		FmodEventAudioSource _wind = _fix.GetComponent<FmodEventAudioSource>();
		Assert.True(_wind.getSource().name == "windLoop" && _wind.volume == 40);
		Assert.Equal(0f, _f.audioSource.volume);
		_l.hero.transform.position = new Vector3(6, 1, 0);
		Play.Seconds(0.5f);
		Assert.InRange(_f.audioSource.volume, 45, 55);
		Play.Seconds(0.6f);
		Assert.InRange(_f.audioSource.volume, 100, 102);
		_l.hero.transform.position = new Vector3(0, 1, 0);
		Play.Seconds(0.5f);
		Assert.InRange(_f.audioSource.volume, 47, 55);
	}

	[Fact]
	public void ARodeoAreaGrowsDestroysTheEnemiesItReachesUnhiddenAndGoes()
	{
		HazardTests.Level(out GameObject _root);
		GameObject _area = Level.Box(_root, "Rodeo", new Vector3(-10, 1, 0), Vector3.one, true);
		RodeoArea _rodeo = _area.AddComponent<RodeoArea>();
		Level.Set(_rodeo, "size", 6f);
		Level.Set(_rodeo, "time", 1f);
		Level.Set(_rodeo, "raycastMask", (LayerMask)(1 << Level.FloorLayer));
		Level.Box(_root, "Wall", new Vector3(-11.2f, 1, 0), new Vector3(0.2f, 3, 3), false).layer = Level.FloorLayer;
		GameObject[] _enemies = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			_enemies[i] = Level.Box(_root, "Enemy", new Vector3(i == 0 ? -8 : -12, 1, 0), Vector3.one, true);
			_enemies[i].tag = "Enemy";
			_enemies[i].AddComponent<Rigidbody>().isKinematic = true;
		}
		_root.SetActive(true);
		Play.Seconds(0.3f);
		Assert.True(_enemies[0] != null && _area.transform.localScale.x < 2.5f);
		Play.Seconds(0.6f);
		Assert.True(_enemies[0] == null && _enemies[1] != null && _area != null);
		Play.Seconds(0.2f);
		Assert.True(_area == null);
	}

	[Fact]
	public void AnAnimationStartsAtARandomTimeAndTheSoundManagerIsFoundOrMadeOnce()
	{
		HazardTests.Level(out GameObject _root);
		Animation[] _a = { Clip(Level.Child(_root, "Fan0"), 1000), Clip(Level.Child(_root, "Fan1"), 1000) };
		foreach (Animation _anim in _a)
		{
			_anim.AddClip(_anim.clip, "Take 001");
			_anim.gameObject.AddComponent<randomStartAnim>();
		}
		_root.SetActive(true);
		Play.Frames(1);
		Assert.True(_a[0]["Take 001"].time != _a[1]["Take 001"].time && _a[0].isPlaying && _a[1].isPlaying);
		SfxManager _made = SfxManager.Instance;
		Assert.True(_made.name == "_SfxManager" && _made == SfxManager.Instance);
		Engine.Clear();
		SfxManager _scene = new GameObject("Sfx").AddComponent<SfxManager>();
		Assert.Same(_scene, SfxManager.Instance);
	}
}
