using UnityEngine;

public class EternalMusic : MonoBehaviour
{
    private AudioSource _audioSource;

    void Awake()
    {
        // Keeps the music object alive across scene loads so playback continues.
        DontDestroyOnLoad(transform.gameObject);
        _audioSource = GetComponent<AudioSource>();
        }

    void Update()
    {
        
    }
    /// <summary> Plays the music unless it is playing already. </summary>
    /// <remarks> Useful for scenes that may or may not already have music playing.</remarks>
    public void PlayMusic()
    {
        // Avoids restarting a track that is already playing.
        if (_audioSource.isPlaying) return;
        _audioSource.Play();
    }

    public void StopMusic()
    {
        _audioSource.Stop();
    }
}
