/*
 * Runs a pooled UI element whose behaviour lives in a Lua table. Init takes that table, stores
 * this component in the table's "this" field, and looks up the optional OnInit, OnReset, OnRefresh
 * and OnCo functions. It then calls OnInit and OnRefresh, and starts a per-frame loop that calls
 * OnCo while OnCo exists. Lua ends the item's work by setting Finished, which stops that loop and
 * makes Refresh return true. Reset calls OnReset, deactivates the object and drops the table, so
 * the item can be reused.
 */
using GameFramework;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using XLua;

namespace Callanor
{
    public class UIItem : MonoBehaviour
    {
        /// <summary>
        /// Shared scratch vector for SetScreenPointByWorld.
        /// </summary>
        private static Vector3 sVec;

        /// <summary>
        /// 该标记为true代表，不需要做任何处理，可以reset
        /// </summary>
        public bool Finished { get; set; } = false;
        public RectTransform RectTransform { get; set; }
        public RectTransform Parent { get; private set; }
        #region LUA
        /// <summary>
        /// Lua方法
        /// </summary>
        private LuaFunction mLuaOnInit = null;
        private LuaFunction mLuaOnReset = null;
        private LuaFunction mLuaOnRefresh = null;
        private LuaFunction mLuaOnCo = null;
        /// <summary>
        /// Lua的Meta表
        /// </summary>
        private LuaTable mMeta { get; set; }
        #endregion

        public void Init(object userdata)
        {
            gameObject.SetActive(true);
            this.StopAllCoroutines();
            // userdata must be a LuaTable. Any other object makes this cast throw.
            this.mMeta = (LuaTable)userdata;
            this.mMeta.Set<string, UIItem>("this", this);
            this.mLuaOnInit = this.mMeta.Get<LuaFunction>("OnInit");
            this.mLuaOnReset = this.mMeta.Get<LuaFunction>("OnReset");
            this.mLuaOnRefresh = this.mMeta.Get<LuaFunction>("OnRefresh");
            this.mLuaOnCo = this.mMeta.Get<LuaFunction>("OnCo");
            RectTransform = GetComponent<RectTransform>();

            // The parent must be a RectTransform. SetScreenPointByWorld uses it as the space for
            // converted positions.
            Parent = (RectTransform)transform.parent;

            if (this.mLuaOnInit != null)
                this.mLuaOnInit.Call(this.mMeta);
            // Finished is cleared before the first Refresh, so a value left over from an earlier
            // use cannot end the new use at once.
            Finished = false;
            this.Refresh();
            if (mLuaOnCo != null)
            {
                StartCoroutine(TweenCo());
            }
        }

        /// <summary>
        /// 每帧刷新
        /// </summary>
        /// <returns>是否完成</returns>
        public bool Refresh()
        {
            // Returns true for an item that has been reset, which reports it as finished.
            if (this.mMeta == null)
                return true;

            if (this.mLuaOnRefresh != null)
                this.mLuaOnRefresh.Call(this.mMeta);

            return Finished;
        }

        /// <summary>
        /// 将此窗口的脚本动作重置
        /// </summary>
        public void Reset()
        {
            if (this.mLuaOnReset != null)
                this.mLuaOnReset.Call(this.mMeta);

            if (this.mLuaOnCo != null)
                this.StopAllCoroutines();

            gameObject.SetActive(false);
            this.mMeta = null;
            Finished = false;

            this.mLuaOnInit = null;
            this.mLuaOnRefresh = null;
            this.mLuaOnCo = null;
        }

        public bool SetScreenPointByWorld(float x, float y, float z, out float ox, out float oy)
        {
            // Converts the world point through Tools.WorldToUILocalPoint, using the game camera
            // and the UI camera, into Parent's local space. On success the item moves to (ox, oy,
            // 0). On failure its position stays unchanged and false is returned.
            if (Tools.WorldToUILocalPoint(x, y, z, Game.GameData.Camera, Game.GameData.UICamera, Parent, out ox, out oy))
            {
                sVec.Set(ox ,oy , 0);
                RectTransform.localPosition = sVec;
                return true;
            }
            return false;
        }

        public bool ScreenScreenTowards(float speed, float x, float y, float z)
        {
            return Tools.ScreenScreenTowards(RectTransform, speed, x, y, z);
        }
        private IEnumerator TweenCo()
        {
            if (this.mLuaOnCo != null)
            {
                while (true)
                {
                    // OnCo runs once right away and then once per frame. The loop checks Finished
                    // only after each call, so the call that sets Finished is the last one.
                    this.mLuaOnCo.Call(this.mMeta);
                    if (Finished)
                        break;
                    yield return null;
                }
            }
        }
    }
}
