/*
 * Event payload that carries an integer event type and an arbitrary object from Lua through the
 * framework event system. Instances come from ReferencePool via Create and are reset by Clear when
 * returned, so one pooled object may carry many events over time.
 */
using GameFramework;
using GameFramework.Event;


namespace Callanor
{
    public sealed class LuaSendEventArgs : GameEventArgs
    {
        /// <summary>
        /// Lua发送事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LuaSendEventArgs).GetHashCode();

        /// <summary>
        /// 初始化Lua发送事件的新实例。
        /// </summary>
        public LuaSendEventArgs()
        {
            // The value -1 marks an unset event type, matching the value Clear restores.
            EventType = -1;
            UserData = null;
        }

        /// <summary>
        /// 获取Lua发送事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        /// <summary>
        /// 事件类型
        /// </summary>
        public int EventType
        {
            get;
            private set;
        }

        public object UserData
        {
            get;
            private set;
        }

        /// <summary>
        /// 创建Lua发送事件。
        /// </summary>
        /// <returns>Lua发送事件。</returns>

        public static LuaSendEventArgs Create(int eventtype, object param)
        {
            // Both properties are set after Acquire, so whatever a reused instance held is
            // overwritten.
            LuaSendEventArgs luaSendEventArgs = ReferencePool.Acquire<LuaSendEventArgs>();
            luaSendEventArgs.EventType = eventtype;
            luaSendEventArgs.UserData = param;
            return luaSendEventArgs;
        }

        /// <summary>
        /// 清理Lua发送事件。
        /// </summary>
        public override void Clear()
        {
            EventType = -1;
            UserData = null;
        }
    }
}
