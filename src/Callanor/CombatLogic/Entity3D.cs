using UnityEngine;
using UnityEngine.AI;

namespace Callanor.CombatLogic
{
    public enum Anim3DState
    {
        None,
        Idle,
        Run,
        Attack,
        Victory,
    }

    /// <summary>
    /// A unit moved by its prefab's NavMeshAgent and animated by its Animator, both looked up when
    /// it is shown; until then the calls do nothing.
    /// </summary>
    public class Entity3D : CEntity
    {
        protected NavMeshAgent mAgent;
        protected Animator mAnimator;

        public Entity3D(Config cfg) : base(cfg)
        {
        }

        public override void OnShow(CEntityLogic ent)
        {
            mAgent = ent.GetComponentInChildren<NavMeshAgent>();
            mAnimator = ent.GetComponentInChildren<Animator>();
            base.OnShow(ent);
        }

        public override void OnHide()
        {
            base.OnHide();
            mAgent = null;
            mAnimator = null;
        }

        public void SetNavActive(bool active)
        {
            if (mAgent != null)
            {
                mAgent.enabled = active;
            }
        }

        /// <summary>
        /// A speed of 0 stops the agent where it is.
        /// </summary>
        public void MoveSpeed(float speed)
        {
            if (mAgent != null)
            {
                mAgent.speed = speed;
                if (mAgent.enabled)
                {
                    mAgent.isStopped = speed <= 0f;
                }
            }
        }

        public void MoveDestPos(Vector3 pos)
        {
            if (mAgent != null && mAgent.enabled)
            {
                mAgent.SetDestination(pos);
            }
        }

        public void StopMove()
        {
            if (mAgent != null && mAgent.enabled)
            {
                mAgent.ResetPath();
            }
        }

        public virtual void PlayAnim(string name, float fade)
        {
            if (mAnimator == null)
            {
                return;
            }

            mAnimator.enabled = true;
            if (fade > 0f)
            {
                mAnimator.CrossFade(name, fade);
            }
            else
            {
                mAnimator.Play(name);
            }
        }

        /// <summary>
        /// None stops the animation; any other state plays the animation of that name.
        /// </summary>
        public void PlayAnim(Anim3DState state)
        {
            if (state == Anim3DState.None)
            {
                _stopAnim();
            }
            else
            {
                PlayAnim(state.ToString(), 0f);
            }
        }

        protected virtual void _stopAnim()
        {
            if (mAnimator != null)
            {
                mAnimator.enabled = false;
            }
        }
    }
}
