/*
 * Owns the music AudioSource and the saved mute settings for sound and music. Awake registers the
 * instance, loads both mute states through SaveManager and keeps the object across scene loads.
 * Each mute choice is stored as 1 or 0 and copied into a static bool for other code to read. While
 * music is muted, the play methods set the volume to zero and do not start playback.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance = null;

    private AudioSource musicAudioSource;
    private const string MUSICMUTED = "musicmuted";
    private const string SOUNDMUTED = "soundmuted";

    public AudioClip mainClip;
    public AudioClip minigameClip;

    public static bool soundMuted;
    public static bool musicMuted;

    void Awake()
    {
        //Check if instance already exists
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        musicAudioSource = GetComponent<AudioSource>();
        musicAudioSource.volume = 1f;

        MuteSound(IsSoundMuted());
        // Passing false means startup applies the saved mute state without starting the main clip.
        MuteMusic(IsMusicMuted(), false);

        DontDestroyOnLoad(gameObject);
    }

    public void PlayMainClip()
    {
        musicAudioSource.loop = true;
        // Volume is reset to 0.5 on every play, which undoes the zero set by an earlier muted
        // call.
        musicAudioSource.volume = 0.5f;
        musicAudioSource.clip = mainClip;
        if (musicMuted)
        {
            musicAudioSource.volume = 0f;
        }
        else
        {
            musicAudioSource.Play();
        }
    }

    public void PlayMinigameClip()
    {
        musicAudioSource.loop = true;
        musicAudioSource.volume = 0.5f;
        musicAudioSource.clip = minigameClip;
        if (musicMuted)
        {
            musicAudioSource.volume = 0f;
        }
        else
            musicAudioSource.Play();
    }

    public void StopMusic()
    {
        if (musicMuted)
        {
            musicAudioSource.volume = 0f;
        }
        else
            musicAudioSource.Stop();
    }

    public void MuteSound(bool value)
    {
        SaveManager.SetInt(SOUNDMUTED, value ? 1 : 0);
        // The static flag is read back from storage, so it always matches what was saved.
        soundMuted = IsSoundMuted();
    }

    public bool IsSoundMuted()
    {
        return SaveManager.GetInt(SOUNDMUTED, 0) > 0;
    }

    public void MuteMusic(bool value, bool play = true)
    {
        SaveManager.SetInt(MUSICMUTED, value ? 1 : 0);
        musicMuted = IsMusicMuted();

        if (musicMuted)
        {
            StopAllCoroutines();
            musicAudioSource.Pause();
        }
        else
        {
            StopAllCoroutines();
            // A nonzero time means a track was paused partway, so it is resumed. At time zero the
            // main clip starts only when play is true.
            if (musicAudioSource.time != 0)
            {
                musicAudioSource.UnPause();
            }
            else if (play)
            {
                PlayMainClip();
            }
        }
    }

    public bool IsMusicMuted()
    {
        return SaveManager.GetInt(MUSICMUTED, 0) > 0;
    }
}
