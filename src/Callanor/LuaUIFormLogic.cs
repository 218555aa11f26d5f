/*
 * Connects a GameFramework UI form to a Lua script at game_lua/UI/{name}/{name}. OnInit sets up a
 * sorting-override Canvas, a CanvasGroup, a full-screen RectTransform and a GraphicRaycaster, then
 * loads the script. Each lifecycle override then calls a matching Lua function, such as CPreOpen,
 * CClose, CPause, CResume, CCover, CReveal, CRefocus, OnUpdate or CDepthChanged. Opening and
 * resuming set alpha to 0, so the form stays hidden until FadeIn runs. Close fades the form out
 * before closing it. OnClose disposes the Lua table. The next Lua call then reloads the script
 * through CheckInitScript and runs New and CInit again.
 */
using GameFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using XLua;

namespace Callanor
{
    public class LuaUIFormLogic : UIFormLogic
    {
        /// <summary>
        /// Looked up by callLuaFunc before it reads a function from the Lua table. It is emptied
        /// whenever the table is dropped, so no entry outlives the table it came from.
        /// </summary>
        private Dictionary<string, LuaFunction> mLuaFuncs = new Dictionary<string, LuaFunction>();
        /// <summary>
        /// Sorting-order step between neighbouring forms in the same UI group, used by
        /// OnDepthChanged.
        /// </summary>
        public const int DepthFactor = 100;
        /// <summary>
        /// Seconds used by both the fade-in in FadeIn and the fade-out in Close.
        /// </summary>
        private const float FadeTime = 0.3f;
        private static Font s_MainFont = null;
        private Canvas m_CachedCanvas = null;
        private CanvasGroup m_CanvasGroup = null;
        /// <summary>
        /// Becomes true after the first OnUpdate and false again in OnClose. The two-argument
        /// callLuaFunc reads it only for the name OnUpdate.
        /// </summary>
        private bool mIsCheckedUpdateFunction = false;
        /// <summary>
        /// Scratch list that OnDepthChanged fills and clears on each call.
        /// </summary>
        List<Canvas> m_CachedCanvasContainer = new List<Canvas>();
        #region properties

        /// <summary>
        /// The userData from the most recent OnOpen, kept after the open call returns.
        /// </summary>
        public object LastOnOpenArgs { get; private set; }

        ///// <summary>
        ///// uiform初始深度值
        ///// </summary>
        public int OriginalDepth { get; private set; }

        ///// <summary>
        ///// uiform当前深度值
        ///// </summary>
        public int Depth
        {
            get
            {
                // Reads the root Canvas, which exists only after OnInit. This value includes every
                // shift made by OnDepthChanged.
                return m_CachedCanvas.sortingOrder;
            }
        }

        public LuaTable mLuaTable { get; set; }

        /// <summary>
        /// 界面名称
        /// </summary>
        public string UIName
        {
            get
            {
                return this.Name;
            }
        }


        public int SerialId
        {
            get
            {
                return this.UIForm.SerialId;
            }
        }

        /// <summary>
        /// 界面路径
        /// </summary>
        public string UIPath
        {
            get
            {
                // For UIName "Bag" this gives "game_lua/UI/Bag/Bag".
                return $"game_lua/UI/{UIName}/{UIName}";
            }
        }


        #endregion


        #region uiform interface


        public Object GetControl(string typeName, string uri, Transform findTrans)
        {
            return GetControl(typeName, uri, findTrans, true);
        }

        public Object GetControl(string typeName, string uri)
        {
            return GetControl(typeName, uri, null, true);
        }
        /// <summary>
        /// Finds uri as a path relative to findTrans, or relative to this form when findTrans is
        /// null. The names "GameObject" and "Transform" return the found object itself. Any other
        /// name goes to GetComponent(string), which gives null when no such component is attached.
        /// A missing path logs an error only when isLog is true, and then returns null.
        /// </summary>
        public Object GetControl(string typeName, string uri, Transform findTrans, bool isLog)
        {
            if (findTrans == null)
            {
                findTrans = this.transform;
            }

            Transform controlView = findTrans.Find(uri);
            if (controlView == null)
            {
                if (isLog)
                {
                    Log.Error("Get UI<{0}> Control Error: " + uri, this);
                }
                return null;
            }
            if (typeName == "GameObject")
            {
                return controlView.gameObject;
            }
            else if (typeName == "Transform")
            {
                return controlView;
            }

            return controlView.GetComponent(typeName);
        }
        #endregion

        public void ClearLuaTableCache()
        {
            // Drops the table and every function looked up from it. The next callLuaFunc then
            // reloads the script from disk.
            this.mLuaTable?.Dispose();
            this.mLuaTable = null;
            mLuaFuncs.Clear();
            Log.Info("Reload Lua: {0}" );
        }


        /// <summary>
        /// Returns the cached table if there is one. Otherwise it loads the script. If the module
        /// has New, the table New returns replaces the module table, so each form instance keeps
        /// its own state. A script that does not load gives false, and the form runs without it.
        /// </summary>
        bool CheckInitScript(bool showWarn = false)
        {
            if (this.mLuaTable != null)
                return true;

            string luaPath = this.UIPath;
            object ret = Game.Lua.StartLua(luaPath);
            if (ret == null)
            {
                if (showWarn)
                {
                    Log.Warning("Import UI Lua Script failed: {0}", luaPath);
                }
                return false;
            }

            this.mLuaTable = ret as LuaTable;
            LuaFunction newFun = this.mLuaTable.Get<LuaFunction>("New");
            if (newFun != null)
            {
                // The table that New returns replaces the module table. Every later lookup, and
                // the Controller field, use that instance table.
                this.mLuaTable = newFun.Func<LuaUIFormLogic, LuaTable>(this);
            }

            LuaFunction fn = this.mLuaTable.Get<LuaFunction>("CInit");
            if (fn == null)
            {
                // A script with no CInit stops initialisation with an exception instead of
                // returning false.
                throw new System.Exception("UI script not contain function CInit.");
            }
            // Controller is set before CInit runs, so CInit can already reach this form through
            // it.
            this.mLuaTable.Set<string, LuaUIFormLogic>("Controller", this);
            fn.Call(mLuaTable, this);
            return true;
        }


        /// <summary>
        /// Loads the script on demand, then calls the named Lua function with the table as its
        /// first argument, so Lua colon methods receive self. When userdata is null the call passes
        /// only the table. The result is false when no script loaded or the function does not
        /// exist, and true after the call.
        /// </summary>
        bool callLuaFunc(string name, object userdata = null)
        {
            if (CheckInitScript() == false)
                return false;

            LuaFunction fn = null;
            bool hasTry = mLuaFuncs.TryGetValue(name, out fn);
            if (!hasTry)
            {
                fn = this.mLuaTable.Get<LuaFunction>(name);
            }

            if (fn == null)
                return false;

            if (userdata != null)
                fn.Call(mLuaTable, userdata);
            else
                fn.Call(mLuaTable);
            return true;
        }

        /// <summary>
        /// Same as the overload above, but isClose is passed between the table and userdata.
        /// OnClose uses this form to pass isShutdown on to CClose.
        /// </summary>
        bool callLuaFunc(string name,bool isClose,  object userdata = null)
        {
            if (CheckInitScript() == false)
                return false;

            LuaFunction fn = null;
            bool hasTry = mLuaFuncs.TryGetValue(name, out fn);
            if (!hasTry)
            {
                if (name == "OnUpdate" && mIsCheckedUpdateFunction)
                {
                    return false;
                }
                fn = this.mLuaTable.Get<LuaFunction>(name);
            }

            if (fn == null)
                return false;

            if (userdata != null)
                fn.Call(mLuaTable, isClose,userdata);
            else
                fn.Call(mLuaTable, isClose);
            return true;
        }


        #region 界面逻辑

        public void Close()
        {
            Close(false);
        }

        public void Close(bool ignoreFade)
        {
            // Stops any fade-in still running, so it cannot fight the fade-out or outlast the
            // close.
            this.StopAllCoroutines();
            if (ignoreFade)
            {
                UIExtension.CloseUIForm(this);
            }
            else
            {
                // The form is closed only after CloseCo has faded alpha to 0.
                base.StartCoroutine(CloseCo(FadeTime));
            }
        }

        /// <summary>
        /// 界面打开声音 
        /// </summary>
        /// <param name="sfx"></param>
        public void PlayUISound(string sfx, int priority = 64)
        {
            SoundExtension.PlayUISfx(sfx, priority, 1f, null);
        }


        #endregion
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // With overrideSorting on, this Canvas keeps its own sortingOrder. OriginalDepth
            // records that starting value as the base for OnDepthChanged.
            m_CachedCanvas = gameObject.GetOrAddComponent<Canvas>();
            m_CachedCanvas.overrideSorting = true;
            OriginalDepth = m_CachedCanvas.sortingOrder;
            m_CanvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();

            // Anchors stretch from (0,0) to (1,1) with zero offset and size delta, so the form
            // fills its parent.
            RectTransform transform = GetComponent<RectTransform>();
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.anchoredPosition = Vector2.zero;
            transform.sizeDelta = Vector2.zero;

            gameObject.GetOrAddComponent<GraphicRaycaster>();
            // Passing true logs a warning when the script cannot be loaded. Initialisation still
            // finishes without the script.
            CheckInitScript(true);
        }

        protected override void OnRecycle()
        {
            base.OnRecycle();

        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            this.LastOnOpenArgs = userData;
            // The form stays invisible until FadeIn runs. StopAllCoroutines cancels a fade left
            // over from an earlier close.
            m_CanvasGroup.alpha = 0f;
            this.StopAllCoroutines();
            callLuaFunc("CPreOpen", userData);
        }


        /// <summary>
        /// With fade set, alpha rises to 1 over FadeTime and then OnFadeOver calls the Lua function
        /// OnOpenFadeDone. Without fade, alpha jumps to 1 and OnOpenFadeDone is never called.
        /// </summary>
        public void FadeIn(bool fade)
        {
            if (fade)
            {
                this.StartCoroutine(m_CanvasGroup.FadeToAlpha(1f, FadeTime, OnFadeOver));
            }
            else
            {
                m_CanvasGroup.alpha = 1f;
            }
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);         
            // CClose runs while the Lua table still exists. The lines below then drop the table,
            // so the next open reloads the script and gets a fresh instance.
            this.callLuaFunc("CClose", isShutdown, userData);
            this.mIsCheckedUpdateFunction = false;
            this.mLuaFuncs.Clear();
            this.mLuaTable?.Dispose();
            this.mLuaTable = null;
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.callLuaFunc("CPause");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Resuming hides the form and cancels running fades in the same way as OnOpen.
            m_CanvasGroup.alpha = 0f;
            this.StopAllCoroutines();
            this.callLuaFunc("CResume");
        }

        protected void OnFadeOver()
        {
            this.callLuaFunc("OnOpenFadeDone");
        }

        protected override void OnCover()
        {
            base.OnCover();
            this.callLuaFunc("CCover");
        }

        protected override void OnReveal()
        {
            base.OnReveal();
            this.callLuaFunc("CReveal");
        }

        protected override void OnRefocus(object userData)
        {
            base.OnRefocus(userData);
            this.callLuaFunc("CRefocus", userData);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            callLuaFunc("OnUpdate");
            // Set after the first call, so later updates can skip the lookup through the
            // two-argument callLuaFunc.
            mIsCheckedUpdateFunction = true;
        }

        protected override void OnDepthChanged(int uiGroupDepth, int depthInUIGroup)
        {
            // Read before the base call, so oldDepth is the sortingOrder as it was before this
            // change.
            int oldDepth = Depth;
            base.OnDepthChanged(uiGroupDepth, depthInUIGroup);
            // Shifts the root to LuaGuiGroupHelper.DepthFactor × uiGroupDepth + 100 ×
            // depthInUIGroup + OriginalDepth. For example, with OriginalDepth 0, old depth 0,
            // uiGroupDepth 0 and depthInUIGroup 2, the shift is 200 and the root ends at 200.
            int deltaDepth = LuaGuiGroupHelper.DepthFactor * uiGroupDepth + DepthFactor * depthInUIGroup - oldDepth + OriginalDepth;
            // The list includes inactive children and the root Canvas itself. Every nested Canvas
            // moves by the same amount, so it keeps its offset from the root.
            GetComponentsInChildren(true, m_CachedCanvasContainer);
            for (int i = 0; i < m_CachedCanvasContainer.Count; i++)
            {
                m_CachedCanvasContainer[i].sortingOrder += deltaDepth;
            }

            m_CachedCanvasContainer.Clear();
            this.callLuaFunc("CDepthChanged");
        }

        private System.Collections.IEnumerator CloseCo(float duration)
        {
            // Yielding the inner enumerator makes Unity finish the whole fade before the next line
            // closes the form.
            yield return m_CanvasGroup.FadeToAlpha(0f, duration, null);
            UIExtension.CloseUIForm(this);
        }

        public static void SetMainFont(Font mainFont)
        {
            // A null font is rejected with an error, and the font stored earlier is kept.
            if (mainFont == null)
            {
                Log.Error("Main font is invalid.");
                return;
            }

            s_MainFont = mainFont;
        }

        
    }
}
