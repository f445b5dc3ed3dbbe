/*
 * Creates 25 child AudioSources on Awake and hands them out in rotation, so overlapping sounds
 * reuse a fixed set of sources.
 */
using UnityEngine;

public class AudioSourcePoolManager : MonoBehaviour
{
    public static AudioSourcePoolManager Instance { get; private set; }

    private const int audioSourceAmount = 25;
    private int currentAudioSource;
    private AudioSource[] audioSources = new AudioSource[audioSourceAmount];
    
    private void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        StartPool();
    }

    void StartPool()
    {
        for (int i = 0; i < audioSourceAmount; i++)
        {
            GameObject go = new GameObject("audio pool " + i);
            go.transform.SetParent(transform);
            audioSources[i] = go.AddComponent<AudioSource>();
        }
    }

    public AudioSource Next()
    {
        // The index moves forward before it is used: the first call returns source 1, the 24th
        // returns source 24, and the 25th wraps to source 0.
        currentAudioSource++;
        if (currentAudioSource >= audioSourceAmount) currentAudioSource = 0;

        return audioSources[currentAudioSource];
    }
}
