using UnityEngine;
using Xunit;

/// J12: hazards.
public class HazardTests
{
	/// The level without its spawner's timer, and an inactive root to build hazards under.
	public static Level Level(out GameObject pRoot)
	{
		Level _l = Play.Level();
		_l.spawn.enabled = false;
		pRoot = new GameObject("Scene");
		pRoot.SetActive(false);
		return _l;
	}

	static FlameThrower Flame(GameObject pRoot, Vector3 pAt)
	{
		GameObject _f = global::Level.Box(pRoot, "Flame", pAt, new Vector3(1, 3, 2), true);
		FlameThrower _t = _f.AddComponent<FlameThrower>();
		global::Level.Set(_t, "alterning", true);
		global::Level.Set(_t, "firstDelay", 0.5f);
		global::Level.Set(_t, "flameTime", 1f);
		global::Level.Set(_t, "waitTime", 1f);
		global::Level.Set(_t, "warningTime", 0.5f);
		foreach (string _part in new[] { "warning", "off", "on" })
			global::Level.Set(_t, _part, global::Level.Child(_f, _part));
		global::Level.Set(_t, "sound", global::Level.Sound(_f, "fire"));
		return _t;
	}

	[Fact]
	public void TheFlamethrowerCyclesAndKillsTheHeroOnlyWhileLit()
	{
		Level _l = Level(out GameObject _root);
		FlameThrower _t = Flame(_root, new Vector3(0, 1.5f, 0));
		_root.SetActive(true);
		GameObject _warn = _t.transform.GetChild(0).gameObject, _off = _t.transform.GetChild(1).gameObject, _on = _t.transform.GetChild(2).gameObject;
		Play.Seconds(0.4f);
		Assert.True(_off.activeSelf && !_on.activeSelf && _l.character.canMove);
		Play.Seconds(0.2f);
		Assert.True(_on.activeSelf && !_off.activeSelf);
		Assert.False(_l.character.canMove);
		Assert.True(_l.data.deathSound.isPlaying);
		Play.Seconds(1);
		Assert.True(_off.activeSelf && !_on.activeSelf && !_warn.activeSelf);
		Play.Seconds(1);
		Assert.True(_warn.activeSelf && !_off.activeSelf);
		Play.Seconds(0.5f);
		Assert.True(_on.activeSelf && !_warn.activeSelf);
	}

	[Fact]
	public void TheFlameBurnsEnemiesAndAChandelierAboveRemovesIt()
	{
		Level _l = Level(out GameObject _root);
		global::Level.Set(Flame(_root, new Vector3(-8, 1.5f, 0)), "alterning", false);
		FlameThrower _t = Flame(_root, new Vector3(8, 1.5f, 0));
		global::Level.Box(_root, "Chandelier", new Vector3(8, 4, 0), Vector3.one, false).tag = "Lustre";
		_root.SetActive(true);
		GameObject _enemy = (GameObject)Object.Instantiate(_l.minionPrefab, new Vector3(-8, 1, 0), Quaternion.identity);
		Play.Frames(3);
		Assert.True(_enemy == null);
		Assert.True(_t != null);
		Play.Seconds(0.5f);
		Assert.True(_t == null);
	}

	/// A weak floor around the hero's spot, its planks and its shards (with a rumble clip each).
	static WeakFloor Floor(GameObject pRoot, float pX)
	{
		GameObject _f = global::Level.Box(pRoot, "WeakFloor", new Vector3(pX, 0.5f, 0), new Vector3(4, 1, 2), true);
		_f.tag = "WeakFloor";
		WeakFloor _w = _f.AddComponent<WeakFloor>();
		_w.shatters = global::Level.Child(_f, "Shatters").transform;
		for (int i = 0; i < 2; i++)
		{
			GameObject _s = global::Level.Child(_w.shatters.gameObject, "Shard" + i, new Vector3(i - 0.5f, -0.5f, 0));
			_s.AddComponent<Rigidbody>().isKinematic = true;
			_s.AddComponent<Animation>().clip = new AnimationClip { name = "rumble", length = 0.5f };
		}
		global::Level.Set(_w, "bridgeRoots", new[] { global::Level.Child(_f, "Planks") });
		global::Level.Set(_w, "breakSound", global::Level.Sound(_f, "break"));
		global::Level.Set(_w, "rumbleSound", global::Level.Sound(_f, "rumble"));
		return _w;
	}

	[Fact]
	public void AWeakFloorRumblesUnderALightLoadAndBreaksUnderTheThreshold()
	{
		Level _l = Level(out GameObject _root);
		WeakFloor _w = Floor(_root, 0);
		_root.SetActive(true);
		Play.Frames(5);
		Rigidbody _shard = _w.shatters.GetChild(0).rigidbody;
		Assert.True(_w.shatters.GetChild(0).animation.isPlaying);
		Assert.True(_w.collider.enabled);
		for (int i = 0; i < 4; i++)
			_l.weight.AddEnemy();
		Play.Seconds(0.2f);
		Assert.True(_w.collider.enabled);
		Play.Seconds(0.2f);
		Assert.False(_w.collider.enabled);
		Assert.True(_l.shake.GetShake() > 0);
		Play.Seconds(0.2f);
		Assert.True(_shard.velocity.y < -1 && !_shard.isKinematic);
		Play.Seconds(3);
		Assert.True(_w == null && _shard == null);
	}

	[Fact]
	public void AHardJumpBreaksALoadedWeakFloorAtOnce()
	{
		Level _l = Level(out GameObject _root);
		WeakFloor _w = Floor(_root, 0);
		global::Level.Set(_w, "destroyingTime", 10f);
		_root.SetActive(true);
		Play.Frames(3);
		for (int i = 0; i < 4; i++)
			_l.weight.AddEnemy();
		Play.Frames(3);
		Assert.True(_w.collider.enabled);
		Play.Press("Jump");
		Assert.False(_w.collider.enabled);
	}

	static WeakPoint Chandelier(GameObject pRoot, Vector3 pAt, float pWidth)
	{
		GameObject _c = global::Level.Child(pRoot, "Lustre", pAt);
		GameObject _mesh = global::Level.Box(_c, "Mesh", Vector3.zero, new Vector3(pWidth, 1, 2), false);
		_mesh.tag = "Lustre";
		_mesh.AddComponent<Renderer>();
		_mesh.AddComponent<Rigidbody>().isKinematic = true;
		LustreFallen _fallen = _mesh.AddComponent<LustreFallen>();
		global::Level.Set(_fallen, "msk", (LayerMask)(1 << global::Level.PlayerLayer | 1 << global::Level.FloorLayer | 1 << global::Level.EnemyLayer));
		global::Level.Set(_fallen, "groundHit", global::Level.Sound(_mesh, "groundHit"));
		global::Level.Set(_fallen, "fx", global::Level.Child(_mesh, "FX"));
		Lustre _lustre = _c.AddComponent<Lustre>();
		GameObject _rope = global::Level.Child(_c, "Rope");
		_rope.AddComponent<Renderer>();
		GameObject _weak = global::Level.Box(_c, "WeakPoint", Vector3.zero, Vector3.one, true);
		WeakPoint _point = _weak.AddComponent<WeakPoint>();
		_point.destructible = true;
		global::Level.Set(_point, "linkedInteractionElement", _lustre);
		global::Level.Set(_lustre, "ropeRaycastMask", (LayerMask)(1 << global::Level.FloorLayer));
		foreach (var _f in new[] { ("rope", (object)_rope), ("weakPoint", _weak), ("mesh", _mesh), ("warningMT", new Material()),
			("cordeSound", global::Level.Sound(_c, "corde")), ("cordeBreakSound", global::Level.Sound(_c, "cordeBreak")) })
			global::Level.Set(_lustre, _f.Item1, _f.Item2);
		return _point;
	}

	[Fact]
	public void AChandelierHangsFromTheCeilingFallsWhenItsWeakPointBreaksAndKillsWhatItLandsOn()
	{
		Level _l = Level(out GameObject _root);
		global::Level.Box(_root, "Ceiling", new Vector3(0, 10.5f, 0), new Vector3(10, 1, 4), false).layer = global::Level.FloorLayer;
		WeakPoint _a = Chandelier(_root, new Vector3(0, 6, 0), 2), _b = Chandelier(_root, new Vector3(-10, 2.1f, 0), 3);
		_root.SetActive(true);
		GameObject _enemy = (GameObject)Object.Instantiate(_l.minionPrefab, new Vector3(-10, 0.5f, 0), Quaternion.identity);
		Play.Frames(2);
		Transform _rope = _a.transform.parent.GetChild(1);
		Assert.Equal(8.25f, _rope.position.y, 3);
		Assert.Equal(1.75f, _rope.localScale.y, 3);
		Assert.Equal(8.25f, _a.transform.position.y, 3);
		Transform _mesh = _a.transform.parent.GetChild(0);
		Assert.True(_mesh.rigidbody.isKinematic && !_l.data.deathSound.isPlaying);
		_a.Damage();
		_b.Damage();
		Play.Seconds(1.5f);
		Assert.True(_a == null && _mesh != null);
		Assert.True(_enemy == null);
		Assert.True(_l.data.deathSound.isPlaying);
	}

	public class Target : MonoBehaviour
	{
		public string calls = "";
		void Activate() { calls += "A"; }
		void Desactivate() { calls += "D"; }
	}

	[Fact]
	public void APressureButtonActivatesItsTargetOnlyAtItsWeightSteps()
	{
		Level _l = Level(out GameObject _root);
		PressionButton _b = global::Level.Box(_root, "Button", new Vector3(0, 0.5f, 0), new Vector3(2, 1, 2), true).AddComponent<PressionButton>();
		_b.activableOnLight = true;
		_b.stayActivated = false;
		Target _t = (_b.target = global::Level.Child(_root, "Door")).AddComponent<Target>();
		_root.SetActive(true);
		Play.Frames(3);
		_l.weight.AddEnemy();
		Play.Frames(3);
		for (int i = 0; i < 4; i++)
			_l.weight.AddEnemy();
		Play.Frames(3);
		_l.weight.RemoveEnemy(false);
		Play.Frames(3);
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(1);
		Assert.Equal("ADAD", _t.calls);
	}

	[Fact]
	public void TheHeroJumpsUpThroughAOneWayPlatformAndLandsOnIt()
	{
		Level _l = Level(out GameObject _root);
		GameObject _p = global::Level.Box(_root, "Plank", new Vector3(0, 2.5f, 0), new Vector3(4, 0.5f, 4), false);
		_p.layer = global::Level.FloorLayer;
		_p.AddComponent<OneWayPlateform>();
		_root.SetActive(true);
		Play.Frames(3);
		Input.SetButton("Jump", true);
		Play.Seconds(0.4f);
		Input.SetButton("Jump", false);
		Play.Seconds(1.5f);
		Assert.Equal(3.75f, _l.hero.transform.position.y, 2);
	}
}
