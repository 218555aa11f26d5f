/*
 * Runs an entity's behaviour from a Lua table passed as user data when the entity is shown. On
 * each show the table gets a "_c" field pointing at this logic, and the table's lifecycle
 * functions are looked up and cached. Each framework callback then calls its matching Lua function
 * with the table, skipping any that the table does not define.
 */
using LitJson;
using UnityEngine;
using UnityGameFramework.Runtime;
using XLua;

namespace Callanor
{
    public class LuaEntityLogic : EntityLogic
    {
        /// <summary>
        /// Table from the most recent show; the cached functions below belong to it.
        /// </summary>
        LuaTable mMeta;
        LuaFunction mLuaOnRecycle;
        LuaFunction mLuaOnShow;
        LuaFunction mLuaAfterShow;
        LuaFunction mLuaOnHide;
        LuaFunction mLuaOnAttached;
        LuaFunction mLuaOnDetached;
        LuaFunction mLuaOnAttachTo;
        LuaFunction mLuaOnDetachFrom;
        LuaFunction mLuaOnUpdate;
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        /// <summary>
        /// Uses the functions cached at the last show, and calls Lua before the base recycle.
        /// </summary>
        protected override void OnRecycle()
        {
            if (mLuaOnRecycle != null) mLuaOnRecycle.Call(mMeta);
            base.OnRecycle();
        }

        /// <summary>
        /// The user data must be a LuaTable. Functions are fetched again on every show, so changes
        /// to the table between shows take effect, and missing ones stay null.
        /// </summary>
        protected override void OnShow(object userData)
        {
            mMeta = userData as LuaTable;
            mMeta.Set("_c", this);
            mLuaOnRecycle = mMeta.Get<LuaFunction>("OnRecycle");
            mLuaOnShow = mMeta.Get<LuaFunction>("OnShow");
            mLuaAfterShow = mMeta.Get<LuaFunction>("AfterShow");
            mLuaOnHide = mMeta.Get<LuaFunction>("OnHide");
            mLuaOnAttached = mMeta.Get<LuaFunction>("OnAttached");
            mLuaOnDetached = mMeta.Get<LuaFunction>("OnDetached");
            mLuaOnAttachTo = mMeta.Get<LuaFunction>("OnAttachTo");
            mLuaOnDetachFrom = mMeta.Get<LuaFunction>("OnDetachFrom");
            mLuaOnUpdate = mMeta.Get<LuaFunction>("OnUpdate");
            if(mLuaOnShow != null)
            {
                // OnShow is the only Lua callback that also receives this logic; the others get
                // only the table.
                mLuaOnShow.Call(mMeta, this);
            }
            base.OnShow(userData);

            // AfterShow runs once the base show has finished, unlike OnShow, which runs before it.
            if(mLuaAfterShow != null)
            {
                mLuaAfterShow.Call(mMeta);
            }
        }

        /// <summary>
        /// The base hide runs before the Lua OnHide.
        /// </summary>
        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            if(mLuaOnHide != null)
            {
                mLuaOnHide.Call(mMeta);
            }
        }

        protected override void OnAttached(EntityLogic childEntity, Transform parentTransform, object userData)
        {
            base.OnAttached(childEntity, parentTransform, userData);
            if(mLuaOnAttached !=null)
            {
                mLuaOnAttached.Call(mMeta);
            }
        }

        protected override void OnDetached(EntityLogic childEntity, object userData)
        {
            base.OnDetached(childEntity, userData);
            if(mLuaOnDetached!=null)
            {
                mLuaOnDetached.Call(mMeta);
            }
        }

        protected override void OnAttachTo(EntityLogic parentEntity, Transform parentTransform, object userData)
        {
            base.OnAttachTo(parentEntity, parentTransform, userData);
            if(mLuaOnAttachTo != null)
            {
                mLuaOnAttachTo.Call(mMeta);
            }
        }

        protected override void OnDetachFrom(EntityLogic parentEntity, object userData)
        {
            base.OnDetachFrom(parentEntity, userData);
            if(mLuaOnDetachFrom != null)
            {
                mLuaOnDetachFrom.Call(mMeta);
            }
        }

        /// <summary>
        /// Called each frame while the entity is shown; the elapsed times are not passed to Lua.
        /// </summary>
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            if(mLuaOnUpdate != null)
            {
                mLuaOnUpdate.Call(mMeta);
            }
        }


    }
}
