/*
 * Pans the orthographic 2D editor camera by middle-mouse drag or WASD, faster with Shift. It
 * clamps the camera inside the level bounds every frame and keeps a horizontal slider in step with
 * it. leftSide and rightSide give the visible x range after clamping, and SetWorldX moves the
 * camera from the slider.
 */
using UnityEngine;
using UnityEngine.UI;
public class FlatCamera : MonoBehaviour
{
    private Vector3 mousePos;
    private Vector3 mousePosPrev;

    public float leftBound;

    public Camera cam;
    public float camSpdNormal = 20f;
    public float camSpdFast = 150f;

    public float rightBound = 3000f;
    public float topBound = 30f; // relative to camera!!
    public float bottomBound = -10f;

    public Slider worldSlider;

    public float leftSide;
    public float rightSide;
    // Start is called before the first frame update
    void Start()    
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Camera controls...
        mousePos = Input.mousePosition;
        
        if (Input.GetMouseButton(2))
        {
            // Converting both screen points to world space lets the drag follow the cursor at any
            // zoom, and the view moves against the mouse so the grabbed point stays under it.
            Vector3 camMoveDist = cam.ScreenToWorldPoint(mousePosPrev) - cam.ScreenToWorldPoint(mousePos);
            camMoveDist = Utils.ChangeZ(camMoveDist, 0f);
            transform.position += camMoveDist;

        }
        mousePosPrev = mousePos;

        float s = camSpdNormal;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            s = camSpdFast;
        }
        if (Input.GetKey(KeyCode.A))
        {
            transform.position += Vector3.left * s * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.D))
        {
            transform.position += Vector3.right * s * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.W))
        {
            transform.position += Vector3.up * s * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.S))
        {
            transform.position += Vector3.down * s * Time.deltaTime;
        }

        ClampPosition();

        UpdateSlider();
    }

    public void ClampPosition()
    {
        float x = transform.position.x;
        float y = transform.position.y;
        float hCam = 2f*cam.orthographicSize; // How many tiles tall the camera will see at a given point...
        float wCam = hCam*cam.aspect;

        // The bounds are edges of the view, so half the view size is kept inside them;
        // orthographic size 10 and aspect 1.6 give a 32-wide view, so x stays between leftBound+16
        // and rightBound-16.
        float xClampVal = Mathf.Clamp(x, leftBound + (wCam / 2f), rightBound - (wCam / 2f));
        float yClampVal = Mathf.Clamp(y, bottomBound + (hCam / 2f), topBound - (hCam / 2f));
        transform.position = new Vector3(xClampVal, yClampVal,-10);

        leftSide = transform.position.x - wCam / 2;
        rightSide = transform.position.x + wCam / 2;
    }

    public void SetWorldX()
    {
        transform.position = Utils.ChangeX(transform.position, (worldSlider.value) * (rightBound));
    }
    private void UpdateSlider()
    {
        // The slider holds x as a fraction of rightBound, the inverse of SetWorldX.
        worldSlider.value = transform.position.x / rightBound;
    }
}
