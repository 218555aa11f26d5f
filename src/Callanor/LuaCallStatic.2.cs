using GameFramework.Event;
using UnityGameFramework.Runtime;
using System;
namespace Callanor
{
    /// <summary>
    /// Static relays that let scripts use the framework event component.
    /// </summary>
    public class LuaCallStatic
    {
        public static void AddEvent(int eventId, EventHandler<GameEventArgs> onEventHandler)
        {
            Game.Event.Subscribe(eventId, onEventHandler);
        }

        /// <summary>
        /// Removal needs the same event id and the same handler instance used to subscribe.
        /// </summary>
        public static void RemoveEvent(int eventId, EventHandler<GameEventArgs> onEventHandler)
        {
            Game.Event.Unsubscribe(eventId, onEventHandler);
        }


        public static void FireEvent(int eventType, object sender, object param)
        {
            // param is wrapped in a LuaSendEventArgs built from eventType. sender is passed on
            // unchanged.
            Game.Event.Fire(sender, LuaSendEventArgs.Create(eventType, param));
        }

    }
}
