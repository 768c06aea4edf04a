/*
 * At start, destroys the object tagged EternalMusic if one exists. Every frame it then lowers the
 * Music-tagged source's volume by a quarter per second, and after four seconds it shows the pause
 * menu's blackout square.
 */
using UnityEngine;

public class WinScript : MonoBehaviour
{
    private float timePassed;
    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.FindGameObjectWithTag("EternalMusic"))
        {
            Destroy(GameObject.FindGameObjectWithTag("EternalMusic"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        timePassed += Time.deltaTime;
        if (timePassed > 4)
        {
            FindObjectOfType<PauseMenuManager>().blackoutSquare.SetActive(true);
        }

        // A source at full volume reaches silence in four seconds, the same moment the blackout
        // appears.
        GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().volume -= Time.deltaTime / 4;
    }
}
