// Stand-in for DOTween (DG.Tweening): tweens of a Transform's scale that advance with the frames,
// loop, ease, play in sequence, die with a linked GameObject and run OnKill when they end or are killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutExpo
    }

    public enum LoopType
    {
        Yoyo
    }

    public enum ShakeRandomnessMode
    {
        Full
    }

    public class Tween
    {
        internal float duration, time;
        internal int loops = 1;
        internal bool yoyo, alive = true;
        internal Ease? ease;
        internal Action onKill;
        internal GameObject link;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;

        /// <summary>
        /// begin reads the start values when the tween first plays and returns what sets a fraction.
        /// </summary>
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            DOTween.tweens.Add(this);
        }

        internal virtual void Goto(float position)
        {
            apply ??= begin();
            apply(duration > 0 ? Math.Min(position / duration, 1) : 1);
        }

        internal void Update(float deltaTime)
        {
            if (link != null && link.destroyed)
            {
                this.Kill();
                return;
            }
            time += deltaTime;
            if (loops >= 0 && time >= duration * loops)
            {
                Goto(float.MaxValue);
                this.Kill();
                return;
            }
            var position = time % duration;
            if (yoyo && (int)(time / duration) % 2 == 1)
            {
                position = duration - position;
            }
            // With no ease set, the position passes through unchanged, giving a linear tween,
            // whereas DOTween's default ease is OutQuad.
            Goto(ease == Ease.OutExpo ? duration * (1 - MathF.Pow(2, -10 * position / duration)) : position);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();

        internal Sequence() : base(0, null) { }

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add(tween);
            duration += tween.duration;
            return this;
        }

        internal override void Goto(float position)
        {
            foreach (var item in items)
            {
                if (position < 0)
                {
                    return;
                }
                item.Goto(Math.Min(position, item.duration));
                position -= item.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>
        /// Tweens advance only when Engine.Frame calls this, by its fixed frame length, rather than
        /// on their own each frame as in DOTween.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.alive)
                {
                    tween.Update(deltaTime);
                }
            }
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Safe on null and on a dead tween; runs OnKill once.
        /// </summary>
        public static void Kill(this Tween tween)
        {
            if (tween == null || !tween.alive)
            {
                return;
            }
            tween.alive = false;
            DOTween.tweens.Remove(tween);
            tween.onKill?.Invoke();
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetLink<T>(this T tween, GameObject gameObject) where T : Tween
        {
            tween.link = gameObject;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.yoyo = loopType == LoopType.Yoyo;
            return tween;
        }

        public static T OnKill<T>(this T tween, Action action) where T : Tween
        {
            tween.onKill = action;
            return tween;
        }

        public static Tween DOScale(this Transform transform, Vector3 endValue, float duration) => new Tween(duration, () =>
        {
            var start = transform.localScale;
            return f => transform.localScale = new Vector3(start.x + (endValue.x - start.x) * f, start.y + (endValue.y - start.y) * f, start.z + (endValue.z - start.z) * f);
        });

        public static Tween DOScaleY(this Transform transform, float endValue, float duration) => new Tween(duration, () =>
        {
            var start = transform.localScale.y;
            return f => transform.localScale = transform.localScale with { y = start + (endValue - start) * f };
        });

        /// <summary>
        /// Shakes every axis by up to strength at random, fading out to the start scale.
        /// </summary>
        public static Tween DOShakeScale(this Transform transform, float duration, float strength, int vibrato, float randomness, bool fadeOut, ShakeRandomnessMode randomnessMode) => new Tween(duration, () =>
        {
            // vibrato, randomness and randomnessMode are ignored, so each frame takes a fresh
            // random offset on every axis; DOTween uses them to shape the shake.
            var start = transform.localScale;
            return f =>
            {
                var k = f >= 1 ? 0 : strength * (fadeOut ? 1 - f : 1);
                transform.localScale = new Vector3(start.x + k * Shake(), start.y + k * Shake(), start.z + k * Shake());
            };
        });

        private static float Shake() => (float)Random.Shared.NextDouble() * 2 - 1;
    }
}
