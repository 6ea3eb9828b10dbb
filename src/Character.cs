/*
 * Moves a character that is confined to one X-Y plane and driven by a CharacterController, working
 * in physics steps. Update reads input every frame, and assigning a pressed jump to jumpInput
 * starts a jump; the player gets at most two jumps between landings. FixedUpdate then rebuilds
 * __moveDir from zero: gravity, then the jump phase, then the stick input, plus anything other
 * scripts added through ApplyOtherMovement since the last step. It moves, probes the ground,
 * clears the direction, resets the jump state if grounded, updates the animator and restores the
 * starting Z. Every tuning list is indexed by CharacterData.weightStep, so each list needs an
 * entry for every step that can occur.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour {

	/// <summary>
	/// Jump state machine. A new jump enters ASCENDING; holding the button past jumpMaxDuration
	/// gives ZENITH; releasing it gives ATTENUATION; DOWNWARD ends the jump; landing returns to
	/// NONE.
	/// </summary>
	private enum eJumpPhase {
		__NONE__,               // 0
		__ASCENDING__,          // 1
		__ATTENUATION__,        // 2
		__ZENITH__,             // 3
		__DOWNWARD__            // 4
	};

	public float characterSize;

	// Values defined for each step.
	public LayerMask				slideMask;
	public LayerMask				groundLayer;
	public List<float>				maxSpeed;
	public List<float>				jumpMinDuration;
	public List<float>				jumpMaxDuration;
	/// <summary>
	/// These values are added straight to the per-step displacement, with no scaling by time, so
	/// they are distances per physics step and not speeds.
	/// </summary>
	public List<float>				verticalForce;
	public List<float>				decelerationFactor;
	public List<float>				zenithDuration;
	public List<float>				attenuationFactor;
	public List<float>				maxAcceleration;
	public List<float>				acceleration;

	/// <summary>
	/// Gates both reading the jump button and applying jump movement.
	/// </summary>
	public bool 					canJump;
	public bool						yOverriding;
	public float					yOverrideValue;

	private CharacterController		__character;
	private CharacterData			__characterData;
	private WeightManager			__weightManager;
	private Vector3					__moveDir;
	private float					__moveInput;
	/// <summary>
	/// Lets a held button assign jumpInput only once per press, so holding Jump never chains jumps.
	/// jumpInput stays true while the button is held and turns false one frame after release.
	/// </summary>
	private bool					__jumpLockInput;
	/// <summary>
	/// Jumps made since the last grounded step; the setter refuses a third.
	/// </summary>
	private int						__jumpNb;
	private eJumpPhase				__jumpPhase;
	private float					__currentVerticalForce;
	private float					__jumpDuration;
	private float					__zenithDuration;
	/// <summary>
	/// Downward displacement per step. It grows by acceleration times fixedDeltaTime up to
	/// maxAcceleration, and is zeroed at jump start and on landing, so every fall starts slowly.
	/// </summary>
	private float					__currentGravity;

	private Animator				__animator;
	private int						__speedAnimParam;
	private int						__jumpTriggerParam;
	private int						__doubleJumpTriggerParam;
	private int						__jumpAnimParam;
	private int						__enemyNumberParam;

	private Transform				__transform;
	private float					__baseZ;
	private bool					__onTheGround;

	// Jump.
	private bool					__jumpInput;
	private bool jumpInput
	{
		get
		{
			return __jumpInput;
		}
		// Setting true starts or restarts a jump. PlayJumpSound runs before the counter
		// increments, so it sees 0 for the first jump and 1 for the double jump.
		set
		{
			__jumpInput = value;

			if (__jumpInput && __jumpNb < 2)
			{
				PlayJumpSound();
				__jumpNb += 1;
				__currentVerticalForce = verticalForce[(int)__characterData.weightStep];
				__currentGravity = 0;
				__jumpDuration = 0;
				__zenithDuration = 0;
				__jumpPhase = eJumpPhase.__ASCENDING__;
				__IsJumping = true;
			}
		}
	}

	/// <summary>
	/// While true, gravity is skipped entirely and the jump phases alone set the vertical movement.
	/// </summary>
	private bool					__IsJumping;
	public bool isJumping
	{
		get
		{
			return __IsJumping;
		}
		private set
		{
			__IsJumping = value;
		}
	}

	private GameObject			__currentPlatform;
	public GameObject currentPlatform
	{
		get
		{
			return __currentPlatform;
		}
		private set
		{
			__currentPlatform = value;
		}
	}

	/// <summary>
	/// Movement added here is used by the next Move and then cleared by ResetDir at the end of that
	/// FixedUpdate.
	/// </summary>
	public void ApplyOtherMovement(Vector3 movement)
	{
		__moveDir += movement;
	}

	public void ApplyOtherMovement(float x, float y, float z)
	{
		__moveDir += new Vector3(x, y, z);
	}

	/// <summary>
	/// Clears only the vertical part gathered so far in the current step.
	/// </summary>
	public void ResetYMovement()
	{
		__moveDir.y = 0;
	}

	[SerializeField]
	private ParticleSystem doubleJumpFX, landingFX;

	void Start()
	{
		__transform = gameObject.transform;
		// Starting depth, restored after every physics step by StaySameZ.
		__baseZ = transform.position.z;

		isJumping = false;
		__jumpLockInput = false;
		__weightManager = GetComponent<WeightManager>() as WeightManager;
		__character = GetComponent<CharacterController>() as CharacterController;
		__characterData = GetComponent<CharacterData>() as CharacterData;

		__speedAnimParam = Animator.StringToHash("speed");
		__jumpTriggerParam = Animator.StringToHash("jumpTrigger");
		__doubleJumpTriggerParam = Animator.StringToHash("doubleJump");
		__jumpAnimParam = Animator.StringToHash("jump");
		__enemyNumberParam = Animator.StringToHash("enemyNumber");
		__animator = GetComponentInChildren<Animator>();

		// ResetJumpData reads __character.isGrounded, so it must run after the components are
		// fetched.
		ResetJumpData();
		ResetDir();

		__transform = gameObject.transform;
		__onTheGround = false;
	}

	void Update()
	{
		if (!InGameMenu.inPause)
		{
			GetCurrentInputState();
			// Height of the renderer bounds, refreshed every unpaused frame.
			this.characterSize = __character.renderer.bounds.size.y;
		}
	}

	void FixedUpdate()
	{
		if (!InGameMenu.inPause)
		{
			ApplyGravityToMoveDirection();
			ApplyJumpMovementToMoveDirection();		
			ApplyLateralMovementToMoveDirection();

			SetPlayerDirection(__moveDir);

			// CharacterController.Move updates isGrounded, so the ground checks and ResetJumpData
			// below see the result of this step's move.
			Move();

			SetCurrentPlatform();
			IsOnGround();
			// Do it at the end of the update.
			ResetDir();
			ResetJumpData();

			UpdateAnimator();

			StaySameZ();
		}
	}

	void StaySameZ()
	{
		__transform.position = new Vector3(__transform.position.x, __transform.position.y, __baseZ);
	}

	/// <summary>
	/// Casts two short rays down from the left and right edges. When only one side hits a surface
	/// steeper than 60 degrees (normal·up below 0.5), it nudges the body 0.1 away from that side
	/// and blocks jumping; otherwise jumping is allowed.
	/// </summary>
	private void Slide() {
		Ray r = new Ray(__transform.position + new Vector3(-__character.radius / 1.005f, -__character.height / 2.5f + 0.3f, 0), Vector3.down);
		Ray r2 = new Ray(__transform.position + new Vector3(__character.radius / 1.005f, -__character.height / 2.5f + 0.3f, 0), Vector3.down);

		RaycastHit hit;
		RaycastHit hit2;

		bool b1 = Physics.Raycast(r, out hit, 0.6f, slideMask);
		bool b2 = Physics.Raycast(r2, out hit2, 0.6f, slideMask);

		if (b1 != b2) {
			RaycastHit h = b1 ? hit : hit2;
			if (Vector3.Dot(h.normal, Vector3.up) < 0.5f) {
				int dir = b1 ? 1 : -1;
				__transform.position = __transform.position + new Vector3(dir * 0.1f, 0, 0);
				canJump = false;
				return ;
			}
		}
		canJump = true;
	}

	/// <summary>
	/// Looks down up to 100 units, but records a platform only within half the renderer height plus
	/// 1. A hit farther than that leaves the previous value in place; only a miss clears it.
	/// </summary>
	void SetCurrentPlatform()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, -transform.up, out hit, 100, EnemyManager.Instance.validGroundLayer))
		{
			if (hit.distance <= renderer.bounds.extents.y + 1.0f)
			{
				currentPlatform = hit.transform.gameObject;
			}
		}
		else
		{
			currentPlatform = null;
		}
	}

	/// <summary>
	/// Uses the same reach as the platform check, on groundLayer. Its result is combined with
	/// isGrounded for the animator.
	/// </summary>
	void IsOnGround()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, -transform.up, out hit, renderer.bounds.extents.y + 1.0f, groundLayer))
		{
				__onTheGround = true;
		}
		else
		{
			__onTheGround = false;
		}
	}

	void Move()
	{
		if (__character)
		{
			// The reduction applies only on the ground and scales the whole vector, gravity
			// included. For example, a factor of 0.5 while aiming halves ground movement but
			// leaves air movement unchanged.
			__character.Move(__moveDir * (__character.isGrounded ? speedReductionFactor : 1));
		}
	}

	void SetPlayerDirection(Vector3 pDir)
	{
		// An x of zero keeps the current facing.
		if (pDir.x > 0)
		{
			transform.right = Vector3.right;
		}
		else if (pDir.x < 0)
		{
			transform.right = Vector3.left;
		}
	}

	void GetCurrentInputState()
	{
		if (runnerMode)
			__moveInput = 1;
		else
		{
			// With canMove false, input is dropped on the ground, but still read in the air while
			// canAirMove is true. A melee attack therefore still lets an airborne player steer.
			if (!canMove && (__character.isGrounded || !canAirMove))
				__moveInput = 0;
			else
				__moveInput = Input.GetAxis("Horizontal");
		}
		GetJumpInputState();
	}

	private bool					__jumpInputPrev;
	void GetJumpInputState()
	{
		__jumpInputPrev = jumpInput;
		bool pInput = Input.GetButton("Jump");
		if (!canMove || !canJump)
			pInput = false;
		if (!__jumpLockInput) {
			jumpInput = pInput;
			__jumpLockInput = true;
		}

		if (!pInput)
			__jumpLockInput = false;
	}

	void ResetDir()
	{
		__moveDir = new Vector3(0, 0, 0);
	}

	void ApplyGravityToMoveDirection()
	{
		if (isJumping)
			return ;

		// Déceleration.
		__currentGravity += acceleration[(int)__characterData.weightStep] * Time.fixedDeltaTime;
		__currentGravity = Mathf.Min(__currentGravity, maxAcceleration[(int)__characterData.weightStep]);
		__moveDir -= new Vector3(0, __currentGravity, 0);
	}

	void ApplyLateralMovementToMoveDirection()
	{
		// Input in -1..1 times maxSpeed times the step gives the horizontal distance for this
		// step.
		float movement = __moveInput * maxSpeed[(int)__characterData.weightStep] * Time.fixedDeltaTime;
		__moveDir += new Vector3(movement, 0, 0);
	}

	void ResetJumpData()
	{
		if (__character.isGrounded)
		{
			// Plays the landing effect only if a jump happened since the last grounded step.
			if (__jumpNb != 0)
				landingFX.Play();

			__jumpDuration = 0;
			__zenithDuration = 0;
			__currentGravity = 0;
			__jumpNb = 0;
			__jumpPhase = eJumpPhase.__NONE__;
		}
	}

	void ApplyJumpMovementToMoveDirection()
	{
		if (!canJump)
			return ;
		if (!isJumping)
			return ;

		// Ascending continues while the button is held, and is also forced until jumpMinDuration
		// has passed even after release, which gives every jump a minimum height. Once
		// attenuating, the jump never returns to the zenith.
		if ((jumpInput && __jumpPhase == eJumpPhase.__ASCENDING__) ||
		    (__jumpDuration < jumpMinDuration[(int)__characterData.weightStep]))
		{
			AscendingPhase();
		}
		else if (jumpInput && __jumpPhase == eJumpPhase.__ZENITH__)
		{
			ZenithPhase();
		}
		else if (!jumpInput || __jumpPhase == eJumpPhase.__ATTENUATION__)
		{
			AttenuationPhase();
		}
	}

	void AscendingPhase()
	{
		__currentVerticalForce -= decelerationFactor[(int)__characterData.weightStep] * Time.fixedDeltaTime;
		// Clamped at zero, so ascending never pushes down. Example: a force of 0.5 with
		// deceleration 1 at step 0.02 gives 0.48, then 0.46 and so on.
		__currentVerticalForce = Mathf.Max(__currentVerticalForce, 0);
		__moveDir += new Vector3(0, __currentVerticalForce, 0);

		__jumpDuration += Time.fixedDeltaTime;
		if (__jumpDuration >= jumpMaxDuration[(int)__characterData.weightStep])
		{
			__jumpPhase = eJumpPhase.__ZENITH__;
		}
	}

	void ZenithPhase()
	{
		// No vertical movement is added and gravity is off, so the character hovers until
		// zenithDuration runs out.
		__zenithDuration += Time.fixedDeltaTime;
		if (__zenithDuration >= zenithDuration[(int)__characterData.weightStep])
		{
			SetDownwardPhase();
		}
	}

	void AttenuationPhase()
	{
		__jumpPhase = eJumpPhase.__ATTENUATION__;
		// This force is not clamped; the step that takes it to zero or below still applies it
		// before the jump ends.
		__currentVerticalForce -= attenuationFactor[(int)__characterData.weightStep] * Time.fixedDeltaTime;
		__moveDir += new Vector3(0, __currentVerticalForce, 0);

		if (__currentVerticalForce <= 0)
		{
			SetDownwardPhase();
		}
	}

	void SetDownwardPhase()
	{
		__jumpPhase = eJumpPhase.__DOWNWARD__;
		// Clearing the flag lets gravity resume on the next step, starting from the
		// __currentGravity zeroed at jump start.
		__IsJumping = false;
	}

	[SerializeField]
	private bool					runnerMode;
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (isJumping)
		{
			// Hitting a wall sideways (a level normal) keeps the jump going. Any other contact, such
			// as a ceiling or the ground, ends it.
			if (hit.normal == Vector3.right || hit.normal == Vector3.left)
				return ;
			SetDownwardPhase();
		}
		if (runnerMode)
		{
			// Runner mode: a contact at or beyond a third of the bounds width ahead of the centre
			// calls ProtoDie.
			if (hit.point.x >= __transform.position.x + __character.bounds.size.x / 3)
			{
				__weightManager.ProtoDie(false);
			}
		}
	}

	void UpdateAnimator()
	{
		// Horizontal speed divided by 10 drives the speed parameter. The jump bool needs both the
		// controller and the raycast to report airborne.
		__animator.SetFloat(__speedAnimParam, Mathf.Abs(__character.velocity.x) / 10);
		__animator.SetBool(__jumpAnimParam, !__character.isGrounded && !__onTheGround);
		__animator.SetInteger(__enemyNumberParam, __characterData.EnemiesNumber);
	}

	private float _speedReductionFactor = 1;
	public float speedReductionFactor
	{
		get
		{
			return _speedReductionFactor;
		}
		set
		{
			_speedReductionFactor = value;
		}
	}

	private void PlayJumpSound()
	{
		// Requires that jumpInput was false at the previous poll, so the effects fire only on a
		// fresh press.
		if (jumpInput && !__jumpInputPrev && __jumpNb < 2)
		{
			if (__jumpNb == 1)
			{
				doubleJumpFX.Play();
				__characterData.doubleJumpSound.Play();
				__animator.SetTrigger(__doubleJumpTriggerParam);
			}
			else
			{
				__animator.SetTrigger(__jumpTriggerParam);
				__characterData.jumpSound.Play();
			}
		}
	}

	private void WalkSound()
	{
	}

	/// <summary>
	/// Knockback coroutine, meant to be started with StartCoroutine. For 0.4 s it moves the body
	/// directly, bypassing __moveDir, at 11 units/s along direction. Vertical speed eases from 20
	/// up to 0 over the first 0.2 s, then from 20 down to 0. Input returns afterwards, but both
	/// invincibility flags last 0.5 s longer.
	/// </summary>
	public IEnumerator Damaged(int direction)
	{
		canMove = false;
		canAirMove = false;
		__weightManager.weightInvincible = true;
		__weightManager.DamageInvincible = true;
		float _t = 0;
		while (_t < 0.4f)
		{
			__character.Move(new Vector3(direction * 11, _t < 0.2f ? 1 * (0.2f - _t) * 100 : -1 * (0.4f - _t) * 100, 0) * Time.deltaTime);
			_t += Time.deltaTime;
			yield return null;
		}
		canMove = true;
		canAirMove = true;
		yield return new WaitForSeconds(0.5f);
		__weightManager.weightInvincible = false;
		__weightManager.DamageInvincible = false;
	}

	private float _stepTime;
	public bool canMove = true;
	public bool canAirMove = true;

}
