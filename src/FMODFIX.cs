/*
 * Pushes the serialized ev event and volume into the required FmodEventAudioSource at Start. Two
 * context-menu commands let the event be copied back from the source, or pushed into it again,
 * without touching volume.
 */
using UnityEngine;
using System. Collections;


[RequireComponent(typeof(FmodEventAudioSource))]
public class FMODFix : MonoBehaviour {

    public FmodEvent ev;

    [Range(0, 100)]
    public int volume = 100;

	void Start () {

	  GetComponent<FmodEventAudioSource>().SetSourceEvent(ev);
      GetComponent<FmodEventAudioSource>().SetVolume(volume);

	}

    [ContextMenu("restore")]
    void Restore()
    {

        ev = GetComponent<FmodEventAudioSource>().getSource();
    }
    [ContextMenu("TRIXY TRICK")]
    void trix()
    {
        GetComponent<FmodEventAudioSource>().SetSourceEvent(ev);
    }


}
