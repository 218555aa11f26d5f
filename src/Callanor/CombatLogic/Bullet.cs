/*
 * Flies a pooled projectile entity from its caster to a target over a fixed duration, then fires a
 * hit callback. Init loads the effect asset, Start arms the bullet at the caster's position, and
 * Update, called each frame, moves it toward the target's current position. Update stops it on
 * arrival or when the caster dies. Active state is tracked apart from the entity, so a SetActive
 * made before loading is applied in OnCreate.
 */
using System;
using GameFramework;
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class Bullet : IReference
    {
        public Fighter mCaster;
        public Fighter mTarget;

        private NormalEntity mEntity;

        private bool mActive;
        private TrailRenderer mRenderer;

        private float mDuration;
        private float mTime;
        private Vector3 mStartPos;
        private Vector3 mDestPos;

        private Action OnHit;


        public void Init(Fighter caster, string asset, float duration)
        {
            mCaster = caster;
            mDuration = duration;
            CEntity.Config config = ReferencePool.Acquire<CEntity.Config>();
            config.Asset = asset;
            config.Group = "Effect";
            config.OnCreate = OnCreate;
            mEntity = NormalEntity.Create(config);
            mActive = false;
        }

        public void Clear()
        {
            mRenderer = null;
            OnHit = null;
            mActive = false;
            mEntity.Destroy();
            mCaster = null;
            mTarget = null;
        }

        /// <summary>
        /// Runs when the asset finishes loading: it picks up the trail renderer, if there is one,
        /// and applies whatever active state was set in the meantime.
        /// </summary>
        public void OnCreate()
        {
            mRenderer = mEntity.GetUnit().GetComponentInChildren<TrailRenderer>();
            mEntity.SetActive(mActive);
        }

        public bool IsActive()
        {
            return mActive;
        }

        public void SetActive(bool active)
        {
            if (mActive != active)
            {
                mActive = active;
                if (mEntity.IsLoaded())
                {
                    mEntity.SetActive(mActive);
                }
            }
        }

        /// <summary>
        /// Ignored when the caster is missing or dead, or while a flight is already in progress.
        /// Clearing the trail stops the previous flight's streak from being drawn across to the new
        /// start point.
        /// </summary>
        public void Start(Fighter target, Action onHit = null)
        {
            if (mCaster == null || mCaster.IsDead())
            {
                return;
            }

            if (!mActive)
            {
                mEntity.SetActive(true);
                mActive = true;
                mTarget = target;
                mStartPos = mCaster.GetFighterPos();
                mEntity.SetPosition(mStartPos);
                if (mRenderer != null)
                {
                    mRenderer.Clear();
                }

                mTime = 0;
                OnHit = onHit;
            }
        }

        public void Stop()
        {
            if (mActive)
            {
                mEntity.SetActive(false);
                mActive = false;
            }

            mTarget = null;
        }

        /// <summary>
        /// Re-reads the target position each frame, so the bullet homes in; with no target, the
        /// destination stays at its last value. Example: with a duration of 0.5 s, after 0.2 s t is
        /// 0.4 and the bullet sits 40% of the way. t is clamped at 1, and on the frame where the
        /// time reaches the duration, OnHit runs and then Stop.
        /// </summary>
        public void Update()
        {
            if (!mActive)
            {
                return;
            }

            if (mCaster == null || mCaster.IsDead())
            {
                Stop();
                return;
            }

            if (mTarget != null)
            {
                mDestPos = mTarget.GetFighterPos();
            }

            mTime += Time.deltaTime;
            float t = Mathf.Clamp01(mTime / mDuration);
            Vector3 pos = Vector3.Lerp(mStartPos, mDestPos, t);
            mEntity.SetPosition(pos);
            mEntity.LookAt(mDestPos);

            if (mTime >= mDuration)
            {
                if (OnHit != null)
                {
                    OnHit();
                }

                Stop();
            }
        }
    }
}
