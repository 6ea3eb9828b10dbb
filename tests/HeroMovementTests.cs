/*
 * Drives the level's hero with held input and checks his transform. The tests cover a one-second
 * run left, a jump that lands back on the ground height, tap versus held jump height, a single
 * extra air jump, the canMove and canJump locks with runner mode, and the damage knock-back with
 * its invincibility window. Each test builds a fresh level with Play.Level and waits five frames
 * before it reads the ground y or gives input.
 */
using UnityEngine;
using Xunit;

/// J1: the hero runs, jumps, double-jumps, falls back and keeps his z.
public class HeroMovementTests
{
	[Fact]
	public void RunsAtHisStepSpeedJumpsAndLandsOnHisStartingZ()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		float _groundY = _l.hero.transform.position.y;
		Input.SetAxis("Horizontal", -1);
		Play.Seconds(1);
		Input.SetAxis("Horizontal", 0);
		// One second of full left axis must leave x between -8.1 and -7.5 from the start at x 0,
		// so the run covers about 7.5 to 8 units a second. He faces left when his transform.right
		// is Vector3.left.
		Assert.InRange(_l.hero.transform.position.x, -8.1f, -7.5f);
		Assert.True(Vector3.left == _l.hero.transform.right);

		Input.SetButton("Jump", true);
		Play.Seconds(0.3f);
		Assert.True(_l.hero.transform.position.y > _groundY + 1.5f);
		Input.SetButton("Jump", false);
		Play.Seconds(2);
		// Two seconds after Jump is released he is back on the ground y to two decimals, and z has
		// stayed exactly 0.
		Assert.Equal(_groundY, _l.hero.transform.position.y, 2);
		Assert.Equal(0f, _l.hero.transform.position.z);
	}

	[Fact]
	public void ATapGivesTheMinimumHopAndHoldingRisesHigher()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		float _groundY = _l.hero.transform.position.y;
		// Peak holds Jump for 1 frame (a tap) and then for 30 frames, each over 150 frames, and
		// keeps the highest y. The tap must still clear half a unit, and the held jump must top it
		// by more than a unit.
		float _tap = Play.Peak(() => _l.hero.transform.position.y, 1, 150), _held = Play.Peak(() => _l.hero.transform.position.y, 30, 150);
		Assert.True(_tap > _groundY + 0.5f);
		Assert.True(_held > _tap + 1);
		// Rising along a wall he runs into keeps the jump going.
		Level.Box(null, "Wall", new Vector3(1.2f, 3, 0), new Vector3(1, 10, 4), false);
		Input.SetAxis("Horizontal", 1);
		// Held right into the wall box at x 1.2, the same 30-frame jump must peak at the same
		// height to two decimals as the free one.
		Assert.Equal(_held, Play.Peak(() => _l.hero.transform.position.y, 30, 150), 2);
	}

	[Fact]
	public void ASecondPressJumpsAgainInTheAirAndAThirdDoesNothing()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		Play.Press("Jump");
		Play.Frames(20);
		float _beforeSecond = _l.hero.transform.position.y;
		Play.Press("Jump");
		Play.Frames(10);
		Assert.True(_l.hero.transform.position.y > _beforeSecond + 0.5f);
		float _y;
		// Steps frames while y still rises, so the loop ends one frame past the apex of the second
		// jump, just as he starts to fall.
		do
		{
			_y = _l.hero.transform.position.y;
			Engine.Frame();
		} while (_l.hero.transform.position.y >= _y);
		_y = _l.hero.transform.position.y;
		Play.Press("Jump");
		// A third press at that point gives no lift: y right after the press is below the apex
		// value.
		Assert.True(_l.hero.transform.position.y < _y);
	}

	[Fact]
	public void CanMoveAndCanJumpLockHimAndRunnerModeRunsHimAlone()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		_l.character.canMove = false;
		Input.SetAxis("Horizontal", 1);
		Play.Press("Jump");
		Play.Frames(20);
		// With canMove false, neither the held axis nor a Jump press moves him from (0, 1, 0),
		// checked exactly.
		Assert.Equal(new Vector3(0, 1, 0), _l.hero.transform.position);
		_l.character.canMove = true;
		_l.character.canJump = false;
		Play.Press("Jump");
		Assert.Equal(1f, _l.hero.transform.position.y, 2);
		Input.SetAxis("Horizontal", 0);
		// Runner mode is switched on with the axis at 0. Half a second must carry him more than 3
		// units, which is at least 6 units a second with no input.
		Level.Set(_l.character, "runnerMode", true);
		float _x = _l.hero.transform.position.x;
		Play.Seconds(0.5f);
		Assert.True(_l.hero.transform.position.x > _x + 3);
	}

	[Fact]
	public void DamagedKnocksHimBackAndKeepsHimInvincibleForAWhile()
	{
		Level _l = Play.Level();
		Play.Frames(5);
		// Damaged(-1) runs as a coroutine. It makes him invincible and takes control at once. By
		// 0.5 s he has been pushed past x -3 and has control back while still invincible. By 1.1 s
		// the invincibility has ended.
		_l.character.StartCoroutine(_l.character.Damaged(-1));
		Assert.True(_l.weight.DamageInvincible);
		Assert.False(_l.character.canMove);
		Play.Seconds(0.5f);
		Assert.True(_l.hero.transform.position.x < -3);
		Assert.True(_l.character.canMove);
		Assert.True(_l.weight.DamageInvincible);
		Play.Seconds(0.6f);
		Assert.False(_l.weight.DamageInvincible);
	}
}
