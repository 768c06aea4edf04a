/*
 * Starts the playtest music with the editor's song at its start time, converted from milliseconds.
 */
using UnityEngine;

public class Playtester : MonoBehaviour
{

    public GameObject boomArm;
    public AudioSource musicSource;

    void Start()
    {
        musicSource.clip = LevelEditor.song;
        musicSource.time = LevelEditor.songStartTime / 1000.0f;
    }

    void Update()
    {
        
    }
}
