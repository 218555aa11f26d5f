using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.U2D;

namespace Callanor
{
    /// <summary>
    /// 图集加载失败事件
    /// </summary>
    public sealed class LoadSpriteFailureEventArgs : GameEventArgs
    {
        /// <summary>
        /// 初始化资源失败事件的新实例。
        /// </summary>
        public LoadSpriteFailureEventArgs()
        {
            SpriteName = null;
            AtlasName = null;
            Status = LoadResourceStatus.Unknown;
            Message = null;
            UserData = null;
        }

        /// <summary>
        /// 获取资源失败事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Every instance reports EventId, which is derived from the type, so one
                // subscription covers all sprite load failures.
                return EventId;
            }
        }

        /// <summary>
        /// 加载资源失败事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LoadSpriteFailureEventArgs).GetHashCode();

        /// <summary>
        /// 获取精灵名称。
        /// </summary>
        public string SpriteName
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取图集名称。
        /// </summary>
        public string AtlasName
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
        /// <param name="spriteName">精灵名称。</param>
        /// <param name="atlasName">图集名称。</param>
        /// <param name="status">失败代码。</param>
        /// <param name="message">失败信息。</param>
        /// <param name="userData">用户自定义数据。</param>
        /// <returns>创建的资源加载失败事件。</returns>
        public static LoadSpriteFailureEventArgs Create(string spriteName, string atlasName, LoadResourceStatus status, string message, object userData)
        {
            // Pooled instance, so every field is assigned. AtlasName is null for single-image
            // loads. Status is AssetError when the load itself succeeded but gave the wrong type
            // or the sprite was missing from the atlas.
            LoadSpriteFailureEventArgs loadSpriteFailureEventArgs = ReferencePool.Acquire<LoadSpriteFailureEventArgs>();
            loadSpriteFailureEventArgs.SpriteName = spriteName;
            loadSpriteFailureEventArgs.AtlasName = atlasName;
            loadSpriteFailureEventArgs.Status = status;
            loadSpriteFailureEventArgs.Message = message;
            loadSpriteFailureEventArgs.UserData = userData;
            return loadSpriteFailureEventArgs;
        }

        /// <summary>
        /// 清理资源失败事件。
        /// </summary>
        public override void Clear()
        {
            // Runs on return to the pool. It resets to the constructor defaults so stale names or
            // messages never appear in a later event.
            SpriteName = null;
            AtlasName = null;
            Status = LoadResourceStatus.Unknown;
            Message = null;
            UserData = null;
        }
    }
}
