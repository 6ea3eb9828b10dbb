/*
 * Drives one enemy across linked platforms toward the player with a small state machine. Each
 * Update first probes downward for the platform under the enemy, falling when none is found, and
 * recomputes the route when the player's platform, the next hop from the platform's cAStar or a
 * post-landing reset calls for it; this step is skipped while the enemy still waits for the player
 * to come near. It then runs the current state and turns the enemy to face its target along x.
 * From idle the enemy walks with its NavMeshAgent, the target handed to a PlayMaker FSM, either
 * straight at the player or to a take-off point; from a take-off point it jumps along a three-node
 * iTween path, after which routing starts over. Coming within attackRange switches to attack, and
 * LateUpdate keeps the enemy on the z = 0 plane.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public enum EnemyType
    {
        SMALL = 0,
        ALPHA
    }

    public enum eState
    {
        __INACTIF__ = 0,
        __MOVE_TO_PLAYER__ = 1,
        __MOVE_TO__ = 2,
        __JUMP__ = 3,
        __ATTACK__ = 4,
        __DIE__ = 5
    }

    public EnemyType type;
    /// <summary>
    /// Radius checked against the character's position during the chase before attacking; also
    /// drawn as a wire sphere in the editor.
    /// </summary>
    public float attackRange;
    public float attackDelay;
    public float minSpeed;
    public float maxSpeed;
    /// <summary>
    /// Added to __speed for jumps only: a jump lasts ComputeJumpTime() / (__speed + jumpBoost)
    /// seconds.
    /// </summary>
    public float jumpBoost;

    // Inspector

    [SerializeField]
    private float distanceAttack;
    /// <summary>
    /// While true, Update skips all platform routing and the WaitForAttack coroutine polls until
    /// the player is within distanceAttack, then switches to attack and clears this flag.
    /// </summary>
    [SerializeField]
    private bool waitForAttack;
    /// <summary>
    /// Optional second effect spawned by Die next to bloodFX when blood is requested.
    /// </summary>
    [SerializeField]
    private GameObject explosionDumie;

    // Variables

    protected Transform __targetPlayer;
    /// <summary>
    /// Player's platform at the last route computation; a mismatch with the player's current
    /// platform triggers a new route.
    /// </summary>
    protected GameObject __finalTargetPlatform;
    /// <summary>
    /// Next hop toward the player, read from the current platform's cAStar; null means no hop, so
    /// the idle check picks a direct chase.
    /// </summary>
    protected GameObject __currentTargetPlatform;
    protected GameObject __currentPlatform;
    /// <summary>
    /// Rolled between minSpeed and maxSpeed; used as the NavMeshAgent speed and in the jump
    /// duration.
    /// </summary>
    protected float __speed;
    /// <summary>
    /// Raised on landing so the route is recomputed as soon as a platform is found under the enemy
    /// again.
    /// </summary>
    protected bool __pathfindingNeedToReset;
    /// <summary>
    /// Vector3.zero means "not yet chosen": the states' Init steps compute a target only while it
    /// is zero, so a target exactly at the origin reads as unset.
    /// </summary>
    protected Vector3 __currentTargetPos;
    protected eState __currentState;
    protected Transform character;
    private float __gravity;
    /// <summary>
    /// Entry of the link's links list picked while walking to the take-off point and reused by the
    /// jump; reset to 0 on landing.
    /// </summary>
    private int __linkIndex;
    private PlayMakerFSM __fsm;
    /// <summary>
    /// Half-size of the collider bounds cached in Start; its y sets how far below the centre ground
    /// still counts as underfoot.
    /// </summary>
    private Vector3 __extents;
    private UnityEngine.NavMeshAgent __navMeshAgent;
    private iTweenPath __iTweenJumpPath;
    protected Animator animator;
    /// <summary>
    /// Animator hashes filled in Start by getAnimParams before the first StateUpdate writes them.
    /// </summary>
    protected int __movementAnimParam;
    protected int __jumpAnimParam;
    protected int __attackAnimParam;
    protected int __spawningParam;
    public bool attackInvincible;
    /// <summary>
    /// Spawned at the enemy's position by Die when blood is true.
    /// </summary>
    public GameObject bloodFX;
    public Quaternion baseRotation;

    // Getter and Setter

    public Enemy.eState CurrentState
    {
        get { return __currentState; }
        set { __currentState = value; }
    }

    public GameObject currentPlatform
    {
        get { return __currentPlatform; }
        set
        {
            // The platform's monster count changes only when the platform changes, so each enemy
            // adds at most one to a platform's count and takes it back once.
            if (__currentPlatform != null && value != __currentPlatform)
                AddMonsterToPlatform(__currentPlatform, -1);

            if (value != null && value != __currentPlatform)
                AddMonsterToPlatform(value, 1);

            __currentPlatform = value;
        }
    }

    //-----------------------------------------------------
    void OnDestroy()
    {
        // AddMonsterToPlatform ignores a null platform, so an enemy that never landed changes no
        // count.
        AddMonsterToPlatform(currentPlatform, -1);
    }

    protected virtual void Awake()
    {
        // Rolled before Start; a later SetRandomSpeed call replaces it.
        __speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }

    //--- METHODS -------------------------

    protected virtual void Start()
    {
        getAnimParams();
        // Needs a Character in the scene; its transform serves both as the chase target and as
        // __targetPlayer.
        character = FindObjectOfType<Character>().transform;
        animator = GetComponentInChildren<Animator>();
        __gravity = 9.8f;
        __finalTargetPlatform = null;
        // Goes through the setter, which with no previous platform changes no monster count.
        currentPlatform = null;
        __currentTargetPlatform = null;

        __fsm = GetComponent<PlayMakerFSM>();
        // Extents are read once, so later changes to the collider size are not seen by the ground
        // probe.
        __extents = collider.bounds.extents;
        __navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
        __iTweenJumpPath = GetComponent<iTweenPath>();

        __currentState = eState.__INACTIF__;
        __targetPlayer = character.transform;
        __pathfindingNeedToReset = false;

        // __targetPlayer is set just above, and the coroutine reads it from its first step.
        if (waitForAttack)
            StartCoroutine(WaitForAttack());
    }

    protected virtual void Update()
    {
        // Routing runs before StateUpdate, so a state reset to INACTIF here is re-decided in the
        // same frame.
        if (!waitForAttack)
            SetAllPlatformsParameters();

        StateUpdate();
        
        // Faces +x or -x only: with target x 3 and enemy x 5, GetFloatDirection(3, 5) returns -1,
        // so forward becomes (-1, 0, 0); a zero target leaves the facing unchanged.
        if (__currentTargetPos != Vector3.zero)
            transform.forward = new Vector3(GetFloatDirection(__currentTargetPos.x, transform.position.x), 0, 0);
    }

    public void GuitarDestroy()
    {
        Destroy(gameObject);
    }

    void LateUpdate()
    {
        Vector3 pos = transform.position;

        // Runs after Update and the movers, so the chase, link targets and jump paths, all built
        // with z = 0, stay on one plane.
        pos.z = 0;
        transform.position = pos;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }

    //------------------------------------------------------
    // GETTER, SETTER

    void SetAllPlatformsParameters()
    {
        // Not probed while jumping or attacking, so mid-air the enemy neither gets gravity applied
        // nor drops its platform and monster count.
        if (__currentState != eState.__JUMP__ && __currentState != eState.__ATTACK__)
            FindCurrentPlatform();

        // Reroutes when the player changed platform, when a landing asked for it and a platform is
        // now underfoot, or when the current platform's next hop differs from the stored one; the
        // first and last cases wait out jumps and attacks.
        if ((__finalTargetPlatform != character.GetComponent<Character>().currentPlatform && __currentState != eState.__JUMP__ && __currentState != eState.__ATTACK__)
            || (__pathfindingNeedToReset && currentPlatform != null) || (__currentPlatform != null && __currentTargetPlatform != GetNextPlatform() && __currentState != eState.__JUMP__ && __currentState != eState.__ATTACK__))
        {
            // Without a platform nothing is recomputed, and __pathfindingNeedToReset stays set for
            // a later frame.
            if (currentPlatform == null)
                return;

            __finalTargetPlatform = character.GetComponent<Character>().currentPlatform;
            __currentTargetPlatform = GetNextPlatform();
			// Stops the running mover and returns to INACTIF with a zero target, so StateUpdate
			// picks the new route right after.
			ResetState();
            __pathfindingNeedToReset = false;
        }
    }

    protected virtual void ResetState()
    {
        // Walking states own the NavMeshAgent and jump/attack own iTween; INACTIF and DIE have
        // nothing to stop.
        if (__currentState == eState.__MOVE_TO__ || __currentState == eState.__MOVE_TO_PLAYER__)
            DisableNavigationMesh();

        else if (__currentState == eState.__JUMP__ || __currentState == eState.__ATTACK__)
            DisableITween();

        __currentState = eState.__INACTIF__;
        __currentTargetPos = Vector3.zero;
    }

    //--- METHODS -------------------------

    //----------------------
    // STATING STATE MACHINE

    void StateUpdate()
    {
        // Not chained to the blocks below, so a state chosen by the idle check starts running in
        // the same frame.
        if (__currentState == eState.__INACTIF__)
        {
            State_Inactif();
            animator.SetBool( __movementAnimParam, false );
            animator.SetBool( __jumpAnimParam, false );
            animator.SetBool( __attackAnimParam, false );
        }
        // Each moving or attacking branch leaves exactly one of the three bools true; DIE leaves
        // them as they were.
        if (__currentState == eState.__ATTACK__)
        {
            animator.SetBool( __movementAnimParam, false );
            animator.SetBool( __jumpAnimParam, false );
            animator.SetBool( __attackAnimParam, true );
            State_Attack();
        }
        else if (__currentState == eState.__JUMP__)
        {
            animator.SetBool( __movementAnimParam, false );
            animator.SetBool( __jumpAnimParam, true );
            animator.SetBool( __attackAnimParam, false );
            State_Jump();
        }
        else if (__currentState == eState.__MOVE_TO__)
        {
            animator.SetBool( __movementAnimParam, true );
            animator.SetBool( __jumpAnimParam, false );
            animator.SetBool( __attackAnimParam, false );
            State_MoveTo();
        }
        else if (__currentState == eState.__MOVE_TO_PLAYER__)
        {
            animator.SetBool( __movementAnimParam, true );
            animator.SetBool( __jumpAnimParam, false );
            animator.SetBool( __attackAnimParam, false );
            State_MoveToPlayer();
        }
        else if (__currentState == eState.__DIE__)
        {
            State_Die();
        }
    }

    // INACTIF

    protected virtual void State_Inactif()
    {
        State_Inactif_Process();
        State_Inactif_Check();
    }

    protected virtual void State_Inactif_Process()
    {
    }

    protected virtual void State_Inactif_Check()
    {
        // The two checks split on __currentTargetPlatform, so at most one fires; with no platform
        // underfoot neither does and the enemy stays idle.
        if (CheckState_MoveToPlayer())
            return;

        if (CheckState_MoveTo())
            return;
    }

    protected virtual bool CheckState_MoveToPlayer()
    {
        if (currentPlatform && !__currentTargetPlatform)
        {
            __currentTargetPos = Vector3.zero;
            __currentState = eState.__MOVE_TO_PLAYER__;
            return true;
        }

        return false;
    }

    protected virtual bool CheckState_MoveTo()
    {
        if (currentPlatform && __currentTargetPlatform)
        {
            __currentTargetPos = Vector3.zero;
            __currentState = eState.__MOVE_TO__;
            return true;
        }

        return false;
    }

    // MOVING TO PLAYER

    protected virtual void State_MoveToPlayer()
    {
        State_MoveToPlayer_Init();
        State_MoveToPlayer_Process();
        State_MoveToPlayer_Check();
    }

    protected virtual void State_MoveToPlayer_Init()
    {
        // Only the first frame enables the agent; from then on Process keeps the target non-zero.
        if (__currentTargetPos == Vector3.zero)
            InitNavigationMesh();
    }

    protected virtual void State_MoveToPlayer_Process()
    {
        // The player's position is refreshed every frame with z dropped, so the agent follows a
        // moving player.
        Vector3 PlayerPosition = character.transform.position;
        PlayerPosition.z = 0;
        __currentTargetPos = PlayerPosition;
        LaunchNavigationMesh();
    }

    protected virtual void State_MoveToPlayer_Check()
    {
        // Losing the ground or the route target cancels the chase back to idle instead of
        // attacking.
        if (currentPlatform == null || __finalTargetPlatform == null)
        {
            DisableNavigationMesh();
            __currentTargetPos = Vector3.zero;
            __currentState = eState.__INACTIF__;
        }
        else if (Vector3.Distance(transform.position, character.position) <= attackRange && CanAttack())
        {
            // Reached only within attackRange of the character and when CanAttack allows it.
            State_MoveToPlayer_Clear();
        }
    }

    protected virtual void State_MoveToPlayer_Clear()
    {
        DisableNavigationMesh();
        __currentTargetPos = Vector3.zero;
        __currentState = eState.__ATTACK__;
    }

    protected virtual void State_Die()
    {
        State_Die_Init();
        State_Die_Process();
    }

    protected virtual void State_Die_Init()
    {
    }
    
    protected virtual void State_Die_Process()
    {
        // The object goes at the end of the frame, and OnDestroy then returns its platform count.
        Destroy(gameObject);
    }

    // MOVING TO

    protected virtual void State_MoveTo()
    {
        State_MoveTo_Init();
        State_MoveTo_Process();
        State_MoveTo_Check();
    }

    protected virtual void State_MoveTo_Init()
    {
        // The take-off point is chosen on the first MoveTo frame and then kept.
        if (__currentTargetPos == Vector3.zero)
        {
            InitNavigationMesh();
            cPlatformLink platformLink = GetPlatformLink(__currentTargetPlatform);

            // With no link from the current platform to the next hop, the route is recomputed and
            // the target stays zero, so this runs again next frame.
            if (platformLink == null)
            {
                SetAllPlatformsParameters();
                return;
            }

            // Picks the link entry with the nearest take-off area, then gets both ends of that
            // area offset by half the enemy's y scale.
            __linkIndex = platformLink.GetClosestTargetArea(transform.position);
            Vector3 xMinCoord = platformLink.GetJumpEdgeTarget(platformLink.links[__linkIndex].beginXMinJumpPosition, transform.localScale.y * 0.5f);
            Vector3 xMaxCoord = platformLink.GetJumpEdgeTarget(platformLink.links[__linkIndex].beginXMaxJumpPosition, transform.localScale.y * 0.5f);

            // Inside the take-off span the enemy targets its own position and jumps at once; e.g.
            // span 2..6 with x = 4 stays put, while x = 10 walks to a random x such as 3 at a 0.25
            // roll.
            if ((transform.position.x >= xMinCoord.x && transform.position.x <= xMaxCoord.x))
            {
                __currentTargetPos = transform.position;
            }
            else
            {
                Vector3 randCoord = GetRandomCoordinateBetween(xMinCoord, xMaxCoord);
                randCoord.z = 0;
                __currentTargetPos = randCoord;
            }
        }
        
        // Arrival is judged on x only, so y is pinned to the enemy's own height every frame.
        __currentTargetPos.y = transform.position.y;
    }

    protected virtual void State_MoveTo_Process()
    {
        LaunchNavigationMesh();
    }

    protected virtual void State_MoveTo_Check()
    {
        if (IsCloseTo(transform.position.x, __currentTargetPos.x))
            State_MoveTo_Clear();
    }

    protected virtual void State_MoveTo_Clear()
    {
        DisableNavigationMesh();
        __currentTargetPos = Vector3.zero;
        __currentState = eState.__JUMP__;
    }

    // JUMP

    protected virtual void State_Jump()
    {
        State_Jump_Init();
        State_Jump_Process();
        State_Jump_Check();
    }

    protected virtual void State_Jump_Init()
    {
        // Set up once per jump; __linkIndex must still hold the entry chosen while walking.
        if (__currentTargetPos == Vector3.zero)
        {
            cPlatformLink platformLink = GetPlatformLink(__currentTargetPlatform);
            
            Vector3 downPointJump;
            // A link of height 0 gets a straight path across the gap; any other height gets an
            // arc.
            if (platformLink.links[__linkIndex].height == 0)
                downPointJump = ComputeWalkableLink(platformLink);

            else
                downPointJump = ComputeJumpLink(platformLink);

            // The Compute call above sets __currentTargetPos, so it must run before that value
            // becomes the path's end node.
            InitITweenJumpPath(transform.position, downPointJump, __currentTargetPos);
            LaunchITweenJumpPath(ComputeJumpTime());
        }
    }

    private Vector3 ComputeJumpLink(cPlatformLink pPlatformLink)
    {
        // Landing span on the linked platform, offset like the take-off side, with a random point
        // inside it as the landing target.
        Vector3 xMinCoord = pPlatformLink.linkedObject.GetJumpEdgeTarget(pPlatformLink.links[__linkIndex].endXMinJumpPosition, transform.localScale.y * 0.5f);
        Vector3 xMaxCoord = pPlatformLink.linkedObject.GetJumpEdgeTarget(pPlatformLink.links[__linkIndex].endXMaxJumpPosition, transform.localScale.y * 0.5f);

        Vector3 randCoord = GetRandomCoordinateBetween(xMinCoord, xMaxCoord);
        randCoord.z = 0;
        __currentTargetPos = randCoord;

        // X

        float distanceXBetween = Mathf.Max(transform.position.x, __currentTargetPos.x) - Mathf.Min(transform.position.x, __currentTargetPos.x);
        // The control point sits halfway between take-off and landing in x.
        float xPoint = Mathf.Min(transform.position.x, __currentTargetPos.x) + distanceXBetween * 0.5f;

        // Y

        float minYCoord = Mathf.Min(currentPlatform.transform.position.y, __currentTargetPos.y);
        float maxYCoord = Mathf.Max(currentPlatform.transform.position.y, __currentTargetPos.y);

        // Headroom from the higher endpoint up to the link's height above the platform; the peak
        // falls in its upper half. E.g. platform y 0, height 4, landing y 2: headroom 2, peak y
        // between 3 and 4.
        float availableYSpace = currentPlatform.transform.position.y + pPlatformLink.links[__linkIndex].height - maxYCoord;
        float halfAvailableYSpace = availableYSpace * 0.5f;
        float yPoint = maxYCoord + UnityEngine.Random.Range(halfAvailableYSpace, availableYSpace);
    
        return new Vector3(xPoint, yPoint, 0);
    }

    private Vector3 ComputeWalkableLink(cPlatformLink pPlatformLink)
    {
        // The enemy's height above the take-off edge is reused as the offset at the far edge, so
        // it lands at the same height above that edge.
        float edgeDistance = transform.position.y - pPlatformLink.GetJumpEdgeBase(pPlatformLink.links[__linkIndex].beginXMaxJumpPosition).y;
        __currentTargetPos = pPlatformLink.linkedObject.GetComponent<cPlatformLink>().GetJumpEdgeTarget(pPlatformLink.links[__linkIndex].endXMaxJumpPosition, edgeDistance);
        __currentTargetPos.z = 0;

        // X

        float distanceXBetween = Mathf.Max(transform.position.x, __currentTargetPos.x) - Mathf.Min(transform.position.x, __currentTargetPos.x);
        float xPoint = Mathf.Min(transform.position.x, __currentTargetPos.x) + distanceXBetween * 0.5f;

        // Y

        float minYCoord = Mathf.Min(transform.position.y, __currentTargetPos.y);
        float maxYCoord = Mathf.Max(transform.position.y, __currentTargetPos.y);

        // The control point is the exact midpoint, so the path is a straight line; e.g. (0, 1) to
        // (4, 1) gives (2, 1).
        float yPoint = minYCoord + (maxYCoord - minYCoord) * 0.5f;
    
        return new Vector3(xPoint, yPoint, 0);
    }

    protected float ComputeJumpTime()
    {
        // Reads the path nodes, so InitITweenJumpPath must have run first.
        float xDistance = Mathf.Max (transform.position.x, __currentTargetPos.x) - Mathf.Min (transform.position.x, __currentTargetPos.x);
        
        float ecart1 = Mathf.Max(__iTweenJumpPath.nodes[0].y, __iTweenJumpPath.nodes[1].y) - Mathf.Min(__iTweenJumpPath.nodes[0].y, __iTweenJumpPath.nodes[1].y);
        float ecart2 = Mathf.Max(__iTweenJumpPath.nodes[2].y, __iTweenJumpPath.nodes[1].y) - Mathf.Min(__iTweenJumpPath.nodes[2].y, __iTweenJumpPath.nodes[1].y);

        float gravityDistance = Mathf.Max(ecart1, ecart2);

        // The result is the larger of the horizontal span and the biggest vertical gap to the
        // control node; e.g. start (0, 0), peak (2, 3.5), end (4, 2) gives max(4, 3.5) = 4, a
        // one-second jump at __speed 2 plus jumpBoost 2.
        return Mathf.Max(xDistance, gravityDistance);
    }

    protected virtual void State_Jump_Process()
    {
    }

    protected virtual void State_Jump_Check()
    {
        // The path ends at __currentTargetPos, so the jump is done once x is within tolerance of
        // it.
        if (IsCloseTo(transform.position.x, __currentTargetPos.x))
            State_Jump_Clear();
    }

    protected virtual void State_Jump_Clear()
    {
        DisableITween();
        __linkIndex = 0;
        __currentTargetPos = Vector3.zero;
        // Clearing the platform gives back its monster count; the next probe finds the landing
        // platform and adds to it.
        currentPlatform = null;
        __currentState = eState.__INACTIF__;
        // Forces a reroute from the landing platform even if the player has not moved.
        __pathfindingNeedToReset = true;
        __currentTargetPlatform = null;
    }

    // ATTACK

    protected virtual void State_Attack()
    {
        State_Attack_Init();
        State_Attack_Process();
        State_Attack_Check();
    }

    /// <summary>
    /// The base attack lasts one update: the idle branch clears the attacking bool on the next one
    /// and may start the chase again.
    /// </summary>
    protected virtual void State_Attack_Init()
    {
        // Force à la remettre en état d'attente pour laisser son sort jusqu'au prochain MoveToPlayer
        __currentState = eState.__INACTIF__;
    }

    protected virtual void State_Attack_Process()
    {
    }

    protected virtual void State_Attack_Check()
    {
    }

    protected virtual void State_Attack_Clear()
    {

    }

    /// <summary>
    /// The base gate always allows the switch from chase to attack.
    /// </summary>
    protected virtual bool CanAttack()
    {
        return true;
    }

    //--- METHODS -------------------------
    // GESTION DES APIS

    protected void InitNavigationMesh()
    {
        // Speed is written before enabling, so the agent starts at this enemy's speed.
        __navMeshAgent.speed = __speed;
        __navMeshAgent.enabled = true;
    }

    protected void DisableNavigationMesh()
    {
        __navMeshAgent.enabled = false;
    }

    protected void LaunchNavigationMesh()
    {
        // Sent every frame by the walking states, which keeps the FSM's target variable equal to
        // __currentTargetPos.
        __fsm.Fsm.Event("NavMesh_MoveTo");
        __fsm.FsmVariables.GetFsmVector3("NavMesh_TargetPosition").Value = __currentTargetPos;
    }

    protected void DisableITween()
    {
        // Stops every iTween running on this object, not only the jump.
        iTween.Stop(gameObject);
    }

    protected void InitITweenJumpPath(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // Writes the first three nodes, so the iTweenPath needs at least three.
        __iTweenJumpPath.nodes[0] = p1;
        __iTweenJumpPath.nodes[1] = p2;
        __iTweenJumpPath.nodes[2] = p3;
    }

    protected void LaunchITweenJumpPath(float pDistance)
    {
        // Linear easing with time = distance / (__speed + jumpBoost) gives a steady speed along
        // the path.
        iTween.MoveTo(gameObject, iTween.Hash("path", __iTweenJumpPath.nodes.ToArray(), "time", pDistance / (__speed + jumpBoost), "easetype", "linear"));
    }

    private void ApplyGravity(float pGravityMax = 9.8f)
    {
        // Falls by gravity times the fixed step, capped by the gap to the ground; e.g. a hit 0.8
        // below with extents.y 0.5 caps at 0.3, and 9.8 * 0.02 = 0.196 moves less. It is called
        // from Update, so the drop happens per frame.
        float addY = Mathf.Min(pGravityMax, __gravity * Time.fixedDeltaTime);
        transform.position -= new Vector3(0, addY, 0);
    }

    // GESTION DES PLATEFORMES

    private void FindCurrentPlatform()
    {
        float distance = 0;
        GameObject platform = FindPlatform(transform.position, -transform.up, ref distance);

        if (platform == null)
            ApplyGravity(Mathf.Max(distance - __extents.y, 0));

        currentPlatform = platform;
    }

    private GameObject FindPlatform(Vector3 pOrigin, Vector3 pDirection, ref float pDistance)
    {
        RaycastHit raycastHit;

        // Ground counts as underfoot only within the collider's half-height plus 0.42; a farther
        // hit reports its distance for the fall instead.
        if (Physics.Raycast(pOrigin, pDirection, out raycastHit, 100f, EnemyManager.Instance.validGroundLayer) && raycastHit.distance <= (__extents.y + 0.42f))
            return raycastHit.transform.gameObject;
        else
            pDistance = raycastHit.distance;

        return null;
    }

    // AUTRE

    protected cPlatformLink GetPlatformLink(GameObject pTargetPlatform)
    {
        // Searches the cPlatformLink components on the current platform, matching the target by
        // instance ID; returns null when none leads there.
        cPlatformLink[] platformLinks = currentPlatform.GetComponents<cPlatformLink>();

        foreach (cPlatformLink linkData in platformLinks)
        {
            if (linkData.linkedObject.gameObject.GetInstanceID() == pTargetPlatform.GetInstanceID())
                return linkData;
        }

        return null;
    }

    private Vector3 GetRandomCoordinateBetween(Vector3 pMinCoord, Vector3 pMaxCoord)
    {
        // The integer Range excludes 1000, so the factor runs from 0 to 0.999; a roll of 250 lands
        // a quarter of the way from min to max.
        float rand = UnityEngine.Random.Range(0, 1000) / 1000.0f;
        return Vector3.Lerp(pMinCoord, pMaxCoord, rand);
    }

    protected bool IsCloseTo(float pX1, float pX2)
    {
        // Movers stop near their x but seldom exactly on it, so a tenth of a unit counts as there.
        return Mathf.Abs(pX1 - pX2) < 0.1f;
    }

    protected float GetFloatDirection(float pX1, float pX2)
    {
        // Equal values give +1.
        return (pX1 < pX2) ? -1 : 1;
    }

    protected float GetFloatDistance(float pX1, float pX2)
    {
        return Mathf.Max(pX1, pX2) - Mathf.Min(pX1, pX2);
    }

    private void AddMonsterToPlatform(GameObject pPlatform, int pValue)
    {
        // Null platforms and platforms without a cAStar are not counted.
        if (pPlatform)
        {
            cAStar astar = pPlatform.GetComponent<cAStar>();
            if (astar)
                astar.monstersOnIt += pValue;
        }
    }

    private GameObject GetNextPlatform()
    {
        if (__currentPlatform)
        {
            // Null when there is no platform or it has no cAStar; otherwise the platform's
            // nextPlatform.
            cAStar astar = __currentPlatform.GetComponent<cAStar>();

            if (astar)
                return __currentPlatform.GetComponent<cAStar>().nextPlatform;
        }

        return null;
    }

    public void SetRandomSpeed(float pMin, float pMax)
    {
        __speed = UnityEngine.Random.Range( pMin, pMax );

        // Callable before Start, so the agent is fetched here if not yet cached.
        if( !__navMeshAgent )
            __navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();

        __navMeshAgent.speed = __speed;
    }

    public void getAnimParams()
    {
        __jumpAnimParam = Animator.StringToHash( "jumping" );
        __movementAnimParam = Animator.StringToHash( "moving" );
        __attackAnimParam = Animator.StringToHash( "attacking" );
        __spawningParam = Animator.StringToHash( "spawning" );
    }

    /// <summary>
    /// Only plays effects; EnemyManager.RemoveEnemy destroys the object after calling it.
    /// </summary>
    public virtual void Die(bool blood)
    {
        if(blood) 
        {
            ( ( GameObject )Instantiate (bloodFX ) ).transform.position = transform.position;

            if( explosionDumie != null )
            {
                Instantiate( explosionDumie, transform.position, Quaternion.identity );
            }
        }
    }

    protected virtual IEnumerator Attack()
    {
        yield break;
    }

    protected virtual IEnumerator WaitForAttack()
    {
        Transform mTransform = GetComponent<Transform>();

        // Polls once per frame until the player is within distanceAttack.
        while (Vector3.Distance(mTransform.position, __targetPlayer.position) > distanceAttack)
            yield return null;

        // Clearing the flag lets Update resume routing; the attack state itself drops back to idle
        // on its next update.
        CurrentState = eState.__ATTACK__;
        waitForAttack = false;
    }

    public virtual void OnTriggerEnter( Collider other )
    {
    }

    public void changeSpawningAnim( bool value )
    {
        // May run before Start, so the Animator is looked up here if needed.
        if( animator == null )
            animator = GetComponentInChildren<Animator>();

        animator.SetBool( __spawningParam, value );
    }
}
