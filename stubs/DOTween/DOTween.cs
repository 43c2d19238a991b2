// Stand-in for DOTween (DG.Tweening), which no registry here serves: a small working replacement
// with only the members that the game calls. Tweens advance in scaled time inside the engine's
// frames, through a hidden persistent behaviour. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<T>(T value);

    public enum Ease { Unset, Linear, OutQuad }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration, delay, elapsed;
        internal Action<float> apply;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        float Eased(float t) { return ease == Ease.Linear ? t : t * (2 - t); }

        /// <summary>Returns true once the tween has ended.</summary>
        internal bool Advance(float dt)
        {
            if (hasTarget && target == null)
                return true;
            elapsed += dt;
            if (elapsed < delay)
                return false;
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            try
            {
                apply(t >= 1 ? 1 : Eased(t));
                if (t >= 1 && onComplete != null)
                    onComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
            return t >= 1;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        public static void Init() { Runner(); }

        /// <summary>Kills every tween without calling back.</summary>
        public static int KillAll()
        {
            int count = tweens.Count;
            tweens.Clear();
            return count;
        }

        static void Runner()
        {
            if (runner)
                return;
            runner = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(runner);
            runner.AddComponent<DOTweenComponent>();
        }

        /// <summary>The tween starts from the value at its creation; a destroyed target kills it.</summary>
        internal static Tween To(UnityEngine.Object target, float from, float to, float duration, Action<float> setter, bool snapping = false)
        {
            Runner();
            // The start value is read here, when the tween is created, whereas DOTween reads it
            // when the tween starts playing after its delay, so a value changed during the delay
            // is tweened from in the library but not here.
            var tween = new Tween
            {
                target = target,
                hasTarget = !ReferenceEquals(target, null),
                duration = duration,
                apply = t =>
                {
                    float v = from + (to - from) * t;
                    setter(snapping ? (float)Math.Round(v) : v);
                }
            };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float dt)
        {
            foreach (var tween in tweens.ToList())
                if (tweens.Contains(tween) && tween.Advance(dt))
                    tweens.Remove(tween);
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class DOVirtual
    {
        public static Tween Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(null, from, to, duration, v => onVirtualUpdate(v));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, target.position.x, endValue, duration, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, snapping);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, target.localPosition.x, endValue, duration, x => target.localPosition.x = x, snapping);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, target.localPosition.y, endValue, duration, y => target.localPosition.y = y, snapping);
        }

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = target.color;
            return DOTween.To(target, 0, 1, duration, t => target.color = Color.Lerp(from, endValue, t));
        }

        public static Tween DOFade(this Text target, float endValue, float duration)
        {
            return DOTween.To(target, target.color.a, endValue, duration, a => target.color.a = a);
        }
    }
}
