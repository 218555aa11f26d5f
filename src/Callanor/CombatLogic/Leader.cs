/*
 * Hero-led fighter. Every stat comes from the Hero object given as Proto. Init creates its
 * Entity3D at the army's anchor with no formation offset, since GetFighterLocalPos is not
 * overridden here. An ArmType of 2 makes it a ranged fighter with a bullet, and its state set
 * matches the base Fighter's.
 */
using GameFramework;
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class Leader : Fighter
    {
        private Hero mData;

        protected override void _createFighterStates()
        {
            if (null == mFighterStates)
            {
                mFighterStates = new State[]
                {
                    new IdleState(this),
                    new WalkState(this),
                    new AttackState(this),
                    new SkillState(this),
                    new VictoryState(this),
                    new DeadState(this),
                };
            }
        }

        public override float GetMaxHP()
        {
            return ((Hero)Proto).HP;
        }

        public override float GetAttackRange()
        {
            return ((Hero)Proto).AttackRange;
        }

        public override float GetAttackSpeed()
        {
            return ((Hero)Proto).AttackSpeed;
        }

        public override float GetAttackTime()
        {
            return ((Hero)Proto).AttackTime;
        }

        public override float GetAttack()
        {
            return ((Hero)Proto).Attack;
        }

        public override float GetMoveSpeed()
        {
            return ((Hero)Proto).Speed;
        }

        public override bool IsRangeAttack()
        {
            return ((Hero)Proto).ArmType == 2;
        }

        /// <summary>
        /// base.Init must run first, so that Proto and the army are set before GetBasePosition and
        /// GetBaseEuler are read. The hero's asset is used for both sides, unlike Unit's.
        /// </summary>
        public override void Init(object proto, Army army, int index)
        {
            base.Init(proto, army, index);
            var hero = proto as Hero;
            mData = hero;
            var cfg = ReferencePool.Acquire<CEntity.Config>();
            cfg.Asset = hero.Asset;
            cfg.Group = "Unit";
            cfg.Pos = GetBasePosition(true);
            cfg.Euler = GetBaseEuler();
            cfg.OnCreate = OnCreate;
            mEntity = new Entity3D(cfg);
        }
    }
}
