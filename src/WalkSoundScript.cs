/*
 * Plays footstep particles and a footstep sound from rotating pools of ten normal and ten heavy
 * FMOD sources built on Start; the heavy pool is used while CharacterData reports four or more
 * enemies.
 */
using UnityEngine;

public class WalkSoundScript : MonoBehaviour
{
    [SerializeField] private ParticleSystem	particlesWalk;

    private FmodEventAudioSource[] sources;
    private FmodEventAudioSource[] sourcesHeavy;
    private int index;
    private CharacterData __characterData;

    // Use this for initialization
    void Start()
    {
        sources = new FmodEventAudioSource[10];
        sourcesHeavy = new FmodEventAudioSource[10];
        
        // Takes the first CharacterData found in the scene, not necessarily one on this object.
        __characterData = FindObjectOfType<CharacterData>();

        for(int i = 0; i < 10;i ++)
        {
            GameObject _o = new GameObject("footStep");
            _o.transform.parent = transform;
            // Each source sits at this object's position, so the steps are heard from the walker.
            _o.transform.localPosition = Vector3.zero;
            sources[i] = (FmodEventAudioSource)_o.AddComponent<FmodEventAudioSource>();
            sources[i].playOnAwake = false;

            sources[i].SetSourceEvent(__characterData.walkSound.getSource());

        }

        for (int i = 0; i < 10; i++)
        {
            GameObject _o = new GameObject("footStepHeavy");
            _o.transform.parent = transform;
            _o.transform.localPosition = Vector3.zero;
            sourcesHeavy[i] = (FmodEventAudioSource)_o.AddComponent<FmodEventAudioSource>();
            sourcesHeavy[i].playOnAwake = false;
            sourcesHeavy[i].SetSourceEvent(__characterData.walkSoundHeavy.getSource());
            
        }
    }
    private void WalkSound()
    {
		particlesWalk.Play();
        if(__characterData.EnemiesNumber >= 4)
        {
            // Both pools share one counter taken modulo 10, so index 12 plays slot 2 and a source
            // is reused only every tenth step.
            sourcesHeavy[index % 10].Play();
            index++;
        }
        else
        {
            sources[index % 10].Play();
            index++;
        }
    }
}
