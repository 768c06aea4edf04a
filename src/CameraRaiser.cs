/*
 * Eases the camera up after the player block, whose top is one unit above its y. If the top rises
 * more than cameraHeight above myHeight, the target rises by the excess, and if it drops below
 * myHeight, the target snaps to it. Height and position then close 3% of the gap per physics step.
 */
using UnityEngine;

public class CameraRaiser : MonoBehaviour
{
    public float cameraHeight = 6f;
    public Transform block;
    public float myHeight;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void FixedUpdate()
    {
        float yPos = block.localPosition.y + 1f;
        float heightDif = yPos - myHeight;
        float myHeightReal = myHeight;
        if (heightDif > cameraHeight)
        {
            myHeightReal += heightDif - cameraHeight;
        }
        if (heightDif < 0f)
        {
            myHeightReal = yPos;
        }

        myHeight = Mathf.Lerp(myHeight, myHeightReal, 0.03f);
        transform.localPosition = Vector3.Lerp(transform.localPosition,(block.transform.up)*myHeight,0.03f);
        
    }
}
