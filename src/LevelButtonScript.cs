/*
 * Shows one online level's name, author and difficulty sprite, refreshing them every frame, and
 * when pressed asks OnlineLevelsHub to load its id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelButtonScript : MonoBehaviour
{
    public int id = -1; // Initialize to -1 to indicate uninitialized
    public string levelName = "Default Level Name";
    public string author = "Default Author";
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI authorText;

    public int difficulty;
    public Image difficultyImage;
    LevelEditor editor;

    void Start()
    {
        editor = FindObjectOfType<LevelEditor>();
    }

    void Update()
    {
        nameText.text = levelName;
        authorText.text = $"by {author}";
        // Difficulty indexes LevelEditor's sprite array, so it must stay within that array's
        // bounds.
        difficultyImage.sprite = editor.difficultySprites[difficulty];
    }

    public void OnPress()
    {
        FindObjectOfType<OnlineLevelsHub>().LoadLevel(id);
    }
}
