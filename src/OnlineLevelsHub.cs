/*
 * Runs the online level browser. On Awake it fetches recent levels and fills a scroll area with
 * buttons, and a level can then be chosen by button or by typed id. LoadLevel posts the id in a
 * coroutine; on a 200 reply the JSON is turned into a level by the editor and copied into
 * LevelEditor's static data, and then the game page shows the level's name, author and difficulty.
 * The activated flag ties these steps together: it blocks a second load, switches the before and
 * after panels each frame, and decides where the back arrow goes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class OnlineLevelsHub : MonoBehaviour
{
    private string get_url = "http://levels.example/3Dash/get_json.php";
    private string get_recent_url = "http://levels.example/3Dash/get_recent.php";

    public TMP_InputField idInput;
    public RectTransform recentContent;
    public GameObject levelButton;
    public GameObject beforeClick;
    public GameObject afterClick;
    public GameObject gamePage;
    public TextMeshProUGUI outputText;

    public string current_output = "";
    public int current_index = -1;
    public bool activated = false;

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI authorText;
    public Image difficultyImage;

    public LevelEditor editor;

    private IEnumerator coroutine;

    public void Awake()
    {
        LoadRecentLevels();
    }

    // Update is called once per frame
    void Update()
    {
        // Exactly one of the two panels is shown, chosen by activated.
        beforeClick.SetActive(!activated);
        afterClick.SetActive(activated);
    }

    public void AddButton(RectTransform rectTransform, int id, string levelName, string author, int difficulty)
    {
        // -1 is treated as "no id", so no button is created for it.
        if (id == -1) { return; } // no id so no addition

        LevelButtonScript newLevelButton = Instantiate(levelButton, rectTransform).GetComponent<LevelButtonScript>();
        newLevelButton.id = id;
        newLevelButton.levelName = levelName;
        newLevelButton.author = author;
        newLevelButton.difficulty = difficulty;
    }

    public void BackArrowOnline()
    {
        if (activated)
        {
            // Clears the loaded level and reloads this scene, which gives a fresh instance with
            // activated false, so the browser is shown again instead of the menu.
            editor.ResetMyData();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            return;
        }
        SceneManager.LoadScene("Menu");
    }

    void SetOutText(string text)
    {
        outputText.text = text;
    }

    public void LoadLevel(int id)
    {
        if (!activated)
        {
            // Set before the request starts, so further clicks cannot start another load while
            // this one is in flight.
            activated = true;

            // The id is stored in LevelEditor before the reply arrives.
            LevelEditor.currentID = id;

            coroutine = GetRequest(get_url, id);

            StartCoroutine(coroutine);
        }
    }

    public void GoButtonPressed()
    {
        // An empty box or one that is not a number loads nothing.
        if (int.TryParse(idInput.text, out int id)) LoadLevel(id);
    }

    private void LoadRecentLevels()
    {
        coroutine = GetRecentRequest(get_recent_url);
        StartCoroutine(coroutine);
    }

    private void LoadLevelRequestFinished(string JSON, int responseCode)
    {
        switch (responseCode)
        {
            // Success
            case 200:
                {
                    SetOutText("");
                    try
                    {
                        // Any exception from parsing or importing reaches the catch, so the game
                        // page stays hidden and a message is shown instead.
                        LevelEditor.ImportFromLevelObject(editor.JSONToLevel(JSON));
                        LoadGamePage();
                    }
                    catch
                    {
                        SetOutText("The level you selected\nhas invalid data.");
                    }
                    break;
                }
            // Server error
            case 500:
                {
                    SetOutText("Server error...");
                    break;
                }
            // Other error
            default:
                {
                    SetOutText("An unknown error occurred...");
                    break;
                }
        }
    }

    public void LoadGamePage()
    {
        activated = true;
        SetOutText("");

        gamePage.SetActive(true);

        nameText.text = LevelEditor.levelName;
        authorText.text = LevelEditor.levelAuthor;
        difficultyImage.sprite = editor.difficultySprites[LevelEditor.difficulty];

        editor.UpdateColors();
    }

    public void GoToPlayScene()
    {
        SceneManager.LoadScene("Online Levels Player");
    }

    private void PopulateRecentLevels(string data)
    {
        // The reply is a flat list of lines, four per level: id, name, author and difficulty. The
        // condition i+3 < Length drops a trailing incomplete group; for example, 9 lines give two
        // levels and ignore the ninth.
        string[] temp = data.Split('\n');
        for(int i=0;i+3<temp.Length;i+=4)
        {
            // int.Parse throws if an id or difficulty line is not a number, which ends the
            // population loop.
            int id = int.Parse(temp[i]);
            string levelName = temp[i+1];
            string author = temp[i+2];
            int difficulty = int.Parse(temp[i+3]);
            AddButton(recentContent, id, levelName, author, difficulty);
        }
    }

    IEnumerator GetRequest(string uri, int id)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);

        // The using block disposes the request once the coroutine has resumed and handled the
        // reply.
        using (UnityWebRequest webRequest = UnityWebRequest.Post(uri, form))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            // LoadLevelRequestFinished below still runs and sets outputText for every response
            // code, so this message is replaced straight away.
            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError || webRequest.result == UnityWebRequest.Result.DataProcessingError)
            {
                SetOutText("An error occurred...");
            }

            current_output = webRequest.downloadHandler.text;

            // A failed connection has response code 0, which falls into the default "unknown
            // error" case.
            LoadLevelRequestFinished(current_output, (int)webRequest.responseCode);
        }
    }

    IEnumerator GetRecentRequest(string uri)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            current_output = webRequest.downloadHandler.text;

            // Any other code leaves the recent list empty and shows no message.
            if (webRequest.responseCode == 200)
            {
                PopulateRecentLevels(current_output);
            }
        }
    }
}
