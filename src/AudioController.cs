/*
 * Plays background music and switches music and sound volume on and off, and the object is marked
 * to survive scene loads. Update starts the first clip once music is enabled, then steps any
 * pending fade by 0.2 volume per second each frame. The toggles read the shared parameters flags
 * before flipping them, and the cross images appear when a channel is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]

public class AudioController : MonoBehaviour
{
    public AudioClip[] musicClips;
    public Parameters parameters;

    public AudioSource musicSource;
    public AudioSource soundSource;

    public Image musicCross;
    public Image soundCross;

    bool isFadeIn;
    bool isFadeOut;

    public bool iAmTheFirst;

    public bool firstTime = true;

    void Awake ()
    {
        DontDestroyOnLoad (this);
    }

    void Start ()
    {
    }

    void OnLevelWasLoaded () 
    {
        // After each scene load, soundSource is rebound to the AudioSource on the object named
        // "Menus"; if none is found, the previous one is kept.
        GameObject menus = GameObject.Find ("Menus");

        if (menus) 
        {
            soundSource = menus.GetComponent<AudioSource>();
        }
    }

    void Update ()
    {

        // firstTime is cleared only once the clip starts, so this check repeats each frame until
        // it does.
        if (firstTime && parameters.musicOn && !musicSource.isPlaying)
        {
                musicSource.clip = musicClips [0];
                musicSource.loop = true;
                musicSource.Play ();
            
            firstTime = false;
        }
            

        if (isFadeIn) 
        {
            // Fade-in stops at 0.15; from 0.05 that takes about 0.1 / 0.2 = 0.5 seconds.
            if (musicSource.volume >= 0.15)
            {
                isFadeIn = false;
            }
            else
            {            
                musicSource.volume += Time.deltaTime * 0.2f;
            }
        }

        if (isFadeOut) 
        {
            // Fade-out stops near zero; from 0.15 it takes about 0.75 seconds.
            if (musicSource.volume <= 0.005)
            {
                isFadeOut = false;
            }
            else
            {            
                musicSource.volume -= Time.deltaTime * 0.2f;
            }
        }
    }

    public void MusicOnOff()
    {

        if (parameters.musicOn) 
        {
            // Turning music off zeroes the volume and stops a fade-in; the clip keeps playing.
            musicSource.volume = 0f;
            isFadeIn = false;
        } 
        else 
        {
            if (!musicSource.isPlaying) 
            {
                musicSource.clip = musicClips [0];
                musicSource.loop = true;
                musicSource.Play ();
            }
            // Turning music on starts quietly at 0.05, below the fade-in ceiling.
            musicSource.volume = 0.05f;
        }
        // The flag flips after the branch, so the branch acts on the state being left.
        parameters.musicOn = !parameters.musicOn;
        musicCross.enabled = !parameters.musicOn;

    }

    public void SoundOnOff () 
    {

        if (parameters.soundOn) 
        {
            soundSource.volume = 0f;
        } 
        else 
        {
            soundSource.volume = 1f;
        }
        parameters.soundOn = !parameters.soundOn;
        soundCross.enabled = !parameters.soundOn;

    }

    public void FadeInMusic() 
    {
        // Requests are ignored while music is off or either fade is running.
        if (parameters.musicOn && !isFadeIn && !isFadeOut) 
        {
            isFadeIn = true;
        }
    }

    public void FadeOutMusic() 
    {
        if (parameters.musicOn && !isFadeIn && !isFadeOut) 
        {
            isFadeOut = true;
        }
    }


}
