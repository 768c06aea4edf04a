/*
 * Controls a free-flying editor camera. Holding the right mouse button turns it with mouse
 * movement and enables WASD movement, with Left Shift selecting the fast speed. The scroll wheel
 * dollies it forward or back at any time. Nothing moves while the help menu is open, and
 * ResetPosition returns the camera to where it started.
 */
using System.Collections.Generic;
using PathCreation;
using UnityEngine;
using UnityEngine.UI;

public class PathCamera : MonoBehaviour
{
    public float camSense = 1;

    private Vector3 angles = Vector3.zero;

    public float camSpd = 20;
    public float camSpdFast = 50;
    private float camSpdCurrent = 20;

    private float scrollMultiplier = 50;

    private Vector3 resetPos;

    private Vector3 mousePos;
    private Vector3 mousePosPrev;

    public GameObject helpMenu;

    // Start is called before the first frame update
    void Start()
    {
        resetPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (helpMenu.activeSelf) { return; } // don't move camera if the menu is activated

        Vector3 newTransform = Vector3.zero;

        mousePos = Input.mousePosition;

        if (Input.GetMouseButton(1))
        {
            // Vertical mouse movement drives pitch (x) and horizontal movement drives yaw (y); the
            // variable names are swapped relative to the axes they feed. Pitch is negated so
            // moving the mouse up tilts the view up.
            float mouseDiffX = mousePos.y - mousePosPrev.y;
            float mouseDiffY = mousePos.x - mousePosPrev.x;
            Vector3 newAngles = new Vector3(-mouseDiffX, mouseDiffY, 0);
            // Angles build up in a field and are written whole each frame; ResetPosition clears
            // them.
            angles += newAngles * camSense;
            this.gameObject.transform.localEulerAngles = angles;

            if (Input.GetKey(KeyCode.W))
            {
                newTransform += transform.forward;
            }

            if (Input.GetKey(KeyCode.A))
            {
                newTransform += -transform.right;
            }

            if (Input.GetKey(KeyCode.S))
            {
                newTransform += -transform.forward;
            }

            if (Input.GetKey(KeyCode.D))
            {
                newTransform += transform.right;
            }

            if (Input.GetKey(KeyCode.LeftShift))
            {
                camSpdCurrent = camSpdFast;
            }
            else
            {
                // camSpdCurrent changes only while the right button is held, so scrolling uses the
                // last speed selected.
                camSpdCurrent = camSpd;
            }
        }

        if (Input.mouseScrollDelta.y > 0)
        {
            // One scroll frame moves 50 times as far as a WASD frame. At speed 20 and 1/60 s per
            // frame that is about 16.7 units.
            newTransform += transform.forward * scrollMultiplier;
        }
        if (Input.mouseScrollDelta.y < 0)
        {
            newTransform += -transform.forward * scrollMultiplier;
        }

        // Scaling by deltaTime keeps movement per second independent of frame rate.
        transform.position += newTransform * camSpdCurrent * Time.deltaTime;
        // Stored every frame, even without the right button held, so a drag is measured from the
        // previous frame.
        mousePosPrev = mousePos;
    }

    public void ResetPosition()
    {
        transform.position = resetPos;
        transform.rotation = Quaternion.identity;
        angles = new Vector3(0, 0, 0);
    }
}
