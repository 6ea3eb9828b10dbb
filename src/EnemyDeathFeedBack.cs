/*
 * Animates a short-lived piece of death debris. Awake picks a random spin and a mostly backward
 * (-z) direction whose x avoids the middle band. Start destroys the object after lifeTime seconds,
 * and each FixedUpdate moves it along that direction scaled by speed, its vertical part read from
 * yDirection at elapsed time over lifeTime, and spins it.
 */
using UnityEngine;
using System.Collections;

public class EnemyDeathFeedBack : MonoBehaviour {

    [SerializeField]
    private float lifeTime;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float rotSpeed;
     
    [SerializeField]
    private AnimationCurve yDirection;

    private Vector3 direction;
    private Transform mTransform;
    private Vector3 rotationDirection;

    private float _t = 0.0f;

    private void Awake()
    {
        mTransform = GetComponent<Transform>();
        rotationDirection = Random.rotation.eulerAngles;
        direction = new Vector3(randomExtern(-0.5f,0.5f), Random.Range(-0.25f, 0.25f), -1).normalized;
    }

    /// <summary>
    /// Picks with even odds from [-1, val1] or [val2, 1]; with -0.5 and 0.5 the result always lies
    /// outside (-0.5, 0.5).
    /// </summary>
    private float randomExtern( float val1, float val2 )
    {
        if (Random.Range(0f, 1f) > 0.5f)
        {
            return Random.Range(-1f, val1);
        } else {
            return Random.Range(val2, 1f);
        }
    }

	// Use this for initialization
	private IEnumerator Start () 
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);   
	}

    private void FixedUpdate()
    {
        float y = yDirection.Evaluate( _t / lifeTime );

        mTransform.Translate( new Vector3( direction.x, y, direction.z) * speed );
        mTransform.Rotate( rotationDirection * rotSpeed );

        _t += Time.fixedDeltaTime;
    }

}
