/*
 * Turns the object steadily about its local Y axis at rotateSpd degrees per second.
 */
using UnityEngine;

public class TitleCamera : MonoBehaviour
{
    public float rotateSpd = 5;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.localEulerAngles += new Vector3(0, rotateSpd, 0) * Time.deltaTime;
    }
}
