/*
 * These tests build a level, drive it with simulated axis input and elapsed time through Play and
 * Input, and then measure where the camera sits and how it is turned. Most tests start from
 * WeightTests.Calm and compare the camera with the hero through Cam, within small tolerances. They
 * cover the follow offset and lean, vertical holding and drifting, restriction boxes, fixed and
 * follow transitions, shake arithmetic, billboards and RotateAround.
 */
using UnityEngine;
using Xunit;

/// J14: the camera follows and leans, holds in small jumps, drifts in falls, keeps out of
/// restriction boxes, switches on transitions, shakes; billboards and RotateAround.
public class CameraTests
{
	/// <summary>
	/// Returns the camera's offset from the hero, so the checks hold wherever the run left him.
	/// </summary>
	static Vector3 Cam(Level pLevel) { return pLevel.cameraObject.transform.position - pLevel.hero.transform.position; }

	[Fact]
	public void TheCameraFollowsTheHeroWithItsOffsetAndLeansWithTheRun()
	{
		Level _l = WeightTests.Calm();
		Input.SetAxis("Horizontal", 1);
		Play.Seconds(1.5f);
		Input.SetAxis("Horizontal", 0);
		Play.Seconds(3);
		// After a 1.5 s run right and 3 s standing still, the offset must settle at x 1.5, not 0.
		// The test's name checks this as the lean kept from the run.
		Assert.True((Cam(_l) - new Vector3(1.5f, 3, -12)).magnitude < 0.1f);
		// The settled camera is pitched 10 degrees about x and has no yaw or roll.
		Assert.True(Quaternion.Angle(_l.cameraObject.transform.rotation, Quaternion.Euler(10, 0, 0)) < 0.01f);
	}

	[Fact]
	public void ItHoldsTheGroundHeightInSmallJumpsAndDriftsDownInFalls()
	{
		Level _l = WeightTests.Calm();
		Play.Seconds(2);
		Assert.Equal(4f, Play.Peak(() => _l.cameraObject.transform.position.y, 1, 120), 2);
		Assert.True(Play.Peak(() => _l.cameraObject.transform.position.y, 30, 120) > 5);
		// The hero is moved to x -20. With maxYoffSet at 0, the measured offset is the baseline
		// for the next step.
		_l.hero.transform.position = new Vector3(-20, 1, 0);
		Level.Set(_l.cameraBehaviour, "maxYoffSet", 0f);
		Play.Seconds(1.5f);
		float _still = Cam(_l).y;
		Level.Set(_l.cameraBehaviour, "maxYoffSet", 2f);
		Play.Seconds(2.5f);
		// Raising maxYoffSet to 2 lowers the offset by exactly that amount: y becomes _still - 2,
		// to one decimal.
		Assert.Equal(_still - 2, Cam(_l).y, 1);
	}

	[Fact]
	public void ItStopsAtTheEdgeOfARestrictionBox()
	{
		Engine.Clear();
		Level _l = Level.Build();
		// The restriction box is centred at x -30 and is 20 wide, so its right edge is at x -20.
		// The camera's left view edge must stop there.
		Level.Box(_l.root, "Restriction", new Vector3(-30, 0, 0), new Vector3(20, 40, 1), true).tag = "CameraRestriction";
		_l.Activate().spawn.enabled = false;
		Input.SetAxis("Horizontal", -1);
		Play.Seconds(1.5f);
		Input.SetAxis("Horizontal", 0);
		Play.Seconds(2);
		// _half is the half-width of the view at the slanted distance d = 12 / cos 10°, about
		// 12.19. The view height 2·d·tan 30° is multiplied by aspect and then halved, giving
		// aspect × 7.04.
		float _x = _l.cameraObject.transform.position.x, _half = _l.cameraObject.camera.aspect * 2 * 12 / Mathf.Cos(10 * Mathf.Deg2Rad) * Mathf.Tan(30 * Mathf.Deg2Rad) / 2;
		// The left view edge may end at most 0.3 units inside the box's edge at -20.
		Assert.InRange(_x - _half, -20f, -19.7f);
		Assert.Equal(4f, _l.cameraObject.transform.position.y, 2);
	}

	[Fact]
	public void TransitionsSwitchToAFixedPoseOrToANewFollowOffset()
	{
		Level _l = WeightTests.Calm();
		GameObject _spot = new GameObject("Spot");
		_spot.transform.position = new Vector3(-5, 6, -8);
		_spot.transform.rotation = Quaternion.Euler(20, 10, 0);
		// Running left takes the hero into this trigger box at x -3, which switches the camera to
		// the Spot pose.
		CameraTransition _fixe = Level.Box(null, "ToFixe", new Vector3(-3, 1, 0), new Vector3(1, 4, 4), false).AddComponent<CameraTransition>();
		Level.Set(_fixe, "target", _spot.transform);
		// This transition has no trigger box and is fired by hand through DoTransition.
		CameraTransition _follow = new GameObject("ToFollow").AddComponent<CameraTransition>();
		Level.Set(_follow, "camType", CameraBehaviour.CamType.Follow);
		Level.Set(_follow, "offset", new Vector3(0, 6, -20));
		Level.Set(_follow, "rotationX", 25f);
		Level.Set(_follow, "target", _l.hero.transform);
		Input.SetAxis("Horizontal", -1);
		Play.Seconds(0.5f);
		Input.SetAxis("Horizontal", 0);
		Play.Seconds(3);
		Assert.True((_l.cameraObject.transform.position - _spot.transform.position).magnitude < 0.01f);
		Assert.True(Quaternion.Angle(_l.cameraObject.transform.rotation, _spot.transform.rotation) < 0.1f);
		_follow.DoTransition();
		Play.Seconds(3);
		// The new follow offset (0, 6, -20) is checked with x -0.5, the lean left from the
		// half-second run to the left.
		Assert.True((Cam(_l) - new Vector3(-0.5f, 6, -20)).magnitude < 0.1f);
		Assert.True(Quaternion.Angle(_l.cameraObject.transform.rotation, Quaternion.Euler(25, 0, 0)) < 0.01f);
	}

	[Fact]
	public void ShakesAddUpDecayAndStayBetweenTheFloorAndTheMaximum()
	{
		Level _l = WeightTests.Calm();
		_l.shake.AddShake(0.8f);
		_l.shake.AddShake(0.8f);
		// Shakes add up: 0.8 + 0.8 = 1.6.
		Assert.Equal(1.6f, _l.shake.GetShake(), 4);
		_l.shake.AddShake(0.8f);
		// A third 0.8 would reach 2.4, but the value is held at the maximum of 2.
		Assert.Equal(2f, _l.shake.GetShake());
		Play.Frames(1);
		// One frame of decay takes 0.2 off.
		Assert.Equal(1.8f, _l.shake.GetShake(), 4);
		_l.shake.SetConstantShake(0.5f);
		Play.Seconds(2);
		// A constant shake is a floor: after 2 s of decay the value rests at 0.5.
		Assert.Equal(0.5f, _l.shake.GetShake());
		_l.shake.SetConstantShake(0);
		Level.Set(_l.shake, "ratioReduction", 0f);
		Play.Frames(4);
		// With the floor cleared and ratioReduction at 0, four frames take 0.5 down to 0.3.
		Assert.Equal(0.3f, _l.shake.GetShake(), 4);
	}

	[Fact]
	public void BillboardsFaceTheCameraAndRotateAroundCirclesItsTarget()
	{
		Level _l = WeightTests.Calm();
		BillBoard _board = Level.Child(null, "Board", new Vector3(5, 1, 3)).AddComponent<BillBoard>();
		RotateAround _spin = Level.Child(null, "Moon", new Vector3(12, 0, 0)).AddComponent<RotateAround>();
		_spin.Target = Level.Child(null, "Planet", new Vector3(10, 0, 0)).transform;
		// A speed of 90 / frameTime gives 90 degrees per frame. Two frames make 180 degrees, which
		// carries the moon from x 12 to x 8 around the planet at x 10.
		_spin.Speed = 90 / Engine.frameTime;
		Play.Frames(2);
		Vector3 _toCam = (_l.cameraObject.transform.position - _board.transform.position).normalized;
		// The board's forward axis must point at the camera to within 0.1 degree.
		Assert.True(Vector3.Angle(_board.transform.forward, _toCam) < 0.1f);
		Assert.True((_spin.transform.position - new Vector3(8, 0, 0)).magnitude < 0.01f);
	}
}
