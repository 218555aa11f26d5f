/*
 * Describes a failed sprite load as an event, holding the sprite and atlas names, the
 * LoadResourceStatus reason, an error message and caller data. Create allocates an instance, runs
 * Clear and then assigns every property. Id mirrors the static EventId of 200004, so handlers
 * subscribed under that id get these objects.
 */
using GameFramework.Event;
using GameFramework.Resource;

namespace Callanor
{
    /// <summary>
    /// 加载纹理失败事件。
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
            // The constructor starts Status at Unknown while Clear sets NotExist, so a constructed
            // instance reports Unknown until Clear runs; Create always calls Clear and then
            // overwrites Status, so objects it returns show only the status passed in.
            Status = LoadResourceStatus.Unknown;
            Message = null;
            UserData = null;
        }

        /// <summary>
        /// 获取加载纹理失败事件编号。
        /// </summary>
        public static int EventId
        {
            get
            {
                return 200004;
            }
        }

        /// <summary>
        /// 获取加载纹理失败事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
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
        /// 获取加载纹理状态。
        /// </summary>
        public LoadResourceStatus Status
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取错误信息。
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

        public override void Clear()
        {
            SpriteName = null;
            AtlasName = null;
            // Clearing to NotExist rather than Unknown means a cleared object that is read without
            // being refilled reports the resource as not existing.
            Status = LoadResourceStatus.NotExist;
            Message = null;
            UserData = null;
        }

        /// <summary>
        /// 创建加载纹理失败事件。
        /// </summary>
        /// <param name="spriteName"></param>
        /// <param name="atlasName"></param>
        /// <param name="status"></param>
        /// <param name="errorMessage"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public static LoadSpriteFailureEventArgs Create(string spriteName,string atlasName, LoadResourceStatus status, string errorMessage, object userData)
        {
            LoadSpriteFailureEventArgs loadSpriteFailureEventArgs = new LoadSpriteFailureEventArgs();
            // Clear runs before the assignments, so each value passed in wins over the reset
            // defaults; for example a status of Unknown passed to Create stays Unknown.
            loadSpriteFailureEventArgs.Clear();
            loadSpriteFailureEventArgs.SpriteName = spriteName;
            loadSpriteFailureEventArgs.AtlasName = atlasName;
            loadSpriteFailureEventArgs.Status = status;
            loadSpriteFailureEventArgs.Message = errorMessage;
            loadSpriteFailureEventArgs.UserData = userData;
            return loadSpriteFailureEventArgs;
        }
    }
}
