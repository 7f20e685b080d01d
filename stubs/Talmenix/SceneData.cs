// Stand-in for the maker's Talmenix runtime library: named lookups of a scene's objects and assets, saved poses, and GameObject helpers.
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Talmenix.CodingTools
{
    /// <summary>
    /// A named entry is the child at that path under this object; a named asset is a blank
    /// placeholder kept per name.
    /// </summary>
    public class SceneData : MonoBehaviour
    {
        private Transform Entry(string[] path) => transform.Find(string.Join("/", path));

        public GameObject GetGameObject(params string[] path) => Entry(path)?.gameObject;

        public Transform GetTransform(params string[] path) => Entry(path);

        public RectTransform GetRectTransform(params string[] path) => (RectTransform)Entry(path);

        public Camera GetCamera(params string[] path) => Entry(path)?.GetComponent<Camera>();

        public Animator GetAnimator(params string[] path) => Entry(path)?.GetComponent<Animator>();

        public MeshRenderer GetMeshRenderer(params string[] path) => Entry(path)?.GetComponent<MeshRenderer>();

        public SkinnedMeshRenderer GetSkinnedMeshRenderer(params string[] path) => Entry(path)?.GetComponent<SkinnedMeshRenderer>();

        public TMP_Text GetTMP_Text(params string[] path) => Entry(path)?.GetComponent<TMP_Text>();

        public Color GetColor(params string[] path) => Color.white;

        public Texture GetTexture(params string[] path) => Assets.Get<Texture>(string.Join("/", path));

        public Sprite GetSprite(params string[] path) => Assets.Get<Sprite>(string.Join("/", path));

        public Material GetMaterial(params string[] path) => Assets.Get<Material>(string.Join("/", path));

        public AnimationCurve GetAnimationCurve(params string[] path) => Assets.Get<AnimationCurve>(string.Join("/", path));
    }

    /// <summary>
    /// A named array is the children of the child at that path; a placeholder entry gets four blank
    /// children, the most that the scripts' arrays hold. An array of assets has one blank
    /// placeholder for each child.
    /// </summary>
    public class SceneDataArray : MonoBehaviour
    {
        private const int PlaceholderArrayLength = 4;

        private Transform[] Entries(string[] path)
        {
            Transform entry = transform.Find(string.Join("/", path));
            if (entry.childCount == 0 && entry.gameObject._placeholder)
            {
                entry.GetChild(PlaceholderArrayLength - 1);
            }

            List<Transform> list = new List<Transform>();
            foreach (Transform child in entry)
            {
                list.Add(child);
            }

            return list.ToArray();
        }

        private T[] Components<T>(string[] path) => Array.ConvertAll(Entries(path), t => t.GetComponent<T>());

        private T[] Placeholders<T>(string[] path) where T : UnityEngine.Object, new()
        {
            int n = Entries(path).Length;
            T[] assets = new T[n];
            for (int i = 0; i < n; i++)
            {
                assets[i] = Assets.Get<T>(string.Join("/", path) + "/" + i);
            }

            return assets;
        }

        public GameObject[] GetGameObject(params string[] path) => Array.ConvertAll(Entries(path), t => t.gameObject);

        public Transform[] GetTransform(params string[] path) => Entries(path);

        public Camera[] GetCamera(params string[] path) => Components<Camera>(path);

        public RectTransform[] GetRectTransform(params string[] path) => Components<RectTransform>(path);

        public MeshRenderer[] GetMeshRenderer(params string[] path) => Components<MeshRenderer>(path);

        public SkinnedMeshRenderer[] GetSkinnedMeshRenderer(params string[] path) => Components<SkinnedMeshRenderer>(path);

        public Color[] GetColor(params string[] path)
        {
            Color[] colors = new Color[Entries(path).Length];
            Array.Fill(colors, Color.white);
            return colors;
        }

        public Texture[] GetTexture(params string[] path) => Placeholders<Texture>(path);

        public Texture2D[] GetTexture2D(params string[] path) => Placeholders<Texture2D>(path);

        public Material[] GetMaterial(params string[] path) => Placeholders<Material>(path);

        public AnimationCurve[] GetAnimationCurve(params string[] path) => Placeholders<AnimationCurve>(path);
    }

    /// <summary>
    /// Poses saved by name; a pose never recorded is the pose the object was made with: the
    /// origin, unrotated, at unit scale.
    /// </summary>
    public abstract class SavedPoses<TInformation> : MonoBehaviour where TInformation : new()
    {
        private readonly Dictionary<string, TInformation> _infos = new Dictionary<string, TInformation>();

        internal TInformation Get(string desc)
        {
            if (!_infos.TryGetValue(desc, out TInformation info))
            {
                info = new TInformation();
                _infos[desc] = info;
            }

            return info;
        }
    }

    public class TransformInfo : SavedPoses<TransformInfo.Information>
    {
        public class Information
        {
            public Vector3 position;
            public Vector3 eulerAngles;
            public Vector3 localScale = Vector3.one;
        }
    }

    public class LocalTransformInfo : SavedPoses<LocalTransformInfo.Information>
    {
        public class Information
        {
            public Vector3 localPosition;
            public Vector3 localEulerAngles;
            public Vector3 localScale = Vector3.one;
        }
    }

    public class CameraInfo : SavedPoses<CameraInfo.Information>
    {
        public class Information
        {
            public Vector3 position;
            public Vector3 eulerAngles;
        }
    }

    public static class TransformInfoExtension
    {
        private static T Info<T>(Component c) where T : Component => c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();

        public static TransformInfo.Information GetTransformInformation(this Component c, string desc) => Info<TransformInfo>(c).Get(desc);

        public static LocalTransformInfo.Information GetLocalTransformInformation(this Component c, string desc) => Info<LocalTransformInfo>(c).Get(desc);

        public static CameraInfo.Information GetCameraInformation(this Component c, string desc) => Info<CameraInfo>(c).Get(desc);

        public static Vector3 GetPosition(this Component c, string desc) => c.GetTransformInformation(desc).position;

        public static Vector3 GetLocalPosition(this Component c, string desc) => c.GetLocalTransformInformation(desc).localPosition;

        public static void SetTransformInfo(this Component c, string desc)
        {
            TransformInfo.Information info = c.GetTransformInformation(desc);
            c.transform.position = info.position;
            c.transform.eulerAngles = info.eulerAngles;
            c.transform.localScale = info.localScale;
        }

        public static void SetLocalTransformInfo(this Component c, string desc)
        {
            LocalTransformInfo.Information info = c.GetLocalTransformInformation(desc);
            c.transform.localPosition = info.localPosition;
            c.transform.localEulerAngles = info.localEulerAngles;
            c.transform.localScale = info.localScale;
        }

        public static void SetRectTransformInfo(this RectTransform rt, string desc) => rt.SetLocalTransformInfo(desc);

        public static Vector2 GetAnchoredPosition(this Component c, string desc) => c.GetLocalPosition(desc);

        public static void SetAnchoredPosition(this Component c, string desc) => ((RectTransform)c.transform).anchoredPosition = c.GetAnchoredPosition(desc);

        public static void SetPosition(this Component c, string desc) => c.transform.position = c.GetPosition(desc);

        public static void SetLocalPosition(this Component c, string desc) => c.transform.localPosition = c.GetLocalPosition(desc);
    }

    public static class GameObjectExtension
    {
        public static RectTransform GetRectTransform(this Component c) => (RectTransform)c.transform;

        public static void SetAnchoredY(this RectTransform rt, float y) => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);

        public static void SetLocalY(this Component c, float y) => c.transform.localPosition = new Vector3(c.transform.localPosition.x, y, c.transform.localPosition.z);

        public static void SetLocalZ(this Component c, float z) => c.transform.localPosition = new Vector3(c.transform.localPosition.x, c.transform.localPosition.y, z);

        public static void Show(this GameObject go) => go.SetActive(true);

        public static void Hide(this GameObject go) => go.SetActive(false);

        /// <summary>
        /// A press effect: grows to the scale and back, then calls complete.
        /// </summary>
        public static void PlayScale(this Component c, Action complete, float scale = 1.2f, float duration = 0.1f)
        {
            Transform t = c.transform;
            Vector3 start = t.localScale;
            t.DOScale(start * scale, duration).OnComplete(() => t.DOScale(start, duration).OnComplete(() => complete?.Invoke()));
        }

        public static void PlayScale(this GameObject go, Action complete, float scale = 1.2f, float duration = 0.1f) => go.transform.PlayScale(complete, scale, duration);

        public static void SetLayer(this GameObject go, int layer = 0, bool includeChildren = false)
        {
            go.layer = layer;
            if (includeChildren)
            {
                foreach (Transform child in go.transform)
                {
                    child.gameObject.SetLayer(layer, true);
                }
            }
        }

        public static void PlayEffect(this GameObject go)
        {
            go.SetActive(true);
            foreach (ParticleSystem p in go.GetComponentsInChildren<ParticleSystem>(true))
            {
                p.Play();
            }
        }

        public static void StopEffect(this GameObject go, bool hide = true)
        {
            foreach (ParticleSystem p in go.GetComponentsInChildren<ParticleSystem>(true))
            {
                p.Stop();
            }

            if (hide)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Moves to the world position after the delay; ignoreTimeScale has nothing to ignore here.
        /// </summary>
        public static Tweener Move(this GameObject go, Vector3 position, float duration, Action complete = null, float delay = 0f, Action start = null, bool ignoreTimeScale = false, bool relative = false)
        {
            return go.transform.DOMove(position, duration).SetDelay(delay).SetRelative(relative).OnStart(() => start?.Invoke()).OnComplete(() => complete?.Invoke());
        }
    }

    public static class ListExtension
    {
        public static T GetRandom<T>(this IList<T> list) => list[UnityEngine.Random.Range(0, list.Count)];

        public static T GetRandomRemove<T>(this IList<T> list)
        {
            int i = UnityEngine.Random.Range(0, list.Count);
            T item = list[i];
            list.RemoveAt(i);
            return item;
        }
    }

    public static class DoTweenExtension
    {
        public static Tweener ColorChange(Color from, Color to, float duration, Action<Color> update)
        {
            return NumberChange(0f, 1f, duration, t => update?.Invoke(Color.Lerp(from, to, t)), null, Ease.Linear);
        }

        public static Tweener NumberChange(this float from, float to, float duration, Action<float> update, Action complete = null, Ease ease = Ease.Unset)
        {
            float value = from;
            return DOTween.To(() => value, v =>
            {
                value = v;
                update?.Invoke(v);
            }, to, duration).SetEase(ease).OnComplete(() => complete?.Invoke());
        }
    }
}

namespace Talmenix.Uno
{
    public enum BendshapesType
    {
        STRETCH_FRONT,
        STRETCH_LEFT,
        STRETCH_RIGHT
    }
}
