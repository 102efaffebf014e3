// Stand-in for the tween library (DOTween, namespace DG.Tweening). Not the real library: a tween
// moves its target from where it was to the end value over its duration, frame by frame on the
// engine's clock, and calls OnComplete once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        readonly Transform target;
        readonly float duration;
        readonly Action<float> apply;
        Action done;
        float elapsed;

        internal Tween(Transform target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            active.Add(this);
        }

        public Tween OnComplete(Action action)
        {
            done = action;
            return this;
        }

        internal static void Tick()
        {
            foreach (var t in active.ToArray())
            {
                if (t.target == null)
                {
                    active.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                // Progress is linear in elapsed time with no easing, where DOTween applies its
                // default ease, OutQuad, unless another is set.
                float f = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                Engine.Safe(() => t.apply(f));
                if (f < 1) continue;
                active.Remove(t);
                if (t.done != null) Engine.Safe(t.done);
            }
        }
    }

    public static class TransformTweens
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return new Tween(target, duration, f => target.position = Vector3.Lerp(start, endValue, f));
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return new Tween(target, duration, f => target.localPosition = Vector3.Lerp(start, endValue, f));
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.y;
            return new Tween(target, duration, f =>
            {
                Vector3 p = target.localPosition;
                p.y = start + (endValue - start) * f;
                target.localPosition = p;
            });
        }

        public static Tween DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.localRotation;
            return new Tween(target, duration, f => target.localRotation = Quaternion.Lerp(start, endValue, f));
        }
    }
}
