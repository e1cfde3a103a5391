// Stand-in for Unity's Button (UnityEngine.UI): whether it takes taps, and the event a tap fires.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A host taps the button by calling onClick.Invoke() when it is interactable.</summary>
    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
