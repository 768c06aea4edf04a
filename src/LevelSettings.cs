/*
 * Binds the level-settings panel to the static level data held on LevelEditor. Start copies the
 * stored values into the input fields once. After that, every Update validates the song start
 * field, writes all fields back into LevelEditor and refreshes the read-only labels, so after
 * startup data flows only from the UI to LevelEditor. The cycle buttons step indexes that wrap
 * around their lists, and the play button previews the song from the chosen start offset, which is
 * in milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelSettings : MonoBehaviour
{
    public TMP_InputField nameField;
    public TMP_InputField authorField;

    public Image difficultyImage;

    public TextMeshProUGUI songText;
    public TextMeshProUGUI songAuthorText;
    public Image playButtonImage;

    public TMP_InputField songStartField;

    public TextMeshProUGUI floorText;

    public TextMeshProUGUI backgroundText;

    public Slider startColorSlider;

    public GameObject deletionMenu;
    public GameObject deleteButton;

    public string[] songNames;
    public string[] songAuthors;
    public Sprite playSprite;
    public Sprite pauseSprite;
    public AudioSource myAudioSource;

    private LevelEditor editor;
    private bool songStartIsValid;

    // Start is called before the first frame update
    void Start()
    {
        // editor must be found before PushToFields and the first Update, which read its difficulty
        // sprites and call its UpdateColors.
        editor = FindObjectOfType<LevelEditor>();
        PushToFields();
        // A return of (char)0 tells the input field to drop the typed character, so MyValidate
        // lets only letters, digits and spaces into the name and author fields.
        nameField.onValidateInput += delegate (string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
        authorField.onValidateInput += delegate (string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
    }

    private char MyValidate(char addedChar)
    {
        if (char.IsLetterOrDigit(addedChar) || addedChar == ' ') { return addedChar; }
        return (char)0;
    }

    // Update is called once per frame
    void Update()
    {
        // The clip is re-read every frame, so both the range check below and the preview follow
        // whatever song LevelEditor currently holds.
        myAudioSource.clip = LevelEditor.song;

        // Text that is not a whole int (empty, a lone minus sign, an overlarge number) is treated as
        // invalid, which keeps int.Parse below from throwing.
        songStartIsValid = int.TryParse(songStartField.text, out _);

        if (songStartIsValid && myAudioSource.clip != null)
        {
            // The start time is in milliseconds while the clip length is in seconds, hence the
            // factor 1000. For example, a 95.4 s clip caps an entry of 120000 to 95400.
            if (int.Parse(songStartField.text) > myAudioSource.clip.length * 1000)
                songStartField.text = Mathf.FloorToInt(myAudioSource.clip.length * 1000).ToString();

            if (int.Parse(songStartField.text) < 0)
                songStartField.text = "0";
        }
        else if (!songStartIsValid && !songStartField.isFocused)
        {
            // While the field has focus, invalid text such as a lone '-' is left in place so
            // typing can continue. Once focus leaves, the text resets to 0.
            songStartField.text = "0";
        }

        PushToData();
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        // Indexes are kept inside their arrays by the button methods below, which wrap them with
        // loop.
        difficultyImage.sprite = editor.difficultySprites[LevelEditor.difficulty];

        songText.text = songNames[LevelEditor.songId];
        songAuthorText.text = songAuthors[LevelEditor.songId];

        if (myAudioSource.isPlaying)
        {
            playButtonImage.sprite = pauseSprite;
        }
        else
        {
            playButtonImage.sprite = playSprite;
        }

        floorText.text = LevelEditor.floorId.ToString();

        backgroundText.text = LevelEditor.backgroundId.ToString();
    }

    private void PushToData()
    {
        LevelEditor.levelName = nameField.text;
        LevelEditor.levelAuthor = authorField.text;

        if (songStartIsValid)
        {
            // An invalid entry leaves the last valid start time in LevelEditor untouched.
            LevelEditor.songStartTime = int.Parse(songStartField.text);
        }

        // Only the hue is editable. Saturation 0.7 and value 0.9 are fixed, which is why
        // PushToFields reads back only h.
        LevelEditor.startingColor = Color.HSVToRGB(startColorSlider.value, 0.7f, 0.9f);
        editor.UpdateColors();
    }

    private void PushToFields()
    {
        nameField.text = LevelEditor.levelName;
        authorField.text = LevelEditor.levelAuthor;
        songStartField.text = LevelEditor.songStartTime.ToString();
        Color.RGBToHSV(LevelEditor.startingColor, out float h, out float s, out float v);
        startColorSlider.value = h;
    }

    public void difficultyButton(int modifier)
    {
        LevelEditor.difficulty += modifier;
        // Wraps past either end of the sprite list, e.g. 0 plus -1 becomes the last index.
        LevelEditor.difficulty = loop(LevelEditor.difficulty, 0, editor.difficultySprites.Length - 1);
    }

    public void songButton(int modifier)
    {
        LevelEditor.songId += modifier;
        LevelEditor.songId = loop(LevelEditor.songId, 0, songNames.Length - 1);
    }

    public void floorButton(int modifier)
    {
        LevelEditor.floorId += modifier;
        LevelEditor.floorId = loop(LevelEditor.floorId, 0, editor.floors.Length - 1);
    }

    public void backgroundButton(int modifier)
    {
        LevelEditor.backgroundId += modifier;
        LevelEditor.backgroundId = loop(LevelEditor.backgroundId, 0, editor.backgrounds.Length - 1);
    }

    public void DeleteButton()
    {
        deleteButton.SetActive(false);
        // The delete button only reveals a confirmation menu; the level is removed only through
        // ActuallyDelete.
        deletionMenu.SetActive(true);
    }

    public void ActuallyDelete()
    {
        LevelEditor.DeleteLevel();
    }

    public void ReturnToDeleteButton()
    {
        deleteButton.SetActive(true);
        deletionMenu.SetActive(false);
    }

    public void playButton()
    {
        if (myAudioSource.isPlaying)
        {
            myAudioSource.Stop();
            return;
        }
        // Converts the millisecond start time to seconds, e.g. 2500 becomes 2.5.
        myAudioSource.time = LevelEditor.songStartTime / 1000.0f;
        myAudioSource.Play();
    }

    /// <summary>
    /// Adds or subtracts the range size once, so it wraps correctly only for steps no larger than
    /// the range. For example, with min 0 and max 4, -1 becomes 4 and 5 becomes 0.
    /// </summary>
    private int loop(int value, int min, int max)
    {
        if (value < min) { value += (max - min + 1); }
        if (value > max) { value -= (max - min + 1); }
        return value;
    }
}
