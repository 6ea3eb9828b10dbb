/*
 * Draws a jagged lightning bolt from the player to an enemy or a fixed point, with a point light
 * at each end, a sound and spark effects. Init must run before the Start coroutine, as it does
 * when called right after AddComponent, because Start relies on the line renderer and settings it
 * stores. Start redraws the bolt until lifeTime is used up, then kills the enemy through its
 * EnemyLightningTarget if it has one and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class GuitarLightning : MonoBehaviour
{
    private Transform playerTransform;
    private Transform enemyTransform;
    private LineRenderer lineRenderer;
    private float[] pointPercents;

    private float _t;
    private float lifeTime;

    private Transform lTransform;
    private Transform lEndTransform;

    private float positionPercentRandom;
    private float randomMoveSpeed;
    private float metersByPoints;
    private float timeBetweenFrames;

    private GameObject xEffect;
    private GameObject aEffectModel;
    private GameObject[] aEffects;

    IEnumerator Start()
    {
        // The target's EnemyLightningTarget is switched off while the bolt holds it; a point
        // target has none, so e stays null.
        EnemyLightningTarget e = enemyTransform.GetComponent<EnemyLightningTarget>();
        if (e != null)
            e.enabled = false;

        float distance = Vector3.Distance(playerTransform.position, enemyTransform.position);
        // One point per metersByPoints of distance, at least two: 9 units at 2 m per point gives 4
        // points.
        pointPercents = new float[Mathf.Max(Mathf.FloorToInt(distance / metersByPoints), 2)];
        lineRenderer.SetVertexCount(pointPercents.Length);

        pointPercents[0] = 0.0f;
        pointPercents[pointPercents.Length - 1] = 1.0f;

        // Sized to the full point count, but only the interior slots are filled; the end slots
        // stay null.
        aEffects = new GameObject[pointPercents.Length];

        for (int i = 1; i < pointPercents.Length - 1; i++)
        {
            // Interior points sit at i/Length, jittered by ±positionPercentRandom: with 4 points
            // they land near 0.25 and 0.5, and the last point is at 1.
            float realPercent = i / (float)pointPercents.Length;
            pointPercents[i] = Random.Range(realPercent - positionPercentRandom, realPercent + positionPercentRandom);
            aEffects[i] = (GameObject)Instantiate(aEffectModel);
            aEffects[i].transform.parent = transform;
        }
        

        // _t grows by the frame's deltaTime on each pass, not by the timeBetweenFrames wait.
        while (_t < lifeTime)
        {
            //If the enemy was killed before  the end, we kill the lightning
            if(enemyTransform == null)
            {
                Destroy(gameObject);
                yield break;
            }
            lineRenderer.SetPosition(0, playerTransform.position);
            lineRenderer.SetPosition(pointPercents.Length - 1, enemyTransform.position);
            for (int i = 1; i < pointPercents.Length - 1; i++)
            {
                // Each redraw adds a fresh random offset of up to ±randomMoveSpeed on every axis,
                // which makes the bolt flicker.
                Vector3 _pos = Vector3.Lerp(playerTransform.position, enemyTransform.position, pointPercents[i])
                    + new Vector3(Random.Range(-randomMoveSpeed, randomMoveSpeed), Random.Range(-randomMoveSpeed, randomMoveSpeed), Random.Range(-randomMoveSpeed, randomMoveSpeed));
                lineRenderer.SetPosition(i, _pos);
                aEffects[i].transform.position = _pos;
            }
            lTransform.position = playerTransform.position;
            lEndTransform.position = enemyTransform.position;

            _t += Time.deltaTime;
            yield return new WaitForSeconds(timeBetweenFrames);
        }

        // e was read before the loop, so the enemy is killed even though its component stayed
        // disabled.
        if (e != null)
            e.Die(true);
        Destroy(gameObject);
    }

    public void Init(Transform player, Vector3 destination, LightningParameter parameters)
    {
        // For a point target the bolt's own transform becomes the end point, so it cannot turn
        // null mid-flight and goes away with the bolt.
        enemyTransform = transform;
        enemyTransform.position = destination;
        Init(player, enemyTransform, parameters);
    }

    public void Init(Transform player, Transform enemy, LightningParameter parameters)
    {
        this.playerTransform = player;
        this.enemyTransform = enemy;

        lifeTime = parameters.lightningLifetime;
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.useWorldSpace = true;
        lineRenderer.material = parameters.lightningMaterial;
        lineRenderer.SetWidth(parameters.lightningWidth, parameters.lightningWidth);
        positionPercentRandom = parameters.positionPercentRandom;
        randomMoveSpeed = parameters.randomMoveSpeed;
        metersByPoints = parameters.metersByPoints;
        timeBetweenFrames = parameters.timeBetweenFrames;

        // The sound and light objects are parented to the bolt so they are destroyed with it.
        GameObject _sound = new GameObject("sound");
        _sound.transform.parent = transform;
        FmodEventAudioSource _s = _sound.AddComponent<FmodEventAudioSource>();
        _s.SetSourceEvent(parameters.audio.ev);

        _s.Play();

        GameObject _l = new GameObject("light");
        lTransform = _l.transform;
        lTransform.parent = transform;
        lTransform.position = playerTransform.position;
        Light _lc = _l.AddComponent<Light>();
        _lc.type = LightType.Point;
        _lc.color = Color.cyan;

        GameObject _le = new GameObject("light2");
        lEndTransform = _le.transform;
        lEndTransform.parent = transform;
        lEndTransform.position = enemyTransform.position;
        Light _lce = _le.AddComponent<Light>();
        _lce.type = LightType.Point;
        _lce.color = Color.cyan;

        xEffect = (GameObject)Instantiate(parameters.lightningX);
        xEffect.transform.parent = transform;
        xEffect.transform.position = enemyTransform.position;

        aEffectModel = parameters.lightningA;
    }


}
