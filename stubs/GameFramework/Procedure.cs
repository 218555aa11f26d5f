// Stand-in for the game framework's finite state machine, procedures and procedure component (written from their callers in src/).
using System;
using System.Collections.Generic;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityEngine;

namespace GameFramework.Fsm
{
    public interface IFsm<T> where T : class
    {
        T Owner { get; }

        FsmState<T> CurrentState { get; }

    }

    public abstract class FsmState<T> where T : class
    {
        protected internal virtual void OnInit(IFsm<T> fsm)
        {
        }

        protected internal virtual void OnEnter(IFsm<T> fsm)
        {
        }

        protected internal virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds)
        {
        }

        protected internal virtual void OnLeave(IFsm<T> fsm, bool isShutdown)
        {
        }

        protected internal virtual void OnDestroy(IFsm<T> fsm)
        {
        }

        protected void ChangeState<TState>(IFsm<T> fsm) where TState : FsmState<T>
        {
            ChangeState(fsm, typeof(TState));
        }

        protected void ChangeState(IFsm<T> fsm, Type stateType)
        {
            Fsm<T> owner = fsm as Fsm<T>;
            if (owner == null)
            {
                throw new ArgumentException("FSM is invalid.", nameof(fsm));
            }

            owner.ChangeState(stateType);
        }
    }

    internal sealed class Fsm<T> : IFsm<T> where T : class
    {
        private readonly List<FsmState<T>> mStates;

        public Fsm(T owner, List<FsmState<T>> states)
        {
            Owner = owner;
            mStates = states;
            foreach (FsmState<T> state in mStates)
            {
                state.OnInit(this);
            }
        }

        public T Owner { get; private set; }

        public FsmState<T> CurrentState { get; private set; }

        public void Start(Type stateType)
        {
            // Start does not check whether the machine is already running; the framework's FSM
            // throws when started twice.
            CurrentState = Find(stateType);
            CurrentState.OnEnter(this);
        }

        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (CurrentState != null)
            {
                CurrentState.OnUpdate(this, elapseSeconds, realElapseSeconds);
            }
        }

        public void ChangeState(Type stateType)
        {
            FsmState<T> next = Find(stateType);
            // Changing state before Start enters the new state directly here; the framework's FSM
            // throws when there is no current state.
            if (CurrentState != null)
            {
                CurrentState.OnLeave(this, false);
            }

            CurrentState = next;
            next.OnEnter(this);
        }

        public void Shutdown()
        {
            if (CurrentState != null)
            {
                CurrentState.OnLeave(this, true);
                CurrentState = null;
            }

            foreach (FsmState<T> state in mStates)
            {
                state.OnDestroy(this);
            }
        }

        private FsmState<T> Find(Type stateType)
        {
            // Prefers an exact type match, then the first state the type is assignable to; the
            // framework's FSM finds states by exact type only.
            FsmState<T> state = mStates.Find(s => s.GetType() == stateType) ?? mStates.Find(s => stateType.IsInstanceOfType(s));
            if (state == null)
            {
                throw new InvalidOperationException("FSM does not have state '" + stateType + "'.");
            }

            return state;
        }
    }
}

namespace GameFramework.Procedure
{
    public interface IProcedureManager
    {
        ProcedureBase CurrentProcedure { get; }
    }

    public abstract class ProcedureBase : FsmState<IProcedureManager>
    {
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Start builds the procedures named in AvailableProcedureTypeNames (full type names) and calls
    /// their OnInit; the entrance procedure is entered in the first LateUpdate after, once every
    /// behaviour's Start has run. Update runs the current procedure's OnUpdate.
    /// </summary>
    public sealed class ProcedureComponent : GameFrameworkComponent, IProcedureManager
    {
        public string[] AvailableProcedureTypeNames = new string[0];

        public string EntranceProcedureTypeName = null;

        private Fsm<IProcedureManager> mFsm = null;
        private Type mEntranceType = null;

        public ProcedureBase CurrentProcedure => mFsm == null ? null : mFsm.CurrentState as ProcedureBase;

        private void Start()
        {
            List<FsmState<IProcedureManager>> procedures = new List<FsmState<IProcedureManager>>();
            foreach (string typeName in AvailableProcedureTypeNames)
            {
                Type type = GameEntry.FindType(typeName);
                if (type == null || type.IsAbstract || !typeof(ProcedureBase).IsAssignableFrom(type))
                {
                    Log.Error("Can not find procedure type '{0}'.", typeName);
                    // A bad type name is skipped and the other procedures still load; the
                    // framework's procedure component logs the error and stops setting up
                    // procedures.
                    continue;
                }

                procedures.Add((ProcedureBase)Activator.CreateInstance(type, true));
            }

            mEntranceType = GameEntry.FindType(EntranceProcedureTypeName);
            if (mEntranceType == null || !procedures.Exists(p => p.GetType() == mEntranceType))
            {
                if (procedures.Count > 0 || !string.IsNullOrEmpty(EntranceProcedureTypeName))
                {
                    Log.Error("Entrance procedure '{0}' is invalid.", EntranceProcedureTypeName);
                }

                mEntranceType = null;
            }

            mFsm = new Fsm<IProcedureManager>(this, procedures);
        }

        private void Update()
        {
            if (mFsm != null && mEntranceType == null)
            {
                mFsm.Update(Time.deltaTime, Time.unscaledDeltaTime);
            }
        }

        private void LateUpdate()
        {
            if (mFsm != null && mEntranceType != null)
            {
                Type entrance = mEntranceType;
                mEntranceType = null;
                mFsm.Start(entrance);
            }
        }

        protected override void OnDestroy()
        {
            if (mFsm != null)
            {
                mFsm.Shutdown();
                mFsm = null;
            }

            base.OnDestroy();
        }
    }
}
