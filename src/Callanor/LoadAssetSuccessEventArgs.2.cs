using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityGameFramework.Runtime;

namespace Callanor
{
    /// <summary>
    /// Pooled event args. Build instances with Create, so they come from ReferencePool.
    /// </summary>
    public sealed class LoadAssetSuccessEventArgs : GameEventArgs
    {
        /// <summary>
        /// 加载资源成功事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LoadAssetSuccessEventArgs).GetHashCode();

        /// <summary>
        /// 初始化加载资源成功事件的新实例。
        /// </summary>
        public LoadAssetSuccessEventArgs()
        {
            AssetName = null;
            Duration = 0f;
            Asset = null;
            UserData = null;
        }

        /// <summary>
        /// 获取加载资源成功事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        /// <summary>
        /// 获取资源名称。
        /// </summary>
        public string AssetName
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取资源对象。
        /// </summary>
        public object Asset
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取加载持续时间。
        /// </summary>
        public float Duration
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取用户自定义数据。
        /// </summary>
        public object UserData
        {
            get;
            private set;
        }

        /// <summary>
        /// 创建加载资源成功事件。
        /// </summary>
        /// <param name="AssetName">资源名称。</param>
        /// <param name="Asset">资源对象。</param>
        /// <param name="duration">加载持续时间。</param>
        /// <param name="userData">用户自定义数据。</param>
        /// <returns>创建的加载资源成功事件。</returns>
        public static LoadAssetSuccessEventArgs Create(string AssetName, object Asset, float duration, object userData)
        {
            // This may return a reused instance, so every field is overwritten here.
            LoadAssetSuccessEventArgs loadResourceSuccessEventArgs = ReferencePool.Acquire<LoadAssetSuccessEventArgs>();
            loadResourceSuccessEventArgs.AssetName = AssetName;
            loadResourceSuccessEventArgs.Asset = Asset;
            loadResourceSuccessEventArgs.Duration = duration;
            loadResourceSuccessEventArgs.UserData = userData;
            return loadResourceSuccessEventArgs;
        }

        /// <summary>
        /// 清理加载资源成功事件。
        /// </summary>
        public override void Clear()
        {
            AssetName = null;
            Asset = null;
            Duration = 0f;
            UserData = null;
        }
    }
}
