/*
 * Menu between recordings. It shows the first-time or repeat panel depending on whether
 * CameraAnimator.recordedPoints holds a take. Each frame it turns the two sliders into the
 * recorder's time scale and keyframe step. It leaves for the recorder or the hub, and only
 * QuitSave writes the take into LevelEditor.cameraData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
public class CameraAnimatorHub : MonoBehaviour
{
    public GameObject FIRSTTIME;
    public GameObject SECONDTIME;

    private bool firstTime = true;

    public TextMeshProUGUI timeValue;
    public TextMeshProUGUI keyframeValue;

    public Slider timeSlider;
    public Slider keyframeSlider;

    void Start()
    {
        UpdateSlidersFromValues();
    }

    void Update()
    {
        firstTime = CameraAnimator.recordedPoints == null;
        FIRSTTIME.SetActive(firstTime);
        SECONDTIME.SetActive(!firstTime);

        UpdateValuesFromSliders();
    }

    public void QuitNoSave()
    {
        CameraAnimator.recordedPoints = null;
        SceneManager.LoadScene("HUB");
    }

    public void QuitSave()
    {
        LevelEditor.cameraData = LevelEditor.CameraDataToEditorData(CameraAnimator.recordedPoints);
        CameraAnimator.recordedPoints = null;
        SceneManager.LoadScene("HUB");
    }

    public void GoToRecord()
    {
        SceneManager.LoadScene("Camera Animator");
    }

    public void UpdateValuesFromSliders()
    {
        CameraAnimator.timeScale = timeSlider.value;
        CameraAnimator.timeStep = keyframeSlider.value;

        // Set values to chart...
        CameraAnimator.timeScale = ((CameraAnimator.timeScale * 0.9f) + 0.1f);
        // Maps slider 0..1 onto a speed of 0.1..1.0 and a key step of 0.2..2.0 s, then rounds to
        // one decimal; a step slider at 0.5 gives 0.5*1.8+0.2 = 1.1 s.
        CameraAnimator.timeStep = ((CameraAnimator.timeStep * 1.8f) + 0.2f);

        // Round time...
        CameraAnimator.timeScale = Mathf.Round(CameraAnimator.timeScale*10f)/10f;
        CameraAnimator.timeStep = Mathf.Round(CameraAnimator.timeStep * 10f) / 10f;
        timeValue.text = "x" + CameraAnimator.timeScale.ToString();
        keyframeValue.text = CameraAnimator.timeStep.ToString() + "s";
    }

    public void UpdateSlidersFromValues()
    {
        // Inverse of that mapping, so on Start the sliders show the last-used values before Update
        // reads them back.
        timeSlider.value = ((CameraAnimator.timeScale - 0.1f) / 0.9f);
        keyframeSlider.value = ((CameraAnimator.timeStep - 0.2f) / 1.8f);
    }
}
