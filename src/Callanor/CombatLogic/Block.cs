/*
 * Represents one cell of a formation grid. It stores its row and column and the troop and hero
 * indices placed on it, caches its world position from the formation, and spawns a "grid" entity
 * that it names "row_col" once created.
 */
using System;
using GameFramework;
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class Block
    {
        private Formation mFormation;

        public int Row { get; set; }

        public int Col { get; set; }

        public int Index { get; set; }

        private Vector3 mPos;

        public int TroopsId { get; set; }
        public int HeroID { get; set; }


        private NormalEntity mEntity;

        /// <summary>
        /// A new cell starts empty, with both ids at -1; its position is computed before the entity
        /// config uses it.
        /// </summary>
        public Block(Formation formation, int row, int col)
        {
            mFormation = formation;
            Row = row;
            Col = col;
            Index = row * mFormation.MaxRow + col;
            GetPosition();
            CEntity.Config config = ReferencePool.Acquire<CEntity.Config>();
            config.Asset = "grid";
            config.Pos = mPos;
            config.OnCreate = OnEntityCreate;
            mEntity = NormalEntity.Create(config);
            TroopsId = -1;
            HeroID = -1;
        }

        public void Destroy()
        {
            mEntity.Destroy();
            mEntity = null;
            mFormation = null;
        }

        /// <summary>
        /// Caches the formation position lazily, so a cell whose position is the zero vector is
        /// recomputed on each call.
        /// </summary>
        public Vector3 GetPosition()
        {
            if (mPos == default(Vector3))
            {
                mPos = mFormation.GetPosition(Row, Col);
            }

            return mPos;
        }

        public bool LoadFinished()
        {
            return mEntity.IsLoaded();
        }

        /// <summary>
        /// The row_col name lets the mouse raycast in Combat map a hit object back to this cell;
        /// for example, "2_3" means row 2, column 3.
        /// </summary>
        public void OnEntityCreate()
        {
            mEntity.SetName(String.Format("{0}_{1}", Row, Col));
        }

        public void SetArmyIndex(int troopsId, int heroId)
        {
            TroopsId = troopsId;
            HeroID = heroId;
        }

        /// <summary>
        /// Only a cell with both ids at -1 counts as empty; a hero placed without troops does not.
        /// </summary>
        public bool IsEmpty()
        {
            return (TroopsId == -1 && HeroID == -1);
        }
    }
}
