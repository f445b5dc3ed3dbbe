/*
 * Plays short sound effects on request. Each public Play method pairs a clip assigned in the
 * inspector with its own volume and, for most, a random pitch, then passes them to one of two
 * private helpers. The helpers do nothing while AudioManager.soundMuted is set. Otherwise they
 * take the next AudioSource from AudioSourcePoolManager, configure it and start it, so overlapping
 * sounds each play on their own pooled source. The single instance is exposed as Instance for
 * other scripts to call.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour {
    public static SfxManager Instance { get; private set; }

    /// <summary>
    /// Holds only the source most recently taken from the pool; every play call overwrites it.
    /// </summary>
    private AudioSource currentAudioSource;

    #region Audio Clips
    public AudioClip guiTouchClip;
    public AudioClip sliderTouchClip;
    public AudioClip hammerHitClip;
    public AudioClip scoreClip;
    public AudioClip forgingClip;
    public AudioClip sizzleClip;
    public AudioClip errorClip;
    /// <summary>
    /// Magic item and step sounds pick one entry at random on each call, so each of these arrays
    /// needs at least one clip.
    /// </summary>
    public AudioClip[] magicItemClips;
    public AudioClip hmmClip;
    public AudioClip openCashClip;
    public AudioClip dumpCLip;
    public AudioClip dump2CLip;
    public AudioClip[] stepClips;
    #endregion
    #region Audio Clips Volume
    /// <summary>
    /// The inspector slider allows 0 to 2, and the matching Play method passes the value unchanged
    /// to AudioSource.volume.
    /// </summary>
    [Range(0,2)]
    public float guiTouchVolume = 1f;
    [Range(0, 2)]
    public float sliderTouchVolume = 1f;
    [Range(0, 2)]
    public float hammerHitVolume = 1f;
    [Range(0, 2)]
    public float scoreVolume = 1f;
    [Range(0, 2)]
    public float forgingVolume = 1f;
    [Range(0, 2)]
    public float sizzleVolume = 1f;
    [Range(0, 2)]
    public float errorVolume = 1f;
    [Range(0, 2)]
    public float magiItemVolume = 1f;
    [Range(0, 2)]
    public float hmmVolume = 1f;
    [Range(0, 2)]
    public float openCashVolume = 1f;
    [Range(0, 2)]
    public float dumpVolume = 1f;
    [Range(0, 2)]
    public float dump2Volume = 1f;
    [Range(0, 2)]
    public float stepVolume = 1f;
    #endregion

    private void Awake() {
        // Keeps the first instance registered; a later copy destroys its own game object and
        // returns before it can overwrite Instance.
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void PlayGUITouch() {
        // Float Random.Range includes both ends, so the pitch lands anywhere from 0.95 to 1.05.
        PlayClip(guiTouchClip, false, guiTouchVolume, Random.Range(0.95f, 1.05f));
    }

    public void PlaySliderTouch() {
        PlayClip(sliderTouchClip, false, sliderTouchVolume, Random.Range(0.9f, 1.1f));  
    }

    public void PlayHammerHit() {
        // Hammer, error and both dump sounds keep the default pitch of 1.
        PlayClip(hammerHitClip, false, hammerHitVolume);   
    }

    public void PlayScoreSound() {
        PlayClip(scoreClip, false, scoreVolume, Random.Range(0.8f, 1.2f));   
    }

    public void PlayForgingSound() {
        PlayClip(forgingClip, false, forgingVolume, Random.Range(0.9f, 1.1f));   
    }

    public void PlaySizzleSound() {
        // Sizzle is always pitched up (1.1 to 1.3), while hmm and open cash below are always
        // pitched down (0.6 to 0.7).
        PlayClip(sizzleClip, false, sizzleVolume, Random.Range(1.1f, 1.3f));
    }

    public void PlayErrorSound() {
        PlayClip(errorClip, false, errorVolume);
    }

    public void PlayMagicItemSound() {
        PlayRandomClip(magicItemClips, magiItemVolume);
    }

    public void PlayHmmSound() {
        PlayClip(hmmClip, false, hmmVolume, Random.Range(0.6f, 0.7f));
    }

    public void PlayOpenCashSound() {
        PlayClip(openCashClip, false, openCashVolume, Random.Range(0.6f, 0.7f));
    }

    public void PlayDumpSound() {
        PlayClip(dumpCLip, false, dumpVolume);
    }

    public void PlayDump2Sound() {
        PlayClip(dump2CLip, false, dump2Volume);
    }

    public void PlayStepSound() {
        PlayRandomClip(stepClips, stepVolume);
    }

    /// <summary>
    /// Every caller shown passes false for loop. Volume, pitch, clip and loop are all set before
    /// Play, so the clip starts with those settings.
    /// </summary>
    private void PlayClip(AudioClip clip, bool loop, float volume = 1f, float pitch = 1f) {
        if (AudioManager.soundMuted) {
            return;
        }

        currentAudioSource = AudioSourcePoolManager.Instance.Next();
        currentAudioSource.volume = volume;
        currentAudioSource.pitch = pitch;
        currentAudioSource.clip = clip;
        currentAudioSource.loop = loop;
        currentAudioSource.Play();
    }

    private void PlayRandomClip(AudioClip[] clips, float volume = 1f, float pitch = 1f) {
        if (AudioManager.soundMuted) {
            return;
        }

        currentAudioSource = AudioSourcePoolManager.Instance.Next();
        currentAudioSource.volume = volume;
        // Integer Random.Range excludes its upper bound, so with 3 clips the index is 0, 1 or 2.
        currentAudioSource.clip = clips[Random.Range(0, clips.Length)];
        currentAudioSource.pitch = pitch;
        currentAudioSource.Play();
    }
}
