using UnityEngine;

/// <summary>
/// Armazenamento de musicas e sfx do jogo
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/AudioAssets")]
public class AudioAssets : ScriptableObject {
    [Header("Music")]
    public AudioClip[] musics;
    [Header("SFX")]
    public AudioClip[] soundEffects;
}
