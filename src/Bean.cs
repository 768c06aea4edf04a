using UnityEngine;
using PathCreation;
public class Bean : MonoBehaviour
{
    public PathCreator pathCreator;
    // Start is called before the first frame update
    void Start()
    {
        // Splits segment 1 at its midpoint, which inserts new points into the bezier path before
        // Update moves point 6.
        pathCreator.bezierPath.SplitSegment(transform.position,1,0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            transform.position = transform.position + new Vector3(1f,0f,0f);
            // Point index 6 is assumed to exist after the split; the path point follows this
            // object each frame A is held.
            pathCreator.bezierPath.MovePoint(6,transform.position);
        }
    }
}
