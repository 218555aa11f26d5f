/*
 * Issues show requests to the entity component, each under a fresh serial id that the caller keeps
 * to hide, attach or detach the entity later. The non-generic overloads always use LuaEntityLogic,
 * pass the asset path unchanged, and default to group "LuaEntity" and priority 100. The generic
 * overloads map the path through AssetUtility.GetPrefabPath and default to "LuaEntity" and
 * priority 0.
 */
using UnityEngine;
using UnityGameFramework.Runtime;




namespace Callanor
{
	public static class EntityExtension
	{
		/// <summary>
		/// Shared by every overload and decremented before use, so the first call returns -1 and
		/// the next -2.
		/// </summary>
		private static int s_SerialId;


		public static int ShowEntity(string assetpath,object userdata)
        {
            // The decrement and the assignment read the same value, so the id returned is the one
            // sent to ShowEntity.
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<LuaEntityLogic>(serialid, assetpath, "LuaEntity", 100, userdata);
            return serialid;
        }


		public static int ShowEntity(string assetpath, string entityGroup, object userdata)
		{
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<LuaEntityLogic>(serialid, assetpath, entityGroup, 100, userdata);
            return serialid;
		}

        public static int ShowEntity(string assetpath,  int priority, object userdata)
        {
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<LuaEntityLogic>(serialid, assetpath, "LuaEntity", priority, userdata);
            return serialid;
        }

        public static int ShowEntity(string assetpath, string entityGroup, int priority, object userdata)
        {
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<LuaEntityLogic>(serialid, assetpath, entityGroup, priority, userdata);
            return serialid;
        }

        /// <summary>
        /// Only these generic overloads convert the name with GetPrefabPath; a caller that already
        /// holds a full prefab path should use the non-generic ones.
        /// </summary>
        public static int ShowEntity<T>(string assetpath, string group, int priority, object userdata) where T : UnityGameFramework.Runtime.EntityLogic
		{
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<T>(serialid, AssetUtility.GetPrefabPath(assetpath), group, priority, userdata);
            return serialid;
		}

        public static int ShowEntity<T>(string assetpath, string group, object userdata) where T : UnityGameFramework.Runtime.EntityLogic
        {
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<T>(serialid, AssetUtility.GetPrefabPath(assetpath), group, 0, userdata);
            return serialid;
        }

        public static int ShowEntity<T>(string assetpath,  object userdata) where T : UnityGameFramework.Runtime.EntityLogic
        {
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<T>(serialid, AssetUtility.GetPrefabPath(assetpath), "LuaEntity", 0, userdata);
            return serialid;
        }

        public static int ShowEntity<T>(string assetpath, int priority, object userdata) where T : UnityGameFramework.Runtime.EntityLogic
        {
            var serialid = s_SerialId -= 1;
            Game.Entity.ShowEntity<T>(serialid, AssetUtility.GetPrefabPath(assetpath), "LuaEntity", priority, userdata);
            return serialid;
        }

	}

}
