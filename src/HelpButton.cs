using UnityEngine;

public class HelpButton : MonoBehaviour
{
    public GameObject helpMenu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Each press flips the help menu between shown and hidden.
    /// </summary>
    public void ButtonPressed()
    {
        helpMenu.SetActive(!helpMenu.activeSelf);
    }
}
