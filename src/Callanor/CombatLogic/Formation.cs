/*
 * Grid of board blocks for one actor, sized from the current pass level's chess size and filled
 * from the "array" string of a Lua table. Each line of the string is a row, and each
 * comma-separated cell holds a troop number with an optional hero number after '@'. Both are
 * stored zero-based, with -1 meaning none. GetPosition maps a cell to world space, with rows
 * running the opposite way along z for the enemy side.
 */
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;
using XLua;

namespace Callanor.CombatLogic
{
    public class Formation
    {
        private Actor mOwner;

        public Block[,] mBlock;

        public int MaxRow { get; private set; }

        public int MaxCol { get; private set; }

        public bool IsPlayer { get { return mOwner.IsPlayer(); } }

        public Formation(Actor owner, LuaTable data)
        {
            mOwner = owner;
            var size = mOwner.Combat.GetPassLevelControl().GetCurrentPassLevel().Data.ChessSize;
            MaxRow = size.x;
            MaxCol = size.y;
            mBlock = new Block[MaxRow, MaxCol];
            for (int i = 0; i < MaxRow; i++)
            {
                for (int j = 0; j < MaxCol; j++)
                {
                    mBlock[i, j] = new Block(this, i, j);
                }
            }
            var array = LuaData.Value<string>(data, "array");
            // Example: a first line of "1,,2@3" sets block (0,0) to troop 0 with no hero and block
            // (0,2) to troop 1 with hero 2; the empty cell is skipped.
            var rows = array.Split('\n');
            // Any exception, such as a non-numeric cell or a cell outside the grid, ends parsing
            // at that cell and is logged. Cells already read keep their values, and later cells
            // are not read.
            try
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    var rank = rows[i].Split(',');
                    for (int j = 0; j < rank.Length; j++)
                    {
                        var armyIndex = rank[j];
                        armyIndex = armyIndex.Trim();
                        if (string.IsNullOrEmpty(armyIndex))
                        {
                            continue;
                        }
                        var levelStrs = armyIndex.Split('@');
                        var troopsId = int.Parse(levelStrs[0]) - 1;
                        var heroId = levelStrs.Length > 1 ? int.Parse(levelStrs[1]) - 1 : -1;
                        mBlock[i, j].SetArmyIndex(troopsId, heroId);
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.Error("Formation array is not pure number.{0}, {1}", array, e.Message);
            }
        }

        public void Destroy()
        {
            for (int i = 0; i < MaxRow; i++)
            {
                for (int j = 0; j < MaxCol; j++)
                {
                    mBlock[i, j].Destroy();
                }
            }
        }

        public bool LoadFinished()
        {
            foreach (var block in mBlock)
            {
                if (!block.LoadFinished())
                {
                    return false;
                }
            }
            return true;
        }

        public void RemoveBlockArmy(Block block)
        {
            mBlock[block.Row, block.Col].SetArmyIndex(-1, -1);
        }

        /// <summary>
        /// Example for the player: with BoardSize.x of 2, cell (1,3) lies 6 along x and -2 along z
        /// from LeftPos. The enemy's rows run the other way along z from RightPos. BoardSize.x is
        /// used for both axes.
        /// </summary>
        public Vector3 GetPosition(int i, int j)
        {
            var level = mOwner.Combat.GetPassLevelControl().GetCurrentPassLevel();
            var pos = IsPlayer ? level.Data.LeftPos : level.Data.RightPos;
            pos.x += level.Data.BoardSize.x * j;
            pos.z += (IsPlayer ? -1 : 1) * level.Data.BoardSize.x * i;
            return pos;
        }

        /// <summary>
        /// Swaps the troop and hero ids of two blocks. A block swapped with itself keeps its ids.
        /// </summary>
        public void ChangeRank(Block dst, Block src)
        {
            if (dst == null || src == null)
            {
                Log.Error("ChangeRank error: dst == {0}, src == {1}", dst, src);
                return;
            }
            var troopsId = src.TroopsId;
            var heroId = src.HeroID;
            src.SetArmyIndex(dst.TroopsId, dst.HeroID);
            dst.SetArmyIndex(troopsId, heroId);
        }
    }
}
