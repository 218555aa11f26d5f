// Stand-in for the game framework's UI: UIFormLogic, UIForm, the group helper base and the UI component (written from their callers in src/).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class UIGroupHelperBase : MonoBehaviour
    {
        public abstract void SetDepth(int depth);
    }

    public abstract class UIFormLogic : MonoBehaviour
    {
        public UIForm UIForm { get; internal set; }

        public string Name
        {
            get
            {
                return gameObject.name;
            }
            set
            {
                gameObject.name = value;
            }
        }

        protected internal virtual void OnInit(object userData)
        {
        }

        protected internal virtual void OnRecycle()
        {
        }

        protected internal virtual void OnOpen(object userData)
        {
        }

        protected internal virtual void OnClose(bool isShutdown, object userData)
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnCover()
        {
        }

        protected internal virtual void OnReveal()
        {
        }

        protected internal virtual void OnRefocus(object userData)
        {
        }

        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        protected internal virtual void OnDepthChanged(int uiGroupDepth, int depthInUIGroup)
        {
        }
    }

    /// <summary>
    /// Put on every form instance by the UI component.
    /// </summary>
    public sealed class UIForm : MonoBehaviour
    {
        internal bool Initialized;
        internal bool Paused;
        internal bool Covered;

        public int SerialId { get; internal set; }

        public string UIFormAssetName { get; internal set; }

        public string UIGroupName { get; internal set; }

        public int DepthInUIGroup { get; internal set; }

        public UIFormLogic Logic { get; internal set; }
    }

    [Serializable]
    public sealed class UIGroupSetting
    {
        public string Name;
        public int Depth;
    }

    /// <summary>
    /// Groups come from UIGroups, each an object under InstanceRoot carrying a helper of type
    /// UIGroupHelperTypeName (SetDepth gets the group depth). OpenUIForm loads the prefab and, on a
    /// later frame, clones it (or reuses a closed instance) into the group, named after the asset's
    /// file name: OnInit once per instance, OnOpen, then the group is refreshed: the top form is
    /// resumed and revealed, those below paused and covered, and a form whose place changed gets
    /// OnDepthChanged. CloseUIForm calls OnClose, deactivates and recycles the instance.
    /// </summary>
    public sealed class UIComponent : GameFrameworkComponent
    {
        private sealed class UIGroup
        {
            public string Name;
            public int Depth;
            public Transform Root;
            public readonly List<UIForm> Forms = new List<UIForm>();
        }

        private sealed class OpenRequest
        {
            public int SerialId;
            public string AssetName;
            public UIGroup Group;
            public object UserData;
        }

        public UIGroupSetting[] UIGroups = new UIGroupSetting[0];

        public string UIGroupHelperTypeName = null;

        public Transform InstanceRoot = null;

        private readonly List<UIGroup> mGroups = new List<UIGroup>();
        private readonly Dictionary<int, OpenRequest> mLoading = new Dictionary<int, OpenRequest>();
        private readonly Dictionary<int, UIForm> mForms = new Dictionary<int, UIForm>();
        private readonly Dictionary<string, List<UIForm>> mFree = new Dictionary<string, List<UIForm>>();
        private LoadAssetCallbacks mCallbacks;
        private int mSerialId = 0;

        protected override void Awake()
        {
            base.Awake();
            mCallbacks = new LoadAssetCallbacks(OnLoadSuccess, OnLoadFailure);
            if (InstanceRoot == null)
            {
                InstanceRoot = new GameObject("UI Form Instances").transform;
                InstanceRoot.SetParent(transform, false);
            }

            Type helperType = GameEntry.FindType(UIGroupHelperTypeName);
            if (!string.IsNullOrEmpty(UIGroupHelperTypeName) && (helperType == null || !typeof(UIGroupHelperBase).IsAssignableFrom(helperType)))
            {
                Log.Error("Can not find UI group helper type '{0}'.", UIGroupHelperTypeName);
                helperType = null;
            }

            foreach (UIGroupSetting setting in UIGroups)
            {
                if (setting == null || string.IsNullOrEmpty(setting.Name) || GetGroup(setting.Name) != null)
                {
                    Log.Error("UI group '{0}' is invalid or already exist.", setting == null ? null : setting.Name);
                    continue;
                }

                GameObject groupObject = new GameObject("UI Group - " + setting.Name);
                groupObject.transform.SetParent(InstanceRoot, false);
                if (helperType != null)
                {
                    ((UIGroupHelperBase)groupObject.AddComponent(helperType)).SetDepth(setting.Depth);
                }

                mGroups.Add(new UIGroup { Name = setting.Name, Depth = setting.Depth, Root = groupObject.transform });
            }
        }

        public UIForm GetUIForm(int serialId)
        {
            UIForm uiForm;
            return mForms.TryGetValue(serialId, out uiForm) && uiForm != null ? uiForm : null;
        }

        public int OpenUIForm(string uiFormAssetName, string uiGroupName, object userData)
        {
            UIGroup group = GetGroup(uiGroupName);
            if (group == null)
            {
                // An unknown group is only logged here and -1 returned; the framework throws a
                // GameFrameworkException for it.
                Log.Error("UI group '{0}' is not exist.", uiGroupName);
                return -1;
            }

            ResourceComponent resource = GameEntry.Resource;
            if (resource == null)
            {
                return -1;
            }

            OpenRequest request = new OpenRequest { SerialId = ++mSerialId, AssetName = uiFormAssetName, Group = group, UserData = userData };
            mLoading.Add(request.SerialId, request);
            // The asset is loaded even when a closed instance of it could be reused, so every form
            // opens from the load callback; the framework spawns a pooled instance directly and
            // opens it without loading.
            resource.LoadAsset(uiFormAssetName, typeof(GameObject), 0, mCallbacks, request);
            return request.SerialId;
        }

        public void CloseUIForm(UIForm uiForm)
        {
            if (uiForm == null || GetUIForm(uiForm.SerialId) != uiForm)
            {
                // A null form only logs a warning here, where the framework throws a
                // GameFrameworkException.
                Log.Warning("UI form is not open.");
                return;
            }

            UIGroup group = GetGroup(uiForm.UIGroupName);
            group.Forms.Remove(uiForm);
            mForms.Remove(uiForm.SerialId);
            uiForm.Logic.OnClose(false, null);
            if (uiForm != null)
            {
                uiForm.gameObject.SetActive(false);
                uiForm.Logic.OnRecycle();
                mFree[uiForm.UIFormAssetName].Add(uiForm);
            }

            Refresh(group);
        }

        public void RefocusUIForm(UIForm uiForm, object userData)
        {
            if (uiForm == null || GetUIForm(uiForm.SerialId) != uiForm)
            {
                Log.Warning("UI form is not open.");
                return;
            }

            UIGroup group = GetGroup(uiForm.UIGroupName);
            group.Forms.Remove(uiForm);
            group.Forms.Add(uiForm);
            uiForm.Logic.OnRefocus(userData);
            Refresh(group);
        }

        private UIGroup GetGroup(string uiGroupName)
        {
            return mGroups.Find(g => g.Name == uiGroupName);
        }

        private void OnLoadSuccess(string assetName, object asset, float duration, object userData)
        {
            OpenRequest request = (OpenRequest)userData;
            if (!mLoading.Remove(request.SerialId))
            {
                return;
            }

            if (!(asset is GameObject))
            {
                Log.Error("UI form asset '{0}' is not a GameObject.", assetName);
                return;
            }

            List<UIForm> free;
            if (!mFree.TryGetValue(request.AssetName, out free))
            {
                free = new List<UIForm>();
                mFree.Add(request.AssetName, free);
            }

            free.RemoveAll(f => f == null);
            UIForm uiForm = null;
            if (free.Count > 0)
            {
                uiForm = free[0];
                free.RemoveAt(0);
                uiForm.transform.SetParent(request.Group.Root, false);
            }
            else
            {
                GameObject instance = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)asset, request.Group.Root, false);
                UIFormLogic logic = (UIFormLogic)instance.GetComponent(typeof(UIFormLogic));
                if (logic == null)
                {
                    Log.Error("UI form '{0}' has no UIFormLogic.", request.AssetName);
                    UnityEngine.Object.Destroy(instance);
                    return;
                }

                instance.name = System.IO.Path.GetFileNameWithoutExtension(request.AssetName);
                uiForm = instance.GetOrAddComponent<UIForm>();
                uiForm.Logic = logic;
                uiForm.UIFormAssetName = request.AssetName;
                logic.UIForm = uiForm;
            }

            uiForm.SerialId = request.SerialId;
            uiForm.UIGroupName = request.Group.Name;
            uiForm.DepthInUIGroup = -1;
            uiForm.Paused = false;
            uiForm.Covered = false;
            uiForm.gameObject.SetActive(true);
            mForms.Add(uiForm.SerialId, uiForm);
            request.Group.Forms.Add(uiForm);
            if (!uiForm.Initialized)
            {
                uiForm.Initialized = true;
                uiForm.Logic.OnInit(request.UserData);
            }

            uiForm.Logic.OnOpen(request.UserData);
            Refresh(request.Group);
        }

        private void OnLoadFailure(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            OpenRequest request = (OpenRequest)userData;
            // A failed load is only logged here; the framework raises an open-failure event
            // through its event component, and on success an open-success event, neither of which
            // this component sends.
            if (mLoading.Remove(request.SerialId))
            {
                Log.Error("Open UI form '{0}' failure ({1}): {2}", assetName, status, errorMessage);
            }
        }

        /// <summary>
        /// Every form below the top is both paused and covered here, with no per-form option; in
        /// the framework a covered form is paused only when a form above it was opened with
        /// pauseCoveredUIForm set.
        /// </summary>
        private void Refresh(UIGroup group)
        {
            group.Forms.RemoveAll(f => f == null);
            int top = group.Forms.Count - 1;
            for (int i = top; i >= 0; i--)
            {
                UIForm uiForm = group.Forms[i];
                if (uiForm.DepthInUIGroup != i)
                {
                    uiForm.DepthInUIGroup = i;
                    uiForm.Logic.OnDepthChanged(group.Depth, i);
                }

                if (i == top)
                {
                    if (uiForm.Paused)
                    {
                        uiForm.Paused = false;
                        uiForm.Logic.OnResume();
                    }

                    if (uiForm.Covered)
                    {
                        uiForm.Covered = false;
                        uiForm.Logic.OnReveal();
                    }
                }
                else
                {
                    if (!uiForm.Paused)
                    {
                        uiForm.Paused = true;
                        uiForm.Logic.OnPause();
                    }

                    if (!uiForm.Covered)
                    {
                        uiForm.Covered = true;
                        uiForm.Logic.OnCover();
                    }
                }
            }
        }

        private void Update()
        {
            foreach (UIGroup group in mGroups)
            {
                foreach (UIForm uiForm in group.Forms.ToArray())
                {
                    if (uiForm != null && GetUIForm(uiForm.SerialId) == uiForm)
                    {
                        uiForm.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                    }
                }
            }
        }
    }
}
