/*
 * Drives a boss enemy's charge attack through three phases held in __attackPass: a wind-up delay,
 * a charge that chases the player at a boosted speed, and a rest before the state returns to
 * inactive. The base class's attack hooks are overridden: Init arms the charge, Process advances
 * the phase and its animation each frame, Check ends the charge, and Clear restores speed and
 * timers. Touching the player deals damage, and on death a soul may be spawned that flies to a
 * linked death door.
 */
using UnityEngine;
using System.Collections;

public class AlphaEnemy : Enemy
{
    [SerializeField]
    private GameObject soulPrefab;

    #region attack properties
    public	SwooshFX							chargeFX;
    public  float								speedBoost;
    public	float								chargeMaxDist;
    public	float								chargeAttackDelay;
    public	float								sleepTimeAfterCharge;
    public	enum								eAttackPass
                                                {
                                                    __CHARGE_DELAY__,
                                                    __CHARGE__,
                                                    __SLEEP__,
                                                }

    private float								__attackDir;
    private float								__startXPosition;
    private float								__currentChargeAttackDelay;
    private float								__currentSleepTimeAfterCharge;
    private eAttackPass							__attackPass;
    /// <summary>
    /// Speed saved at the start of each charge so Clear can restore it after speedBoost has
    /// replaced it.
    /// </summary>
    private float								__nominalSpeed;
    private float								__chargeMaxTime;
    private int									__chargingAnimParam;
    /// <summary>
    /// These flags make each phase set its animator bools once on entry instead of every frame.
    /// </summary>
    private bool								chargingAnim;
    private bool								attackingAnim;

    [HideInInspector]
    public DeathDoor deathDoor;
    #endregion

    #region attack Methods

    protected override void Start()
    {
        base.Start();
        __chargingAnimParam = Animator.StringToHash("loading");

        __attackDir = 0f;
        __startXPosition = 0f;
        __currentChargeAttackDelay = 0f;
        __currentSleepTimeAfterCharge = 0f;
        __chargeMaxTime = 0f;
    }

    protected override void Update()
    {
        base.Update();
    }

    /*When the boss touches the player, it deals damages*/
    public override void OnTriggerEnter(Collider coll)
    {
        base.OnTriggerEnter(coll);
        if(coll.tag=="Player")
        {
            WeightManager weightManager = coll.collider.GetComponent<WeightManager>();
            if (!weightManager.DamageInvincible)
            {
                weightManager.Damage(this);
            }
        }
    }

    //Override of the method State_Attack_Init()
    protected override void State_Attack_Init()
    {
        // Clear zeroes __currentTargetPos and SetCurrentTargetPos fills it in, so later Init calls
        // during a running attack leave it alone.
        if (__currentTargetPos == Vector3.zero)
        {
            EnemyManager.Instance.alphaCharge.Play();

            // Side of the player at launch; Check stops the charge once the player is no longer on
            // this side.
            __attackDir = GetFloatDirection(character.position.x, transform.position.x);
            __nominalSpeed = __speed;
            __speed = speedBoost;
            __startXPosition = transform.position.x;
            __attackPass = eAttackPass.__CHARGE_DELAY__;
            __chargeMaxTime = 0f;

            SetCurrentTargetPos();
            InitNavigationMesh();
            StartCoroutine(chargeFX.DoSwoosh());
        }
    }

    //Override of the method State_Attack_Process()
    protected override void State_Attack_Process()
    {
        // The phases are separate ifs, not else-ifs, so when the delay ends inside ChargeDelay the
        // charge branch runs in the same frame.
        if (__attackPass == eAttackPass.__CHARGE_DELAY__)
        {
             if (!chargingAnim)
            {
                animator.SetBool(__chargingAnimParam, true);
                animator.SetBool(__attackAnimParam, false);
                animator.SetBool(__movementAnimParam, false);
                animator.SetBool(__jumpAnimParam, false);
                chargingAnim = true;
            }
            State_Attack_Process_ChargeDelay();

        }

        if (__attackPass == eAttackPass.__CHARGE__)
        {
            if (!attackingAnim)
            {
                chargingAnim = false;
                animator.SetBool(__chargingAnimParam, false);
                animator.SetBool(__attackAnimParam, true);
                attackingAnim = true;
            }
            State_Attack_Process_Charge();
        }

        if (__attackPass == eAttackPass.__SLEEP__)
        {
            attackingAnim = false;
            animator.SetBool(__attackAnimParam, false);
            State_Attack_Process_Sleep();
        }
    }

    private void State_Attack_Process_ChargeDelay()
    {
        __currentChargeAttackDelay += Time.deltaTime;
        // With chargeAttackDelay 0.5 and a 0.02 s frame, the phase switches to the charge on the
        // 25th frame of waiting.
        if (__currentChargeAttackDelay >= chargeAttackDelay)
            __attackPass = eAttackPass.__CHARGE__;
    }

    private void State_Attack_Process_Charge()
    {
        // The target is refreshed every frame so the charge follows the player's current position,
        // not where they stood at launch.
        SetCurrentTargetPos();
        LaunchNavigationMesh();
        __chargeMaxTime += Time.deltaTime;
    }

    private void State_Attack_Process_Sleep()
    {
        __currentSleepTimeAfterCharge += Time.deltaTime;
        if (__currentSleepTimeAfterCharge >= sleepTimeAfterCharge)
            State_Attack_Clear();
    }

    //Override of the method State_Attack_Check()
    protected override void State_Attack_Check()
    {
        float attackCheckDir = GetFloatDirection(character.position.x, transform.position.x);
        // The reach is capped by the platform's half width: with halfWidth 6 and chargeMaxDist 10
        // the charge stops after 6 units.
        float currentMaxChargeDist = Mathf.Min(currentPlatform.GetComponent<cPlatformLink>().halfWidth, chargeMaxDist);

        // The charge ends when the reach is covered, the player has switched sides, or the time
        // for a full run has passed: chargeMaxDist 10 and speedBoost 5 give 2 s.
        if ((GetFloatDistance(transform.position.x, __startXPosition) >= currentMaxChargeDist) || (attackCheckDir != __attackDir) ||
            (__chargeMaxTime >= chargeMaxDist/speedBoost))
        {
            DisableNavigationMesh();
            __attackPass = eAttackPass.__SLEEP__;
        }
    }

    //Override of the method State_Attack_Clear()
    protected override void State_Attack_Clear()
    {
        // Zeroing the target re-arms the guard in State_Attack_Init for the next attack.
        __currentTargetPos = Vector3.zero;
        __currentState = eState.__INACTIF__;
        __attackDir = 0f;
        __currentChargeAttackDelay = 0f;
        __currentSleepTimeAfterCharge = 0f;
        __speed = __nominalSpeed;
    }

    protected override IEnumerator WaitForAttack()
    {
        // Ends at once, so no wait is added before the attack.
        yield break;
    }

    //Set the current target position of the boss
    private void SetCurrentTargetPos()
    {
        Vector3 pos = character.transform.position;
        // Depth is flattened to 0 so the boss aims only in the x/y plane.
        pos.z = 0;
        __currentTargetPos = pos;
    }

    public override void Die(bool blood)
    {
        base.Die(blood);
        EnemyManager.Instance.AlphaDesthSound(EnemyManager.eSoundState.__PLAY__);
        // A soul drops only when a door is linked and not yet fed; it starts at the boss's
        // position and is handed that door.
        if(deathDoor != null && !deathDoor.Fed)
        {
            GameObject _droppedSoul =    (GameObject)Instantiate(soulPrefab);

            EnemyManager.Instance.alphaExplode.Play();
            _droppedSoul.GetComponent<Transform>().position = GetComponent<Transform>().position;
            _droppedSoul.GetComponent<AlphaSoul>().door = deathDoor;
        }
    }

    #endregion
}
