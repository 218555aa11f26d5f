// Stand-in for the DOTween tween library (DG.Tweening), advanced by the engine loop (written from its callers in src/).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Moves its target's local scale linearly from the value at creation to the end value.
    /// </summary>
    public class Tweener
    {
        internal readonly Transform mTarget;
        private readonly Vector3 mFrom;
        private readonly Vector3 mTo;
        private readonly float mDuration;
        private float mElapsed;
        private TweenCallback mOnComplete;
        internal bool mKilled;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            mTarget = target;
            // DOTween reads the start value when the tween first starts up, not when it is
            // created.
            mFrom = target.localScale;
            mTo = to;
            mDuration = duration;
        }

        public bool IsActive()
        {
            return !mKilled;
        }

        public void Kill(bool complete = false)
        {
            if (!mKilled && complete)
            {
                Apply(1f);
            }
            mKilled = true;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            mOnComplete = action;
            return this;
        }

        internal void Update(float dt)
        {
            if (!mTarget)
            {
                mKilled = true;
                return;
            }
            mElapsed += dt;
            Apply(mDuration > 0f ? mElapsed / mDuration : 1f);
        }

        private void Apply(float t)
        {
            // The change here is linear, whereas DOTween's default ease is OutQuad.
            mTarget.localScale = Vector3.Lerp(mFrom, mTo, t);
            if (t >= 1f)
            {
                mKilled = true;
                mOnComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        private static readonly List<Tweener> sTweens = new List<Tweener>();

        /// <summary>
        /// Scales to endValue over duration seconds of scaled time; replaces any running tween
        /// on the same transform.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            // DOTween leaves other tweens on the same target running, whereas this stub kills them
            // first.
            foreach (Tweener old in sTweens)
            {
                if (old.mTarget == target)
                {
                    old.mKilled = true;
                }
            }
            sTweens.RemoveAll(t => t.mKilled);
            var tween = new Tweener(target, new Vector3(endValue, endValue, endValue), duration);
            sTweens.Add(tween);
            return tween;
        }

        internal static void Tick(float dt)
        {
            foreach (Tweener t in sTweens.ToArray())
            {
                if (!t.mKilled)
                {
                    t.Update(dt);
                }
            }
            sTweens.RemoveAll(t => t.mKilled);
        }

        internal static void Clear()
        {
            sTweens.Clear();
        }
    }
}
