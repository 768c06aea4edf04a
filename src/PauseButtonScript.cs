/*
 * Clears the player's jump input for as long as a pointer is held on this element: a press sets
 * the nullifying flag, and releasing the pointer or leaving the element clears it. A press whose
 * raycast hits an object named "Pause Button" also toggles pause through PauseMenuManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

// literally does nothing if android is not used
public class PauseButtonScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
    private bool nullifying;

    private void LateUpdate() {
        if (nullifying) NullifyPlayerInput();
    }

    /// <summary>
    /// Looks the player up on every call and does nothing when no PlayerScript exists.
    /// </summary>
    private void NullifyPlayerInput() {
        PlayerScript player = FindObjectOfType<PlayerScript>();
        if (player != null) {
            player.jumpInput = false;
            player.jumpInputPressed = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        nullifying = true;

        if (eventData.pointerCurrentRaycast.gameObject.name == "Pause Button") {
            FindObjectOfType<PauseMenuManager>().PauseButton();
            FindObjectOfType<PlayerScript>().jumpInput = false;
            FindObjectOfType<PlayerScript>().jumpInputPressed = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        nullifying = false;
    }

    public void OnPointerExit(PointerEventData eventData) {
        nullifying = false;
    }
}
