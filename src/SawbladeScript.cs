/*
 * Spins the object about its local Z axis at 180 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class SawbladeScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.localEulerAngles += new Vector3(0, 0, -180) * Time.deltaTime;
    }
}
