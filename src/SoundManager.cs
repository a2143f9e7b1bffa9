/*
 * Plays short effects and background music and keeps the sound and music switches in PlayerPrefs.
 * Awake keeps one instance across scene loads and restores both switches, storing 1 for any key
 * that is missing. Effects go through PlaySingle, which uses the first idle source in
 * shortSources. Update keeps music running by starting a random background clip whenever music is
 * on and nothing is playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SoundManager : MonoBehaviour
{
    const string keyEnableSound = "KeyEnableSound";
    const string keyEnableMusic = "KeyEnableMusic";
    const string keyEnableVibrate = "KeyEnableVibrate";
    public List<AudioSource> shortSources;
    public AudioSource musicSource;
    private static SoundManager instance = null;
    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;
    public AudioClip audioClick;
    public AudioClip audioMail;
    public AudioClip audioJoinRoom;
    public AudioClip audioLeaveRoom;
    public AudioClip audioEatFish;
    public AudioClip audioChangeGun;
    public List<AudioClip> audioGunFire;
    public List<AudioClip> audioMusicBackgrounds;
    private bool onMusic = true;
    private bool onSound = true;



    void Awake()
    {
        //Check if instance already exists
        if (instance == null)
        {

            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this)
        {

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);
        }

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);

        // Assigning through OnSound and OnMusic also writes the value back to PlayerPrefs, so a
        // stored 1 or 0 is rewritten unchanged.
        if (PlayerPrefs.HasKey(keyEnableSound))
            OnSound = PlayerPrefs.GetInt(keyEnableSound) == 1 ? true : false;
        else
        {
            OnSound = true;
            PlayerPrefs.SetInt(keyEnableSound, 1);
        }

        if (PlayerPrefs.HasKey(keyEnableMusic))
            OnMusic = PlayerPrefs.GetInt(keyEnableMusic) == 1 ? true : false;
        else
        {
            OnMusic = true;
            PlayerPrefs.SetInt(keyEnableMusic, 1);
        }
        // Music volume is set to 0.3 here and again whenever Update picks a new track.
        musicSource.volume = 0.3f;
    }

    void Update()
    {
        if (OnMusic && !musicSource.isPlaying)
        {
            // The integer Random.Range excludes its upper bound, so any valid index of
            // audioMusicBackgrounds can be picked; the list must not be empty.
            musicSource.clip = audioMusicBackgrounds[Random.Range(0, audioMusicBackgrounds.Count)];
            musicSource.Play();
            musicSource.volume = 0.3f;
        }
    }

    public void PlayerFire(int idGun)
    {
        // idGun indexes audioGunFire directly, so it must lie within the list's range.
        PlaySingle(audioGunFire[idGun]);
    }

    public void EatFish()
    {
        PlaySingle(audioEatFish);

    }


    public void PlayerChangeGun()
    {
        PlaySingle(audioChangeGun);
    }

    public static SoundManager Instance
    {
        get
        {
            // Falls back to FindObjectOfType while instance is unset, so callers still get the
            // scene's SoundManager before Awake has run.
            if (instance != null)
                return instance;
            else
                return FindObjectOfType<SoundManager>();
        }

        set
        {
            instance = value;
        }
    }
    public void PlayClick()
    {
        PlaySingle(audioClick);
    }
    public void BtnClick()
    {
        PlaySingle(audioClick);

    }
    public void PlaySingle(AudioClip clip)
    {
        // The stored PlayerPrefs flag, not the onSound field, decides whether effects play.
        if (PlayerPrefs.GetInt(keyEnableSound) == 1)
        {
            foreach (var item in shortSources)
            {
                // When every source is busy, the clip is dropped instead of cutting off one that
                // is playing; the log below runs in that case and also when sound is off.
                if (!item.isPlaying)
                {
                    item.clip = clip;
                    item.Play();
                    return;
                }
            }
        }
        Debug.Log("audio sourd busy");
    }

    public void StopSingle(int sourceId)
    {
        if (PlayerPrefs.GetInt(keyEnableSound) == 1)
        {
            shortSources[sourceId].Stop();
        }
    }
    public void PlayMusic(AudioClip clip)
    {
        if (PlayerPrefs.GetInt(keyEnableMusic) == 1)
        {
            musicSource.clip = clip;
            musicSource.Play();
            // Looping keeps this clip playing, so Update's random pick does not replace it until
            // it is stopped.
            musicSource.loop = true;
        }
    }
    public void StopMusic()
    {
        // If OnMusic is still true, Update starts a random background clip on the next frame after
        // this stop.
        musicSource.Stop();
    }
    public bool OnSound
    {
        get { return onSound; }
        set
        {
            onSound = value;
            PlayerPrefs.SetInt(keyEnableSound, value == true ? 1 : 0);
        }
    }

    public bool OnMusic
    {
        get { return onMusic; }
        set
        {
            onMusic = value;
            PlayerPrefs.SetInt(keyEnableMusic, value == true ? 1 : 0);
            // Turning music off stops the current clip, and Update starts no other clip while
            // OnMusic is false.
            if (!value) musicSource.Stop();
        }
    }




    public void PlayAudioJoinRoom()
    {
        PlaySingle(audioJoinRoom);
    }
    public void PlayAudioClickBtn()
    {
        PlaySingle(audioClick);
    }
    public void PlayAudioLeaveRoom()
    {
        PlaySingle(audioLeaveRoom);
    }
    public void PlayAudioMail()
    {
        PlaySingle(audioMail);
    }
}
