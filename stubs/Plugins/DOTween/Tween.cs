// Stand-in for DOTween's Tween/Tweener/TweenerCore and its DOTween runner (asset not available here).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only Linear and OutQuad exist here; the real DOTween Ease enum has many more curves.
    /// </summary>
    public enum Ease { Linear, OutQuad }
    public enum RotateMode { Fast }
    public enum PathType { Linear, CatmullRom }

    public abstract class Tween
    {
        public object target;
        public float duration;
        public int loops = 1;
        public Ease easeType = Ease.OutQuad;
        public bool isPlaying = true;
        public TweenCallback onUpdate, onComplete;
        internal bool started, killed;
        internal float elapsed;
        internal Action startup;
        internal Action<float> apply;

        internal bool TargetGone
        {
            get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }
        }

        internal void Step(float dt)
        {
            if (!started) { started = true; if (startup != null) startup(); }
            // Elapsed grows by the raw frame time; real DOTween also scales it by
            // DOTween.timeScale and by each tween's own timeScale, which this stub does not have.
            elapsed += dt;
            bool done = loops >= 0 && elapsed >= duration * loops;
            Goto(done ? duration * Math.Max(loops, 1) : elapsed, UpdateMode.Update);
            if (done) Finish();
        }

        // Sets the value at the given time; Update mode also fires OnUpdate.
        internal void Goto(float time, UpdateMode mode)
        {
            float p = 1;
            if (duration > 0)
            {
                int loop = (int)(time / duration);
                p = time / duration - loop;
                if ((loops >= 0 && loop >= loops) || (p == 0 && loop > 0)) p = 1;
            }
            if (apply != null) apply(easeType == Ease.Linear ? p : -p * (p - 2));
            if (mode == UpdateMode.Update && onUpdate != null) onUpdate();
        }

        internal void Finish()
        {
            if (killed) return;
            killed = true;
            if (onComplete != null) onComplete();
        }

        internal void Complete()
        {
            if (loops < 0 || killed) return;
            if (!started) { started = true; if (startup != null) startup(); }
            Goto(duration * Math.Max(loops, 1), UpdateMode.Goto);
            Finish();
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>(duration);
            float start = 0;
            t.startup = () => start = getter();
            t.apply = p => setter(start + (endValue - start) * p);
            return Add(t);
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) t.killed = true;
                else if (t.isPlaying) t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int Do(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && t.target != null && t.target.Equals(target)) { action(t); n++; }
            tweens.RemoveAll(t => t.killed);
            return n;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public TPlugOptions plugOptions;

        public TweenerCore(float duration) { this.duration = duration; }
    }

    // Steps every live tween once a frame by Time.deltaTime.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Core.Enums
{
    public enum UpdateMode { Update, Goto }
}
