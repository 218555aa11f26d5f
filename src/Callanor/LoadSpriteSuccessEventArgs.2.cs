using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.U2D;

namespace Callanor
{
    /// <summary>
    /// 图集加载成功事件
    /// </summary>
    public sealed class LoadSpriteSuccessEventArgs : GameEventArgs
    {
        /// <summary>
        /// 初始化资源成功事件的新实例。
        /// </summary>
        public LoadSpriteSuccessEventArgs()
        {
            SpriteName = null;
            AtlasName = null;
            Duration = 0f;
            Sprite = null;
            UserData = null;
        }

        /// <summary>
        /// 获取资源成功事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Every instance reports EventId, which is derived from the type, so listeners
                // subscribe once for all sprite successes.
                return EventId;
            }
        }

        /// <summary>
        /// 加载资源成功事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LoadSpriteSuccessEventArgs).GetHashCode();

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
        /// 获取精灵资源。
        /// </summary>
        public Sprite Sprite
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取精灵所在的图集（可能为null）
        /// </summary>
        public SpriteAtlas SpriteAtlas
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取资源载持续时间，以秒为单位。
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
        /// 创建资源加载成功事件。
        /// </summary>
        /// <param name="spriteName">精灵名称。</param>
        /// <param name="atlasName">图集名称。</param>
        /// <param name="sprite">精灵资源。</param>
        /// <param name="atlas">精灵所在的图集。</param>
        /// <param name="duration">加载持续时间。</param>
        /// <param name="userData">用户自定义数据。</param>
        /// <returns>创建的资源加载成功事件。</returns>
        public static LoadSpriteSuccessEventArgs Create(string spriteName, string atlasName, Sprite sprite, SpriteAtlas atlas, float duration, object userData)
        {
            // Pooled instance, so all six fields are overwritten. AtlasName and SpriteAtlas are
            // null when the sprite was loaded as a single image (UIExtension.LoadSprite passes
            // null for both). They are set only for atlas loads.
            LoadSpriteSuccessEventArgs loadAssetSuccessEventArgs = ReferencePool.Acquire<LoadSpriteSuccessEventArgs>();
            loadAssetSuccessEventArgs.SpriteName = spriteName;
            loadAssetSuccessEventArgs.AtlasName = atlasName;
            loadAssetSuccessEventArgs.Sprite = sprite;
            loadAssetSuccessEventArgs.SpriteAtlas = atlas;
            loadAssetSuccessEventArgs.Duration = duration;
            loadAssetSuccessEventArgs.UserData = userData;
            return loadAssetSuccessEventArgs;
        }

        /// <summary>
        /// 清理资源成功事件。
        /// </summary>
        public override void Clear()
        {
            // Runs on return to the pool. Sprite and SpriteAtlas are cleared so the pooled
            // instance holds no asset references while idle.
            SpriteName = null;
            AtlasName = null;
            Sprite = null;
            SpriteAtlas = null;
            Duration = 0f;
            UserData = null;
        }
    }
}
