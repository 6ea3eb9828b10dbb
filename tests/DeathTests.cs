/*
 * These tests follow death and respawn. A fall, or a call to ProtoDie, sets the death animation,
 * plays the death sound and takes control away. After a delay the hero reappears at the stored
 * checkpoint with enemies cleared, and later he gets control back. Further tests check that
 * checkpoints light up and sound only once, that respawns alternate between full and short, that
 * god mode revives the hero where he stands, and that death returns the camera to following with
 * its first offset.
 */
using UnityEngine;
using Xunit;

/// J13: checkpoints, death, the respawn at the checkpoint, god mode.
public class DeathTests
{
	[Fact]
	public void HeFallsToDeathAndRespawnsAtTheCheckpointWithNoEnemies()
	{
		Level _l = Play.Level();
		// 3.2 s is enough for the spawner to produce exactly one enemy, which is asserted next.
		Play.Seconds(3.2f);
		Assert.Single(Object.FindObjectsOfType<Enemy>());
		Input.SetAxis("Horizontal", 1);
		// The hero runs right frame by frame until death stops the camera, or until 200 frames
		// pass.
		for (int i = 0; i < 200 && _l.cameraBehaviour.cameraMoving; i++)
			Engine.Frame();
		Input.SetAxis("Horizontal", 0);
		// He passed the checkpoint at (4, 1, 0) on the way, so that point is stored.
		Assert.Equal(new Vector3(4, 1, 0), _l.data.Checkpoint);
		Animator _anim = _l.model.GetComponent<Animator>();
		Assert.True(_anim.GetBool("death"));
		Assert.True(_l.data.deathSound.isPlaying);
		Assert.False(_l.character.canMove);
		Vector3 _cam = _l.cameraObject.transform.position;
		Play.Seconds(0.5f);
		// The camera stays frozen for the first 0.5 s after death.
		Assert.Equal(_cam, _l.cameraObject.transform.position);
		Play.Seconds(0.6f);
		// By about 1.1 s after death, the hero stands on the checkpoint and every enemy has been
		// destroyed.
		Assert.Equal(new Vector3(4, 1, 0), _l.hero.transform.position);
		Assert.Empty(Object.FindObjectsOfType<Enemy>());
		Assert.False(_anim.GetBool("death"));
		Assert.True(_anim.GetBool("respawn"));
		Assert.False(_l.character.canMove);
		Play.Seconds(3);
		Assert.True(_l.character.canMove);
		Assert.True(_l.cameraBehaviour.cameraMoving);
	}

	[Fact]
	public void ACheckpointStoresItsPointOnceSoundsUnlessSilentAndLightsUp()
	{
		Level _l = WeightTests.Calm();
		// This clone of the checkpoint at x -4 is made silent through reflection before the first
		// frame runs.
		CheckPoint _quiet = ((GameObject)Object.Instantiate(_l.checkPoint.gameObject, new Vector3(-4, 1, 0), Quaternion.identity)).GetComponent<CheckPoint>();
		Level.Set(_quiet, "silent", true);
		Material _light = _l.checkPoint.GetComponentInChildren<Renderer>().material;
		FmodEventAudioSource _sound = _l.checkPoint.GetComponentInChildren<FmodEventAudioSource>();
		Play.Frames(1);
		// _Activation starts at -1, passes near 0 after 0.5 s, and reaches 1 after 1.1 s on the
		// point.
		Assert.Equal(-1f, _light.GetFloat("_Activation"));
		_l.hero.transform.position = new Vector3(4, 1, 0);
		Play.Seconds(0.5f);
		Assert.InRange(_light.GetFloat("_Activation"), -0.1f, 0.1f);
		Play.Seconds(0.6f);
		Assert.Equal(1f, _light.GetFloat("_Activation"));
		_l.hero.transform.position = new Vector3(7, 1, 0);
		Play.Frames(2);
		_l.hero.transform.position = new Vector3(4, 1, 0);
		Play.Frames(2);
		// Leaving the checkpoint and coming back does not play its sound again.
		Assert.Equal(1, _sound.playCount);
		_l.hero.transform.position = new Vector3(-4, 1, 0);
		Play.Frames(2);
		// Stepping onto the silent clone moves the stored checkpoint there, but the clone plays no
		// sound.
		Assert.Equal(new Vector3(-4, 1, 0), _l.data.Checkpoint);
		Assert.Equal(0, _quiet.GetComponentInChildren<FmodEventAudioSource>().playCount);
		Assert.Equal(1, _sound.playCount);
	}

	[Fact]
	public void TheFirstRespawnIsFullAndLaterOnesMostlyShort()
	{
		Level _l = WeightTests.Calm();
		Animator _anim = _l.model.GetComponent<Animator>();
		_l.hero.transform.position = new Vector3(4, 1, 0);
		int _short = 0;
		for (int i = 0; i < 6; i++)
		{
			Play.Press(KeyCode.PageUp);
			Play.Press(KeyCode.PageUp);
			// The argument to ProtoDie alternates between true and false over the six rounds.
			_l.weight.ProtoDie(i % 2 == 0);
			Play.Seconds(2.3f);
			Assert.Equal(0, _l.data.EnemiesNumber);
			Assert.False(_l.weight.enemySpots[0].activeSelf);
			Assert.False(_anim.GetBool("overweight"));
			// 2.3 s after each death, the shortCheckpoint flag matches whether control is already
			// back.
			Assert.Equal(_anim.GetBool("shortCheckpoint"), _l.character.canMove);
			// The first respawn is never short.
			Assert.True(i > 0 || !_l.character.canMove);
			_short += _l.character.canMove ? 1 : 0;
			Play.Seconds(2);
			Assert.True(_l.character.canMove);
		}
		// Of six respawns, 3 or 4 are short. The first is always full, so this leaves 3 or 4 of
		// the other five.
		Assert.InRange(_short, 3, 4);
	}

	[Fact]
	public void InGodModeHeRevivesWhereHeStands()
	{
		Level _l = WeightTests.Calm();
		_l.weight.godMode = true;
		Play.Press(KeyCode.PageUp);
		_l.hero.transform.position = new Vector3(-6, 1, 0);
		_l.weight.ProtoDie(false);
		Assert.False(_l.character.canMove);
		// The hero is invincible while he is dead.
		Assert.True(_l.weight.DamageInvincible);
		Play.Seconds(1.1f);
		// The model is hidden at 1.1 s. It is shown again with the lightning effect by 2.1 s.
		Assert.False(_l.model.activeSelf);
		Play.Seconds(1);
		Assert.True(_l.model.activeSelf);
		Assert.True(_l.weight.lightning.isPlaying);
		Assert.Equal(0, _l.data.EnemiesNumber);
		Assert.False(_l.weight.enemySpots[0].activeSelf);
		Assert.True(_l.character.canMove);
		// In god mode he revives at x -6, where he stood, not at the checkpoint.
		Assert.Equal(-6f, _l.hero.transform.position.x, 2);
		Play.Seconds(2.1f);
		// Invincibility runs out by about 4.2 s after death.
		Assert.False(_l.weight.DamageInvincible);
	}

	[Fact]
	public void DeathPutsTheCameraBackToFollowingWithItsFirstOffset()
	{
		Level _l = WeightTests.Calm();
		GameObject _spot = new GameObject("CameraSpot");
		_spot.transform.position = new Vector3(-20, 20, -30);
		_l.hero.transform.position = new Vector3(4, 1, 0);
		// The follow offset is first changed to (0, 8, -20), and then the camera is switched to a
		// fixed pose on the spot.
		_l.cameraBehaviour.Change(CameraBehaviour.CamType.Follow, new Vector3(0, 8, -20), 0, null);
		_l.cameraBehaviour.Change(CameraBehaviour.CamType.Fixe, Vector3.zero, 0, _spot.transform);
		Play.Seconds(2);
		_l.hero.transform.position = new Vector3(-6, 1, 0);
		_l.weight.ProtoDie(false);
		Play.Seconds(4);
		// After death the camera is near (4, 4, -12). This is the checkpoint (4, 1, 0) plus the
		// first offset (0, 3, -12), not the changed one.
		Assert.True((_l.cameraObject.transform.position - new Vector3(4, 4, -12)).magnitude < 0.5f);
	}
}
