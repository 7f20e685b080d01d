// Stand-in for DOTween (DG.Tweening): DOTween's static calls and the shortcut extensions that the scripts use.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a Tweener whose setup closure runs only when the tween starts. Setup
    /// reads the current value through a getter and makes a relative end the start plus the end
    /// value. It returns an apply action that interpolates from start to end for a progress, plus
    /// the distance that speed-based tweens divide by their speed. Kill here matches only a tween's
    /// target, whereas DOTween also matches ids set with SetId.
    /// </summary>
    public static class DOTween
    {
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, tw =>
            {
                float start = getter();
                float end = tw.relative ? start + endValue : endValue;
                return (t => setter(Mathf.LerpUnclamped(start, end, t)), Math.Abs(end - start));
            });
        }

        /// <summary>
        /// Types the end text out character by character.
        /// </summary>
        public static Tweener To(Func<string> getter, Action<string> setter, string endValue, float duration)
        {
            return new Tweener(null, duration, tw => (t => setter(endValue.Substring(0, Mathf.Clamp(Mathf.RoundToInt(endValue.Length * t), 0, endValue.Length))), endValue.Length));
        }

        internal static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3 start = getter();
                Vector3 end = tw.relative ? start + endValue : endValue;
                return (t => setter(Vector3.LerpUnclamped(start, end, t)), Vector3.Distance(start, end));
            });
        }

        internal static Tweener Axis(object target, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                float start = getter()[axis];
                float end = tw.relative ? start + endValue : endValue;
                return (t =>
                {
                    Vector3 v = getter();
                    v[axis] = Mathf.LerpUnclamped(start, end, t);
                    setter(v);
                }, Math.Abs(end - start));
            });
        }

        internal static Tweener Rotation(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                Quaternion start = getter();
                if (tw.relative)
                {
                    Vector3 from = start.eulerAngles;
                    Vector3 to = from + endValue;
                    return (t => setter(Quaternion.Euler(Vector3.LerpUnclamped(from, to, t))), Vector3.Distance(from, to));
                }

                Quaternion end = Quaternion.Euler(endValue);
                return (t => setter(Quaternion.SlerpUnclamped(start, end, t)), Quaternion.Angle(start, end));
            });
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is never read, here or in the other shortcuts that take it, so values
        /// are not rounded to whole numbers as DOTween does when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Axis(target, () => target.position, v => target.position = v, 0, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => DOTween.Axis(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => DOTween.Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);

        /// <summary>
        /// The rotate mode is never read: an absolute end slerps from the start, and a relative end
        /// lerps Euler angles, whereas DOTween chooses the path by mode.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Rotation(target, () => target.rotation, q => target.rotation = q, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);

        /// <summary>
        /// Shakes around the start rotation with a strength that fades out, then returns to it.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // Randomness is never read, unlike in DOTween. The shake swings about one axis, chosen
            // at random at start, along a sine of vibrato half-periods that fades linearly when
            // fadeOut is set.
            return new Tweener(target, duration, tw =>
            {
                Quaternion start = target.localRotation;
                Vector3 axis = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
                return (t =>
                {
                    float amount = t >= 1f ? 0f : strength * (fadeOut ? 1f - t : 1f) * Mathf.Sin(t * vibrato * Mathf.PI);
                    target.localRotation = start * Quaternion.AngleAxis(amount, axis);
                }, strength);
            });
        }

        /// <summary>
        /// Moves at constant speed through the waypoints, from the current position unless it is the
        /// first; OnWaypointChange gets the index of each waypoint reached.
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3[] points = path;
                if (path[0] != target.localPosition)
                {
                    points = new Vector3[path.Length + 1];
                    points[0] = target.localPosition;
                    Array.Copy(path, 0, points, 1, path.Length);
                }

                float[] at = new float[points.Length];
                for (int k = 1; k < points.Length; k++)
                {
                    at[k] = at[k - 1] + Vector3.Distance(points[k - 1], points[k]);
                }

                int reached = 0;
                return (t =>
                {
                    float d = Mathf.Clamp01(t) * at[points.Length - 1];
                    int i = 0;
                    while (i < points.Length - 2 && at[i + 1] <= d)
                    {
                        i++;
                    }

                    float leg = at[i + 1] - at[i];
                    float u = leg > 0f ? Mathf.Clamp01((d - at[i]) / leg) : 1f;
                    target.localPosition = pathType == PathType.CatmullRom
                        ? CatmullRom(points[Math.Max(i - 1, 0)], points[i], points[i + 1], points[Math.Min(i + 2, points.Length - 1)], u)
                        : Vector3.LerpUnclamped(points[i], points[i + 1], u);
                    int now = u >= 1f - 1e-4f ? i + 1 : i;
                    while (reached < now)
                    {
                        reached++;
                        tw.onWaypointChange?.Invoke(reached);
                    }
                }, at[points.Length - 1]);
            });
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => DOTween.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration);

        public static Tweener DOColor(this Material target, Color endValue, float duration) => target.DOColor(endValue, "_Color", duration);

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                Color start = target.GetColor(property);
                return (t => target.SetColor(property, Color.Lerp(start, endValue, t)), 1f);
            });
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                float start = target.GetFloat(property);
                return (t => target.SetFloat(property, Mathf.LerpUnclamped(start, endValue, t)), Math.Abs(endValue - start));
            });
        }

        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);

        public static int DOComplete(this Component target) => TweenManager.Complete(target);
    }
}
