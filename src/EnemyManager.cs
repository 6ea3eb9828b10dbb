/*
 * Keeps a lazily found singleton registry of live enemies with their type and spawn ID, and counts
 * alphas so the music volume follows whether any alpha is present. Spawners register enemies
 * through AddEnemy, which also plays an arrival sound. Each Update walks the list, drops entries
 * whose object is gone and destroys enemies at or beyond killingDistance from the object tagged
 * Player. RemoveEnemy and KillAll update the same alpha counter, and Enemy reads validGroundLayer
 * from this instance for its ground probe.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public enum eSoundState
    {
        __PLAY__,
        __STOP__
    }

    [System.Serializable]
    public struct sEnemyHeaderData
    {
        public GameObject enemy;
        public Enemy.EnemyType enemyType;
        public int spawnID;
    }

    // Public

    // INSPECTOR

    public LayerMask validGroundLayer;
    /// <summary>
    /// Distance from the player at or beyond which Update destroys an enemy; set to 50 when the
    /// instance is created by code.
    /// </summary>
    public float killingDistance;

    // C#

    public FmodEventAudioSource music;
    public FmodEventAudioSource minionDeath;
    public FmodEventAudioSource minionJump;
    public FmodEventAudioSource alphaDeath;
    public FmodEventAudioSource alphaJump;
    public FmodEventAudioSource minionArriving;
    public FmodEventAudioSource alphaArriving;
    public FmodEventAudioSource minionWalking;
    public FmodEventAudioSource alphaExplode;
    public FmodEventAudioSource alphaCharge;
    
    private static EnemyManager _instance;


    // Private

    // C#

    //--- Getter Setter ---------------------------
    public List<sEnemyHeaderData> Enemies{
        get { return __enemys; }
    }

    private List<sEnemyHeaderData> __enemys;
    private Transform __playerTransform;
    private int __numberOfAlphas;


    //---------------------------------------------
    private int numberOfAlphas
    {
        set
        {
            // Si l'ancienne valeur est inférieure ou égale à 0 et si l'on essaye de l'augmenter strictement au dessus de 0
            // On active la musique
            if (__numberOfAlphas <= 0 && value > 0)
            {
                EnableMusic(0.5f);
            }
                // Sinon, si le nombre d'alphas est nul alors on désactive la musique
            else if (value <= 0)
            {
                EnableMusic(0f);
            }

            __numberOfAlphas = value;
        }

        get { return __numberOfAlphas; }
    }

    //--- Static Methods --------------------------
    public static EnemyManager Instance
    {
        get
        {
            // Prefers an instance already in the scene; otherwise builds one, and AddComponent
            // runs its Awake at once, so the list exists before first use.
            if (_instance == null)
            {
                _instance = FindObjectOfType<EnemyManager>();

                if (_instance == null)
                {
                    GameObject publicParticleEffectManager = new GameObject("_enemyManager");
                    _instance = publicParticleEffectManager.AddComponent<EnemyManager>();
                    _instance.killingDistance = 50;
                }
            }

            return _instance;
        }
    }

    //--- MonoBehaviour Methods -------------------
    void Awake()
    {
        __enemys = new List<sEnemyHeaderData>();
        __numberOfAlphas = 0;
    }

    void Start()
    {
        // Needs an object tagged Player in the scene.
        __playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
    }

    //--- Public Methods --------------------------
    void Update()
    {
        // Destruction d'un ennemi lorsqu'il sort du champ de vision
        // Donc provoque sa mort instantanée
        // Walked from the end, so removing an entry skips none.
        for (int i = __enemys.Count - 1; i >= 0; --i)
        {
            // Unity's null check is also true for destroyed objects, so enemies destroyed
            // elsewhere still lower the alpha count here.
            if (!__enemys[i].enemy)
            {
                if (__enemys[i].enemyType == Enemy.EnemyType.ALPHA)
                    numberOfAlphas--;

                __enemys.RemoveAt(i);
            }
            else if (Vector3.Distance(__enemys[i].enemy.transform.position, __playerTransform.position) >= killingDistance)
            {
                if (__enemys[i].enemyType == Enemy.EnemyType.ALPHA)
                    numberOfAlphas--;

                Destroy(__enemys[i].enemy);
                __enemys.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Has no duplicate check: registering the same enemy twice counts it twice, alpha count
    /// included.
    /// </summary>
    public void AddEnemy(sEnemyHeaderData pEnemy)
    {
        __enemys.Add(pEnemy);

        if (pEnemy.enemyType == Enemy.EnemyType.ALPHA)
        {
            numberOfAlphas++;
            AlphaArrivingSound(eSoundState.__PLAY__);
        }
        else if (pEnemy.enemyType == Enemy.EnemyType.SMALL)
        {
            MinionArrivingSound(eSoundState.__PLAY__);
        }
    }

    public void RemoveEnemy(Enemy pEnemy, bool blood)
    {
        // Matches by GameObject instance ID and removes only the first match; Die and Destroy run
        // even for an enemy not in the list.
        for (int i = 0; i < __enemys.Count; ++i)
            if (__enemys[i].enemy.GetInstanceID() == pEnemy.gameObject.GetInstanceID())
            {
                if (__enemys[i].enemyType == Enemy.EnemyType.ALPHA)
                    numberOfAlphas--;

                __enemys.RemoveAt(i);
                break;
            }

        pEnemy.Die(blood);
        Destroy (pEnemy.gameObject);
    }

    public int GetNumberOfEnemys(Enemy.EnemyType pType, int pID)
    {
        int num = 0;
        foreach (sEnemyHeaderData enemy in __enemys)
        {
            if (enemy.enemyType == pType && enemy.spawnID == pID)
                num++;
        }
        return num;
    }

    /// <summary>
    /// Setting the counter to 0 through the property also silences the music.
    /// </summary>
    public void KillAll()
    {
        for (int i = 0; i < __enemys.Count; ++i)
        {
            Destroy(__enemys[i].enemy);
        }

        __enemys.Clear();
        numberOfAlphas = 0;
    }

    //--- Private Methods -------------------------
    // SOUND

    public void EnableMusic(float pVolume)
    {
        if (music) music.SetVolume(pVolume);
    }

    public void MinionDeathSound(eSoundState pState)
    {
        PlayOrStopSound(minionDeath, pState);
    }

    public void MinionJumpSound(eSoundState pState)
    {
        PlayOrStopSound(minionJump, pState);
    }

    public void AlphaJumpSound(eSoundState pState)
    {
        PlayOrStopSound(alphaJump, pState);
    }

    public void MinionArrivingSound(eSoundState pState)
    {
        PlayOrStopSound(minionArriving, pState);
    }

    public void AlphaArrivingSound(eSoundState pState)
    {
        PlayOrStopSound(alphaArriving, pState);
    }

    public void MinionWalkingSound(eSoundState pState)
    {
        PlayOrStopSound(minionWalking, pState);
    }

    public void AlphaDesthSound(eSoundState pState)
    {
        PlayOrStopSound(alphaDeath, pState);
    }


    private void PlayOrStopSound(FmodEventAudioSource src, eSoundState pState)
    {
        // A missing source is skipped, so unassigned sounds are just silent.
        if (!src) return;

        if (pState == eSoundState.__PLAY__) src.Play();
        else if (pState == eSoundState.__STOP__) src.Stop();
    }


}
