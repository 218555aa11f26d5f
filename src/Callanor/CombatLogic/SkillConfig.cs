namespace Callanor.CombatLogic
{
    public enum SkillTriggerType
    {
        Ready,
    }

    public enum SkillAffectType
    {
        Damage,
        Effect,
    }

    /// <summary>
    /// A skill: its animation, cooldown and cast length, and the actions fired at their Time into
    /// the cast, each applying its affects.
    /// </summary>
    public class SkillConfig
    {
        public string AnimationName;
        public SkillTriggerType TriggerType;
        public float CD;
        public float Duration;
        public int ActiveCount;
        public ActionConfig[] Actions;

        public class ActionConfig
        {
            public string ActionName;
            public float Time;
            public AffectConfig[] Affects;
        }

        public abstract class AffectConfig
        {
            public abstract SkillAffectType GetAffectType();

            /// <summary>
            /// A persistent affect stays with the skill and is updated until it ends.
            /// </summary>
            public virtual bool IsPersistent()
            {
                return false;
            }
        }

        public class AffectConfig_Damage : AffectConfig
        {
            public float Damage;

            public override SkillAffectType GetAffectType()
            {
                return SkillAffectType.Damage;
            }
        }

        public class AffectConfig_Effect : AffectConfig
        {
            public float Duration;

            public override SkillAffectType GetAffectType()
            {
                return SkillAffectType.Effect;
            }

            public override bool IsPersistent()
            {
                return true;
            }
        }
    }
}
