// Stand-in for the Unity engine API (not the engine): UnityEngine.EventSystems (UI raycast, event data, EventTrigger).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public partial class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        protected override void OnEnable() { base.OnEnable(); if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; base.OnDisable(); }

        // Graphics with raycastTarget under the pointer, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var order = new List<Graphic>();
            foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null).ToArray()) order.AddRange(go.GetComponentsInChildren<Graphic>());
            for (int i = 0; i < order.Count; i++)
            {
                Graphic g = order[i];
                Canvas c = g.canvas;
                if (!g.enabled || !g.raycastTarget || c == null || !c.enabled) continue;
                Camera cam = c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
                if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject, depth = i, sortingOrder = c.sortingOrder });
            }
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }
    }

    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject;
        public int depth, sortingOrder;
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    public partial class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        // Stand-in only: raises an event type on this trigger, as the EventSystem would.
        public void Raise(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in m_Delegates.ToArray()) if (e.eventID == id) e.callback.Invoke(eventData);
        }
    }
}
