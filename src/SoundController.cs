using System;
using UnityEngine;

/// <summary>
/// Plays the clips of its AudioAssets by name: one music at a time, looping, and sound effects
/// over it.
/// </summary>
[Prefab("SoundController")]
public class SoundController : Singleton<SoundController>
{
    public AudioAssets AudioAssets;

    private AudioSource m_music;
    private AudioSource m_sfx;

    private void Awake()
    {
        m_music = gameObject.AddComponent<AudioSource>();
        m_music.loop = true;
        m_sfx = gameObject.AddComponent<AudioSource>();
    }

    public void playMusic(string name)
    {
        m_music.clip = Array.Find(AudioAssets.musics, clip => clip.name == name);
        m_music.Play();
    }

    public void playSfx(string name)
    {
        m_sfx.PlayOneShot(Array.Find(AudioAssets.soundEffects, clip => clip.name == name));
    }

    public void stopMusic()
    {
        m_music.Stop();
    }

    public void pauseMusic()
    {
        m_music.Pause();
    }

    public void unpauseMusic()
    {
        m_music.UnPause();
    }
}
