// Stand-in for DOTween's Tween, Tweener and TweenCallback (DG.Tweening): tweens run on the engine stand-in's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        static readonly List<Tween> live = new List<Tween>();
        static bool hooked;

        protected bool finished;

        protected Tween()
        {
            if (!hooked)
            {
                hooked = true;
                Engine.FrameUpdate += UpdateAll;
            }
            live.Add(this);
        }

        /// <summary>True from creation until the tween completes or is killed.</summary>
        public bool IsPlaying() { return !finished; }

        public void Kill()
        {
            finished = true;
            live.Remove(this);
        }

        /// <summary>Moves the tween by dt seconds; returns true when it has reached its end.</summary>
        internal abstract bool Advance(float dt);

        internal abstract void Complete();

        static void UpdateAll()
        {
            // A copy, since completion callbacks may start or kill tweens.
            foreach (Tween tween in live.ToArray())
            {
                if (tween.finished) continue;
                if (tween.Advance(Time.deltaTime))
                {
                    tween.Kill();
                    tween.Complete();
                }
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly float duration;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Vector3> endFrom;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        bool started;
        float elapsed;
        Vector3 from, to;

        /// <summary>endFrom gives the end value from the start value, read when the tween first updates.</summary>
        internal Tweener(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> endFrom)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endFrom = endFrom;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal override bool Advance(float dt)
        {
            if (target == null)
            {
                // The target was destroyed: stop quietly, without completing.
                Kill();
                return false;
            }
            if (!started)
            {
                started = true;
                from = getter();
                to = endFrom(from);
            }
            elapsed += dt;
            // A little slack so that frame times summing to the duration end it on that frame.
            if (elapsed >= duration - 1e-4f)
            {
                setter(to);
                return true;
            }
            setter(from + (to - from) * EaseCurve.Evaluate(ease, elapsed / duration));
            return false;
        }

        internal override void Complete()
        {
            if (onComplete == null) return;
            try
            {
                onComplete();
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
    }
}
