// Stand-in for the Unity engine: an orthographic camera mapping (1920x1080 screen, 100 pixels a unit), Screen and Input.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const float PixelsPerUnit = 100f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        /// <summary>
        /// No object is tagged, so the main camera is the first enabled one.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in SceneManagement.SceneManager.AllObjects())
                {
                    Camera c = go.GetComponents<Camera>().Length > 0 ? go.GetComponents<Camera>()[0] : null;
                    if (c && c.enabled && go.activeInHierarchy)
                    {
                        return c;
                    }
                }

                return GameObject.Find("Main Camera").GetComponent<Camera>();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x * PixelsPerUnit + Screen.width / 2f, local.y * PixelsPerUnit + Screen.height / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public static class Input
    {
        private static bool _pressed;
        private static int _pressFrame = -1;
        private static int _releaseFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) => button == 0 && _pressed;

        public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == _pressFrame;

        public static bool GetMouseButtonUp(int button) => button == 0 && Time.frameCount == _releaseFrame;

        /// <summary>
        /// Set by the pointer driver; a press or release is seen during the next frame.
        /// </summary>
        internal static void SetPointer(Vector2 position, bool pressed)
        {
            mousePosition = position;
            if (pressed != _pressed)
            {
                if (pressed)
                {
                    _pressFrame = Time.frameCount + 1;
                }
                else
                {
                    _releaseFrame = Time.frameCount + 1;
                }
            }

            _pressed = pressed;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }

            float depth = (Quaternion.Inverse(cam.transform.rotation) * (rect.position - cam.transform.position)).z;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            return true;
        }
    }
}
