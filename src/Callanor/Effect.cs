/*
 * Runs one particle effect entity and decides, frame by frame, when it should be removed. OnShow
 * saves the original scale and each child particle system's emission flag, then derives a
 * lifetime. Update advances a timer and returns true once that lifetime is used up or a delete was
 * requested. Looping effects, and effects with no particle systems, do not advance the timer until
 * DoDelete(false), so they live until deleted. Destroy runs OnStop, passes the saved scale back to
 * SetScale, puts back the emission flags and clears the timer, pause and delete flags before
 * base.Destroy.
 */
using System;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class Effect : CEntity
    {
        /// <summary>
        /// Creation settings; Clear resets every field declared here to its default after the base
        /// Config has been cleared.
        /// </summary>
        public class EffConfig : Config
        {
            public string Name;
            public CEntity Parent;
            public Action OnStop;
            /// <summary>
            /// Lower bound in seconds for the lifetime; for loops it is also the least time they
            /// linger after DoDelete(false).
            /// </summary>
            public float CustomDuration = 0f;
            public int Layer = 0;

            public override void Clear()
            {
                base.Clear();

                OnStop = null;
                Name = null;
                Parent = null;
                CustomDuration = 0f;
                Layer = 0;
            }
        }

        public Effect(EffConfig cfg) : base(cfg)
        {
            mEffCfg = cfg;
            mParticleSystems = null;
            mPause = false;
            mCurTime = 0;
            mIsDelete = false;
            mWaitDelete = false;
            mOrignalScale = Vector3.zero;
            mDuration = 0;
            mIsLoop = false;
        }

        public override void Destroy()
        {
            if (null != mEffCfg.OnStop)
                mEffCfg.OnStop();
            mEffCfg = null;
            DetachParent(null);

            // A zero vector marks that no scale was recorded, so a genuinely zero original scale
            // is never put back.
            if (mOrignalScale != Vector3.zero)
            {
                SetScale(mOrignalScale);
                mOrignalScale = Vector3.zero;
            }

            if (null != mParticleSystems)
            {
                // Puts back the emission flags saved in _initTotalDuration, undoing the
                // _enableEmit(false) done by DoDelete.
                for (var i = 0; i < mParticleSystems.Length; i++)
                {
                    var emit = mParticleSystems[i].emission;
                    emit.enabled = mEnableParticleSystems[i];
                }
            }
            mParticleSystems = null;
            mEnableParticleSystems = null;
            mPause = false;
            mCurTime = 0;
            mIsDelete = false;
            mWaitDelete = false;

            base.Destroy();
        }

        public override void OnShow(CEntityLogic ent)
        {
            mOrignalScale = ent.transform.localScale;
            if (null != mEffCfg.Parent)
            {
                AttachParent(mEffCfg.Parent);
            }

            base.OnShow(ent);
            if (null != mEffCfg.Name)
            {
                SetName(mEffCfg.Name);
            }

            // The particle systems are only gathered when mUnit exists, so the duration is
            // computed here on show, and mCurTime restarts at 0 for each show.
            _initTotalDuration();
            mCurTime = 0;
            if (mIsLoop && mEffCfg.CustomDuration == 0)
                Log.Error("loop effect need manual varify duration", GetName());
        }

        void _initTotalDuration()
        {
            if (null == mUnit)
                return;

            // GetComponentsInChildren without includeInactive skips inactive objects, so only
            // active systems count; finding none makes the effect count as looping.
            mParticleSystems = mUnit.gameObject.GetComponentsInChildren<ParticleSystem>();
            if (mParticleSystems.Length == 0)
                mIsLoop = true;

            mEnableParticleSystems = new bool[mParticleSystems.Length];
            for (int i = 0, cnt = mParticleSystems.Length; i < cnt; i++)
            {
                ParticleSystem ps = mParticleSystems[i];
                mEnableParticleSystems[i] = ps.emission.enabled;

                var render = ps.transform.GetComponent<ParticleSystemRenderer>();
                if (null != render && render.enabled)
                {
                    if (mEffCfg.Layer != 0)
                        ps.gameObject.layer = mEffCfg.Layer;
                    if (ps.main.loop)
                        mIsLoop = true;

                    if (ps.emission.enabled)
                    {
                        // Example: delays 0.5 and 0 with lifetimes 1.5 and 3 give 2 and 3 seconds;
                        // the larger wins, so mDuration is 3 unless CustomDuration is bigger.
                        var time = ps.main.startDelay.Evaluate(0) + ps.main.startLifetime.Evaluate(0);
                        mDuration = Mathf.Max(mDuration, time);
                    }
                }
            }
            mDuration = Mathf.Max(mDuration, mEffCfg.CustomDuration);
        }

        public bool Update()
        {
            // The delete flag is checked first so an immediate delete takes effect even while
            // paused or still loading.
            if (mIsDelete)
                return true;
            if (mPause || !IsLoaded())
                return false;
            // Loops keep mCurTime at 0 until DoDelete(false); after that they run mDuration more
            // seconds, 3 in the example above, while the stopped emitters let live particles
            // finish.
            if (mIsLoop && !mWaitDelete)
                return false;

            mCurTime += Time.deltaTime;
            return mCurTime >= mDuration;
        }

        public void DoDelete(bool rightnow)
        {
            _enableEmit(false);

            // Emission is switched off in every case; a non-looping effect not deleted right now
            // simply keeps counting down to mDuration.
            if (rightnow)
                mIsDelete = true;
            else if (mIsLoop)
                mWaitDelete = true;
            else
                Log.Warning("delete noloop effect until particles done. unnecessary operator???");
        }

        public void Pause()
        {
            mPause = true;

            if (null != mParticleSystems)
            {
                for (int i = 0, cnt = mParticleSystems.Length; i < cnt; i++)
                {
                    ParticleSystem ps = mParticleSystems[i];
                    ps.Pause();
                }
            }
        }

        public void Resume()
        {
            mPause = false;

            if (null != mParticleSystems)
            {
                for (int i = 0, cnt = mParticleSystems.Length; i < cnt; i++)
                {
                    ParticleSystem ps = mParticleSystems[i];
                    ps.Play();
                }
            }
        }

        void _enableEmit(bool value)
        {
            if (null != mParticleSystems)
            {
                for (int i = 0, cnt = mParticleSystems.Length; i < cnt; i++)
                {
                    ParticleSystem ps = mParticleSystems[i];
                    var emit = ps.emission;
                    emit.enabled = value;
                }

            }
        }

        EffConfig mEffCfg;

        ParticleSystem[] mParticleSystems;
        bool[] mEnableParticleSystems;

        bool mPause;

        float mDuration;
        bool mIsLoop;
        float mCurTime;

        bool mIsDelete;
        bool mWaitDelete;

        Vector3 mOrignalScale;
    }
}
