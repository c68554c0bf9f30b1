// Small working replacement of DOTween (not DOTween itself): position and scale tweens with their
// ease and completion callback, played frame by frame by the Unity engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
    }

    /// <summary>Moves a value from what it is when the tween starts to the end value, which is set exactly at the end.</summary>
    public class Tweener : Tween
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 end;
        private readonly float duration;
        private Vector3 start;
        private float elapsed = -1;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Plays one frame; true when the tween has reached its end.</summary>
        internal bool Step(float deltaTime)
        {
            if (elapsed < 0)
            {
                start = getter();
                elapsed = 0;
            }
            elapsed += deltaTime;
            float t = Math.Min(1, elapsed / duration);
            setter(t >= 1 ? end : start + (end - start) * (ease == Ease.Linear ? t : t * (2 - t)));
            return t >= 1;
        }
    }

    /// <summary>Drives the tweens from a hidden GameObject, made on first use and again after a scene load.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            instance.tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (this == null)
                    return;
                if (tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                        tween.onComplete();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(() => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(() => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
    }

    public static class TweenSettingsExtensions
    {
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
}
