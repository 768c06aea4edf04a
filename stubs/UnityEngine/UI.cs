// A plain stand-in for the Unity engine: UI widgets, text and pointer events. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }

    public class TMP_InputField : Behaviour
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public string text = "";
        public bool isFocused;
        public OnValidateInput onValidateInput;

        // Each typed character passes through onValidateInput; '\0' drops it
        public void Type(string typed)
        {
            foreach (char c in typed)
            {
                char added = onValidateInput == null ? c : onValidateInput(text, text.Length, c);
                if (added != '\0') text += added;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        // Whether the pointer is over UI, as the host says
        public static bool PointerOverUI;

        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        public bool IsPointerOverGameObject() => PointerOverUI;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
