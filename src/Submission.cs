/*
 * Uploads the level open in the editor to a web server once. PublishButton gathers the name,
 * author, difficulty and level JSON from LevelEditor, sets activated and starts SetRequest.
 * SetRequest posts these as a form and passes the response body and code to ManageOutput for
 * display. Update shows the before or after panel from activated every frame, so the first click
 * switches to the result panel for good.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

public class Submission : MonoBehaviour
{
    public GameObject beforeClick;
    public GameObject afterClick;

    public TextMeshProUGUI outputText;

    public int current_index = -1;

    public string current_output = "";

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI authorText;
    public Image difficultyImage;

    private string set_url = "http://levels.example/3Dash/push_level_data.php";

    private bool activated;

    private LevelEditor editor;

    // Start is called before the first frame update
    void Start()
    {
        editor = FindObjectOfType<LevelEditor>();

        nameText.text = LevelEditor.levelName;
        authorText.text = LevelEditor.levelAuthor;
        // difficulty is an index into editor.difficultySprites and must be within that array's
        // range.
        difficultyImage.sprite = editor.difficultySprites[LevelEditor.difficulty];
    }

    // Update is called once per frame
    void Update()
    {
        beforeClick.SetActive(!activated);
        afterClick.SetActive(activated);

    }

    IEnumerator coroutine;

    public void PublishButton()
    {
        // activated is only ever set to true, so a level is sent at most once per instance.
        if (!activated)
        {
            activated = true;

            string levelName = LevelEditor.levelName;
            string levelAuthor = LevelEditor.levelAuthor;
            int difficulty = LevelEditor.difficulty;
            Level level = LevelEditor.ExportToLevelObject();

            string JSON = editor.LevelToJSON(level);
            
            coroutine = SetRequest(set_url, levelName, levelAuthor, difficulty, JSON);

            StartCoroutine(coroutine);
        }
    }

    void ManageOutput(string outputText, int responseCode)
    {
        Debug.Log("Output: " + outputText);
        Debug.Log("Response Code: " + responseCode);

        // The generic message is written first and then replaced for 400, 500 and 200. Any other
        // code, including 0 for a network error, leaves it showing.
        SetOutText("An Unknown Error Occurred.\nResponse Code: " + responseCode);

        if (responseCode == 400)
        {
            SetOutText("Too large level size...");
        }
        else if (responseCode == 500)
        {
            SetOutText("Server Error...");
        }
        else if (responseCode == 200)
        {
            // On 200 the whole response body is shown as the new level's ID.
            SetOutText("Level Uploaded with ID " + outputText + "\n(Write this down!)");
        }
    }

    void SetOutText(string text)
    {
        outputText.text = text;
    }

    IEnumerator SetRequest(string uri, string levelName, string levelAuthor, int difficulty, string JSON)
    {
        WWWForm form = new WWWForm();

        form.AddField("name", levelName); 
        form.AddField("author", levelAuthor);
        form.AddField("difficulty", difficulty);

        form.AddField("data", JSON);

        using (UnityWebRequest www = UnityWebRequest.Post(uri, form))
        {
            // Waits until the request finishes; the using block disposes the request after
            // ManageOutput has run.
            yield return www.SendWebRequest();

            int responseCode = 0;

            // Only a network error reports code 0; HTTP error statuses take the else branch with
            // their real code.
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                responseCode = 0;
            }
            else
            {
                Debug.Log("No Unity Errors");
                responseCode = (int)www.responseCode;
            }

            ManageOutput(www.downloadHandler.text, responseCode);
        }
    }
}
