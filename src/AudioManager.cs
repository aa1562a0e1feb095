using System;
using UnityEngine;

/// <summary>
/// Plays music and effects by clip name; one source plays music, another the effects.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    [SerializeField] private AudioClip[] clips = new AudioClip[0];

    private AudioSource musicSource;
    private AudioSource sfxSource;

    protected override void OnAwake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        sfxSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayMusic(string clipName, bool loop)
    {
        AudioClip clip = FindClip(clipName);
        if (clip == null) return;

        musicSource.clip = clip;
        musicSource.loop = loop;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlaySFX(string clipName, float volume)
    {
        AudioClip clip = FindClip(clipName);
        if (clip == null) return;

        sfxSource.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// An unknown name logs a warning and gives null, so nothing plays.
    /// </summary>
    private AudioClip FindClip(string clipName)
    {
        AudioClip clip = Array.Find(clips, c => c != null && c.name == clipName);
        if (clip == null) Debug.LogWarning($"[AudioManager] No clip named {clipName}");
        return clip;
    }
}
