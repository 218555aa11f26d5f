/*
 * Owns the single active pass level. ChangeBasePassLevel keeps it when the id matches and
 * otherwise destroys it and creates the new one. The other members only read it, so each needs a
 * level to have been set first. The exception is LoadFinished, which reports false when no level
 * exists.
 */
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class PassLevelControl
    {
        private PassLevel mBasePassLevel;

        public PassLevelControl()
        {
        }

        public void ChangeBasePassLevel(int passId)
        {
            if (null != mBasePassLevel)
            {
                if (mBasePassLevel.Data.Id == passId)
                {
                    return;
                }
                mBasePassLevel.Destroy();
            }
            mBasePassLevel = PassLevel.Create(passId);
        }

        public bool LoadFinished()
        {
            return null != mBasePassLevel && mBasePassLevel.IsLoaded();
        }

        public PassLevel GetCurrentPassLevel()
        {
            return mBasePassLevel;
        }

        public Camera GetBaseCamera()
        {
            return mBasePassLevel.Camera;
        }


        /// <summary>
        /// Needs a current level. After this call, ChangeBasePassLevel builds a fresh one.
        /// </summary>
        public void Destroy()
        {
            mBasePassLevel.Destroy();
            mBasePassLevel = null;
        }
    }
}
