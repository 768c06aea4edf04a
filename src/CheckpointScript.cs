/*
 * Holds a snapshot of player, camera, color and music state that PlayerScriptEditor fills in
 * MakeCheckpoint and reads back in Awake; the object persists across scene loads.
 */
using UnityEngine;

public class CheckpointScript : MonoBehaviour
{

    public float savedX;
    public float savedY;
    public int savedMode;
    public float savedSize;
    public float savedSpd;
    public float savedVsp;
    public float savedGrav;
    public float savedMusicPos;
    public Color savedColor = Color.black;
    public float savedCameraTime;
    public Vector3 savedCameraPos = Vector3.zero;
    public float savedCameraHeight;
    public float savedZsp;
    public int savedGravDirection;
    public float savedZ;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        
    }
}
