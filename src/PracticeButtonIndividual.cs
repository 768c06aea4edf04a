/*
 * A practice-mode button that creates or deletes a checkpoint on press. While held, it clears the
 * player's jump input in each LateUpdate, after the player's Update has read input. Releasing or
 * leaving the button stops the clearing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PracticeButtonIndividual : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public PracticeButtonScript pb;
    /// <summary>
    /// Any value other than create deletes.
    /// </summary>
    public string function = "create";

    private bool nullifying = false;

    private void Start()
    {
        
    }

    private void LateUpdate()
    {
        if (nullifying)
        {
            NullifyPlayerInput();
        }
    }

    private void NullifyPlayerInput()
    {
        PlayerScript player = FindObjectOfType<PlayerScript>();
        if (player != null)
        {
            player.jumpInput = false;
            player.jumpInputPressed = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        nullifying = true;

        if (function == "create")
        {
            pb.MakeCP();
        }
        else
        {
            pb.DeleteCP();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        nullifying = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        nullifying = false;
    }
}
