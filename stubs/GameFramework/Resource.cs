// Stand-in for the game framework's resource loading, answered from the engine's asset table (written from its callers in src/).
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.Resource
{
    public enum LoadResourceStatus
    {
        Success,
        NotExist,
        TypeError,
        AssetError,
        Unknown
    }

    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);

    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    public sealed class LoadAssetCallbacks
    {
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback)
            : this(loadAssetSuccessCallback, null)
        {
        }

        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback)
        {
            if (loadAssetSuccessCallback == null)
            {
                throw new ArgumentNullException(nameof(loadAssetSuccessCallback));
            }

            LoadAssetSuccessCallback = loadAssetSuccessCallback;
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; private set; }

        public LoadAssetFailureCallback LoadAssetFailureCallback { get; private set; }
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// LoadAsset answers in the Update of a later frame (higher priority first): success with the
    /// asset from UnityEngine.Assets (null when the host stored null) and the unscaled time waited;
    /// NotExist when the table has no such path; TypeError when the asset is not of the asked type.
    /// </summary>
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        private sealed class LoadRequest
        {
            public string AssetName;
            public Type AssetType;
            public int Priority;
            public LoadAssetCallbacks Callbacks;
            public object UserData;
            public int Frame;
            public float StartTime;
        }

        private readonly List<LoadRequest> mRequests = new List<LoadRequest>();

        public void LoadAsset(string assetName, int priority, LoadAssetCallbacks loadAssetCallbacks, object userData)
        {
            LoadAsset(assetName, null, priority, loadAssetCallbacks, userData);
        }

        public void LoadAsset(string assetName, Type assetType, int priority, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                throw new ArgumentException("Asset name is invalid.", nameof(assetName));
            }

            if (loadAssetCallbacks == null)
            {
                throw new ArgumentNullException(nameof(loadAssetCallbacks));
            }

            mRequests.Add(new LoadRequest
            {
                AssetName = assetName,
                AssetType = assetType,
                Priority = priority,
                Callbacks = loadAssetCallbacks,
                UserData = userData,
                Frame = Time.frameCount,
                StartTime = Time.unscaledTime
            });
        }

        private void Update()
        {
            int frame = Time.frameCount;
            List<LoadRequest> ready = mRequests.Where(r => r.Frame < frame).OrderByDescending(r => r.Priority).ToList();
            mRequests.RemoveAll(r => r.Frame < frame);
            foreach (LoadRequest request in ready)
            {
                Answer(request);
            }
        }

        private static void Answer(LoadRequest request)
        {
            UnityEngine.Object asset = Assets.Get(request.AssetName);
            // A missing asset is reported in a later frame here; the framework's resource loader
            // reports it from inside LoadAsset itself.
            if (!Assets.Contains(request.AssetName))
            {
                Fail(request, LoadResourceStatus.NotExist, Utility.Text.Format("Can not load asset '{0}': it is not in the asset table.", request.AssetName));
            }
            else if (asset != null && request.AssetType != null && !request.AssetType.IsInstanceOfType(asset))
            {
                Fail(request, LoadResourceStatus.TypeError, Utility.Text.Format("Can not load asset '{0}': it is a '{1}', not a '{2}'.", request.AssetName, asset.GetType().FullName, request.AssetType.FullName));
            }
            else
            {
                request.Callbacks.LoadAssetSuccessCallback(request.AssetName, asset, Time.unscaledTime - request.StartTime, request.UserData);
            }
        }

        private static void Fail(LoadRequest request, LoadResourceStatus status, string message)
        {
            if (request.Callbacks.LoadAssetFailureCallback != null)
            {
                request.Callbacks.LoadAssetFailureCallback(request.AssetName, status, message, request.UserData);
                return;
            }

            // Without a failure callback the message is only logged; for an asset that does not
            // exist, the framework's loader throws a GameFrameworkException instead.
            Log.Error(message);
        }
    }
}
