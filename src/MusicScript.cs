using UnityEngine;

/// <summary>
/// Starts its AudioSource once, the first time the cube has moved along the path.
/// </summary>
public class MusicScript : MonoBehaviour
{
    bool activated;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (activated) { return; }
        if (PathFollower.distanceTravelled > 0)
        {
            gameObject.GetComponent<AudioSource>().Play();
            activated = true;
        }
    }
}
