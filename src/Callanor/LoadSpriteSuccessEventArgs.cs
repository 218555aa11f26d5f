/*
 * Reports a successful sprite load as an event carrying the sprite and atlas names, the loaded
 * Sprite and SpriteAtlas objects, the load time and caller data. Create allocates a new instance,
 * resets it with Clear and then assigns all six properties. Id returns the static EventId of
 * 200005, separate from the 200003 and 200004 used by the other load events here.
 */
using GameFramework.Event;
using UnityEngine;
using UnityEngine.U2D;

namespace Callanor
{
    /// <summary>
    /// 加载纹理成功事件。
    /// </summary>
    public sealed class LoadSpriteSuccessEventArgs : GameEventArgs
    {
        /// <summary>
        /// 初始化资源成功事件的新实例。
        /// </summary>
        public LoadSpriteSuccessEventArgs()
        {
            // SpriteAtlas is not set here and so starts at its default of null, the same value
            // Clear gives it.
            SpriteName = null;
            AtlasName = null;
            Duration = 0f;
            Sprite = null;
            UserData = null;
        }

        /// <summary>
        /// 获取加载纹理成功事件编号。
        /// </summary>
        public static int EventId
        {
            get
            {
                return 200005;
            }
        }

        /// <summary>
        /// 获取加载纹理成功事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Delegating to EventId keeps this value equal to the one subscribers use, 200005.
                return EventId;
            }
        }

        /// <summary>
        /// 获取纹理名称。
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
        /// 获取加载出的纹理资产。
        /// </summary>
        public Sprite Sprite
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取加载出的纹理图集资产。
        /// </summary>
        public SpriteAtlas SpriteAtlas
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
            SpriteName = null;
            AtlasName = null;
            Sprite = null;
            // Clear resets all six properties, including SpriteAtlas, which the constructor leaves
            // untouched.
            SpriteAtlas = null;
            Duration = 0f;
            UserData = null;
        }

        /// <summary>
        /// 创建加载纹理成功事件。
        /// </summary>
        /// <param name="spriteName"></param>
        /// <param name="atlasName"></param>
        /// <param name="sprite"></param>
        /// <param name="spriteAtlas"></param>
        /// <param name="duration"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public static LoadSpriteSuccessEventArgs Create(string spriteName, string atlasName, Sprite sprite, SpriteAtlas spriteAtlas, float duration, object userData)
        {

            // Sprite and SpriteAtlas are stored as passed, so a caller may supply either one,
            // both, or null for one of them; nothing here relates the sprite to the atlas.
            LoadSpriteSuccessEventArgs loadSpriteSuccessEventArgs = new LoadSpriteSuccessEventArgs();
            loadSpriteSuccessEventArgs.Clear();
            loadSpriteSuccessEventArgs.SpriteName = spriteName;
            loadSpriteSuccessEventArgs.AtlasName = atlasName;
            loadSpriteSuccessEventArgs.Sprite = sprite;
            loadSpriteSuccessEventArgs.SpriteAtlas = spriteAtlas;
            loadSpriteSuccessEventArgs.Duration = duration;
            loadSpriteSuccessEventArgs.UserData = userData;
            return loadSpriteSuccessEventArgs;
        }
    }
}
