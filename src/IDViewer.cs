using UnityEngine;
using TMPro;

public class IDViewer : MonoBehaviour
{

    public TextMeshProUGUI myText;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Updated every frame so the text follows changes to LevelEditor.currentID.
        myText.text = "ID: " + LevelEditor.currentID.ToString();
    }
}
