// Stand-in for the Unity engine: UnityEngine.UI graphics and TextMeshPro text keep their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Lacks RemoveListener and RemoveAllListeners, unlike Unity, so a listener once added stays
    /// for the event's lifetime.
    /// </summary>
    public class UnityEvent
    {
        private System.Action _listeners;

        public void AddListener(UnityAction call) => _listeners += call.Invoke;

        public void Invoke() => _listeners?.Invoke();
    }
}
