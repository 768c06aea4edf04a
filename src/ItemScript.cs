/*
 * Grows an item from zero scale to full size, then marks it dead once it falls deletionDistance
 * behind PathFollower.distanceTravelled. A dead item shrinks and is destroyed, and setting dead
 * from outside triggers the same removal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemScript : MonoBehaviour
{
    public float xPos;
    public bool startSmall = true;
    private GameObject player;
    public bool dead = false;
    /// <summary>
    /// Static, so all items share it; each Start resets it for the active scene: 50 by default, 75
    /// or 70 for two named scenes.
    /// </summary>
    public static float deletionDistance = 50;
    // Start is called before the first frame update
    void Start()
    {
        if (startSmall)
        {
            transform.localScale = new Vector3(0, 0, 0);
        }
        deletionDistance = 50;
        if (SceneManager.GetActiveScene().name == "Shadow Siege")
        {
            deletionDistance = 75;
        }
        else if (SceneManager.GetActiveScene().name == "Cosmic Growl")
        {
            deletionDistance = 70;
        }
    }

    void FixedUpdate()
    {
        //Interpolate in and out based on distance from player
        if (!dead)
        {
            if (xPos > PathFollower.distanceTravelled - deletionDistance)
            {
                // Covers 20% of the gap to full size each fixed step, giving scales of 0.2, 0.36
                // and 0.49.
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), 0.2f);
            }
            else if (!gameObject.CompareTag("Finish")) //Level end is never destroyed
            {
                dead = true;
            }
        }
        if (dead)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0, 0, 0), 0.05f);
            // Shrinking by 5% per step takes about 90 steps to go from scale 1 to below 0.01, at
            // which point the object is destroyed.
            if (transform.localScale.x < 0.01)
            {
                Destroy(gameObject);
            }
        }
    }
}
