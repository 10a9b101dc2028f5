/*
 * Persistent singleton that plays the click and touch clips as one-shots through a single
 * AudioSource; Common reaches it through AudioPlay.instance.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlay : MonoBehaviour
{
    public static AudioPlay instance;
    public AudioClip clickClip;
    public AudioClip touchClip;

    public AudioSource audio;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if (instance != this)
                Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            if (instance != this)
                Destroy(this.gameObject);
        }
        // RequireComponent guarantees this AudioSource exists, and fetching it here replaces any
        // value set in the inspector.
        audio = GetComponent<AudioSource>();
    }

    public void PlayClick()
    {
        audio.PlayOneShot(clickClip);
    }
    public void PlayTouch()
    {
        audio.PlayOneShot(touchClip);
    }
}
