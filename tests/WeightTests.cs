/*
 * Adds minions to the hero through cPreSpawn's hand-over or PageUp and removes them with PageDown,
 * RemoveEnemy or ProtoDie. It checks CharacterData's enemy count and weight step, the enemy spots,
 * the animator parameters, the sounds, the pad's left motor and the footstep pool. Calm switches
 * the spawner off so only the test changes the count.
 */
using UnityEngine;
using XInputDotNetPure;
using Xunit;

/// J2: minions cling to the hero and weigh him down; PageUp/PageDown, rumble, footsteps.
public class WeightTests
{
	/// The level with its spawner off, a few frames in.
	public static Level Calm()
	{
		Level _l = Play.Level();
		_l.spawn.enabled = false;
		Play.Frames(5);
		return _l;
	}

	/// A minion arriving on the hero, as cPreSpawn hands it over at the end of its walk-in.
	static GameObject Minion(Level pLevel)
	{
		GameObject _m = (GameObject)Object.Instantiate(pLevel.minionPrefab, pLevel.hero.transform.position + Vector3.right, Quaternion.identity);
		// The minion starts a unit right of the hero and is sent to his position over 0.02 s. Two
		// frames later it has been taken onto him and destroyed.
		_m.GetComponent<cPreSpawn>().SetEndPosition(pLevel.hero.transform.position, 0.02f);
		return _m;
	}

	[Fact]
	public void AMinionReachingTheHeroClingsToHim()
	{
		Level _l = Calm();
		GameObject _m = Minion(_l);
		Play.Frames(2);
		Assert.Equal(1, _l.data.EnemiesNumber);
		Assert.Equal(CharacterData.WeightStep.LIGHT, _l.data.weightStep);
		Assert.True(_l.weight.enemySpots[0].activeSelf);
		Assert.False(_l.weight.enemySpots[1].activeSelf);
		Assert.Equal(1, _l.model.GetComponent<Animator>().GetInteger("enemyNumber"));
		Assert.True(_m == null);
	}

	[Fact]
	public void PageUpStepsTheWeightAndASixthEnemyKillsHimByOverweight()
	{
		Level _l = Calm();
		Animator _anim = _l.model.GetComponent<Animator>();
		for (int i = 1; i <= 5; i++)
		{
			Play.Press(KeyCode.PageUp);
			Assert.Equal(i, _l.data.EnemiesNumber);
			// Counts 1 to 4 are LIGHT and 5 is HEAVY, and each new enemy shows spot count - 1.
			Assert.Equal(i < 5 ? CharacterData.WeightStep.LIGHT : CharacterData.WeightStep.HEAVY, _l.data.weightStep);
			Assert.True(_l.weight.enemySpots[i - 1].activeSelf);
		}
		Assert.False(_anim.GetBool("overweight"));
		Play.Press(KeyCode.PageUp);
		// A sixth enemy sets overweight but not death, plays the death sound and takes control
		// away.
		Assert.True(_anim.GetBool("overweight"));
		Assert.False(_anim.GetBool("death"));
		Assert.True(_l.data.deathSound.isPlaying);
		Assert.False(_l.character.canMove);
	}

	[Fact]
	public void PageDownShedsAnEnemyWithTheHitAndWithNoneLeftKillsHim()
	{
		Level _l = Calm();
		Play.Press(KeyCode.PageUp);
		Play.Press(KeyCode.PageUp);
		// Going from two enemies to one leaves spot 0 shown and spot 1 hidden. The hit and impact
		// sounds play once and one EnemyDeathFeedBack is spawned.
		Play.Press(KeyCode.PageDown);
		Assert.Equal(1, _l.data.EnemiesNumber);
		Assert.True(_l.weight.enemySpots[0].activeSelf);
		Assert.False(_l.weight.enemySpots[1].activeSelf);
		Assert.Equal(1, _l.data.hitByAlpha.playCount);
		Assert.Equal(1, _l.data.impact.playCount);
		Assert.Single(Object.FindObjectsOfType<EnemyDeathFeedBack>());
		Play.Press(KeyCode.PageDown);
		// From one enemy to none he is FREE with control. A further PageDown at zero sets death
		// and locks him.
		Assert.Equal(CharacterData.WeightStep.FREE, _l.data.weightStep);
		Assert.True(_l.character.canMove);
		Play.Press(KeyCode.PageDown);
		Assert.True(_l.model.GetComponent<Animator>().GetBool("death"));
		Assert.False(_l.character.canMove);
	}

	static float MaxRumble(float pSeconds)
	{
		float _max = 0;
		// Runs about pSeconds / frameTime frames and returns the highest left motor value read
		// after each frame.
		for (int i = 0; i < pSeconds / Engine.frameTime; i++)
		{
			Engine.Frame();
			_max = Mathf.Max(_max, GamePad.GetLeftMotor(PlayerIndex.One));
		}
		return _max;
	}

	[Fact]
	public void ThePadRumblesAtFourUntilTheCountLeavesFour()
	{
		Level _l = Calm();
		for (int i = 0; i < 3; i++)
			Play.Press(KeyCode.PageUp);
		Assert.Equal(0f, MaxRumble(3));
		Play.Press(KeyCode.PageUp);
		// Three enemies give no rumble. Four give a peak between 0.125 and 0.4, which stops when
		// the count drops to three.
		Assert.InRange(MaxRumble(3), 0.125f, 0.4f);
		_l.weight.RemoveEnemy(false);
		Assert.Equal(0f, MaxRumble(3));
		Play.Press(KeyCode.PageUp);
		Assert.True(MaxRumble(3) > 0);
		_l.weight.ProtoDie(false);
		Play.Seconds(5);
		Assert.Equal(0, _l.data.EnemiesNumber);
		// Five seconds after ProtoDie the count is back to 0 and the pad is still.
		Assert.Equal(0f, MaxRumble(3));
	}

	[Fact]
	public void FootstepsUseTheHeavyPoolFromFourEnemies()
	{
		Level _l = Calm();
		FmodEventAudioSource[] _steps = _l.model.GetComponentsInChildren<FmodEventAudioSource>();
		for (int i = 0; i < 4; i++)
		{
			_l.model.SendMessage("WalkSound");
			Play.Press(KeyCode.PageUp);
		}
		_l.model.SendMessage("WalkSound");
		// WalkSound is sent once at each count from 0 to 4. The model holds 20 step sources.
		Assert.Equal(20, _steps.Length);
		for (int i = 0; i < 20; i++)
			Assert.Equal(i < 4 || i == 14, _steps[i].isPlaying);
		Assert.True(_l.model.GetComponentInChildren<ParticleSystem>().isPlaying);
	}
}
