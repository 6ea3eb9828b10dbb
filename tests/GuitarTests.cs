/*
 * These tests check runner mode's guitar strums and the guitar lightning attack. Runner switches
 * on runner mode for both the data and the character. Strum holds the aiming axes for one frame
 * and returns the hero's last child. Bolt fires once, reads the private end transform of the new
 * lightning, and lets it run out. Counts are taken by finding scene objects by type and name.
 */
using UnityEngine;
using Xunit;

/// J6, J7: runner mode's guitar and the guitar lightning.
public class GuitarTests
{
	static Level Runner()
	{
		Level _l = Play.Level();
		_l.data.runnerMode = true;
		// The character's runnerMode is private, so it is set through reflection. Five frames then
		// let the level settle.
		Level.Set(_l.character, "runnerMode", true);
		Play.Frames(5);
		return _l;
	}

	static Transform Strum(Level pLevel, float pX, float pY)
	{
		Input.SetAxis("HorizontalAiming", pX);
		Input.SetAxis("VerticalAiming", pY);
		Play.Frames(1);
		Transform _hero = pLevel.hero.transform;
		// The newest strum is taken to be the last child parented under the hero.
		return _hero.GetChild(_hero.childCount - 1);
	}

	[Fact]
	public void RunnerModeRunsTheHeroAPushStrumsTheGuitarAndAFrontalHitKillsHim()
	{
		Level _l = Runner();
		Level.Box(null, "Wall", new Vector3(9, 2, 0), new Vector3(1, 4, 4), false);
		Transform _strum = Strum(_l, 0.6f, 0.8f);
		Assert.Equal("GuitarStrum(Clone)", _strum.name);
		// The aim (0.6, 0.8) already has length 1, so the strum's forward must equal it exactly.
		Assert.True(new Vector3(0.6f, 0.8f, 0) == _strum.forward);
		GameObject _minion = AttackTests.Spawn(_l, _l.minionPrefab, 3), _target = new GameObject("Target");
		_target.AddComponent<GuitarTargets>();
		// GuitarDestroy is sent straight to a minion and to a GuitarTargets object, and both are
		// destroyed.
		_minion.SendMessage("GuitarDestroy");
		_target.SendMessage("GuitarDestroy");
		Play.Seconds(0.5f);
		Assert.True(_minion == null && _target == null);
		Assert.True(_l.hero.transform.position.x > 3);
		Assert.True(_l.attack.enabled);
		Play.Seconds(1);
		Assert.False(_l.attack.enabled);
		// The hero keeps running past x 3 until he reaches the wall at x 9. He then loses the
		// attack and plays the death animation.
		Assert.True(_l.model.GetComponent<Animator>().GetBool("death"));
	}

	[Fact]
	public void TheGuitarStrumsOncePerPushBackUnderHalfAndNotBeforeItsDelay()
	{
		Level _l = Runner();
		// The pushes below include holds above half, a drop to 0.4, quick re-pushes and a release
		// to 0. At the end, exactly two strum colliders remain in the scene.
		Strum(_l, 1, 0);
		Play.Seconds(0.5f);
		Strum(_l, 0.6f, 0);
		Strum(_l, 1, 0);
		Strum(_l, 0.4f, 0);
		Strum(_l, 0.8f, 0);
		Assert.True(Vector3.up == Strum(_l, 0, 1).forward);
		Strum(_l, 0, 0);
		Strum(_l, 0, 1);
		Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<BoxCollider>(), b => b.name == "GuitarStrum(Clone)").Length);
	}

	static GuitarAttack Guitar(Level pLevel)
	{
		GuitarAttack _g = pLevel.hero.GetComponent<GuitarAttack>();
		_g.enabled = true;
		Play.Frames(5);
		return _g;
	}

	/// A minion tagged as a lightning target, listed with the enemy manager or not.
	static GameObject Robot(Level pLevel, float pX, bool pListed = true)
	{
		// A listed robot goes through AttackTests.Spawn. An unlisted one is only instantiated at y
		// 0.5, so the manager never hears of it.
		GameObject _e = pListed ? AttackTests.Spawn(pLevel, pLevel.minionPrefab, pX) : (GameObject)Object.Instantiate(pLevel.minionPrefab, new Vector3(pX, 0.5f, 0), Quaternion.identity);
		_e.tag = "Lightning";
		_e.AddComponent<EnemyLightningTarget>().enemy = _e.GetComponent<Enemy>();
		return _e;
	}

	/// Pushes the stick, returns the new bolt's end, and lets the bolt run out.
	static Transform Bolt(float pX, float pY)
	{
		Input.SetAxis("HorizontalAiming", pX);
		Input.SetAxis("VerticalAiming", pY);
		Play.Frames(1);
		Input.SetAxis("HorizontalAiming", 0);
		Input.SetAxis("VerticalAiming", 0);
		// The bolt's target is read through reflection on the frame it fires. The 0.4 s wait then
		// clears the bolt before the next shot.
		Transform _end = AttackTests.Get<Transform>(Object.FindObjectOfType<GuitarLightning>(), "enemyTransform");
		Play.Seconds(0.4f);
		return _end;
	}

	[Fact]
	public void AStickPushFiresABoltThatKillsItsLightningTargetAtTheEndOfItsLife()
	{
		Level _l = Play.Level();
		Guitar(_l);
		GameObject _robot = Robot(_l, 6);
		Input.SetAxis("HorizontalAiming", 1);
		Play.Frames(2);
		GuitarLightning _bolt = Object.FindObjectOfType<GuitarLightning>();
		Assert.True(_bolt.GetComponent<LineRenderer>().positions.Length >= 2);
		Assert.Equal(2, _bolt.GetComponentsInChildren<Light>().Length);
		Assert.True(_bolt.GetComponentInChildren<FmodEventAudioSource>().isPlaying);
		Assert.True(AttackTests.Get<GameObject>(_l.hero.GetComponent<GuitarAttack>(), "lightningBall").activeSelf);
		Play.Seconds(0.4f);
		// After 0.4 s, the bolt and its target are both gone, the manager's list is empty, and
		// exactly one blood effect exists.
		Assert.True(_robot == null && _bolt == null);
		Assert.Empty(_l.enemies.Enemies);
		Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Blood(Clone)"));
	}

	[Fact]
	public void AlongTheStickTheBoltTakesTheFirstLightningTargetElseTheHitPointElseGoesThirtyUnitsOut()
	{
		Level _l = Play.Level();
		Guitar(_l);
		// The wall spans x 3.5 to 4.5. The robot at x 8 stands behind it.
		Level.Box(null, "Wall", new Vector3(4, 1, 0), new Vector3(1, 4, 4), false).layer = Level.FloorLayer;
		GameObject _robot = Robot(_l, 8);
		// The first bolt still takes the robot behind the wall.
		Assert.Same(_robot.transform, Bolt(1, 0));
		Assert.True(_robot == null);
		// Once the robot is gone, the bolt ends at the wall's near face, (3.5, 1, 0).
		Assert.True(new Vector3(3.5f, 1, 0) == Bolt(1, 0).position);
		// With nothing straight up, the bolt ends 30 units above its start at y 1, that is at y
		// 31.
		Assert.True(new Vector3(0, 31, 0) == Bolt(0, 1).position);
	}

	[Fact]
	public void TheSphereAttackTakesTheNearestListedEnemyWithinItsCircle()
	{
		Level _l = Play.Level();
		Level.Set(Guitar(_l), "sphereAttack", true);
		GameObject _far = Robot(_l, 5), _near = Robot(_l, -3), _out = Robot(_l, -12);
		// The unlisted robot at x 1 is the closest one but is never chosen.
		Robot(_l, 1, false);
		// Listed robots stand 3, 5 and 12 units away. Bolts take the one at 3, then the one at 5.
		// The one at 12 lies outside the circle.
		Assert.Same(_near.transform, Bolt(0, 1));
		Assert.Same(_far.transform, Bolt(0, 1));
		Assert.NotSame(_out.transform, Bolt(0, 1));
	}

	[Fact]
	public void EachBoltNeedsTheStickBackAtRestOrInAimAndShootAFreshTriggerPull()
	{
		Level _l = Play.Level();
		GuitarAttack _g = Guitar(_l);
		System.Collections.Generic.HashSet<GuitarLightning> _bolts = new System.Collections.Generic.HashSet<GuitarLightning>();
		// _hold sets the axes, runs the frames, and collects every bolt seen, so a short-lived
		// bolt still counts once.
		System.Action<float, float, int> _hold = (x, shoot, frames) =>
		{
			Input.SetAxis("HorizontalAiming", x);
			Input.SetAxis("Shoot", shoot);
			for (int i = 0; i < frames; i++)
			{
				Engine.Frame();
				_bolts.UnionWith(Object.FindObjectsOfType<GuitarLightning>());
			}
		};
		_hold(1, 0, 30);
		_hold(0.1f, 0, 1);
		_hold(1, 0, 1);
		// Holding the stick for 30 frames fires once. Dropping to 0.1 and pushing again does not
		// re-arm it.
		Assert.Single(_bolts);
		_hold(0, 0, 1);
		_hold(1, 0, 1);
		// A return to 0 re-arms the stick, so the next push fires a second bolt.
		Assert.Equal(2, _bolts.Count);
		Level.Set(_g, "aimAndShoot", true);
		_hold(1, 1, 30);
		Assert.True(AttackTests.Get<Transform>(_g, "arrowPivot").gameObject.activeSelf);
		_hold(1, 0.4f, 1);
		_hold(1, 1, 1);
		// With aimAndShoot on, holding Shoot fires a third bolt. Easing the trigger to 0.4 and
		// pulling again fires a fourth.
		Assert.Equal(4, _bolts.Count);
	}
}
