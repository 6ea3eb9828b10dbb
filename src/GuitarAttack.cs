using UnityEngine;
using System.Collections;

/// <summary>
/// Player lightning attack. Each frame it reads the aiming stick and trigger, then either fires
/// along the aimed direction or picks the nearest listed enemy within circleDistance.
/// </summary>
public class GuitarAttack : MonoBehaviour
{
    [SerializeField]
    private bool sphereAttack;

    [SerializeField]
    private bool aimAndShoot;
    [SerializeField]
    private float circleDistance;
    [SerializeField]
    private Transform arrowPivot;

    [SerializeField]
    private LayerMask targettingMask;

    //Radius of each successive sphere cast used to find a target
    [SerializeField]
    private float[] raySize = new float[] { 0.1f, 1f, 3f, 10f };

    int shoot_anim_id;
    Animator animator;

    /// <summary>
    /// Starts above any usual selfLightningDuration so the self effect stays off until the first
    /// shot resets this to zero.
    /// </summary>
    private float currentLightningTime = 10f;

    [SerializeField]
    private GameObject lightningBall;

    [SerializeField]
    private GameObject lightningV;

    [SerializeField]
    private LightningParameter parameters;

    private Vector2 oldStickAxis;
    private Vector2 stickAxis;

    private float oldShootAxis;
    private float shootAxis;

    /// <summary>
    /// Set once the stick drops near rest. Without aim and shoot, it makes each push of the stick
    /// fire only once.
    /// </summary>
    private bool ResetedStickAxis;

    private Transform target;

    private Transform mTransform;

    private Ray _r = new Ray();

    private CharacterData datas;

    // Use this for initialization
    void Awake()
    {
        mTransform = transform;
        stickAxis = oldStickAxis = Vector2.zero;
        oldShootAxis = shootAxis = 0.0f;
        arrowPivot.gameObject.SetActive(false);

        StartCoroutine(SelfLightningEffect());

        shoot_anim_id = Animator.StringToHash("shoot");

        animator = GetComponentInChildren<Animator>();

        datas = GetComponent<CharacterData>();
    }

    // Update is called once per frame
    void Update()
    {
        GetAxis();
        if (sphereAttack)
            ShootCircle();
        else
            Shoot();
    }

    private void GetAxis()
    {
        // The previous values are kept so that Shoot can detect a trigger press edge, not a held
        // trigger.
        oldStickAxis = stickAxis;
        stickAxis = new Vector2(Input.GetAxis("HorizontalAiming"), Input.GetAxis("VerticalAiming"));

        oldShootAxis = shootAxis;
        shootAxis = Input.GetAxis("Shoot");

        // The 0.05 dead zone absorbs stick drift. Firing needs 0.5, so the stick must really come
        // back to rest before it can fire again.
        if (stickAxis.magnitude <= 0.05f)
            ResetedStickAxis = true;

        if (aimAndShoot && !sphereAttack)
        {
            if (stickAxis.magnitude > 0.0f)
            {
                //cancel the rotation before calculating the rotation
                if (!arrowPivot.gameObject.activeInHierarchy)
                    arrowPivot.gameObject.SetActive(true);
                // While detached, the world rotation is set directly, so the player's rotation
                // does not add to it.
                arrowPivot.parent = null;
                //the pivot is rotated toward the direction that was pressed by the player
                arrowPivot.rotation = Quaternion.Euler(0, 0, 180 / Mathf.PI * Mathf.Atan2(stickAxis.y, stickAxis.x));
                //enslave the pivot to the player again
                arrowPivot.parent = mTransform;
            }
            else if (arrowPivot.gameObject.activeInHierarchy)
                arrowPivot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// If the player pressed the thrust, we throw a lightning
    /// The lightning will then target the first Robot found
    /// It will follow him for a short amount of time
    /// If it didn't find a robot, it will throw a lightning in the last direction taken
    /// </summary>
    private void Shoot()
    {
        //If Aim and shoot and we pressed the right trigger OR if not aim and shoot and we didn't reseted the stickAxis
        if ((aimAndShoot && shootAxis >= 0.9f && oldShootAxis < 0.5f && stickAxis.magnitude >= 0.5f)
            || (!aimAndShoot && stickAxis.magnitude >= 0.5f && ResetedStickAxis))
        {
            //Shoot
        animator.SetTrigger(shoot_anim_id);
        ResetedStickAxis = false;
            Vector3 endPosition = Vector3.zero;

            GameObject _lightning = new GameObject("__Lightning");
            // Restarts the self lightning visuals driven by SelfLightningEffect.
            currentLightningTime = 0.0f;
            // On success the bolt follows the target Transform. Otherwise it goes to a fixed
            // point, either the hit point or 30 units along the stick.
            if (this.FindTarget(out endPosition))
            {
                _lightning.AddComponent<GuitarLightning>().Init(mTransform, target, this.parameters);
            }
            else
            {
                _lightning.AddComponent<GuitarLightning>().Init(mTransform, endPosition, this.parameters);
            }
        }
    }

    private void ShootCircle()
    {
        //If the stick is pushed and was reseted since the last shot
        if (stickAxis.magnitude >= 0.5f
            && ResetedStickAxis)
        {
            ResetedStickAxis = false;
            Vector3 endPosition = Vector3.zero;

            GameObject _lightning = new GameObject("__Lightning");
            currentLightningTime = 0.0f;
            if (this.FindTargetCircle(out endPosition))
            {
                _lightning.AddComponent<GuitarLightning>().Init(mTransform, target, this.parameters);
            }
            else
            {
                _lightning.AddComponent<GuitarLightning>().Init(mTransform, endPosition, this.parameters);
            }
        }
    }

    /// <summary>
    /// Launch a ray in the current direction and tries to find a target
    /// Returns true if the raycast found a target
    /// If so, target will be set to the found transform
    /// If not, position will be filled with the hit point or the max point
    /// </summary>
    /// <param name="position">Position.</param>
    private bool FindTarget(out Vector3 position)
    {
        // Radii are tried from smallest to largest, so a thin cast that hits a "Lightning" object
        // wins over a wider one. Every cast goes to infinite distance, and each pass tests every
        // hit.
        position = Vector3.zero;

        for(int i = 0; i < raySize.Length; i++)
        {
            // Kept only for the gizmo drawn in OnDrawGizmos.
            _r = new Ray(mTransform.position, (Vector3)stickAxis);
            RaycastHit[] hits = Physics.SphereCastAll(mTransform.position, raySize[i], (Vector3)stickAxis, Mathf.Infinity, targettingMask);
            for (int j = 0; j < hits.Length; j++)
            {
                if (hits[j].collider.tag == "Lightning")
                {
                    target = hits[j].collider.GetComponent<Transform>();
                    return true;
                }
            }
        }
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(mTransform.position, (Vector3)stickAxis, out hit, Mathf.Infinity, targettingMask))
        {
            position = hit.point;
            return false;
        }
        else
        {
            // If nothing is hit, the bolt ends 30 units along the stick. A full-tilt stick has
            // magnitude close to 1, so this is roughly 30 meters.
            position = mTransform.position + (Vector3)stickAxis * 30;
            return false;
        }
    }

    private bool FindTargetCircle(out Vector3 position)
    {
        position = Vector3.zero;
        bool _success = false;
        foreach(EnemyManager.sEnemyHeaderData _data in EnemyManager.Instance.Enemies)
        {
            Transform _t = _data.enemy.transform;
            if(Vector3.Distance(_t.position, mTransform.position) <= circleDistance)
            {
                // Target is not cleared first, so a target kept from an earlier shot is part of
                // the nearest comparison. A destroyed target compares equal to null and is
                // replaced.
                if(target == null || Vector3.Distance(_t.position, mTransform.position) <= Vector3.Distance(target.position, mTransform.position))
                {
                    target = _t;
                    _success = true;
                }
            }
        }
        if (!_success)
            position = mTransform.position + (Vector3)(Random.insideUnitCircle * 30);
        return _success;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawRay(_r);
    }

    /// <summary>
    /// Makes the Lightning effect stay on for a certain amount of time
    /// </summary>
    /// <returns></returns>
    IEnumerator SelfLightningEffect()
    {
        // Runs for the life of the component and toggles both effects each frame, based on time
        // since the last shot.
        while (true)
        {
            if (currentLightningTime < parameters.selfLightningDuration)
            {
                lightningV.SetActive(true);
                lightningBall.SetActive(true);
                currentLightningTime += Time.deltaTime;
            }
            else
            {
                lightningV.SetActive(false);
                lightningBall.SetActive(false);
            }
            yield return null;
        }
    }
}

/// <summary>
/// Tuning values shared by every GuitarLightning created from one GuitarAttack.
/// </summary>
[System.Serializable]
public class LightningParameter
{
    public float lightningWidth = 0.4f;
    public float positionPercentRandom = 0.05f;
    public float randomMoveSpeed = 0.8f;
    /// <summary>
    /// Sets how many line vertices a bolt gets per meter of its length.
    /// </summary>
    public float metersByPoints = 2.0f;
    public float lightningLifetime;
    public float timeBetweenFrames = 0.02f;

    public float selfLightningDuration;

    public GameObject lightningX;
    public GameObject lightningA;

    public Material lightningMaterial;

    public FMODFix audio;
}
