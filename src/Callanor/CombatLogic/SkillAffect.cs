/*
 * Pooled effects that a skill spawns from its affect configs. Create picks the subclass by the
 * config's affect type and takes it from ReferencePool, and Delete hands it back. The base class
 * is one-shot: it is not persistent, and its Update reports done at once. The damage affect only
 * logs its amount when it runs. The effect affect counts time from Run and reports done once its
 * configured duration has passed.
 */
using GameFramework;
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class SkillAffect : IReference
    {

        /// <summary>
        /// Damage and Effect configs produce their affect; any other type gives null.
        /// </summary>
        public static SkillAffect Create(SkillConfig.AffectConfig config)
        {
            if (config.GetAffectType() == SkillAffectType.Damage)
            {
                var damage = ReferencePool.Acquire<SkillAffect_Damage>();
                damage.Init(config as SkillConfig.AffectConfig_Damage);
                return damage;
            }
            if (config.GetAffectType() == SkillAffectType.Effect)
            {
                var effect = ReferencePool.Acquire<SkillAffect_Effect>();
                effect.Init(config as SkillConfig.AffectConfig_Effect);
                return effect;
            }
            return null;
        }

        public static void Delete(SkillAffect affect)
        {
            ReferencePool.Release(affect);
        }


        public virtual void Clear()
        {
        }

        public virtual bool IsPersistent()
        {
            return false;
        }

        public virtual void Run()
        {
        }

        /// <summary>
        /// Returning true means finished, which tells Skill.UpdateAffect to delete the affect.
        /// </summary>
        public virtual bool Update(float dt)
        {
            return true;
        }
    }

    public class SkillAffect_Damage : SkillAffect
    {
        private SkillConfig.AffectConfig_Damage mCfg;


        public override void Clear()
        {
        }

        public void Init(SkillConfig.AffectConfig_Damage config)
        {
            mCfg = config;
        }

        public override bool IsPersistent()
        {
            // The config decides persistence. A kept damage affect uses the base Update and
            // finishes on its first tick.
            return mCfg.IsPersistent();
        }

        public override void Run()
        {
            Debug.Log("Damage:" + mCfg.Damage);
        }
    }

    public class SkillAffect_Effect : SkillAffect
    {
        private SkillConfig.AffectConfig_Effect mCfg;

        private float mTime;

        public override void Clear()
        {
        }

        public void Init(SkillConfig.AffectConfig_Effect config)
        {
            mCfg = config;
        }

        public override bool IsPersistent()
        {
            return mCfg.IsPersistent();
        }

        public override void Run()
        {
            mTime = 0;
        }

        /// <summary>
        /// Example: with a Duration of 1.0 and frames of 0.4 s, it finishes on the third update, at
        /// 1.2.
        /// </summary>
        public override bool Update(float dt)
        {
            mTime += dt;

            if (mTime >= mCfg.Duration)
                return true;

            return false;
        }
    }
}
