/*
 * Replays a saved camera take. InitializeCurves builds one animation curve per Euler axis from
 * LevelEditor.cameraData rows of x, y, z and time. Each frame the local rotation is set from the
 * curves at currentTime, which advances in FixedUpdate once the path follower is ready.
 * pathFollower is only assigned in InitializeCurves, so that call must come before the first
 * FixedUpdate.
 */
using UnityEngine;

public class CameraPlayback : MonoBehaviour
{
    public AnimationCurve curveX = new AnimationCurve();
    public AnimationCurve curveY = new AnimationCurve();
    public AnimationCurve curveZ = new AnimationCurve();

    public int[,] data;

    public float currentTime;
    PathFollower pathFollower;
    private void FixedUpdate()
    {
        if (pathFollower.ready)
        {
            currentTime += Time.fixedDeltaTime;
        }
    }
    void Update()
    {
        SetAtTime(currentTime);
    }

    public void InitializeCurves()
    {
        data = LevelEditor.cameraData;
        pathFollower = GameObject.FindObjectOfType<PathFollower>();
        if (data != null)
        {
            for (int i = 0; i < data.GetLength(0); i++)
            {
                curveX.AddKey(data[i, 3], data[i, 0]);
                curveY.AddKey(data[i, 3], data[i, 1]);
                curveZ.AddKey(data[i, 3], data[i, 2]);
            }
        }
    }

    public void SetAtTime(float time)
    {
        // The curves are sampled at ten times the elapsed time and the result is divided by ten;
        // at 2.5 s a key stored at time 25 is hit.
        float x = curveX.Evaluate(time*10f)/10f;
        float y = curveY.Evaluate(time*10f)/10f;

        float z = curveZ.Evaluate(time*10f)/10f;

        transform.localEulerAngles = new Vector3(x,y,z);
    }
}
