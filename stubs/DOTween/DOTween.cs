// Stand-in for the DOTween tweening library (namespace DG.Tweening and the namespaces the game imports):
// tweens read their start value when they start and interpolate on the engine's frame time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of one value from its start (read when the tween starts) to the end value.</summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T2, float, T1> lerp;
        readonly Func<T1, T2, T2> add;
        T1 startValue;
        T2 endValue;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> lerp, Func<T1, T2, T2> add) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.add = add;
        }

        private protected override void Startup()
        {
            startValue = getter();
            if (relative) endValue = add(startValue, endValue);
        }

        private protected override void Apply(float eased, bool done) => setter(done ? (T1)(object)endValue : lerp(startValue, endValue, eased));
    }

    /// <summary>Hidden engine object that advances every live tween once a frame by Time.deltaTime.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static List<Tweener> Tweens => instance == null ? new List<Tweener>() : instance.tweens;

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        /// <summary>
        /// Every tween advances here once a frame on scaled Time.deltaTime; DOTween also offers
        /// late, fixed and time-scale-independent updates through SetUpdate, which is not offered
        /// here.
        /// </summary>
        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                try
                {
                    tween.Step(Time.deltaTime);
                }
                catch (Exception e)
                {
                    tween.Kill();
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.alive);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening
{
    /// <summary>
    /// Holds only these eases, a part of DOTween's Ease enum, which also has Linear and further
    /// families; the default used below, OutQuad, matches DOTween's default ease.
    /// </summary>
    public enum Ease
    {
        InQuad, OutQuad, InCubic, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, OutCirc,
        InBack, OutBack, OutElastic, OutBounce
    }

    public class Tweener
    {
        internal readonly object target;
        internal bool alive = true;
        private protected bool relative;
        readonly float duration;
        readonly int createdFrame = Time.frameCount;
        float delay;
        double time;
        bool started;
        Ease ease = Ease.OutQuad;
        Action onComplete;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTweenComponent.Add(this);
        }

        /// <summary>
        /// These return Tweener, while DOTween's setting methods are generic extensions that return
        /// the tween's own type, so a chain begun on a TweenerCore ends typed as Tweener;
        /// OnComplete takes an Action where DOTween takes a TweenCallback.
        /// </summary>
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetRelative() { relative = true; return this; }
        public Tweener OnComplete(Action action) { onComplete = action; return this; }

        /// <summary>Stops the tween where it is, without completing it.</summary>
        public void Kill() => alive = false;

        private protected virtual void Startup() { }
        private protected virtual void Apply(float eased, bool done) { }

        internal void Step(float deltaTime)
        {
            if (!alive || Time.frameCount == createdFrame) return;
            if (target is UnityEngine.Object o && o == null)
            {
                alive = false;
                return;
            }
            time += deltaTime;
            if (time < delay - 1e-6) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            double t = duration > 0 ? (time - delay) / duration : 1;
            bool done = t >= 1 - 1e-5;
            Apply(done ? 1 : Easing.Evaluate(ease, (float)t), done);
            if (!done) return;
            alive = false;
            onComplete?.Invoke();
        }
    }

    static class Easing
    {
        const float c1 = 1.70158f, c3 = c1 + 1;

        internal static float Evaluate(Ease ease, float t) => ease switch
        {
            Ease.InQuad => t * t,
            Ease.OutQuad => 1 - (1 - t) * (1 - t),
            Ease.InCubic => t * t * t,
            Ease.InQuint => MathF.Pow(t, 5),
            Ease.OutQuint => 1 - MathF.Pow(1 - t, 5),
            Ease.InOutQuint => t < 0.5f ? 16 * MathF.Pow(t, 5) : 1 - MathF.Pow(2 - 2 * t, 5) / 2,
            Ease.InExpo => t == 0 ? 0 : MathF.Pow(2, 10 * t - 10),
            Ease.OutExpo => 1 - MathF.Pow(2, -10 * t),
            Ease.OutCirc => MathF.Sqrt(1 - (t - 1) * (t - 1)),
            Ease.InBack => c3 * t * t * t - c1 * t * t,
            Ease.OutBack => 1 + c3 * MathF.Pow(t - 1, 3) + c1 * (t - 1) * (t - 1),
            Ease.OutElastic => t == 0 ? 0 : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1,
            Ease.OutBounce => OutBounce(t),
            _ => t,
        };

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            V3(null, getter, setter, endValue, duration);

        /// <summary>Kills every live tween of the target, without completing it.</summary>
        public static void Kill(object target)
        {
            // DOTween's Kill takes an optional complete flag and matches tweens by target or id;
            // here there is no flag, only the target is compared, and each matching tween stops
            // where it is without jumping to its end value.
            foreach (var tween in DOTweenComponent.Tweens)
            {
                if (Equals(tween.target, target)) tween.Kill();
            }
        }

        internal static TweenerCore<float, float, FloatOptions> F(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
    }

    /// <summary>
    /// DelayedCall counts its delay on Time.deltaTime, so it stretches and shrinks with
    /// Time.timeScale, whereas DOTween's DelayedCall ignores the time scale unless told otherwise.
    /// </summary>
    public static class DOVirtual
    {
        /// <summary>Calls the callback once the delay has passed.</summary>
        public static Tweener DelayedCall(float delay, Action callback) => new Tweener(null, 0).SetDelay(delay).OnComplete(callback);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove, DOMoveX/Y/Z and DOLocalMove take an optional snapping flag that rounds
        /// to whole values; these take none.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.V3(target, () => target.position, v => target.position = v, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveZ(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.position.z, z => target.position = new Vector3(target.position.x, target.position.y, z), endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleZ(this Transform target, float endValue, float duration) =>
            DOTween.F(target, () => target.localScale.z, z => target.localScale = new Vector3(target.localScale.x, target.localScale.y, z), endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.F(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        /// <summary>Kills the target's tweens, without completing them.</summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);
    }
}
