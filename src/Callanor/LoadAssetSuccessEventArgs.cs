/*
 * Carries the result of a successful asset load as an event: the asset's name, the loaded object,
 * how long the load took and caller-supplied data. Create builds a fresh instance, resets it with
 * Clear and then fills every property, so callers get a fully populated object. Id returns the
 * same 200003 as the static EventId, which lets subscribers register by EventId and receive these
 * events.
 */
using GameFramework.Event;

namespace Callanor
{
    /// <summary>
    /// 加载资源成功事件。
    /// </summary>
    public sealed class LoadAssetSuccessEventArgs : GameEventArgs
    {
        /// <summary>
        /// 初始化加载资源成功事件的新实例。
        /// </summary>
        public LoadAssetSuccessEventArgs()
        {
            // The constructor leaves the object in the same state Clear produces, so a directly
            // constructed instance and a cleared one read identically.
            AssetName = null;
            Duration = 0f;
            Asset = null;
            UserData = null;
        }

        /// <summary>
        /// 获取加载资源成功事件编号。
        /// </summary>
        public static int EventId
        {
            get
            {
                return 200003;
            }
        }

        /// <summary>
        /// 获取加载资源成功事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Returning EventId rather than a second literal keeps the instance id and the
                // static id from drifting apart.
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
        /// 获取加载的资源。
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

        public override void Clear()
        {
            AssetName = null;
            Asset = null;
            Duration = 0f;
            UserData = null;
        }

        /// <summary>
        /// 创建加载资源成功事件。
        /// </summary>
        /// <param name="assetName"></param>
        /// <param name="asset"></param>
        /// <param name="duration"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public static LoadAssetSuccessEventArgs Create(string assetName, object asset, float duration, object userData)
        {
            // Each call allocates a new instance; nothing here reuses earlier ones.
            LoadAssetSuccessEventArgs loadAssetSuccessEventArgs = new LoadAssetSuccessEventArgs();
            loadAssetSuccessEventArgs.Clear();
            loadAssetSuccessEventArgs.AssetName = assetName;
            loadAssetSuccessEventArgs.Asset = asset;
            loadAssetSuccessEventArgs.Duration = duration;
            loadAssetSuccessEventArgs.UserData = userData;
            return loadAssetSuccessEventArgs;
        }
    }
}
