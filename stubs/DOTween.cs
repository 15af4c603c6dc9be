// Stand-in for the tween library DOTween (namespace DG.Tweening), which cannot be had here: a small
// working replacement with the members the scripts call. Tweens run each engine frame on scaled
// time, from the value at their start to the end value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutQuad, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { FastBeyond360 }

    public delegate void TweenCallback();

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        static Tween()
        {
            Engine.FrameEnded += UpdateAll;
        }

        internal object target;
        internal float duration, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed, started;
        internal Action begin;
        internal Action<float> apply;

        internal static T Run<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        internal static void KillTarget(object target)
        {
            foreach (Tween tween in running)
            {
                if (ReferenceEquals(tween.target, target)) tween.killed = true;
            }
        }

        static void UpdateAll()
        {
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.killed && tween.target is UnityEngine.Object obj && obj == null) tween.killed = true;
                if (!tween.killed) tween.Advance(Time.deltaTime);
            }
            running.RemoveAll(t => t.killed);
        }

        void Advance(float deltaTime)
        {
            if (!started)
            {
                started = true;
                begin();
            }
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                completedLoops++;
                if ((loops != -1 && completedLoops >= loops) || duration <= 0)
                {
                    apply(Eased(Progress(1f, completedLoops - 1)));
                    killed = true;
                    if (onComplete != null)
                    {
                        try
                        {
                            onComplete();
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogException(e);
                        }
                    }
                    return;
                }
                elapsed -= duration;
            }
            apply(Eased(Progress(elapsed / duration, completedLoops)));
        }

        /// <summary>Yoyo plays every second loop backwards.</summary>
        float Progress(float t, int loop) => loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t;

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                default: return t;
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, Func<T, float, T> at, float duration)
        {
            Tweener tweener = new Tweener { target = target, duration = duration };
            T start = default(T);
            tweener.begin = () => start = get();
            tweener.apply = t => set(at(start, t));
            return Run(tweener);
        }

        internal static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration) =>
            To(target, get, set, (start, t) => start + (end - start) * t, duration);

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            To(target, get, set, (start, t) => start + (end - start) * t, duration);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops without end.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Does nothing on a null tween, as in the library.</summary>
        public static void Kill(this Tween tween)
        {
            if (tween != null) tween.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweener.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Stops every tween of the target.</summary>
        public static void DOKill(this Component target) => Tween.KillTarget(target);

        /// <summary>Swings the scale by punch and back, dying out, ending where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
            Oscillate(target, punch, duration, vibrato).SetEase(Ease.Linear);

        /// <summary>Shakes the scale by up to strength, dying out, ending where it began.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness) =>
            Oscillate(target, new Vector3(strength, strength, strength), duration, vibrato).SetEase(Ease.Linear);

        /// <summary>
        /// Punch and shake both come here, so elasticity and randomness are ignored and a shake is
        /// the same fading sine swing as a punch, unlike DOTween, whose shake moves randomly.
        /// </summary>
        static Tweener Oscillate(Transform target, Vector3 amount, float duration, int vibrato) =>
            Tweener.To(target, () => target.localScale, v => target.localScale = v,
                (start, t) => start + amount * ((1 - t) * (float)Math.Sin(t * vibrato * Math.PI)), duration);

        /// <summary>FastBeyond360 turns the whole angle, past 360 degrees.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Tweener.To(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                (start, t) => start + (endValue - start) * t, duration);

        /// <summary>Tweens a named colour of the material.</summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration) =>
            Tweener.To(target, () => target.GetColor(property), c => target.SetColor(property, c),
                (start, t) => new Color(start.r + (endValue.r - start.r) * t, start.g + (endValue.g - start.g) * t,
                    start.b + (endValue.b - start.b) * t, start.a + (endValue.a - start.a) * t), duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Tweener.To(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration) =>
            Tweener.To(target, () => target.pitch, v => target.pitch = v, endValue, duration);
    }
}
