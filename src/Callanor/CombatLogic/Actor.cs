/*
 * Holds one side of a combat. Init reads troops, heroes and formations from a Lua table, then
 * builds one Army for each occupied cell of the first formation, keyed by its Block. Armies sit in
 * mArmyDic from Init on, but they join mBattleArmies only when StartFight runs. Update,
 * BeDefeated, GoVictory and GetFighterByNearest all work on that fighting list. During editing,
 * ChangeRank and DestroyArmy rearrange the dictionary and the formation together. Destroy tears
 * down armies and formations, then returns troops and heroes to ReferencePool, so it must be the
 * last call.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;
using XLua;

namespace Callanor.CombatLogic
{
    public class Actor
    {
        public Combat Combat { get; private set; }

        /// <summary>
        /// Asks the owning Combat, so it only works while Combat is set; Destroy clears it.
        /// </summary>
        public Actor Opposite
        {
            get { return Combat.GetOpposite(this); }
        }

        /// <summary>
        /// Filled in source order, with null entries skipped. Block.TroopsId indexes this list, and
        /// Destroy hands each entry back to ReferencePool.
        /// </summary>
        private List<Troops> mTroops;
        private List<Hero> mHeros;
        private List<Formation> mFormations;

        /// <summary>
        /// Armies currently fighting. It stays empty until StartFight copies every dictionary army
        /// in, Update shrinks it as armies lose all their fighters, and ExitFight clears it.
        /// </summary>
        private List<Army> mBattleArmies;

        /// <summary>
        /// Every army of this side, keyed by the formation cell it stands on. ChangeRank and
        /// DestroyArmy keep it in step with Army.Block.
        /// </summary>
        private Dictionary<Block, Army> mArmyDic;

        public Actor(Combat combat)
        {
            Combat = combat;
        }

        /// <summary>
        /// Returns null for an id past the end of the list.
        /// </summary>
        public Troops GetTroops(int id)
        {
            if (id >= mTroops.Count)
            {
                return null;
            }

            return mTroops[id];
        }

        public Hero GetHero(int id)
        {
            if (id >= mHeros.Count)
            {
                return null;
            }

            return mHeros[id];
        }

        /// <summary>
        /// Three passes read the "troops", "heros" and "formations" arrays. Lua arrays are 1-based,
        /// hence i + 1, and a null entry is skipped. Troops and heroes are taken from ReferencePool
        /// rather than created with new.
        /// </summary>
        public void Init(LuaTable data)
        {
            mTroops = new List<Troops>();
            LuaTable t = LuaData.Table("troops", data);
            if (t != null)
            {
                for (int i = 0, imax = t.Length; i < imax; ++i)
                {
                    LuaTable datainfo = LuaData.List<LuaTable>(t, i + 1);
                    if (datainfo != null)
                    {
                        var troop = ReferencePool.Acquire<Troops>();
                        troop.Init(datainfo, i);
                        mTroops.Add(troop);
                    }
                }
            }

            mHeros = new List<Hero>();
            t = LuaData.Table("heros", data);
            if (t != null)
            {
                for (int i = 0, imax = t.Length; i < imax; ++i)
                {
                    LuaTable datainfo = LuaData.List<LuaTable>(t, i + 1);
                    if (datainfo != null)
                    {
                        var hero = ReferencePool.Acquire<Hero>();
                        hero.Init(datainfo);
                        mHeros.Add(hero);
                    }
                }
            }

            mFormations = new List<Formation>();
            t = LuaData.Table("formations", data);
            if (t != null)
            {
                for (int i = 0, imax = t.Length; i < imax; ++i)
                {
                    LuaTable datainfo = LuaData.List<LuaTable>(t, i + 1);
                    if (datainfo != null)
                    {
                        mFormations.Add(new Formation(this, datainfo));
                    }
                }
            }

            // Armies are built from formation 0 only. A cell gets an army when its TroopsId is 0
            // or more, and a HeroID of -1 leaves that army without a hero. For example, a cell
            // with TroopsId 2 and HeroID -1 pairs the third troop with no hero.
            Formation formation = GetBaseFormation();
            mBattleArmies = new List<Army>();
            mArmyDic = new Dictionary<Block, Army>();
            for (int i = 0, imax = formation.MaxRow; i < imax; ++i)
            {
                for (int j = 0, jmax = formation.MaxCol; j < jmax; ++j)
                {
                    Block block = formation.mBlock[i, j];
                    if (block != null && block.TroopsId >= 0)
                    {
                        Troops troops = mTroops[block.TroopsId];
                        Hero hero = null;
                        if (block.HeroID >= 0)
                        {
                            hero = mHeros[block.HeroID];
                        }

                        Army army = new Army(this, troops, hero, block);
                        mArmyDic.Add(block, army);
                    }
                }
            }
        }

        /// <summary>
        /// Armies are destroyed through the dictionary before the formations. Troops and heroes go
        /// back to the pool last, after the armies that referenced them are gone.
        /// </summary>
        public void Destroy()
        {
            mBattleArmies.Clear();
            mBattleArmies = null;
            var it = mArmyDic.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.Destroy();
            }

            it.Dispose();
            mArmyDic.Clear();
            mArmyDic = null;


            for (int i = 0, imax = mFormations.Count; i < imax; ++i)
            {
                mFormations[i].Destroy();
            }

            mFormations = null;

            Combat = null;

            for (int i = 0, imax = mTroops.Count; i < imax; ++i)
            {
                ReferencePool.Release(mTroops[i]);
                mTroops[i] = null;
            }

            mTroops = null;

            for (int i = 0, imax = mHeros.Count; i < imax; ++i)
            {
                ReferencePool.Release(mHeros[i]);
                mHeros[i] = null;
            }

            mHeros = null;
        }

        public Formation GetBaseFormation(int index = 0)
        {
            if (mFormations.Count <= index)
            {
                return null;
            }

            return mFormations[index];
        }

        /// <summary>
        /// Starts each army and copies it into the fighting list, so the list holds the armies in
        /// dictionary enumeration order.
        /// </summary>
        public void StartFight()
        {
            var it = mArmyDic.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.StartFight();
                mBattleArmies.Add(it.Current.Value);
            }

            it.Dispose();
        }

        public void ExitFight()
        {
            var it = mArmyDic.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.ExitFight();
            }

            it.Dispose();
            mBattleArmies.Clear();
        }

        /// <summary>
        /// Walks backwards so that RemoveAt(i) does not shift the armies not yet updated. An army
        /// whose fighter count reaches zero leaves the fighting list until the next StartFight.
        /// </summary>
        public void Update()
        {
            for (int i = mBattleArmies.Count - 1; i >= 0; --i)
            {
                mBattleArmies[i].Update();
                if (mBattleArmies[i].GetFighterCount() == 0)
                {
                    mBattleArmies.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// True once no fighting army has a living fighter, even before Update removes them.
        /// </summary>
        public bool BeDefeated()
        {
            // TrueForAll on an empty list returns true. So once Update has removed every army, or
            // if this side began with none, the side counts as defeated.
            return mBattleArmies.TrueForAll(army => army.GetCurrentLeader() == null);
        }

        /// <summary>
        /// Hands out the live list itself, so callers see later removals made by Update.
        /// </summary>
        public List<Army> GetBattleArmyArray()
        {
            return mBattleArmies;
        }

        public void GoVictory()
        {
            for (int i = 0, imax = mBattleArmies.Count; i < imax; ++i)
            {
                mBattleArmies[i].GoVictory();
            }
        }

        public bool IsPlayer()
        {
            return Combat.IsPlayer(this);
        }

        /// <summary>
        /// Checks the base formation first, then each army in turn; any one that has not finished
        /// loading makes the whole side report false.
        /// </summary>
        public bool LoadFinished()
        {
            if (!GetBaseFormation().LoadFinished())
            {
                return false;
            }

            var it = mArmyDic.GetEnumerator();
            while (it.MoveNext())
            {
                if (!it.Current.Value.LoadFinished())
                {
                    return false;
                }
            }

            it.Dispose();

            return true;
        }

        public Vector3 GetArmyBasePosition(int i, int j)
        {
            return GetBaseFormation().GetPosition(i, j);
        }

        /// <summary>
        /// Returns null when no army stands on the block.
        /// </summary>
        public Army GetArmyInDict(Block block)
        {
            if (mArmyDic.ContainsKey(block))
            {
                return mArmyDic[block];
            }

            return null;
        }

        /// <summary>
        /// Removes the army from its formation cell and from the dictionary before destroying it;
        /// the fighting list is left as it is.
        /// </summary>
        public void DestroyArmy(Army army)
        {
            GetBaseFormation().RemoveBlockArmy(army.Block);
            if (mArmyDic.ContainsKey(army.Block))
            {
                mArmyDic.Remove(army.Block);
            }

            army.Destroy();
        }

        /// <summary>
        /// Only the upper bounds are checked against the base formation; an out-of-range pair logs
        /// an error and returns null.
        /// </summary>
        public Block GetBlock(int row, int col)
        {
            Formation formation = GetBaseFormation();
            if (row >= formation.MaxRow || col >= formation.MaxCol)
            {
                Log.Error("out of range:[{0}][{1}]", row, col);
                return null;
            }

            return formation.mBlock[row, col];
        }

        /// <summary>
        /// Moves src onto dstBlock. If that cell is empty, the dictionary entry is re-keyed; if
        /// another army holds it, the two armies swap cells and dictionary entries. Either way the
        /// formation swaps its cell data, and both armies snap to their new base positions.
        /// </summary>
        public void ChangeRank(Block dstBlock, Army src)
        {
            if (dstBlock == null)
            {
                Log.Error("ChangeRank dest Slot is null.");
                return;
            }

            Block srcBlock = src.Block;
            Army dst = GetArmyInDict(dstBlock);
            if (dst == null)
            {
                mArmyDic.Remove(srcBlock);
                mArmyDic.Add(dstBlock, src);
                src.Block = dstBlock;
            }
            else
            {
                mArmyDic[dstBlock] = src;
                mArmyDic[srcBlock] = dst;
                dst.Block = srcBlock;
                src.Block = dstBlock;
            }

            GetBaseFormation().ChangeRank(dstBlock, srcBlock);
            src.ResetBasePosition();
            if (dst != null)
            {
                dst.ResetBasePosition();
            }
        }

        /// <summary>
        /// Returns the current leader of a fighting army that is closest to pos, or null when no
        /// army has one. On equal distances the earlier army in the list wins, because the
        /// comparison is strict.
        /// </summary>
        public Fighter GetFighterByNearest(Vector3 pos)
        {
            float distance = float.MaxValue;
            Fighter fighter = null;
            foreach (var item in mBattleArmies)
            {
                Fighter temp = item.GetCurrentLeader();
                if (temp == null)
                {
                    continue;
                }

                float d = Vector3.Distance(temp.GetFighterPos(), pos);
                if (d < distance)
                {
                    distance = d;
                    fighter = temp;
                }
            }

            return fighter;
        }
    }
}
