/*
 * These tests cover enemy spawning and the enemy manager's bookkeeping, pathfinding between
 * platforms through cAStar nodes and cPlatformLink pairs, and the alpha's charge. At builds a
 * level with the hero placed. Place drops a prefab into the scene and registers it through
 * AutoAddToEnemyManager, as a hand-placed enemy would be. Attacking and UntilTheChargeStops step
 * frames until an alpha starts its attack or its NavMeshAgent is disabled. Every frame loop has a
 * cap, so a state that is never reached ends the loop, and the assertions after it then fail.
 */
using System;
using UnityEngine;
using Xunit;

/// J8 spawning and the enemy manager, J9 pathfinding, J10 the alpha's charge.
public class EnemyTests
{
	/// The level with the hero put at a spot (on Ground at y 1, on UpperGround at y 3).
	public static Level At(float pX, float pY = 1)
	{
		Level _l = Play.Level();
		_l.hero.transform.position = new Vector3(pX, pY, 0);
		return _l;
	}

	/// An enemy placed in the scene: its prefab dropped there, registered by AutoAddToEnemyManager.
	public static T Place<T>(GameObject pPrefab, float pX, float pY = 1) where T : Enemy
	{
		GameObject _e = (GameObject)UnityEngine.Object.Instantiate(pPrefab, new Vector3(pX, pY, 0), Quaternion.identity);
		// The type is copied from the prefab's Enemy, so the manager files the enemy under its own
		// type.
		_e.AddComponent<AutoAddToEnemyManager>().type = _e.GetComponent<Enemy>().type;
		return _e.GetComponent<T>();
	}

	[Fact]
	public void J8_TheSpawnerWalksAnEnemyToTheRoadAndHandsItToItsScript()
	{
		Level _l = At(8);
		Play.Seconds(3.1f);
		EnemyManager.sEnemyHeaderData _entry = Assert.Single(_l.enemies.Enemies);
		Enemy _e = _entry.enemy.GetComponent<Enemy>();
		bool _alpha = _entry.enemyType == Enemy.EnemyType.ALPHA;
		// A spawned enemy is tagged with its spawner's instance id.
		Assert.Equal(_l.spawn.gameObject.GetInstanceID(), _entry.spawnID);
		Assert.True((_alpha ? _l.enemies.alphaArriving : _l.enemies.minionArriving).isPlaying);
		Assert.False(_e.enabled);
		// While it walks in from z > 0, the enemy script stays disabled. A second later the script
		// and collider are on. A second after that, the enemy stands at z 0.
		Assert.True(_e.transform.position.z > 0);
		Play.Seconds(1);
		Assert.True(_e.enabled);
		Assert.True(_e.collider.enabled);
		EnemySpawn.sSpeed _s = _alpha ? _l.spawn.alphaSpeed : _l.spawn.minionSpeed;
		// Its nav speed is drawn from the spawner's min–max range for its type.
		Assert.InRange(_e.GetComponent<NavMeshAgent>().speed, _s.minSpeed, _s.maxSpeed);
		Play.Seconds(1);
		Assert.True(_e.transform.position.x > -9.5f);
		Assert.Equal(0f, _e.transform.position.z);
	}

	[Fact]
	public void J8_EachSpawnerCapsEachTypeAndSpawnsOnlyWhileTheHeroIsInItsBox()
	{
		Level _l = At(24, 3);
		// The clone is made before the caps change, so it keeps the original's alpha cap, under
		// which it yields one alpha.
		EnemySpawn _other = ((GameObject)UnityEngine.Object.Instantiate(_l.spawn.gameObject)).GetComponent<EnemySpawn>();
		foreach (EnemySpawn _s in new[] { _l.spawn, _other })
			_s.delayBetweenTwoSpwaning = 0.1f;
		_l.spawn.maxLittleEnemys = 2;
		_l.spawn.maxAlphaEnemys = 0;
		_other.maxLittleEnemys = 1;
		Play.Seconds(1);
		// The hero starts on UpperGround, outside the spawner's box, so nothing spawns.
		Assert.Empty(_l.enemies.Enemies);
		_l.hero.transform.position = new Vector3(8, 1, 0);
		Play.Seconds(2);
		int _id = _l.spawn.gameObject.GetInstanceID(), _otherId = _other.gameObject.GetInstanceID();
		Assert.Equal(2, _l.enemies.GetNumberOfEnemys(Enemy.EnemyType.SMALL, _id));
		Assert.Equal(0, _l.enemies.GetNumberOfEnemys(Enemy.EnemyType.ALPHA, _id));
		Assert.Equal(1, _l.enemies.GetNumberOfEnemys(Enemy.EnemyType.SMALL, _otherId));
		Assert.Equal(1, _l.enemies.GetNumberOfEnemys(Enemy.EnemyType.ALPHA, _otherId));
	}

	[Fact]
	public void J8_TheManagerListsPlacedEnemiesPlaysTheMusicWithAlphasAndKillsFarOnesAndAllOnDeath()
	{
		Level _l = At(8);
		_l.spawn.enabled = false;
		AlphaEnemy _alpha = Place<AlphaEnemy>(_l.alphaPrefab, -10);
		NormalEnemy _minion = Place<NormalEnemy>(_l.minionPrefab, -12);
		Play.Frames(2);
		Assert.Equal(2, _l.enemies.Enemies.Count);
		// Placed enemies have no spawner, which is recorded as spawnID -1.
		Assert.All(_l.enemies.Enemies, e => Assert.Equal(-1, e.spawnID));
		Assert.True(_l.enemies.alphaArriving.isPlaying && _l.enemies.minionArriving.isPlaying);
		// While an alpha is listed, the music plays at volume 0.5.
		Assert.Equal(0.5f, _l.enemies.music.volume);
		_alpha.transform.position = new Vector3(-45, 1, 0);
		Play.Frames(2);
		// Moved to x -45, the alpha is destroyed for being far away and the music drops to 0. The
		// minion at x -12 is kept.
		Assert.True(_alpha == null);
		Assert.Equal(0f, _l.enemies.music.volume);
		Assert.True(_minion != null);
		// Minions from an alpha slot (after StopSpawningAlphas) count as alphas until they leave, whichever way.
		GameObject _a = (GameObject)UnityEngine.Object.Instantiate(_l.minionPrefab), _b = (GameObject)UnityEngine.Object.Instantiate(_l.minionPrefab);
		foreach (GameObject _e in new[] { _a, _b })
			_l.enemies.AddEnemy(new EnemyManager.sEnemyHeaderData { enemy = _e, enemyType = Enemy.EnemyType.ALPHA });
		Assert.Equal(0.5f, _l.enemies.music.volume);
		_l.enemies.RemoveEnemy(_a.GetComponent<Enemy>(), true);
		UnityEngine.Object.Destroy(_b);
		Play.Frames(2);
		// Removing through RemoveEnemy and destroying the object both lower the alpha count, so
		// the music returns to 0.
		Assert.Equal(0f, _l.enemies.music.volume);
		Play.Press(KeyCode.PageDown);
		Play.Seconds(_l.data.deathDelay);
		// After the PageDown press and deathDelay seconds, every listed enemy is gone.
		Assert.True(_minion == null);
		Assert.Empty(_l.enemies.Enemies);
	}

	[Fact]
	public void J9_AMinionFallsWalksToTheTakeOffJumpsToTheHerosPlatformAndLeapsOntoHim()
	{
		Level _l = At(24, 3);
		// Another clone, made first, has a jump path of the same name.
		Place<NormalEnemy>(_l.minionPrefab, -14);
		// Dropped at (5, 4), the minion falls onto Ground before it starts pathing.
		NormalEnemy _m = Place<NormalEnemy>(_l.minionPrefab, 5, 4);
		Play.Seconds(1);
		Assert.True(_m.transform.position.y < 1);
		Assert.Same(_l.ground, _m.currentPlatform);
		float _takeOff = float.NaN, _landing = float.NaN, _top = 0;
		// Each frame, the loop records the x of the first frame in jump state, the x where the
		// minion's platform becomes UpperGround, and the highest y before landing. The loop ends
		// when the minion is destroyed or after 1000 frames.
		for (int i = 0; i < 1000 && _m != null; i++)
		{
			if (_m.CurrentState == Enemy.eState.__JUMP__ && float.IsNaN(_takeOff))
				_takeOff = _m.transform.position.x;
			if (_m.currentPlatform == _l.upperGround && float.IsNaN(_landing))
				_landing = _m.transform.position.x;
			if (float.IsNaN(_landing))
				_top = Mathf.Max(_top, _m.transform.position.y);
			Engine.Frame();
		}
		Assert.InRange(_takeOff, 12, 14.25f);
		Assert.True(_top > 3);
		Assert.InRange(_landing, 18.3f, 19.2f);
		Assert.True(_m == null);
		// The minion is destroyed on reaching the hero and is added to the enemies he carries.
		Assert.Equal(1, _l.data.EnemiesNumber);
	}

	[Fact]
	public void J9_AWaitingMinionLeapsWhenTheHeroComesNearThenPathsAfterHim()
	{
		Level _l = At(8);
		_l.spawn.enabled = false;
		// These fields are set on the prefab itself, so every instance made afterwards waits until
		// the hero is within 4 units.
		HazardTests.Fields(_l.minionPrefab.GetComponent<Enemy>(), "waitForAttack", true, "distanceAttack", 4f);
		NormalEnemy _m = Place<NormalEnemy>(_l.minionPrefab, -8);
		Play.Seconds(1);
		// Without the hero near, the waiting minion stays at x -8.
		Assert.Equal(-8f, _m.transform.position.x);
		// At x -5 the hero is 3 units away, inside the 4-unit range, so the minion leaps.
		_l.hero.transform.position = new Vector3(-5, 1, 0);
		Play.Seconds(0.4f);
		_l.hero.transform.position = new Vector3(8, 1, 0);
		Play.Seconds(8);
		Assert.Equal(1, _l.data.EnemiesNumber);
	}

	static GameObject Platform(string pName, float pX, float pTop, float pWidth)
	{
		// The box is 1 high and centred at pTop - 0.5, so its top is at pTop. It is then scaled to
		// pWidth by 4.
		GameObject _p = Level.Box(null, pName, new Vector3(pX, pTop - 0.5f, 0), Vector3.one, false);
		_p.layer = Level.FloorLayer;
		_p.transform.localScale = new Vector3(pWidth, 1, 4);
		_p.AddComponent<Renderer>();
		_p.AddComponent<cAStar>();
		return _p;
	}


	[Fact]
	public void J9_AStarGivesTheFirstHopTowardTheHerosPlatformAndNoneWhenItIsUnreachable()
	{
		Level _l = At(8);
		// High, at x 40 with its top at 4, is reached only through the mutual link with
		// UpperGround. Island, at x -30, has no link.
		GameObject _high = Platform("High", 40, 4, 12), _island = Platform("Island", -30, 0, 8);
		cPlatformLink _up = _l.upperGround.AddComponent<cPlatformLink>(), _down = _high.AddComponent<cPlatformLink>();
		_up.linkedObject = _down;
		_down.linkedObject = _up;
		cAStar _fromGround = _l.ground.GetComponent<cAStar>();
		NormalEnemy _m = Place<NormalEnemy>(_l.minionPrefab, -8);
		Play.Frames(3);
		_l.hero.transform.position = new Vector3(40, 5, 0);
		Play.Frames(2);
		// From Ground, the first hop toward High is UpperGround.
		Assert.Same(_l.upperGround, _fromGround.nextPlatform);
		_l.hero.transform.position = new Vector3(-30, 1, 0);
		Play.Frames(2);
		Assert.Same(_island, _l.character.currentPlatform);
		// When the hero is on Island, which no link reaches, Ground gives no next hop.
		Assert.Null(_fromGround.nextPlatform);
		// Put straight onto another platform, the minion moves its count there.
		Assert.Equal(1, _fromGround.monstersOnIt);
		_m.transform.position = new Vector3(20, 2.5f, 0);
		Play.Frames(1);
		Assert.Equal(0, _fromGround.monstersOnIt);
		Assert.Equal(1, _l.upperGround.GetComponent<cAStar>().monstersOnIt);
	}

	/// The alpha placed at pAlphaX runs to the hero (invincible unless he carries enemies) until it
	/// attacks; returns it on the frame its attack starts.
	static AlphaEnemy Attacking(Level pLevel, float pAlphaX)
	{
		pLevel.spawn.enabled = false;
		// With the spawner off and the hero invincible, the approach can neither add enemies nor
		// kill him.
		pLevel.weight.DamageInvincible = true;
		AlphaEnemy _a = Place<AlphaEnemy>(pLevel.alphaPrefab, pAlphaX);
		for (int i = 0; i < 500 && _a.CurrentState != Enemy.eState.__ATTACK__; i++)
			Engine.Frame();
		return _a;
	}

	/// Frames until the charge stops (the nav agent let go); returns the seconds it took.
	static float UntilTheChargeStops(AlphaEnemy pAlpha)
	{
		NavMeshAgent _agent = pAlpha.GetComponent<NavMeshAgent>();
		int i = 0;
		// The loop is a do-while, so at least one frame always runs. The result is frames ×
		// frameTime, capped at 300 frames.
		do
			Engine.Frame();
		while (++i < 300 && _agent.enabled);
		return i * Engine.frameTime;
	}

	[Fact]
	public void J10_TheAlphaWindsUpChargesKnocksTheHeroBackCostsHimAnEnemyAndWithNoneKillsHim()
	{
		Level _l = At(6);
		bool _died = false;
		_l.weight.DeathEvent += () => _died = true;
		Play.Frames(1);
		// The hero carries one enemy, so the first hit costs him that enemy instead of his life.
		_l.weight.AddEnemy();
		AlphaEnemy _a = Attacking(_l, 0);
		_l.weight.DamageInvincible = false;
		Animator _anim = _a.GetComponentInChildren<Animator>();
		Play.Frames(2);
		Assert.True(_anim.GetBool("loading"));
		Play.Seconds(0.5f);
		Assert.False(_anim.GetBool("loading"));
		// The loading flag clears within 0.5 s, and the charge then runs at nav speed 6.
		Assert.Equal(6f, _a.GetComponent<NavMeshAgent>().speed);
		Play.Seconds(0.5f);
		Assert.Equal(0, _l.data.EnemiesNumber);
		// The hit takes the carried enemy and makes the hero briefly invincible without killing
		// him.
		Assert.True(_l.weight.DamageInvincible);
		Assert.False(_died);
		Play.Seconds(0.5f);
		// He is knocked back from x 6 to beyond x 8. A later hit, with no enemy left to take,
		// kills him within 6 s.
		Assert.True(_l.hero.transform.position.x > 8);
		Play.Seconds(6);
		Assert.True(_died);
	}

	[Fact]
	public void J10_AChargeStopsAtHalfThePlatformWidthWhenTheHeroCrossesOverAndWhenItsTimeIsUp()
	{
		// Ground's half width, 15, is shorter than a chargeMaxDist of 20.
		Level _l = At(10);
		AlphaEnemy _prefab = _l.alphaPrefab.GetComponent<AlphaEnemy>();
		// These values are set on the prefab before the alpha is placed, so the new instance gets
		// them.
		_prefab.attackRange = 25;
		_prefab.chargeMaxDist = 20;
		AlphaEnemy _a = Attacking(_l, -12);
		float _start = _a.transform.position.x;
		UntilTheChargeStops(_a);
		// Starting at -12, the alpha stops 15 units on, half of Ground's width, and not after the
		// full 20.
		Assert.InRange(_a.transform.position.x, _start + 15, _start + 15.15f);

		// The hero crosses over before it reaches him: it stops at once.
		_l = At(5);
		_a = Attacking(_l, 0);
		Play.Seconds(0.6f);
		_l.hero.transform.position = new Vector3(-5, 1, 0);
		// Once the hero crosses behind it, the charge ends within 0.04 s.
		Assert.True(UntilTheChargeStops(_a) <= 0.04f);

		// Standing on the hero, it stops when chargeMaxDist / speedBoost seconds of charge are up.
		_l = At(5);
		_a = Attacking(_l, 0);
		Assert.InRange(UntilTheChargeStops(_a), 1.8f, 1.9f);
		// The alpha stays at the hero's x of 5, with no distance left to cover.
		Assert.Equal(5f, _a.transform.position.x, 2);
	}
}
