// Engine stand-in: the UI system (Canvas, Text, Image, Button, Toggle, Dropdown, the graphic
// raycaster and pointer data), keeping state only; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the screen point is treated as world units, and the result
            // is always true, while Unity projects through the camera and can return false.
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        // The alpha that CrossFadeAlpha goes to, for the host to read.
        public float crossFadeTarget = 1;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentsInParents<Canvas>(); } }
        T GetComponentsInParents<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent) { T c = t.GetComponent<T>(); if (c != null) return c; }
            return null;
        }
        /// <summary>
        /// Only the target is stored here: color stays as it is, and duration and ignoreTimeScale
        /// are unused, while Unity fades the rendered alpha over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeTarget = alpha; }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public string text { get; set; }
            public OptionData(string text) { this.text = text; }
        }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;
        public int value
        {
            get { return current; }
            set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    // Finds the active graphics under its canvas whose screen rectangle holds the point.
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (Graphic g in GetComponentsInChildren<Graphic>().Where(g => g.IsActive()))
            {
                Vector3 p = g.rectTransform.position, s = g.rectTransform.lossyScale;
                Vector2 size = g.rectTransform.sizeDelta;
                Rect r = new Rect(p.x - size.x * Mathf.Abs(s.x) / 2, p.y - size.y * Mathf.Abs(s.y) / 2, size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y));
                // Hits are added in hierarchy order and a pivot off the centre is ignored, while
                // Unity's raycaster sorts hits by depth.
                if (r.Contains(eventData.position)) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
