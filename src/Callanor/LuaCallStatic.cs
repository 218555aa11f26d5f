using System;
using GameFramework.Event;

namespace Callanor
{
    /// <summary>
    /// Static entry points that let Lua scripts reach Game.Event without holding an instance.
    /// FireEvent wraps its payload in a LuaSendEventArgs; the others pass their arguments on.
    /// </summary>
    public class LuaCallStatic
    {

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="id"></param>
        /// <param name="handler"></param>
        public static void AddEvent(int id, EventHandler<GameEventArgs> handler)
        {
            Game.Event.Subscribe(id, handler);
        }

        /// <summary>
        /// 移除事件监听
        /// </summary>
        /// <param name="id"></param>
        /// <param name="handler"></param>
        public static void RemoveEvent(int id, EventHandler<GameEventArgs> handler)
        {
            // Removal matches by delegate, so handler must equal the one given to AddEvent for the
            // subscription to be dropped.
            Game.Event.Unsubscribe(id, handler);
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sender"></param>
        /// <param name="userData"></param>
        public static void FireEvent(int id, object sender, object userData)
        {
            // userData is wrapped in a LuaSendEventArgs built from id. sender is passed on
            // unchanged.
            Game.Event.Fire(sender, LuaSendEventArgs.Create(id, userData));
        }
    }
}
