/*
 * These tests build hazards from bare boxes under a root kept inactive, so components can be given
 * their inspector fields before they run. Fields sets private fields through reflection from name
 * and value pairs. Each test then activates the root, steps time, and checks flame cycles, weak
 * floors, chandeliers, the pressure button and the one-way platform.
 */
using UnityEngine;
using Xunit;
using static Level;

/// J12: hazards.
public class HazardTests
{
	/// The level with its spawner off, and an inactive root to build the scene's extra objects under.
	public static Level Scene(out GameObject pRoot)
	{
		Level _l = Play.Level();
		_l.spawn.enabled = false;
		(pRoot = new GameObject("Scene")).SetActive(false);
		return _l;
	}

	/// Sets fields as the inspector would, from name and value pairs.
	public static T Fields<T>(T pOf, params object[] pPairs)
	{
		// The pairs alternate: a field name, then its value.
		for (int i = 0; i < pPairs.Length; i += 2)
			Set(pOf, (string)pPairs[i], pPairs[i + 1]);
		return pOf;
	}

	static Transform Flame(GameObject pRoot, float pX, bool pAlternating)
	{
		GameObject _f = Box(pRoot, "Flame", new Vector3(pX, 1.5f, 0), new Vector3(1, 3, 2), true);
		// The children are created in the order warning, off, on, so On(pOf, 0), On(pOf, 1) and
		// On(pOf, 2) read those three states.
		Fields(_f.AddComponent<FlameThrower>(), "alterning", pAlternating, "firstDelay", 0.5f, "flameTime", 1f, "waitTime", 1f, "warningTime", 0.5f,
			"warning", Child(_f, "warning"), "off", Child(_f, "off"), "on", Child(_f, "on"), "sound", Sound(_f, "fire"));
		return _f.transform;
	}

	static bool On(Transform pOf, int pChild) { return pOf.GetChild(pChild).gameObject.activeSelf; }

	[Fact]
	public void FlameCyclesKillsTheHeroOnlyWhileLitBurnsEnemiesAndGoesUnderAChandelier()
	{
		Level _l = Scene(out GameObject _root);
		// The flame at x 8 sits beneath the box tagged Lustre. The non-alternating flame at x -8
		// is lit at once and burns the minion there.
		Transform _f = Flame(_root, 0, true), _under = Flame(_root, 8, true);
		Flame(_root, -8, false);
		Box(_root, "Chandelier", new Vector3(8, 4, 0), Vector3.one, false).tag = "Lustre";
		_root.SetActive(true);
		Object _enemy = Object.Instantiate(_l.minionPrefab, new Vector3(-8, 1, 0), Quaternion.identity);
		Play.Seconds(0.4f);
		// At 0.4 s, before the 0.5 s firstDelay ends, the flame at x 0 shows off and the hero can
		// still move.
		Assert.True(On(_f, 1) && !On(_f, 2) && _l.character.canMove && _enemy == null && _under != null);
		Play.Seconds(0.2f);
		// At 0.6 s the flame is lit. The hero at x 0 dies, and the flame under the chandelier is
		// gone.
		Assert.True(On(_f, 2) && !On(_f, 1) && !_l.character.canMove && _l.data.deathSound.isPlaying && _under == null);
		Play.Seconds(1);
		Assert.True(On(_f, 1) && !On(_f, 2) && !On(_f, 0));
		Play.Seconds(1);
		// The 1 s flameTime plus the 1 s waitTime bring the warning on at 2.6 s. The 0.5 s
		// warningTime then lights the flame again at 3.1 s.
		Assert.True(On(_f, 0) && !On(_f, 1));
		Play.Seconds(0.5f);
		Assert.True(On(_f, 2) && !On(_f, 0));
	}

	/// A weak floor at pX, with its planks and two shards that rumble.
	static WeakFloor Floor(GameObject pRoot, float pX, float pDestroyingTime)
	{
		GameObject _f = Box(pRoot, "WeakFloor", new Vector3(pX, 0.5f, 0), new Vector3(4, 1, 2), true);
		WeakFloor _w = Fields(_f.AddComponent<WeakFloor>(), "bridgeRoots", new[] { Child(_f, "Planks") }, "destroyingTime", pDestroyingTime,
			"breakSound", Sound(_f, "break"), "rumbleSound", Sound(_f, "rumble"));
		_w.shatters = Child(_f, "Shatters").transform;
		for (int i = 0; i < 2; i++)
		{
			GameObject _s = Child(_w.shatters.gameObject, "Shard", new Vector3(i - 0.5f, -0.5f, 0));
			// The shards are kinematic until the floor breaks. Each carries a 0.5 s rumble clip.
			_s.AddComponent<Rigidbody>().isKinematic = true;
			_s.AddComponent<Animation>().clip = new AnimationClip { name = "rumble", length = 0.5f };
		}
		return _w;
	}

	public static void Load(Level pLevel, int pEnemies)
	{
		Play.Frames(3);
		for (int i = 0; i < pEnemies; i++)
			pLevel.weight.AddEnemy();
	}

	[Fact]
	public void WeakFloorRumblesUnderALightLoadBreaksAtItsThresholdOrAtOnceOnAHardJump()
	{
		Level _l = Scene(out GameObject _root);
		WeakFloor _w = Floor(_root, 0, 0.3f), _far = Floor(_root, -8, 10);
		_root.SetActive(true);
		Load(_l, 3);
		Rigidbody _shard = _w.shatters.GetChild(0).rigidbody;
		// Three carried enemies make the floor rumble without breaking it.
		Assert.True(_shard.animation.isPlaying);
		_l.weight.AddEnemy();
		Play.Seconds(0.2f);
		Assert.True(_w.collider.enabled);
		Play.Seconds(0.4f);
		// A fourth enemy reaches the threshold. The floor stays solid at 0.2 s, but after the 0.3
		// s destroyingTime its collider is off, the camera shakes and the shards fall.
		Assert.True(!_w.collider.enabled && _l.shake.GetShake() > 0 && !_shard.isKinematic && _shard.velocity.y < -1);
		Play.Seconds(3);
		Assert.True(_w == null && _shard == null);
		_l.hero.transform.position = new Vector3(-8, 1, 0);
		Play.Frames(3);
		Assert.True(_far.collider.enabled);
		Play.Press("Jump");
		// Although this floor's destroyingTime is 10 s, a jump breaks it on the same press.
		Assert.False(_far.collider.enabled);
	}

	static WeakPoint Chandelier(GameObject pRoot, Vector3 pAt, float pWidth)
	{
		// Mesh is made before Rope, so they are the chandelier's children 0 and 1, which the test
		// relies on.
		GameObject _c = Child(pRoot, "Lustre", pAt), _mesh = Box(_c, "Mesh", Vector3.zero, new Vector3(pWidth, 1, 2), false), _rope = Child(_c, "Rope");
		_mesh.tag = "Lustre";
		_mesh.AddComponent<Renderer>();
		_mesh.AddComponent<Rigidbody>().isKinematic = true;
		_rope.AddComponent<Renderer>();
		Fields(_mesh.AddComponent<LustreFallen>(), "msk", (LayerMask)(1 << PlayerLayer | 1 << FloorLayer | 1 << EnemyLayer),
			"groundHit", Sound(_mesh, "groundHit"), "fx", Child(_mesh, "FX"));
		GameObject _weak = Box(_c, "WeakPoint", Vector3.zero, Vector3.one, true);
		Lustre _lustre = Fields(_c.AddComponent<Lustre>(), "ropeRaycastMask", (LayerMask)(1 << FloorLayer), "rope", _rope, "weakPoint", _weak,
			"mesh", _mesh, "cordeBreakSound", Sound(_c, "cordeBreak"));
		// Damaging the weak point passes the interaction on to the linked Lustre.
		return Fields(_weak.AddComponent<WeakPoint>(), "destructible", true, "linkedInteractionElement", _lustre);
	}

	[Fact]
	public void ChandelierHangsFallsAndKillsWhatItLandsOn()
	{
		Level _l = Scene(out GameObject _root);
		Box(_root, "Ceiling", new Vector3(0, 10.5f, 0), new Vector3(10, 1, 4), false).layer = FloorLayer;
		WeakPoint _a = Chandelier(_root, new Vector3(0, 6, 0), 2), _b = Chandelier(_root, new Vector3(-10, 2.1f, 0), 3);
		_root.SetActive(true);
		Object _enemy = Object.Instantiate(_l.minionPrefab, new Vector3(-10, 0.5f, 0), Quaternion.identity);
		Play.Frames(2);
		Transform _mesh = _a.transform.parent.GetChild(0), _rope = _a.transform.parent.GetChild(1);
		// The ceiling's underside is at 10 and the mesh's top is at 6.5. The rope's centre at 8.25
		// and its scale of 1.75 match half of that 3.5 span.
		Assert.True(_rope.position.y == 8.25f && _rope.localScale.y == 1.75f && _a.transform.position.y == 8.25f);
		Assert.False(_l.data.deathSound.isPlaying);
		_a.Damage();
		_b.Damage();
		Play.Seconds(1.5f);
		// Both chandeliers fall. _a's weak point is destroyed but its mesh remains. The minion
		// beneath _b is killed, and the death sound plays.
		Assert.True(_a == null && _mesh != null && _enemy == null && _l.data.deathSound.isPlaying);
	}

	public class Door : MonoBehaviour
	{
		public string calls = "";
		/// <summary>
		/// SendMessage calls are logged as letters, so the test can compare the whole order at
		/// once.
		/// </summary>
		void Activate() { calls += "A"; }
		void Desactivate() { calls += "D"; }
	}

	[Fact]
	public void PressureButtonFollowsTheWeightStep()
	{
		Level _l = Scene(out GameObject _root);
		PressionButton _b = Box(_root, "Button", new Vector3(0, 0.5f, 0), new Vector3(2, 1, 2), true).AddComponent<PressionButton>();
		_b.activableOnLight = true;
		_b.stayActivated = false;
		Door _door = (_b.target = Child(_root, "Door")).AddComponent<Door>();
		_root.SetActive(true);
		Load(_l, 1);
		Play.Frames(3);
		Load(_l, 4);
		Play.Frames(3);
		_l.weight.RemoveEnemy(false);
		Play.Frames(3);
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(1);
		// Loading 1 enemy gives A. Going up to 5 gives D. Dropping back to 4 gives A. Walking off
		// the button gives D.
		Assert.Equal("ADAD", _door.calls);
	}

	[Fact]
	public void OneWayPlatformLetsTheHeroUpThrough()
	{
		Level _l = Scene(out GameObject _root);
		GameObject _p = Box(_root, "Plank", new Vector3(0, 2.5f, 0), new Vector3(4, 0.5f, 4), false);
		_p.layer = FloorLayer;
		_p.AddComponent<OneWayPlateform>();
		_root.SetActive(true);
		Play.Frames(3);
		Input.SetButton("Jump", true);
		Play.Seconds(0.4f);
		Input.SetButton("Jump", false);
		Play.Seconds(1.5f);
		// The plank's top is at 2.75, so the hero lands on it and rests at y 3.75, one unit above
		// its top.
		Assert.Equal(3.75f, _l.hero.transform.position.y, 2);
	}
}
