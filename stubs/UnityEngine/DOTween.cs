// Stand-in for DOTween (Demigiant's tween library: namespaces DG.Tweening, DG.Tweening.Core.Easing), written for
// this project from how its scripts call it; not DOTween's code. A tween moves its target linearly from the
// value at its start to the end value over its duration, on scaled time, or on unscaled time after
// SetUpdate(true), and ends exactly on the end value. It stops when its target is destroyed or killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager { }
}

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool isIndependentUpdate, started, killed;
        internal abstract void Begin();
        internal abstract void Apply(float t);
    }

    public sealed class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;
        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
        }
        internal override void Begin() => begin();
        internal override void Apply(float t) => apply(t);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>A tween of a value read by get and written by set, from its value at the tween's start to end.</summary>
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            var tween = new Tweener(target, duration, () => from = get(), t => set(t >= 1 ? end : lerp(from, end, t)));
            tweens.Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        /// <summary>Called by the engine every frame, after Update and coroutines.</summary>
        internal static void Step(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed) continue;
                if (tween.target is UnityEngine.Object o && !o) { tween.killed = true; continue; }
                try
                {
                    if (!tween.started) { tween.started = true; tween.Begin(); }
                    tween.elapsed += tween.isIndependentUpdate ? unscaledDelta : scaledDelta;
                    float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                    tween.Apply(t);
                    if (t >= 1) tween.killed = true;
                }
                catch (Exception e) { tween.killed = true; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>Stops every tween whose target is this object; returns how many.</summary>
        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween tween in tweens)
                if (!tween.killed && ReferenceEquals(tween.target, target)) { tween.killed = true; n++; }
            tweens.RemoveAll(t => t.killed);
            return n;
        }

        public static void KillAll()
        {
            foreach (Tween tween in tweens) tween.killed = true;
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>true: the tween runs on unscaled time (it goes on while timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.position, v => target.position = v, endValue, duration, Vector3.Lerp);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration, DOTween.Lerp);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, DOTween.Lerp);

        /// <summary>Stops the tweens of this target; returns how many.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, () => target.alpha, a => target.alpha = a, endValue, duration, DOTween.Lerp);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, DOTween.Lerp);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(target, () => target.color, c => target.color = c, endValue, duration, Color.Lerp);
    }
}
