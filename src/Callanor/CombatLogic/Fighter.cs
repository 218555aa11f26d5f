/*
 * Base for every combatant on the board. It keeps HP, a target and a 3D entity, and runs a small
 * state machine of nested Idle, Walk, Attack, Skill, Victory and Dead states. Subclasses supply
 * stats from their Proto object and build the entity in Init. StartFight resets HP and enters
 * Idle, and Army.Update calls Update each frame, which forwards to the current state and to a
 * ranged fighter's bullet. Idle hands over to Walk, Walk chases the target until it is in range,
 * Attack hits every 1/attack-speed seconds, and Hurt sends a fighter with no HP to Dead.
 */
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor.CombatLogic
{
    public abstract class Fighter : IReference
    {
        /// <summary>
        /// Euler rotation of a half turn about the vertical axis, so enemy fighters face the
        /// player's side.
        /// </summary>
        protected static readonly Vector3 AntiDir = new Vector3(0, 180, 0);

        public int Index { get; private set; }

        public bool IsPlayer { get { return mArmy.IsPlayer; } }

        /// <summary>
        /// Stat source: a Hero for Leader and a Troops for Unit. It is also passed to Hurt so the
        /// target can read the attacker's damage.
        /// </summary>
        protected object Proto { get; set; }

        /// <summary>
        /// Default attack skill, built in StartFight when missing and set to null by ExitFight.
        /// </summary>
        protected Skill mAttack;

        /// <summary>
        /// Indexed by casting FighterState to int, so its order has to follow that enum's values.
        /// </summary>
        protected State[] mFighterStates;

        protected State mState;

        /// <summary>
        /// Cached entity position. mFighterPosDirty makes GetFighterPos read the entity again once
        /// per frame instead of on every call.
        /// </summary>
        protected Vector3 mFighterPos;

        protected bool mFighterPosDirty;

        protected Fighter mTarget;

        protected float mHP;

        protected Entity3D mEntity;

        protected Army mArmy;

        /// <summary>
        /// Offset from the army anchor, computed only when GetBasePosition is called with reCalc
        /// true.
        /// </summary>
        protected Vector3 mLocalPos;

        /// <summary>
        /// Only ranged fighters own a bullet; melee fighters leave it null.
        /// </summary>
        protected Bullet mBullet;

        public virtual float GetMaxHP()
        {
            return 0f;
        }

        public virtual float GetAttackRange()
        {
            return 0f;
        }

        public virtual float GetAttackSpeed()
        {
            return 0f;
        }

        public virtual float GetAttackTime()
        {
            return 0f;
        }

        public virtual float GetAttack()
        {
            return 0f;
        }

        public virtual float GetMoveSpeed()
        {
            return 0f;
        }

        public virtual bool IsRangeAttack()
        {
            return false;
        }

        /// <summary>
        /// Proto is set before IsRangeAttack runs, because the subclass reads ArmType from it. A
        /// ranged fighter takes a pooled bullet timed by its attack time.
        /// </summary>
        public virtual void Init(object proto, Army army, int index)
        {
            mArmy = army;
            Index = index;
            Proto = proto;
            if (IsRangeAttack())
            {
                mBullet = ReferencePool.Acquire<Bullet>();
                mBullet.Init(this, "Effects/ArcherArrow", GetAttackTime());
            }
        }

        /// <summary>
        /// Entity creation callback. Navigation stays off until StartFight turns it on.
        /// </summary>
        public virtual void OnCreate()
        {
            mEntity.SetNavActive(false);
        }

        public virtual void StartFight()
        {
            // When no attack skill exists yet, a one-action "Attack" skill is built with a single
            // damage affect of 10 at time 0.
            if (null == mAttack)
            {
                SkillConfig conf = new SkillConfig();
                conf.AnimationName = "Attack";
                conf.TriggerType = SkillTriggerType.Ready;
                conf.Actions = new SkillConfig.ActionConfig[1];
                var action = new SkillConfig.ActionConfig();
                conf.Actions[0] = action;
                action.ActionName = "Damage";
                action.Time = 0;
                action.Affects = new SkillConfig.AffectConfig[1];
                var affect = new SkillConfig.AffectConfig_Damage();
                action.Affects[0] = affect;
                affect.Damage = 10;
                mAttack = new Skill(conf);
            }
            // Reads the entity position directly to prime the cache before any state runs.
            mFighterPos = mEntity.GetPosition(false);
            mFighterPosDirty = false;
            mTarget = null;
            // HP is restored before the states are entered. The fighter waits in Idle until its
            // first Update, when both sides stand ready, and then walks.
            mHP = GetMaxHP();
            _createFighterStates();
            ChangeState(FighterState.Idle);
            mEntity.SetNavActive(true);
        }

        /// <summary>
        /// States are built once per fighter and reused across fights.
        /// </summary>
        protected virtual void _createFighterStates()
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

        /// <summary>
        /// Returns the fighter to its pre-fight pose: full HP, no state (so Update does nothing),
        /// bullet stopped, and the entity standing at its slot facing its side's direction.
        /// </summary>
        public virtual void ExitFight()
        {
            mAttack = null;
            mFighterPos = Vector3.zero;
            mFighterPosDirty = false;
            mTarget = null;
            mState = null;
            mHP = GetMaxHP();
            if (IsRangeAttack())
            {
                mBullet.Stop();
            }

            SyncPosition();
            // DeadState hid the entity, so it is shown again here.
            mEntity.SetActive(true);
            mEntity.PlayAnim("Idle", 0f);
            mEntity.StopMove();
            mEntity.SetEuler(GetBaseEuler());
            mEntity.SetNavActive(false);
        }

        /// <summary>
        /// Pool reset. The bullet is released while Proto is still set, because IsRangeAttack reads
        /// it.
        /// </summary>
        public virtual void Clear()
        {
            Index = 0;
            if (IsRangeAttack())
            {
                ReferencePool.Release(mBullet);
                mBullet = null;
            }
            Proto = null;
            mArmy = null;
            mEntity.Destroy();
            mEntity = null;
        }

        /// <summary>
        /// False until Init has built the entity and the entity reports that it has loaded.
        /// </summary>
        public virtual bool LoadFinished()
        {
            return null != mEntity && mEntity.IsLoaded();
        }

        /// <summary>
        /// Example: an anchor at (10,0,5) and a local offset of (0.25,0,-0.125) give
        /// (10.25,0,4.875).
        /// </summary>
        public virtual Vector3 GetBasePosition(bool reCalc)
        {
            if (reCalc)
            {
                mLocalPos = GetFighterLocalPos();
            }
            return mArmy.GetPosition() + mLocalPos;
        }

        public virtual Vector3 GetFighterPos()
        {
            if (mFighterPosDirty)
            {
                mFighterPosDirty = false;
                mFighterPos = mEntity.GetPosition(false);
            }
            return mFighterPos;
        }

        public virtual Vector3 GetBaseEuler()
        {
            if (!IsPlayer)
            {
                return AntiDir;
            }
            return Vector3.zero;
        }

        public virtual Vector3 GetFighterLocalPos()
        {
            return Vector3.zero;
        }

        /// <summary>
        /// Skips fighters whose entity has not loaded yet; those start from the position given in
        /// their creation config.
        /// </summary>
        public virtual void SyncPosition(bool reCalc = false)
        {
            if (mEntity.IsLoaded())
            {
                mEntity.SetPosition(GetBasePosition(reCalc), false);
            }
        }

        public virtual bool IsDead()
        {
            return mHP <= 0;
        }

        /// <summary>
        /// Returns whether the target is within attack range, finding a target first when needed. A
        /// dead target is replaced by the nearest live fighter of its own army. Only when that army
        /// has none does the search go to the opposing actor as a whole. Returns false when no
        /// target exists.
        /// </summary>
        public virtual bool FindTarget()
        {
            if (HasTarget())
            {
                // The range check is inclusive: a distance equal to the range counts as in range.
                return GetAttackRange() >= Vector3.Distance(mTarget.GetFighterPos(), GetFighterPos());
            }
            else
            {
                if (mTarget == null)
                {
                    mTarget = GetOpposite().GetFighterByNearest(GetFighterPos());
                }
                else if (mTarget.IsDead())
                {
                    mTarget = mTarget.mArmy.SearchTarget(GetFighterPos());
                    if (mTarget == null)
                    {
                        mTarget = GetOpposite().GetFighterByNearest(GetFighterPos());
                    }
                }
                if (mTarget == null)
                {
                    return false;
                }
                var dis = Vector3.Distance(mTarget.GetFighterPos(), GetFighterPos());
                return GetAttackRange() >= dis;
            }
        }

        /// <summary>
        /// Damage equals the attacker's Attack stat, read from its Proto. Any other Proto type
        /// deals nothing but still runs the death check.
        /// </summary>
        public virtual void Hurt(object casterProto)
        {
            if (casterProto is Hero)
            {
                var hero = casterProto as Hero;
                mHP -= hero.Attack;
            }
            else if (casterProto is Troops)
            {
                var troops = casterProto as Troops;
                mHP -= troops.Attack;
            }
            if (IsDead())
            {
                OnDead();
            }
        }

        public virtual void OnDead()
        {
            ChangeState(FighterState.Dead);
        }

        public Fighter GetTarget()
        {
            return mTarget;
        }

        public bool HasTarget()
        {
            return null != mTarget && !mTarget.IsDead();
        }

        public Actor GetOpposite()
        {
            return mArmy.GetOpposite();
        }

        public virtual void Update()
        {
            // Does nothing until StartFight has set a state, and again after ExitFight clears it.
            if (null == mState)
            {
                return;
            }
            // Positions move every frame, so the cached one is read again once per frame.
            mFighterPosDirty = true;
            if (null != mState)
            {
                mState.Update();
            }
            // The bullet keeps updating in every state, including after the fighter has left
            // Attack.
            if (null != mBullet)
            {
                mBullet.Update();
            }
        }

        public virtual bool IsCurrentState(FighterState state)
        {
            // Compares by reference against the stored instance for that state.
            return mState == mFighterStates[(int)state];
        }

        /// <summary>
        /// Returns false only when the fighter is already in the requested state. The previous
        /// state's Exit runs first. If Exit itself switched the state, that switch stands, a
        /// warning is logged and the requested state is not entered. Otherwise the new state is
        /// stored before Enter, so Enter may call ChangeState and chain on to another state.
        /// </summary>
        public virtual bool ChangeState(FighterState state, params object[] args)
        {
            if (IsCurrentState(state))
            {
                return false;
            }
            var preState = mState;
            if (null != preState)
            {
                if (null != mState)
                {
                    mState.Exit();
                }
                if (preState != mState)
                {
                    Log.Warning("切换{0}状态时，在Stop当前{1}状态内，将状态改变为:{2}",
                        state, preState.EnumState.ToString(), mState.EnumState.ToString());
                    return true;
                }
            }
            mState = mFighterStates[(int)state];
            mState.Enter(args);
            return true;
        }

        /// <summary>
        /// Each state keeps its fighter and reaches that fighter's protected members, as nested
        /// classes may.
        /// </summary>
        public abstract class State
        {
            protected Fighter mFighter;

            public abstract FighterState EnumState { get; }

            public State(Fighter unit)
            {
                mFighter = unit;
            }

            public void BaseBegin(object cfg, string anim)
            {
            }

            public abstract void Enter(params object[] args);
            public abstract void Exit();
            public abstract void Update();
        }

        public class IdleState : State
        {
            public override FighterState EnumState { get { return FighterState.Idle; } }

            public IdleState(Fighter unit) : base(unit) { }
            public override void Enter(params object[] args)
            {
                mFighter.mEntity.MoveSpeed(0);
                mFighter.mEntity.PlayAnim("Idle", 0f);
            }

            public override void Exit()
            {
            }

            /// <summary>
            /// Idle lasts one Update: the first frame after StartFight moves the fighter to Walk.
            /// </summary>
            public override void Update()
            {
                mFighter.ChangeState(FighterState.Walk);
            }
        }

        public class DeadState : State
        {
            public override FighterState EnumState { get { return FighterState.Dead; } }

            public DeadState(Fighter unit) : base(unit) { }
            public override void Enter(params object[] args)
            {
                // Hidden and stopped. Army.Update removes the fighter from the live list when it
                // finds it dead.
                mFighter.mEntity.SetActive(false);
                mFighter.mEntity.MoveSpeed(0);
                mFighter.mEntity.PlayAnim(Anim3DState.None);
            }

            public override void Exit()
            {
            }

            public override void Update()
            {
            }
        }

        public class WalkState : State
        {
            public override FighterState EnumState { get { return FighterState.Walk; } }

            private float mTime;

            public WalkState(Fighter unit) : base(unit) { }
            public override void Enter(params object[] args)
            {
                if (!_CheckTarget())
                {
                    return;
                }
                mFighter.mEntity.MoveSpeed(mFighter.GetMoveSpeed());
                mFighter.mEntity.PlayAnim("Run", 0f);
                mTime = 0;
            }

            /// <summary>
            /// Without a live target, Walk is left at once. It goes to Victory if the opposite
            /// actor is beaten, or else to Attack, whose Enter runs FindTarget to pick a target. If
            /// that target is out of range, Attack sends the fighter back to Walk with a target to
            /// chase.
            /// </summary>
            private bool _CheckTarget()
            {
                if (!mFighter.HasTarget())
                {
                    if (mFighter.GetOpposite().BeDefeated())
                    {
                        mFighter.ChangeState(FighterState.Victory);
                    }
                    else
                    {
                        mFighter.ChangeState(FighterState.Attack);
                    }
                    return false;
                }
                return true;
            }

            public override void Exit()
            {
            }

            public override void Update()
            {
                if (!_CheckTarget())
                {
                    return;
                }
                var target = mFighter.GetTarget();
                mTime -= Time.deltaTime;
                if (mTime < 0)
                {
                    var pos = target.GetFighterPos();
                    mFighter.mEntity.MoveDestPos(pos);
                }
                // Once the target is closer than the attack range, the fighter switches to Attack.
                if (Vector3.Distance(mFighter.GetFighterPos(), mFighter.mTarget.GetFighterPos()) < mFighter.GetAttackRange())
                {
                    mFighter.ChangeState(FighterState.Attack);
                }
            }
        }

        public class AttackState : State
        {
            public override FighterState EnumState { get { return FighterState.Attack; } }

            protected float mCD;

            public AttackState(Fighter unit) : base(unit) { }
            public override void Enter(params object[] args)
            {
                if (!mFighter.FindTarget())
                {
                    mFighter.ChangeState(FighterState.Walk);
                    return;
                }
                if (!mFighter.IsCurrentState(FighterState.Attack))
                {
                    return;
                }

                // A negative cooldown makes the first Update attack at once.
                mCD = -1;
            }

            public override void Exit()
            {
            }

            /// <summary>
            /// One attack every 1 / GetAttackSpeed() seconds: a ranged fighter's bullet hits on
            /// landing, a melee hit lands at once.
            /// </summary>
            public override void Update()
            {
                if (!mFighter.FindTarget())
                {
                    mFighter.ChangeState(FighterState.Walk);
                    return;
                }
                mCD -= Time.deltaTime;
                if (mCD > 0)
                {
                    return;
                }
                // Example: an attack speed of 2 gives a 0.5 s cooldown. An attack speed of zero
                // gives positive infinity, so no further attack follows.
                mCD = 1f / mFighter.GetAttackSpeed();
                mFighter.mEntity.StopMove();
                mFighter.mEntity.LookAt(mFighter.mTarget.mEntity);
                mFighter.mEntity.PlayAnim("Attack", 0f);
                if (mFighter.IsRangeAttack())
                {
                    mFighter.mBullet.Start(mFighter.mTarget, OnHurt);
                }
                else
                {
                    OnHurt();
                }
            }

            /// <summary>
            /// Checks the target again, because it may have died while the bullet was in flight.
            /// </summary>
            public virtual void OnHurt()
            {
                if (null == mFighter.mTarget || mFighter.mTarget.IsDead())
                {
                    return;
                }
                mFighter.mTarget.Hurt(mFighter.Proto);
            }
        }

        /// <summary>
        /// Re-aims at the target and hands over to Attack when in range; its Exit stops movement.
        /// </summary>
        public class AttackMoveState : State
        {
            public override FighterState EnumState { get { return FighterState.AttackMove; } }

            private float mTime;

            public AttackMoveState(Fighter unit) : base(unit) { }
            public override void Enter(params object[] args)
            {
                mFighter.mEntity.MoveSpeed(mFighter.GetMoveSpeed());
                mTime = 0;
            }

            public override void Exit()
            {
                mFighter.mEntity.StopMove();
            }

            public override void Update()
            {
                if (null == mFighter.mTarget || mFighter.mTarget.IsDead())
                {
                    return;
                }
                mTime -= Time.deltaTime;
                // mTime starts at 0, so the first Update sets a destination at once, and then one
                // is set again every second.
                if (mTime <= 0)
                {
                    mTime = 1;
                    var pos = mFighter.mTarget.GetFighterPos();
                    mFighter.mEntity.MoveDestPos(pos);
                }
                if (Vector3.Distance(mFighter.GetFighterPos(), mFighter.mTarget.GetFighterPos()) < mFighter.GetAttackRange())
                {
                    mFighter.ChangeState(FighterState.Attack);
                }
            }
        }

        public class VictoryState : State
        {
            public override FighterState EnumState { get { return FighterState.Victory; } }

            public VictoryState(Fighter unit) : base(unit) { }
            /// <summary>
            /// Entered from WalkState or from Army.GoVictory. It has no Update, so the fighter
            /// stays here until ExitFight.
            /// </summary>
            public override void Enter(params object[] args)
            {
                mFighter.mEntity.MoveSpeed(0);
                mFighter.mEntity.PlayAnim("Victory", 0f);
            }

            public override void Exit()
            {
            }

            public override void Update()
            {
            }
        }

        public class SkillState : State
        {
            public override FighterState EnumState { get { return FighterState.Skill; } }

            public SkillState(Fighter unit) : base(unit) { }
            public override void Enter(params object[] args)
            {
            }

            public override void Exit()
            {
            }

            public override void Update()
            {
            }
        }
    }
}
