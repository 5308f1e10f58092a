// Stand-in for DOTween's ShortcutExtensions and TweenSettingsExtensions (asset not available here).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions>(duration);
            t.target = target;
            Vector3 start = Vector3.zero;
            t.startup = () => start = target.position;
            t.apply = p =>
            {
                Vector3 v = Vector3.Lerp(start, endValue, p);
                if (snapping) v = new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z));
                target.position = v;
            };
            return DOTween.Add(t);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(duration);
            t.target = target;
            Vector3 start = Vector3.zero, change = Vector3.zero;
            t.startup = () =>
            {
                start = target.localEulerAngles;
                change = new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
            };
            t.apply = p => target.localRotation = Quaternion.Euler(start.x + change.x * p, start.y + change.y * p, start.z + change.z * p);
            return DOTween.Add(t);
        }

        static float Shortest(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var p0 = new Path(pathType, path);
            var t = new TweenerCore<Vector3, Path, PathOptions>(duration);
            t.target = target;
            t.startup = () => p0.Build(target.position, t.plugOptions.isClosedPath);
            t.apply = p =>
            {
                target.position = p0.GetPoint(p);
                if (t.plugOptions.lookAhead > 0)
                {
                    float ahead = p + t.plugOptions.lookAhead;
                    ahead = t.plugOptions.isClosedPath ? ahead % 1f : System.Math.Min(ahead, 1f);
                    Vector3 look = p0.GetPoint(ahead);
                    if (look != target.position) target.LookAt(look);
                }
            };
            return DOTween.Add(t);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Do(target, t => { if (complete) t.Complete(); t.killed = true; });
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Do(target, t => t.isPlaying = false);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath)
        {
            t.plugOptions.isClosedPath = closePath;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead)
        {
            t.plugOptions.lookAhead = lookAhead;
            return t;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct PathOptions { public bool isClosedPath; public float lookAhead; }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Waypoints from the start position, sampled to a polyline and walked at constant speed.
    public class Path
    {
        public PathType type;
        public Vector3[] wps;
        Vector3[] pts;
        float[] lens;

        public Path(PathType type, Vector3[] wps)
        {
            this.type = type;
            this.wps = wps;
        }

        internal void Build(Vector3 start, bool closed)
        {
            var w = new System.Collections.Generic.List<Vector3> { start };
            w.AddRange(wps);
            if (closed) w.Add(start);
            var p = new System.Collections.Generic.List<Vector3> { start };
            for (int i = 0; i < w.Count - 1; i++)
            {
                if (type == PathType.Linear) { p.Add(w[i + 1]); continue; }
                Vector3 a = i > 0 ? w[i - 1] : (closed ? w[w.Count - 2] : w[i]);
                Vector3 d = i + 2 < w.Count ? w[i + 2] : (closed ? w[1] : w[i + 1]);
                for (int s = 1; s <= 10; s++) p.Add(CatmullRom(a, w[i], w[i + 1], d, s / 10f));
            }
            pts = p.ToArray();
            lens = new float[pts.Length];
            for (int i = 1; i < pts.Length; i++) lens[i] = lens[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
        }

        static Vector3 CatmullRom(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * b) + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
        }

        public Vector3 GetPoint(float perc)
        {
            float total = lens[lens.Length - 1], len = perc * total;
            for (int i = 1; i < pts.Length; i++)
                if (len <= lens[i] || i == pts.Length - 1)
                {
                    float seg = lens[i] - lens[i - 1];
                    return seg <= 0 ? pts[i] : Vector3.Lerp(pts[i - 1], pts[i], (len - lens[i - 1]) / seg);
                }
            return pts[0];
        }
    }
}
