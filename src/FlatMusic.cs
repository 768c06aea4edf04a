/*
 * Plays the level's song while a timeline sweeps across the editor's columns. Each frame, Update
 * takes the clip from LevelEditor.song and the layers from FlatEditor, advances playX by spd units
 * per second, and changes spd when the current column on any layer holds item 27, 28 or 29.
 * PlaySong fast-forwards from column 0 to the camera's left side in fixed steps to find the speed
 * and song time there, then seeks the audio. Space drops markers during playback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlatMusic : MonoBehaviour
{
    public GameObject timeLine;
    public GameObject marker;
    public GameObject markerButton;
    public AudioSource audioSource;
    private List<GameObject>[][] levelData;
    public Sprite playSprite;
    public Sprite stopSprite;
    public Image playButtonImage;
    /// <summary>
    /// Units per second; it starts at 10.4, the same value item 27 sets.
    /// </summary>
    private float spd = 10.4f;
    public bool playing = false;
    private float playX = 0;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The marker button is shown only while at least one marker exists.
        markerButton.SetActive(GameObject.FindGameObjectsWithTag("Marker").Length != 0);
        audioSource.clip = LevelEditor.song;
        // Re-read each frame; PlaySong works on the copy taken here.
        levelData = FindObjectOfType<FlatEditor>().levelData;
        if (Input.GetKeyDown(KeyCode.P))
        {
            PlayButton();
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            RemoveMarkers();
        }
        timeLine.SetActive(playing);
        if (playing)
        {
            playButtonImage.sprite = stopSprite;
            playX += spd * Time.deltaTime;
            timeLine.transform.position = new Vector3(playX, 0, 0);
            int xPosition = Mathf.FloorToInt(playX);
            // Stopping at 1998 keeps xPosition inside the 2000-column range.
            if (xPosition >= 1998)
            {
                StopSong();
                return;
            }
            // All nine layers are scanned, so speed items act on any layer; if one column holds
            // several, the last one found wins.
            for (int i = 0; i < levelData.Length; i++)
            {
                List<GameObject> foundList = levelData[i][xPosition];
                for (int k = 0; k < foundList.Count; k++)
                {
                    int index = foundList[k].GetComponent<FlatItem>().index;
                    if (index == 27)
                    {
                        spd = 10.4f;
                    }
                    if (index == 28)
                    {
                        spd = 12.9f;
                    }
                    if (index == 29)
                    {
                        spd = 15.6f;
                    }
                }
            }

            // The camera is only pushed forward to keep the timeline in view, never pulled back.
            if (timeLine.transform.position.x > Camera.main.gameObject.transform.position.x)
            {
                Camera.main.gameObject.transform.position = Utils.ChangeX(Camera.main.gameObject.transform.position, timeLine.transform.position.x);
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Instantiate(marker, new Vector3(playX, 0, 0), Quaternion.identity);
            }
        }
        else
        {
            playButtonImage.sprite = playSprite;

        }
    }
    public void PlayButton()
    {
        if (playing)
        {
            StopSong();
        }
        else
        {
            PlaySong();
        }
    }
    private void PlaySong()
    {
        playing = true;
        spd = 10.4f;
        audioSource.time = 0;
        audioSource.Stop();
        playX = 0;
        int xPosition = 0;
        // Collects the speed items left of leftSide + 3 once, so the stepping loop scans a short
        // list instead of every column.
        List<GameObject> newList = new List<GameObject>();
        for (int i = 0; i < levelData.Length; i++)
        {
            for (int j = 0; j < levelData[i].Length; j++)
            {
                List<GameObject> foundList = levelData[i][j];
                for (int k = 0; k < foundList.Count; k++)
                {
                    GameObject gObject = foundList[k];
                    FlatItem flatItem = gObject.GetComponent<FlatItem>();
                    if (flatItem.x < Camera.main.gameObject.GetComponent<FlatCamera>().leftSide + 3)
                    {
                        if (flatItem.index == 27 || flatItem.index == 28 || flatItem.index == 29)
                        {
                            newList.Add(gObject);
                        }
                    }
                }
            }
        }
        // songStartTime is divided by 1000, which turns milliseconds into the starting offset in
        // seconds.
        float songTime = LevelEditor.songStartTime/1000f;
        while (playX < Camera.main.gameObject.GetComponent<FlatCamera>().leftSide)
        {
            // At the top speed of 15.6, a 0.06 s step covers 0.936 columns, so no column is
            // skipped. Example: with leftSide 104 at 10.4, each step covers 0.624 columns, so 167
            // steps add about 10 s to songTime.
            float timeDelta = 0.06f;
            songTime += timeDelta;
            playX += timeDelta * spd;
            xPosition = Mathf.FloorToInt(playX);
            for (int i = 0; i < newList.Count; i++)
            {
                FlatItem flatItem = newList[i].GetComponent<FlatItem>();
                if (xPosition == flatItem.x)
                {
                    int index = flatItem.index;
                    if (index == 27)
                    {
                        spd = 10.4f;
                    }
                    else if (index == 28)
                    {
                        spd = 12.9f;
                    }
                    else if (index == 29)
                    {
                        spd = 15.6f;
                    }
                    else
                    {
                        newList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
        // If the computed start lies past the end of the clip, playback is cancelled instead of
        // seeking.
        if (songTime < audioSource.clip.length)
        {
            audioSource.time = songTime;
            audioSource.Play();
        }
        else
        {
            playing = false;
        }

    }
    private void StopSong()
    {
        playing = false;
        audioSource.Stop();
    }
    public void RemoveMarkers()
    {
        // Removes every object tagged Marker.
        GameObject[] markers = GameObject.FindGameObjectsWithTag("Marker");
        foreach (var currentMarker in markers)
        {
            Destroy(currentMarker);
        }
    }
}
