/*
 * Drives the main menu. Buttons move a goal position for a panning panel, and FixedUpdate eases
 * the panel toward that goal. Scene changes either load at once or go through a fade to black:
 * GoToScene only records the target and shows the blackout square, and Update then raises the
 * square's alpha each frame and loads the stored scene once it is opaque. Each button plays a
 * one-shot click from the AudioSource on the same object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButtonScript : MonoBehaviour
{
    public float movementDistance = 3000.0f;
    public RectTransform panner;
    public Vector3 pannerTransformGoal;
    public GameObject blackoutSquare;
    public AudioClip menuButtonSfx;
    public AudioClip levelSelectSfx;
    private string target = "Default";

    // Start is called before the first frame update
    void Start()
    {
        // Restores normal time, since FixedUpdate's easing depends on the time scale a previous
        // scene may have changed.
        Time.timeScale = 1;
        pannerTransformGoal = panner.anchoredPosition;

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            RenderSettings.fog = false;
            Application.targetFrameRate = 60;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //delete stuff from previous scenes to avoid duplicates.
        if (GameObject.FindGameObjectWithTag("EternalMusic")) { Destroy(GameObject.FindGameObjectWithTag("EternalMusic")); }
        // These lookups run every frame, so any such object arriving later is also removed.
        if (GameObject.FindGameObjectWithTag("Checkpoint")) { Destroy(GameObject.FindGameObjectWithTag("Checkpoint")); }


        if (blackoutSquare.activeSelf)
        {
            // Unscaled time makes the fade take about one second whatever the time scale is. Alpha
            // grows by each frame's delta until it reaches 1.
            blackoutSquare.GetComponent<Image>().color = new Color(0, 0, 0, blackoutSquare.GetComponent<Image>().color.a + Time.unscaledDeltaTime);
            if (blackoutSquare.GetComponent<Image>().color.a >= 1)
                SceneManager.LoadScene(target);
        }
    }

    void FixedUpdate()
    {
        // Covers 10% of the remaining gap each physics step, so the panel moves quickly at first
        // and slows as it nears the goal.
        panner.anchoredPosition = Vector3.Lerp(panner.anchoredPosition, pannerTransformGoal, 0.1f);
    }

    public void Play()
    {
        pannerTransformGoal = Utils.ChangeX(pannerTransformGoal, -movementDistance);
        SoundButton();
    }

    public void About()
    {
        pannerTransformGoal = Utils.ChangeX(pannerTransformGoal, movementDistance);
        SoundButton();
    }

    public void Quit()
    {
        SoundButton();
        Application.Quit();
    }

    public void GoBack()
    {
        pannerTransformGoal = new Vector3(0, 0, 0);
        SoundButton();
    }

    public void GoLeft()
    {
        // Subtracting a negative x moves the goal 3000 to the right. This uses a fixed 3000, not
        // movementDistance.
        pannerTransformGoal -= new Vector3(-3000, 0, 0);
        SoundButton();
    }

    public void GoRight()
    {
        pannerTransformGoal -= new Vector3(3000, 0, 0);
        SoundButton();
    }

    public void GoToScene(string SceneName)
    {
        SoundLevelEntry();
        blackoutSquare.SetActive(true);
        target = SceneName;
    }

    public void GoToSceneDirect(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    private void SoundButton()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(menuButtonSfx);
    }

    private void SoundLevelEntry()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(levelSelectSfx);
        // Needs an object tagged Music in the scene. Disabling its source silences the menu music
        // while the level-entry sound plays.
        GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().enabled = false;
    }
}
