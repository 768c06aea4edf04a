using UnityEngine;

public class AnchorScript : MonoBehaviour
{
    public int angle;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Snap()
    {

        // Rounds each axis to the nearest hundredth, e.g. 1.234 becomes 1.23, so anchors land on a
        // 0.01 grid.
        float x = Mathf.Round(transform.position.x*100f)/100f;
        float y = Mathf.Round(transform.position.y*100f)/100f;
        float z = Mathf.Round(transform.position.z*100f)/100f;
        transform.position = new Vector3(x,y,z);


    }
}
