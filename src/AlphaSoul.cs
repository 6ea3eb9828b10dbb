/*
 * Floats straight up at one unit per second for waitTime seconds, then moves at speed toward the
 * door's soul destination; within 0.1 units it feeds the door and destroys itself.
 */
using UnityEngine;

public class AlphaSoul : MonoBehaviour
{
    public DeathDoor door;
    private Transform doorTransform;
    public float speed;
    public float waitTime;
    private Transform mTransform;
    private float _t;

    void Awake()
    {
        mTransform = GetComponent<Transform>();
    }

    void Start()
    {
        // door must be assigned before Start runs; AlphaEnemy sets it right after instantiating
        // the soul.
        doorTransform = door.soulDestination;
    }

    void Update()
    {
        if (_t > waitTime)
        {
            mTransform.position = Vector3.MoveTowards(mTransform.position, doorTransform.position, speed * Time.deltaTime);
            if(Vector3.Distance(mTransform.position, doorTransform.position) <= 0.1f)
            {
                door.Feed();
                Destroy(gameObject);
            }
        }
        else
        {
            mTransform.Translate(Vector3.up * Time.deltaTime);
        }
        _t += Time.deltaTime;
    }
}
