/*
 * Reads the character's attack inputs every frame and runs one of three schemes. Runner mode
 * swings a guitar object from the right stick; a typed key sequence switches to mouse aiming;
 * otherwise the gamepad is used. Aiming and shooting spend carried enemies through WeightManager
 * and spawn missiles. Melee switches two hitbox objects on for a set time, and the public touch
 * coroutines turn a struck enemy into a missile, with the super hit taking precedence over the
 * standard one within the same frame. The flags attacking and canMeleeAttack, and
 * Character.canMove and speedReductionFactor, are shared between these paths.
 */
using UnityEngine;
using System.Collections;

public class CharacterAttack : MonoBehaviour {

	private WeightManager weightManager;
	private CharacterData characterData;
	[SerializeField]
	private bool					EnableMeleeAttack = true;
	[SerializeField]
	private SwooshFX				swoosh;
	[SerializeField]
	private float					rodeoSpeed;
	[SerializeField]
	private bool					attackInvicibility;
	[SerializeField]
	private Transform				ArrowPivot;
	[SerializeField]
	private GameObject				missilePrefab;
	[SerializeField]
	private GameObject				superMissilePrefab;
	[SerializeField]
	private GameObject				attackObject;
	[SerializeField]
	private GameObject				superAttackObject;
	[SerializeField]
	private float					meleeAttackDelay;
	[SerializeField]
	private float					meleeAttackDuration;
	[SerializeField]
	private float					rodeoAreaTime;
	[SerializeField]
	private float					rodeoAreaSize;
	[SerializeField]
	private GameObject				rodeoAreaPrefab;
	[SerializeField]
	private GameObject				guitarAttack;
	[SerializeField]
	private float					guitarDelay;
	[SerializeField]
	private Transform				missileStartPosition;
	private Animator 				animator;
	private int 					aim_anim_id;
	private int 					shoot_anim_id;
	private int 					attack_anim_id;
	private CharacterData			datas;
	private WeightManager			weight;
	private float					shootAxis;
	/// <summary>
	/// Previous-frame axis values. GetAxis shifts them at the start of every Update, so comparing
	/// old and new detects a press edge.
	/// </summary>
	private float					oldShootAxis;
	private float					attackAxis;
	private float					oldAttackAxis;
	private float					rodeoAxis;
	private float					oldRodeoAxis;
	private Transform				mTransform;
	private bool					attacking;
	private bool					doingRodeo;
	private Character				character;
	private float					_iMelee;
	private bool					attackTouch;
	private bool					superAttackTouch;
	private float					_t;
	private ScreenShake				shake;
	private bool					canInputGuitar = true;
	private bool					playingGuitar = false;
	private Vector2					rightAxis = new Vector2();
	private bool					canMeleeAttack = true; // Do we have an enemy or not.
	private bool					KonamiCodeInputed;
	private KeyCode[]				konamiCode;
	private int						currentIndexKonamiCode;

	void Awake() {
		character = GetComponent<Character>();
		characterData = GetComponent<CharacterData>();
		weightManager = GetComponent<WeightManager>();
		mTransform = transform;
		KonamiCodeInputed = false;
		// Eleven keys that must be pressed in order; progress is tracked by
		// currentIndexKonamiCode.
		konamiCode = new KeyCode[] {KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow,
			KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A,
			KeyCode.Return};
	}

	void Start () {
		animator = GetComponentInChildren<Animator>();
		datas = GetComponent<CharacterData>();
		weight = GetComponent<WeightManager>();
		shake = Camera.main.GetComponent<ScreenShake>();
		aim_anim_id = Animator.StringToHash("aiming");
		shoot_anim_id = Animator.StringToHash("shoot");
		attack_anim_id = Animator.StringToHash("attack");
	}
	
	void Update () {
		// Runs first so that every edge check below compares this frame with the last one.
		GetAxis();
		InputKonamiCode();
		// Reads CharacterData's runnerMode, not Character's own serialized flag.
		if (datas.runnerMode) {
			RunnerAttack();
		}
		else if (!doingRodeo) {
			//Code Konami inputed, mouse mode !
			if (KonamiCodeInputed)
				KonamiAttack();
			else
				GamepadAttack();
		}
	}

	void RunnerAttack()
	{
		rightAxis = new Vector2(Input.GetAxis("HorizontalAiming"), Input.GetAxis("VerticalAiming"));
		// Hysteresis: the stick must fall to 0.5 or below to re-arm, then reach 0.85 to swing.
		// Holding it at 0.9 therefore swings only once.
		if (rightAxis.magnitude <= 0.5f)
			canInputGuitar = true;
		if (rightAxis.magnitude >= 0.85f && canInputGuitar && !playingGuitar)
		{
			StartCoroutine(PlayGuitar());
			canInputGuitar = false;
		}
	}

	IEnumerator PlayGuitar()
	{
		float _t = 0;
		GameObject o = Instantiate(guitarAttack) as GameObject;
		Transform t = o.GetComponent<Transform>();
		// Parented to the character at its origin, so the swing follows the body.
		t.parent = mTransform;
		t.localScale = guitarAttack.transform.localScale;
		t.localPosition = Vector3.zero;
		// The stick direction is turned into a pitch angle in degrees. asin is used for mostly
		// left or vertical input, and acos, signed by y, when x is 0.5 or more.
		t.rotation = Quaternion.Euler(new Vector3(((rightAxis.x < 0.5f ? Mathf.Asin(-rightAxis.y) : -Mathf.Sign(rightAxis.y) * Mathf.Acos(rightAxis.x)) * 180 / Mathf.PI), 90, 0));
		playingGuitar = true;
		// Blocks further swings for guitarDelay.
		yield return new WaitForSeconds(guitarDelay);
		playingGuitar = false;
	}

	void GetAxis()
	{
		oldShootAxis = shootAxis;
		shootAxis = Input.GetAxis("Shoot");
		oldAttackAxis = attackAxis;
		attackAxis = Input.GetAxis("AttackRight");
		oldRodeoAxis = rodeoAxis;
		rodeoAxis = Input.GetAxis("Rodeo");
	}

	/// <summary>
	/// For about 0.2 s of physics steps, adds an upward push from Utils.EaseInQuad to the movement
	/// Character applies on its next step.
	/// </summary>
	IEnumerator Bounce()
	{
		float __t = 0;
		while (__t < 0.2f)
		{
			__t += Time.fixedDeltaTime;
			character.ApplyOtherMovement(Vector3.up * Utils.EaseInQuad(__t, 0, 0.1f, 0.5f));
			yield return new WaitForFixedUpdate();
		}
	}

	void GamepadAttack()
	{
		float axis_y = Input.GetAxis("VerticalAiming");
		float axis_x = Input.GetAxis("HorizontalAiming");
		// Aiming needs at least one carried enemy and a stick beyond the 0.1 dead zone on either
		// axis.
		if (datas.EnemiesNumber > 0 && (Mathf.Abs(axis_x) >= 0.1 || Mathf.Abs(axis_y) >= 0.1)) {
			if (!ArrowPivot.gameObject.activeInHierarchy) {
				// Entering aim disables melee, halves grounded speed, shows the arrow and moves an
				// enemy into the hand.
				canMeleeAttack = false;
				characterData.prepareMissile.Play();
				character.speedReductionFactor = 0.5f;
				ArrowPivot.gameObject.SetActive(true);
				weight.AddEnemyToHand();
				animator.SetBool(aim_anim_id, true);
			}
			// Turns the body 30 degrees per frame until it faces the stick's horizontal side; the
			// turns leave a rounding error, so facing within a few degrees counts.
			if (Vector3.Dot(mTransform.forward, new Vector3(0, 0, Mathf.Sign(axis_x))) < 0.99f)
				mTransform.Rotate(Vector3.up, 30, Space.World);
			ArrowPivot.parent = null;
			// Angle of the stick in degrees; for example, stick (0, 1) gives 90 and (-1, 0) gives
			// 180.
			ArrowPivot.rotation = Quaternion.Euler(0, 0, (Mathf.Rad2Deg * Mathf.Atan2(axis_y, axis_x)));
			ArrowPivot.parent = mTransform;
			// Fires only on the frame the Shoot axis leaves zero.
			if (shootAxis != 0 && oldShootAxis == 0)
			{
				StartCoroutine(Shoot(missilePrefab, missileStartPosition.position, ArrowPivot.rotation, true));
			}
		}
		else {
			if (ArrowPivot.gameObject.activeInHierarchy) {
				character.speedReductionFactor = 1;
				ArrowPivot.gameObject.SetActive(false);
				canMeleeAttack = true;
				weightManager.CanceledHandEnemy();
				animator.SetBool(aim_anim_id, false);
			}
			// Outside aiming, the body snaps to 0 or 180 degrees, whichever side its forward
			// vector points toward on Z.
			if (Vector3.Dot(mTransform.forward, new Vector3(0, 0, 1)) < 0f)
				mTransform.rotation = Quaternion.Euler(0, 180, 0);
			else
				mTransform.rotation = Quaternion.Euler(0, 0, 0);
		}
		// Melee needs the axis fully pressed this frame after being zero last frame, and no attack
		// already running.
		if (attackAxis == 1 && oldAttackAxis == 0 && !attacking && !doingRodeo && canMeleeAttack && EnableMeleeAttack)
		{
			StartCoroutine(MeleeAttack());
		}
	}

	IEnumerator Shoot(GameObject prefab, Vector3 from, Quaternion rotation, bool consume)
	{
		shake.AddShake(0.05f);
		// The prefab's own position is set before instantiating, so the copy spawns at the launch
		// point.
		prefab.transform.position = from;
		GameObject o = Instantiate(prefab) as GameObject;
		animator.SetTrigger(shoot_anim_id);
		yield return new WaitForSeconds(0.04f);
		StartCoroutine (swoosh.DoSwoosh());
		o.transform.rotation = rotation;
		o.transform.position = from;
		// The rotation and the 90-degree turn are applied after the 0.04 s wait, while the shoot
		// animation starts.
		o.transform.Rotate(Vector3.up * 90);
		// Adds one hundredth of the character's horizontal speed; running at 10 makes the missile
		// 0.1 faster.
		o.GetComponent<MissileMovement>().speed += Mathf.Abs(GetComponent<CharacterController>().velocity.x) / 100;
		// Aimed shots spend a carried enemy; touch attacks pass false because the missile comes
		// from the struck enemy.
		if (consume) {
			weight.RemoveEnemy(false);
			weight.LaunchedHandEnemy();
		}
		if (datas.EnemiesNumber > 0)
			weight.enemyHand.SetActive(true);
		characterData.sendMissile.Play();
		yield return new WaitForSeconds(0.2f);
	}

	void KonamiAttack()
	{
		//Hold right mouse button, we aim
		if (Input.GetMouseButton(1) && datas.EnemiesNumber > 0)
		{
			//If the icon is not displayed (on the ground, prepare to shoot !
			if (!ArrowPivot.gameObject.activeInHierarchy) {
				characterData.prepareMissile.Play();
				ArrowPivot.gameObject.SetActive(true);
				animator.SetBool(aim_anim_id, true);
			}
			//Aiming according to the mouse position.
			Plane targetPlane = new Plane(Vector3.zero, Vector3.up, Vector3.right);
			Ray mousePosition = Camera.main.ScreenPointToRay(Input.mousePosition);
			float distance;
			if (targetPlane.Raycast(mousePosition, out distance)) {
				Vector3 mouse = mousePosition.GetPoint(distance);
				// Vector3.Angle is unsigned (0 to 180), so the sign comes from whether the cursor
				// is above the character.
				float angle = Vector3.Angle(Vector3.right, mouse - mTransform.position);
				ArrowPivot.rotation = Quaternion.Euler(0, 0, mouse.y >= mTransform.position.y ? angle : -angle);
			}
		}
		else
		{
			//Hide the icon if needed !
			if (ArrowPivot.gameObject.activeInHierarchy) {
				ArrowPivot.gameObject.SetActive(false);
				animator.SetBool(aim_anim_id, false);
			}
			//Or if we release the button, shoot !
			if (Input.GetMouseButtonUp(1) && datas.EnemiesNumber > 0) {
				// On the release frame the arrow has just been hidden, but its last aimed rotation
				// is still used.
				StartCoroutine(Shoot(missilePrefab, mTransform.position, ArrowPivot.rotation, true));
			}
		}
		// Unlike the gamepad path, this does not check canMeleeAttack or EnableMeleeAttack.
		if (Input.GetMouseButtonDown(0) && !attacking && !doingRodeo)
		{
			StartCoroutine(MeleeAttack());
		}
	}

	public IEnumerator StandardAttackTouch(GameObject enemy, bool alpha) {
		// An alpha target cuts the melee short, plays the failure animation and shakes harder,
		// with no kill.
		if (alpha)
		{
			EndMelee();
			animator.SetTrigger("attackFailed");
			shake.AddShake(0.3f);
			yield break;
		}
		attackTouch = true;
		NormalEnemy e = enemy.GetComponent<NormalEnemy>();
		if (e.attackInvincible)
		{
			yield break;
		}
		// Waits one frame so that a SuperAttackTouch from the same swing can set its flag and take
		// over.
		yield return null;
		if (!superAttackTouch) {
			attackTouch = false;
			if (enemy != null) {
				// Launches from the character's position along the body's facing.
				StartCoroutine (Shoot (missilePrefab, transform.position, mTransform.rotation, false));
				EnemyManager.Instance.RemoveEnemy (e, true);
			}
		}
	}

	public IEnumerator SuperAttackTouch(GameObject enemy, bool alpha) {
		// Unlike the standard touch, an alpha target still goes on to be launched and removed
		// here.
		if (alpha)
		{
			EndMelee();
			animator.SetTrigger("attackFailed");
		}
		superAttackTouch = true;
		NormalEnemy e = enemy.GetComponent<NormalEnemy>();
		if (enemy != null) {
			StartCoroutine (Shoot (missilePrefab, transform.position, mTransform.rotation, false));
			EnemyManager.Instance.RemoveEnemy (e, true);
		}
		yield return null;
		// Clears the flag after one frame, matching the one-frame wait in StandardAttackTouch.
		superAttackTouch = false;
	}

	IEnumerator MeleeAttack()
	{
		animator.SetTrigger(attack_anim_id);
		// Sequence: lock movement, optional invincibility, both hitboxes on for
		// meleeAttackDuration, then EndMelee. attacking stays set through a further
		// meleeAttackDelay cooldown.
		character.canMove = false;
		characterData.attack.Play();
		if (attackInvicibility)
			weightManager.weightInvincible = true;
		attacking = true;
		attackObject.SetActive(true);
		superAttackObject.SetActive(true);
		yield return new WaitForSeconds(meleeAttackDuration);
		EndMelee();
		yield return new WaitForSeconds(meleeAttackDelay);
		attacking = false;
	}

	void EndMelee()
	{
		// Also called early by an alpha touch; the timers in MeleeAttack still run to the end.
		if (attackInvicibility)
			weightManager.weightInvincible = false;
		character.canMove = true;
		attackObject.SetActive(false);
		superAttackObject.SetActive(false);
	}

	void InputKonamiCode()
	{
		//Code strick !
		if (Input.anyKeyDown)
		{
			if (!KonamiCodeInputed)
			{
				//We have inputed a good touch.
				if (Input.GetKeyDown(konamiCode[currentIndexKonamiCode])) {
					currentIndexKonamiCode += 1;
					// Once complete the flag stays set, and Update uses mouse aiming from then on.
					if (currentIndexKonamiCode == konamiCode.Length)
						KonamiCodeInputed = true;
				}
				else {
					//We enter a bad key so we reset the progression.
					currentIndexKonamiCode = 0;
					//Are we able to go to the next key ?
					if (Input.GetKeyDown(konamiCode[currentIndexKonamiCode]))
						currentIndexKonamiCode += 1;
				}
			}
		}
	}
}
