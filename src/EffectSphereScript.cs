using UnityEngine;

public class EffectSphereScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Shrinks three units per second; scale 1 disappears in about a third of a second.
        transform.localScale -= Vector3.one*Time.deltaTime*3;
        if (transform.localScale.x <= 0)
        {
            Destroy(gameObject);
        }
    }
}
