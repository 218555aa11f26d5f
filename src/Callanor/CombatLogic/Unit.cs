/*
 * Troop soldier. Its stats come from the Troops object given as Proto, and Init creates an
 * Entity3DInstance, picking the "_Enemy" asset variant for the enemy side. GetFighterLocalPos lays
 * out up to nine soldiers around the army anchor in fixed patterns chosen by the troop's unit
 * count. Offsets must therefore be recomputed whenever that count changes.
 */
using GameFramework;
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class Unit : Fighter
    {
        private Troops mData;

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
            return ((Troops)Proto).HP;
        }

        public override float GetAttackRange()
        {
            return ((Troops)Proto).AttackRange;
        }

        public override float GetAttackSpeed()
        {
            return ((Troops)Proto).AttackSpeed;
        }

        public override float GetAttackTime()
        {
            return ((Troops)Proto).AttackTime;
        }

        public override float GetAttack()
        {
            return ((Troops)Proto).Attack;
        }

        public override float GetMoveSpeed()
        {
            return ((Troops)Proto).Speed;
        }

        public override bool IsRangeAttack()
        {
            return ((Troops)Proto).ArmType == 2;
        }

        public override void Init(object proto, Army army, int index)
        {
            base.Init(proto, army, index);
            var troops = proto as Troops;
            mData = troops;
            var cfg = ReferencePool.Acquire<CEntity.Config>();
            cfg.Asset = IsPlayer ? troops.Asset : troops.Asset + "_Enemy";
            cfg.Group = "Unit";
            cfg.Pos = GetBasePosition(true);
            cfg.Euler = GetBaseEuler();
            cfg.OnCreate = OnCreate;
            mEntity = new Entity3DInstance(cfg);
        }

        /// <summary>
        /// Offsets in world units by unit count: 2 side by side at ±0.125 on x, and 3 in a row at
        /// -0.25, 0 and 0.25. 4 form a 2x2 square, 5 form four corners at ±0.25 around a centre at
        /// index 2, and 6 form two rows of three. 7 to 9 fill a 3x3 grid row by row from z = -0.25.
        /// Counts outside 1 to 9 put every unit on the anchor.
        /// </summary>
        public override Vector3 GetFighterLocalPos()
        {
            var num = mArmy.GetTroopsUnitCount();
            switch (num)
            {
                case 1: return Vector3.zero;
                case 2: return new Vector3(0 == Index ? -0.125f : 0.125f, 0, 0);
                case 3: return new Vector3(0.25f * (Index - 1), 0, 0);
                // Example for 4: index 3 gives (0.125, 0, 0.125) and index 0 gives (-0.125, 0,
                // -0.125).
                case 4: return new Vector3(Index % 2 == 0 ? -0.125f : 0.125f, 0, Index / 2 == 0 ? -0.125f : 0.125f);
                case 5:
                    if (2 == Index)
                    {
                        return Vector3.zero;
                    }
                    else if (Index < 2)
                    {
                        return new Vector3(Index % 2 == 0 ? -0.25f : 0.25f, 0, -0.25f);
                    }
                    else
                    {
                        // Indices 3 and 4 form the z = 0.25 pair, with 3 at x -0.25 and 4 at x
                        // 0.25.
                        return new Vector3((Index - 3) % 2 == 0 ? -0.25f : 0.25f, 0, 0.25f);
                    }
                case 6: return new Vector3(0.25f * (Index % 3 - 1), 0, Index / 3 == 0 ? -0.125f : 0.125f);
                case 7:
                case 8:
                // Example for 8: index 7 is column 1, row 2, giving (0, 0, 0.25). Grid slots past
                // the count stay empty.
                case 9: return new Vector3(0.25f * (Index % 3 - 1), 0, 0.25f * (Index / 3 - 1));
                default: return Vector3.zero;
            }
        }
    }
}
