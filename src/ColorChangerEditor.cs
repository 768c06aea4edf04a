/*
 * Colour trigger for the editor. Once the rider passes myDistance it gives myColor to the level
 * manager and destroys itself. Its sprite is shown only in the 2D Editor scene, and when a
 * FlatItem is attached the colour comes from that item's y and angle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ColorChangerEditor : MonoBehaviour
{
    public float myY;
    public GameObject gfx;

    public SpriteRenderer spriteRenderer;

    public Color myColor = Color.black;
    public float myDistance = 10000f;
    private LevelManagerEditor levelManager;
    // Start is called before the first frame update
    void Start()
    {
        levelManager = GameObject.FindObjectOfType<LevelManagerEditor>();
        gfx.SetActive(SceneManager.GetActiveScene().name == "2D Editor");
    }

    // Update is called once per frame
    void Update()
    {
        if (PathFollower.distanceTravelled > myDistance)
        {

            levelManager.levelColor = myColor;
            Destroy(gameObject);
        }
        if (gfx.activeSelf)
        {
            // Assign my color...
            if (gameObject.GetComponent<FlatItem>() != null)
            {
                myColor = GetColorAtValues(gameObject.GetComponent<FlatItem>().y, gameObject.GetComponent<FlatItem>().angle);
            }
            spriteRenderer.color = myColor;
        }
    }

    public Color GetColorAtValues(float y, float rotation)
    {
        // The angle picks the hue, wrapping every 360 degrees, saturation stays at 0.7, and y from
        // -10 to 0 ramps brightness from 0 to 1; angle 180 with y -5 gives hue 0.5 at half
        // brightness.
        return Color.HSVToRGB((rotation / 360f) % 1f,0.7f, Mathf.Min(1f,(y + 10f )/ 10f));
    }
}
