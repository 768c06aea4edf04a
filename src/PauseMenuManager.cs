/*
 * Runs the in-level pause menu through static flags (paused, inPracticeMode, pathOn) that outlive
 * scene loads. Escape and PauseButton toggle between Pause, which stops time and pauses every
 * AudioSource, and Resume. Each frame it copies the path toggle and volume slider into the path
 * viewer, pathOn and AudioListener.volume. QuitToMenu starts a blackout fade in Update; once its
 * alpha reaches 1, Update resets time, clears checkpoints and loads a scene chosen from the
 * current scene's name. In practice mode, X deletes the newest checkpoint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;

public class PauseMenuManager : MonoBehaviour
{
    public static bool inPracticeMode;
    public static bool paused;
    public static bool pathOn;
    PathFollower path;
    public TextMeshProUGUI practiceButtonText;
    public Toggle pathToggle;
    public Slider volumeSlider;
    public GameObject pathViewer;
    public GameObject uiObject;
    public GameObject blackoutSquare;
    public GameObject eternalMusicObject;
    public GameObject androidOnly;

    void Start()
    {
        path = FindObjectOfType<PathFollower>();
        // paused is static and survives scene loads, so it is reset here for each new level.
        paused = false;
        pathViewer = GameObject.FindGameObjectWithTag("PathViewer");
        // Found by tag while still active, because the lookup skips inactive objects, and kept in
        // the field so Update can show or hide it every frame from the path toggle.
        pathViewer.SetActive(false);
        volumeSlider.value = AudioListener.volume;
        // Restores the toggle from the static pathOn, so the choice carries over into a reloaded
        // or newly loaded scene.
        pathToggle.isOn = pathOn;
        if (Application.platform != RuntimePlatform.Android) androidOnly.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // pause or resume
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (paused) Resume();
            else if (!paused) Pause();
        }

        if (inPracticeMode && Input.GetKeyDown(KeyCode.X) && path.ready)
        {
            DeleteCheckpoint();
        }

        // change label
        if (paused)
        {
            if (inPracticeMode) practiceButtonText.text = "End Practice";
            else practiceButtonText.text = "Practice Mode";
        }

        pathViewer.SetActive(pathToggle.isOn);
        pathOn = pathToggle.isOn;
        AudioListener.volume = volumeSlider.value;

        if (blackoutSquare.activeSelf)
        {
            // Each second of real time adds 1 to alpha, so the fade still runs while timeScale is
            // 0.
            blackoutSquare.GetComponent<Image>().color = new Color(0, 0, 0, blackoutSquare.GetComponent<Image>().color.a + Time.unscaledDeltaTime);
            if (blackoutSquare.GetComponent<Image>().color.a >= 1)
            {
                // timeScale is global and would stay 0 in the next scene if the menu was paused.
                Time.timeScale = 1.0f;
                DestroyAllCheckpoints();
                if (SceneManager.GetActiveScene().name == "Playtester")
                {
                    // From the Playtester, a normal run goes to Submission and a practice run goes
                    // to HUB.
                    if (!inPracticeMode) SceneManager.LoadScene("Submission");
                    else SceneManager.LoadScene("HUB");
                }
                else if (SceneManager.GetActiveScene().name == "Online Levels Player")
                {
                    SceneManager.LoadScene("Online Levels Hub");
                }
                else {
                    SceneManager.LoadScene("Menu");
                }

                // no more!
                inPracticeMode = false;
            }
        }
    }

    public void Pause()
    {
        paused = true;
        Time.timeScale = 0.0f;
        uiObject.SetActive(true);
        PauseAllMusic();
    }

    public void Resume(bool resumeMusic = true)
    {
        paused = false;
        Time.timeScale = 1.0f;
        uiObject.SetActive(false);
        if (resumeMusic) ResumeAllMusic();
    }

    public void PauseAllMusic()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();

        if (sources != null)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                var source = sources[i];
                // Unity's bool conversion skips sources that have already been destroyed.
                if (source)
                    source.Pause();
            }
        }
    }

    public void StopAllMusic()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();

        if (sources != null)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                var source = sources[i];
                if (source)
                    source.Stop();
            }
        }
    }

    public void ResumeAllMusic()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();

        if (sources != null)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                var source = sources[i];
                if (source)
                    source.UnPause();
            }
        }
    }

    public void QuitToMenu()
    {
        // Music is only paused here; the scene load itself happens in Update once the blackout
        // fade completes.
        DestroyAllCheckpoints();
        uiObject.SetActive(true);
        PauseAllMusic();
        blackoutSquare.SetActive(true);
    }

    public void QuitToHub()
    {
        DestroyAllCheckpoints();
        inPracticeMode = false;
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("HUB");
    }

    public void PracticeButton()
    {
        if (inPracticeMode)
        {
            StopPractice();
        }
        else
        {
            StartPractice();
        }
    }

    void StartPractice()
    {
        inPracticeMode = true;
        DestroyAllCheckpoints();
        // Resume(false) restarts time without unpausing audio, StopAllMusic then stops every
        // source, and an EternalMusic object is spawned only if none tagged EternalMusic exists.
        Resume(false);
        StopAllMusic();
        if (!GameObject.FindGameObjectWithTag("EternalMusic")) Instantiate(eternalMusicObject).GetComponent<EternalMusic>().PlayMusic();
    }

    void StopPractice()
    {
        inPracticeMode = false;
        DestroyAllCheckpoints();
        Resume(false);
        uiObject.SetActive(true);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void DeleteCheckpoint()
    {
        // finds the newest checkpoint

        var recent = GetRecentCheckpoint();
        if (recent != null)
        {
            Destroy(recent);
        }
    }

    public static GameObject GetRecentCheckpoint()
    {
        // The same newest checkpoint that the player restores.
        return PlayerScript.GetRecentCheckpoint();
    }

    public static void DestroyAllCheckpoints()
    {
        var checkpoints = GameObject.FindGameObjectsWithTag("Checkpoint");
        foreach (GameObject cp in checkpoints)
        {
            // Destroy is deferred to the end of the frame, so these objects can still be found for
            // the rest of this frame.
            Destroy(cp);
        }
    }

    public void PauseButton()
    {
        if (paused)
        {
            Resume();
        }
        else if (!paused)
        {
            Pause();
        }
    }
}
