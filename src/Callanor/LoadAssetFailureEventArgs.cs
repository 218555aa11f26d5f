/*
 * Carries the details of one failed asset load: the asset name, a status code, a message and the
 * caller's user data. Instances come from the GameFramework reference pool through Create, which
 * fills every property. When the object goes back to the pool, Clear resets the properties to
 * their empty defaults, so a reused instance never shows an earlier failure. Subscribers find this
 * event by EventId, which Id also returns.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;

namespace Callanor
{
    /// <summary>
    /// 资源加载失败事件。
    /// </summary>
    public sealed class LoadAssetFailureEventArgs : GameEventArgs
    {
        /// <summary>
        /// 初始化资源加载失败事件的新实例。
        /// </summary>
        public LoadAssetFailureEventArgs()
        {
            AssetName = null;
            Status = LoadResourceStatus.Unknown;
            Message = null;
            UserData = null;
        }

        /// <summary>
        /// 获取资源加载失败事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Every instance returns the same EventId, so one handler registered under it
                // receives all load failures. EventId comes from the type's hash code, so it stays
                // fixed for the whole run.
                return EventId;
            }
        }

        /// <summary>
        /// 资源加载失败事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LoadAssetFailureEventArgs).GetHashCode();

        /// <summary>
        /// 获取资源名称。
        /// </summary>
        public string AssetName
        {
            get;
            private set;
        }

        /// <summary>
        /// 失败代码
        /// </summary>
        public LoadResourceStatus Status
        {
            get;
            private set;
        }

        /// <summary>
        /// 失败信息
        /// </summary>
        public string Message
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
        /// 创建资源加载失败事件。
        /// </summary>
        /// <param name="assetName">资源名称。</param>
        /// <param name="status">失败代码。</param>
        /// <param name="message">失败信息。</param>
        /// <param name="userData">用户自定义数据。</param>
        /// <returns>创建的资源加载失败事件。</returns>
        public static LoadAssetFailureEventArgs Create(string assetName, LoadResourceStatus status, string message, object userData)
        {
            // Acquire may return a recycled instance. Every property is overwritten below, so
            // nothing from its last use survives.
            LoadAssetFailureEventArgs loadAssetFailureEventArgs = ReferencePool.Acquire<LoadAssetFailureEventArgs>();
            loadAssetFailureEventArgs.AssetName = assetName;
            loadAssetFailureEventArgs.Status = status;
            loadAssetFailureEventArgs.Message = message;
            loadAssetFailureEventArgs.UserData = userData;
            return loadAssetFailureEventArgs;
        }

        /// <summary>
        /// 清理资源加载失败事件。
        /// </summary>
        public override void Clear()
        {
            // Restores the same defaults as the constructor, so a pooled instance starts out
            // exactly like a new one.
            AssetName = null;
            Status = LoadResourceStatus.Unknown;
            Message = null;
            UserData = null;
        }
    }
}
