/*
 * Timed skill built from a SkillConfig. StartSkill begins a cast and runs the actions set at time
 * zero. UpdateSkill runs each later action on the frame the cast time first reaches it, and
 * StopSkillCast ends the cast and starts the cooldown. Update counts the cooldown down while it is
 * positive and advances the cast only after it runs out. Each frame it also ticks the persistent
 * affects and deletes each one once its Update reports it done.
 */
using System.Collections.Generic;

namespace Callanor.CombatLogic
{
    public class Skill
    {
        public SkillConfig mConfig;

        public bool IsCasting { get; set; }

        public float CD { get; set; }

        public float Duration { get; set; }

        public int ActiveCount { get; set; }

        private List<SkillAffect> mActiveAffects = new List<SkillAffect>();

        public Skill(SkillConfig config)
        {
            mConfig = config;
        }

        public void Update(float dt)
        {
            if (CD > 0)
            {
                CD -= dt;
            }
            else
            {
                UpdateSkill(dt);
            }
            UpdateAffect(dt);
        }

        public void Reset()
        {
            IsCasting = false;
            ActiveCount = 0;
            // A CD of -1 means the skill is ready straight away.
            CD = -1;
        }

        /// <summary>
        /// A config ActiveCount or CD of zero or less means no limit of that kind.
        /// </summary>
        public bool IsReady()
        {
            if (IsCasting)
            {
                return false;
            }
            //不能放大于_config.activeCount的技能
            if (mConfig.ActiveCount > 0 && ActiveCount >= mConfig.ActiveCount)
                return false;

            //冷却时间未到的不能放
            if (mConfig.CD > 0 && CD > 0)
                return false;

            return true;
        }

        public bool StartSkill()
        {
            IsCasting = true;
            Duration = 0;
            ActiveCount++;

            foreach (var actionConfig in mConfig.Actions)
            {
                if (object.Equals(actionConfig.Time, 0f))
                {
                    CreateAffect(actionConfig);
                }
            }

            return true;
        }

        public void UpdateSkill(float dt)
        {
            if (!IsCasting)
                return;

            float prevDuration = Duration;
            Duration += dt;

            foreach (var actionConfig in mConfig.Actions)
            {
                if (object.Equals(actionConfig.Time, 0))
                    continue;

                // Example: an action at 0.5 s, with frames ending at 0.4 and 0.6, runs on the
                // second frame only, so each timed action fires once per cast.
                if (prevDuration < actionConfig.Time && Duration >= actionConfig.Time)
                {
                    CreateAffect(actionConfig);
                }
            }
        }

        public void StopSkillCast()
        {
            IsCasting = false;
            Duration = 0;
            CD = mConfig.CD;
        }

        private void CreateAffect(SkillConfig.ActionConfig action)
        {
            foreach (var aff_config in action.Affects)
            {
                var affect = SkillAffect.Create(aff_config);

                // Persistent affects stay in the list for UpdateAffect to tick. One-shot affects
                // run and go back to the pool at once.
                if (affect.IsPersistent())
                {
                    mActiveAffects.Add(affect);
                    affect.Run();
                }
                else
                {
                    affect.Run();
                    SkillAffect.Delete(affect);
                }
            }
        }

        public void UpdateAffect(float dt)
        {
            // Walks backwards so RemoveAt does not shift entries still to be visited.
            for (int i = mActiveAffects.Count - 1; i >= 0; i--)
            {
                var aff = mActiveAffects[i];
                if (aff.Update(dt))
                {
                    SkillAffect.Delete(aff);
                    mActiveAffects.RemoveAt(i);
                }
            }
        }
    }
}
