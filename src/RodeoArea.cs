/*
 * Grows from nothing to size over time seconds, then destroys itself; each Enemy-tagged collider
 * it touches is destroyed unless a raycastMask collider lies between the area's centre and that
 * enemy.
 */
using UnityEngine;
using System.Collections;

public class RodeoArea : MonoBehaviour
{
    [SerializeField]
    private float size;

    [SerializeField]
    private float time;

    [SerializeField]
    private LayerMask raycastMask;

    private Transform mTransform;

    void Awake()
    {
        mTransform = transform;
    }

    public IEnumerator Start()
    {
        mTransform.localScale = Vector3.zero;
        float _t = 0.0f;

        while(_t < time)
        {
            mTransform.localScale = Vector3.Slerp(Vector3.zero, Vector3.one * size, _t/time);
             _t += Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }

    public void OnTriggerEnter(Collider other)
    {
        // The ray stops at the enemy's distance, so only blockers in between spare it.
        if(other.tag == "Enemy" && !Physics.Raycast(mTransform.position, other.transform.position - mTransform.position, Vector3.Distance(mTransform.position, other.transform.position), raycastMask))
        {
            Destroy(other.gameObject);
        }
    }
}
