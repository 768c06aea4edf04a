/*
 * Turns this object with raw mouse motion and the Z/C keys, keeping the running Euler angles in
 * myEulerAngles so other scripts can read them. Start locks the cursor and seeds the angles from
 * the current local rotation.
 */
using UnityEngine;

public class BoomArm : MonoBehaviour
{
    public float spd = 30;

    public Vector3 myEulerAngles;
    private Vector3 mousePos;
    private Vector3 mousePosPrev;
    // Start is called before the first frame update
    void Start()
    {
        // Initialize once...
        myEulerAngles = transform.localEulerAngles;
        Cursor.lockState = CursorLockMode.Locked;

    }

         
    void Update()
    {
        mousePos = Input.mousePosition;

        // Match Mouse to movement...
        float rX = -Input.GetAxisRaw("Mouse Y");
        float rY = Input.GetAxisRaw("Mouse X");

        float rZ = 0;
        if (Input.GetKey("z"))
        {
            rZ -= 60f;
        }
        if (Input.GetKey("c"))
        {
            rZ += 60f;
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {
            rZ *= 3f;
        }

        // Rotate...
        float rYReal = rY * spd;
        float rXReal = rX * spd;
        // Mouse axes already give a per-frame movement, so only the key roll is scaled by
        // deltaTime: holding Z turns -60 degrees per second, or -180 with Shift.
        float rZReal = rZ * Time.deltaTime;
        
        // Angles are summed here rather than read back from the transform, so they can pass 360
        // without being wrapped.
        myEulerAngles += new Vector3(rXReal,rYReal,rZReal);
        transform.localEulerAngles = myEulerAngles;



        mousePosPrev = mousePos;

    }
}
