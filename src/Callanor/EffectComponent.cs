/*
 * Owns the list of live effects: Create registers a new Effect under the "Effect" group, and each
 * frame Update asks every effect whether it is finished, destroying and removing those that are.
 * Delete only marks an effect; its removal happens on a later Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class EffectComponent : GameFrameworkComponent
    {
        protected override void Awake()
        {
            base.Awake();
        }

        private void OnDestroy()
        {
            if (null != mEffects)
                mEffects.Clear();
        }

        private void OnApplicationQuit()
        {
            mEffects = null;
        }

        private void OnApplicationPause(bool pause)
        {
        }

        public Effect Create(Effect.EffConfig cfg)
        {
            // Any Group set by the caller is overwritten.
            cfg.Group = "Effect";

            var eff = new Effect(cfg);
            mEffects.Add(eff);

            return eff;
        }

        public void PauseAll()
        {
            for (int i = 0, cnt = mEffects.Count; i < cnt; i++)
            {
                mEffects[i].Pause();
            }
        }

        public void ResumeAll()
        {
            for (int i = 0, cnt = mEffects.Count; i < cnt; i++)
            {
                mEffects[i].Resume();
            }
        }

        protected void Update()
        {
            // Walking backwards keeps RemoveAt from shifting an unvisited effect into the current
            // index.
            for (int i = mEffects.Count - 1; i >= 0; i--)
            {
                if (mEffects[i].Update())
                {
                    mEffects[i].Destroy();
                    mEffects.RemoveAt(i);
                }
            }
        }

        public void Delete(Effect eff, bool rightnow = true)
        {
            eff.DoDelete(rightnow);
        }

        public void Clear()
        {
            // Every effect is destroyed here, finished or not, so each one's OnStop callback runs.
            for (int i = 0, cnt = mEffects.Count; i < cnt; i++)
            {
                mEffects[i].Destroy();
            }
            mEffects.Clear();
        }

        private List<Effect> mEffects = new List<Effect>();
    }
}
