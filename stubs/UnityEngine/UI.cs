// A stand-in for the Unity engine (not Unity itself): the UI, events and UI hit test that the
// game's scripts use.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
    }

    public class Canvas : Component
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }

    public class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : Component { }

    public class GraphicRaycaster : Component { }

    public class Graphic : Component
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        private Sprite m_sprite;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { if (value != m_sprite) Show("image", value?.name); m_sprite = value; }
        }
    }

    public class Text : Graphic
    {
        private string m_text;

        public string text
        {
            get { return m_text; }
            set { if (value != m_text) Show("text", value); m_text = value; }
        }
    }

    public class Button : Component
    {
        public Image image => GetComponent<Image>();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void Awake()
        {
            current = this;
        }

        /// <summary>The active graphics that take raycasts and whose rectangle, in screen pixels
        /// around their position, holds the pointer.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (Graphic g in Engine.Live<Graphic>())
            {
                Vector3 at = g.transform.position;
                // Positions count as screen pixels around each graphic, and the results keep
                // object order; Unity's raycasters go through canvases and sort the results
                // topmost first.
                if (g.raycastTarget && Math.Abs(eventData.position.x - at.x) * 2 < g.rectTransform.sizeDelta.x
                    && Math.Abs(eventData.position.y - at.y) * 2 < g.rectTransform.sizeDelta.y)
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private UnityAction<T0> m_calls;

        public void AddListener(UnityAction<T0> call) => m_calls += call;
        public void Invoke(T0 arg0) => m_calls?.Invoke(arg0);
    }
}
