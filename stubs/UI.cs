// Stand-in for Unity's UI (Text, Slider, Button, Image, RawImage), its events and EventTrigger: values only,
// nothing is drawn; the start fires the clicks and pointer events that a player's touch would.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners run from a snapshot, in the order they were added.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    [RequireComponent(typeof(Image))]
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public enum EventTriggerType { PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent callback = new UnityEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// This has no Unity counterpart: Unity raises these entries from pointer events, not from
        /// a Fire call.
        /// </summary>
        public void Fire(EventTriggerType eventID)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == eventID) entry.callback.Invoke();
        }
    }
}
