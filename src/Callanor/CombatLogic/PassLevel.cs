using GameFramework;
using UnityEngine;
using XLua;

namespace Callanor.CombatLogic
{
    /// <summary>
    /// One level: its config (GameCfg.PassLevel[id]), read at once, and its scene prefab, shown
    /// as an entity on a later frame.
    /// </summary>
    public class PassLevel
    {
        public class LevelData
        {
            public int Id;
            public string Asset;
            /// <summary>
            /// Rows in x, columns in y.
            /// </summary>
            public Vector2Int ChessSize;
            /// <summary>
            /// The cell size is BoardSize.x.
            /// </summary>
            public Vector2 BoardSize;
            /// <summary>
            /// The first cell of the player's grid and of the enemy's.
            /// </summary>
            public Vector3 LeftPos;
            public Vector3 RightPos;
        }

        public LevelData Data { get; private set; }

        private NormalEntity mEntity;

        /// <summary>
        /// The camera inside the shown level; null before it is shown.
        /// </summary>
        public Camera Camera
        {
            get { return IsLoaded() ? mEntity.GetUnit().GetComponentInChildren<Camera>() : null; }
        }

        public static PassLevel Create(int id)
        {
            LuaTable cfg = LuaData.List<LuaTable>(LuaData.Table("GameCfg.PassLevel"), id);
            LuaTable size = LuaData.Table("ChessSize", cfg);
            var level = new PassLevel();
            level.Data = new LevelData
            {
                Id = id,
                Asset = LuaData.Value<string>(cfg, "Asset"),
                ChessSize = new Vector2Int(LuaData.Value<int>(size, "x"), LuaData.Value<int>(size, "y")),
                BoardSize = LuaData.Value<Vector2>(cfg, "BoardSize"),
                LeftPos = LuaData.Value<Vector3>(cfg, "LeftPos"),
                RightPos = LuaData.Value<Vector3>(cfg, "RightPos"),
            };
            var config = ReferencePool.Acquire<CEntity.Config>();
            config.Asset = level.Data.Asset;
            level.mEntity = NormalEntity.Create(config);
            return level;
        }

        public bool IsLoaded()
        {
            return mEntity != null && mEntity.IsLoaded();
        }

        public void Destroy()
        {
            mEntity.Destroy();
            mEntity = null;
        }
    }
}
