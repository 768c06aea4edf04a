/*
 * Shows the practice buttons only in practice mode while unpaused, and routes their actions. Each
 * action first clears the player's jump input, then either makes a checkpoint on the player or
 * asks the pause menu to delete one.
 */
using UnityEngine;

public class PracticeButtonScript : MonoBehaviour
{
    public GameObject holder;

    private void LateUpdate()
    {
        holder.SetActive(!PauseMenuManager.paused && PauseMenuManager.inPracticeMode);
    }

    public void NullifyPlayerInput()
    {
        PlayerScript player = FindObjectOfType<PlayerScript>();
        if (player != null)
        {
            player.jumpInput = false;
            player.jumpInputPressed = false;
        }
    }

    public void MakeCP()
    {
        NullifyPlayerInput();
        PlayerScript player = FindObjectOfType<PlayerScript>();
        if (player != null)
        {
            player.MakeCheckpoint();
        }
    }

    public void DeleteCP()
    {
        NullifyPlayerInput();
        FindObjectOfType<PauseMenuManager>().DeleteCheckpoint();
    }
}
