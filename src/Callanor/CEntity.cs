/*
 * Wraps one framework-shown entity whose visual loads asynchronously. The constructor asks the
 * entity component to show the asset at once and keeps the returned serial id. The CEntityLogic
 * created for that entity later calls OnShow with itself, which binds mUnit and applies the stored
 * transform. Until then, the transform setters write into the pooled Config so OnShow can apply
 * them; afterwards they write straight to the transform. Destroy returns the Config to the
 * reference pool and hides the entity by id.
 */
using System;
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class CEntity
    {
        /// <summary>
        /// Pooled settings for one entity, read when the show request is made and again when the
        /// visual appears.
        /// </summary>
        public class Config:  GameFramework.IReference
        {
            public string Asset = null;
            public string Group = null;
            public int Priority = 0;
            public Vector3 Pos = Vector3.zero;
            public Vector3 Euler = Vector3.zero;
            public Vector3 Scale = Vector3.one;
            public CEntity parent = null;
            public Action OnCreate =null;

            /// <summary>
            /// Resets every field to the same defaults its initializers give, so a pooled instance
            /// handed out again starts blank.
            /// </summary>
            public virtual void Clear()
            {
                Asset = null;
                Group = null;
                Priority = 0;
                Pos = Vector3.zero;
                Euler = Vector3.zero;
                Scale = Vector3.one;
                parent = null;
                OnCreate = null;
            }
        }

        /// <summary>
        /// Serial id returned by the show request; 0 until _newViewEntity assigns it.
        /// </summary>
        protected int mId;
        protected Config mCfg;
        protected CEntityLogic mUnit = null;
		/// <summary>
		/// The config must be in place before the show request, because the request reads Asset,
		/// Group and Priority from it.
		/// </summary>
		public CEntity(Config cfg)
		{
            mCfg = cfg;
            mId = 0;
            mUnit = null;
            _newViewEntity();
		}

        /// <summary>
        /// Afterwards mCfg is null, so anything that reads the config, such as GetGroup,
        /// GetPriority, GetName before load or the setters before load, must not be called.
        /// </summary>
        public virtual void Destroy()
        {
            ReferencePool.Release(mCfg);
            mCfg = null;

            Game.Entity.HideEntity(mId);
        }

        public virtual void OnInit()
        {
            
        }

        public virtual void OnAttached()
        {

        }

        public virtual void OnDetached()
        {

        }

        //当实体附加到父实体时调用。
        public virtual void OnAttachTo()
        {

        }

        //当实体从父实体解除附加时调用。
        public virtual void OnDetachFrom()
        {

        }

        /// <summary>
        /// mUnit is set first, so IsLoaded is already true inside OnCreate. Pos, Euler and Scale
        /// are applied as local values even if they were stored by a world-space setter before
        /// load.
        /// </summary>
        public virtual void OnShow(CEntityLogic ent)
        {
            mUnit = ent;
            mUnit.transform.localPosition = mCfg.Pos;
            mUnit.transform.localEulerAngles = mCfg.Euler;
            mUnit.transform.localScale = mCfg.Scale;
            if (mCfg.OnCreate != null)
            {
                mCfg.OnCreate();
            }
        }

        /// <summary>
        /// Clearing mUnit sends later setters back to writing the config and makes the getters fall
        /// back.
        /// </summary>
        public virtual void OnHide()
        {
            mUnit = null;
        }


        public int GetID()
        {
            return mId;
        }

        public string GetGroup()
        {
            return mCfg.Group;
        }


        public int GetPriority()
        {
            return mCfg.Priority;
        }


        public void AttachParent(CEntity entity, string parentPath = null, object userdata = null)
        {
            Game.Entity.AttachEntity(mId, entity.GetID(), parentPath, userdata);
        }


        public void SetParent(CEntity entity, string parentPath, object userdata)
        {
            AttachParent(entity, parentPath, userdata);
        }

        public void DetachParent(object userdata = null)
        {
            Game.Entity.DetachEntity(mId, userdata);
        }

        /// <summary>
        /// True only between OnShow and OnHide.
        /// </summary>
        public bool IsLoaded()
        {
            return mUnit != null;
        }

        public void SetName(string name)
        {
            if (mUnit != null)
            {
                mUnit.gameObject.name = name;
            }
        }

        /// <summary>
        /// Before load this returns the asset path from the config, not a game object name.
        /// </summary>
        public string GetName()
        {
            if (mUnit != null)
            {
                return mUnit.gameObject.name;
            }
            return mCfg.Asset;
        }


        /// <summary>
        /// Returns zero before load, even if SetPosition has already stored a position in the
        /// config.
        /// </summary>
        public Vector3 GetPosition(bool world = false)
        {
            if (mUnit != null)
            {
                if (!world)
                {
                    return mUnit.transform.localPosition;
                }
                else
                {
                    return mUnit.transform.position;
                }
            }
            return Vector3.zero;
        }


        /// <summary>
        /// Before load the world flag is ignored and pos is kept as the local position that OnShow
        /// will apply.
        /// </summary>
        public void SetPosition(Vector3 pos, bool world = false)
        {
            if (mUnit != null)
            {
                if (world)
                {
                    mUnit.transform.position = pos;
                }
                else
                {
                    mUnit.transform.localPosition = pos;
                }
            }
            else
            {
                mCfg.Pos = pos;
            }
        }

        public void SetEuler(Vector3 euler, bool world = false)
        {
            if (mUnit != null)
            {
                if (world)
                {
                    mUnit.transform.eulerAngles = euler;
                }
                else
                {
                    mUnit.transform.localEulerAngles = euler;
                }
            }
            else
            {
                mCfg.Euler = euler;
            }
        }

        /// <summary>
        /// Scale is always local; before load it is kept for OnShow.
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            if (mUnit != null)
            {
                mUnit.transform.localScale = scale;
            }
            else
            {
                mCfg.Scale = scale;
            }
        }

        /// <summary>
        /// Does nothing unless both this entity and the target are loaded.
        /// </summary>
        public void LookAt(CEntity ent)
        {
            if (mUnit != null && ent.mUnit != null)
            {
                mUnit.transform.LookAt(ent.mUnit.transform);
            }
        }

        public void LookAt(Vector3 worldPos)
        {
            if (mUnit != null)
            {
                mUnit.transform.LookAt(worldPos);
            }
        }


        public void SetActive(bool value)
        {
            if (mUnit != null)
            {
                mUnit.gameObject.SetActive(value);
            }
        }

        public bool IsActive()
        {
            // False before load, whatever SetActive was given earlier, because SetActive is
            // dropped until then.
            return mUnit != null && mUnit.gameObject.activeSelf;
        }

        /// <summary>
        /// With a group and a nonzero priority both set, both are passed; with one of them, only
        /// that one; with neither, the default group applies.
        /// </summary>
        private void _newViewEntity()
        {
            string assetPath = mCfg.Asset;
            string group = GetGroup();
            int priority = GetPriority();
            // A null and an empty group both count as no group. The overloads fill an omitted
            // group with "LuaEntity" and an omitted priority with 0. For example, an empty group
            // with priority 5 takes the second branch and is shown in "LuaEntity" with priority 5.
            if (string.IsNullOrEmpty(group) && priority == 0)
            {
                mId = EntityExtension.ShowEntity<CEntityLogic>(assetPath, this);
            }
            else if (priority != 0 && string.IsNullOrEmpty(group))
            {
                mId = EntityExtension.ShowEntity<CEntityLogic>(assetPath,priority,this);
            }
            else if(!string.IsNullOrEmpty(group) && priority == 0){
                mId = EntityExtension.ShowEntity<CEntityLogic>(assetPath,group, this);
            }
            else
            {
                mId = EntityExtension.ShowEntity<CEntityLogic>(assetPath, group, priority, this);
            }
        }
	}
}
