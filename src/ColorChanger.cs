using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    public Color myColor = Color.black;
    public float myDistance = 10000f;
    private LevelManager levelManager;
    // Start is called before the first frame update
    void Start()
    {
        // The true argument also finds an inactive LevelManager.
        levelManager = (LevelManager)FindObjectOfType(typeof(LevelManager), true);
    }

    // Update is called once per frame
    void Update()
    {
        // Triggers once the rider passes myDistance; the 10000 default is out of reach unless set.
        if (PathFollower.distanceTravelled > myDistance)
        {
            
            levelManager.levelColor = myColor;
            // Destroyed so the colour is applied only once.
            Destroy(gameObject);
        }
    }
}
