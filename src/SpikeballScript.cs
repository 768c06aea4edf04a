/*
 * Tumbles the object every frame at Euler rates of 45, 120 and 150 degrees per second.
 */
using UnityEngine;

public class SpikeballScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(3, 8, 10) * Time.deltaTime * 15);
    }
}
