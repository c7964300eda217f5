// Stand-in for DOTween (DG.Tweening): a small working replacement. A tween starts on Play, moves its value
// from where it starts to its end over its duration after its delay; punch and shake end where they started;
// a sequence plays its inserted tweens at their positions. EngineLoop.Frame advances the playing tweens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutBack,
        InBack
    }

    public class Tween
    {
        internal GameObject target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal bool done;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Func<Vector3, float, Vector3> value;
        private bool begun;
        private Vector3 start;
        private Ease ease;
        private Action onComplete;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Unlike DOTween, where a new tween plays on its own by default, a tween built here stays
        /// idle until Play adds it to the playing list.
        /// </summary>
        public Tween Play()
        {
            DOTween.playing.Add(this);
            return this;
        }

        internal virtual void Goto(float time)
        {
            if (done || time < delay)
            {
                return;
            }
            if (!begun)
            {
                begun = true;
                start = get();
            }
            var k = Math.Min(1, (time - delay) / duration);
            const float s = 1.70158f;
            var eased = ease == Ease.OutBack ? 1 + (s + 1) * (k - 1) * (k - 1) * (k - 1) + s * (k - 1) * (k - 1)
                : ease == Ease.InBack ? (s + 1) * k * k * k - s * k * k : k;
            set(value(start, eased));
            if (k >= 1)
            {
                Finish();
            }
        }

        internal void Finish()
        {
            done = true;
            onComplete?.Invoke();
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        public Sequence Insert(float at, Tween tween)
        {
            items.Add((at, tween));
            duration = Math.Max(duration, at + tween.delay + tween.duration);
            return this;
        }

        /// <summary>
        /// A sequence's own ease is ignored here, so its items keep their own timing, whereas
        /// DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Goto(float time)
        {
            if (done || time < delay)
            {
                return;
            }
            items.ForEach(i => i.tween.Goto(time - delay - i.at));
            if (time - delay >= duration)
            {
                Finish();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void Update(float deltaTime)
        {
            foreach (var tween in playing.ToList())
            {
                tween.elapsed += deltaTime;
                if (!EngineLoop.Guard(() => tween.Goto(tween.elapsed)))
                {
                    tween.done = true;
                }
            }
            playing.RemoveAll(t => t.done);
        }
    }

    public static class ShortcutExtensions
    {
        private static readonly System.Random random = new System.Random();

        private static Tween To(Component target, Func<Vector3> get, Action<Vector3> set, float duration, Func<Vector3, float, Vector3> value)
        {
            return new Tween { target = target.gameObject, get = get, set = set, duration = duration, value = value };
        }

        private static Tween Position(Transform t, float duration, Func<Vector3, float, Vector3> value) => To(t, () => t.position, v => t.position = v, duration, value);

        private static Tween Scale(Transform t, float duration, Func<Vector3, float, Vector3> value) => To(t, () => t.localScale, v => t.localScale = v, duration, value);

        private static Func<Vector3, float, Vector3> Toward(Vector3 end) => (s, k) => s + (end - s) * k;

        public static Tween DOMove(this Transform t, Vector3 end, float duration) => Position(t, duration, Toward(end));

        public static Tween DOMoveY(this Transform t, float end, float duration) => Position(t, duration, (s, k) => new Vector3(s.x, s.y + (end - s.y) * k, s.z));

        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, duration, Toward(end));
        }

        public static Tween DOScale(this Transform t, Vector3 end, float duration) => Scale(t, duration, Toward(end));

        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato)
        {
            return Scale(t, duration, (s, k) => k >= 1 ? s : s + punch * (float)(Math.Sin(k * vibrato * Math.PI) * (1 - k)));
        }

        /// <summary>
        /// Vibrato, randomness and snapping have no effect here, whereas in DOTween vibrato and
        /// randomness set how often and how erratically the shake moves; this stub draws a fresh
        /// random offset each frame, fading to zero.
        /// </summary>
        public static Tween DOShakePosition(this Camera camera, float duration, Vector3 strength, int vibrato, float randomness, bool snapping = false)
        {
            return Position(camera.transform, duration, (s, k) => k >= 1 ? s : s + new Vector3(strength.x * Shake(), strength.y * Shake(), strength.z * Shake()) * (1 - k));
        }

        private static float Shake() => (float)(random.NextDouble() * 2 - 1);

        public static void DOComplete(this Component target)
        {
            DOTween.playing.Where(t => t.target == target.gameObject).ToList().ForEach(t => t.Goto(float.MaxValue));
        }
    }
}
