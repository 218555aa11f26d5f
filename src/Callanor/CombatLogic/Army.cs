/*
 * Holds one side's group of fighters standing on a board block: a troop's units plus an optional
 * hero leader, all taken from ReferencePool and handed back in Destroy. The constructor builds one
 * Unit per troop unit and one Leader. StartFight then copies them into the fighter list that
 * Update, target search and the defeat check all read, and Update drops fighters once they are
 * dead. The army's own position is the anchor every fighter offsets from, so dragging or resetting
 * it re-syncs each fighter. LevelUp merges another army of the same troop and star, adding or
 * releasing units to match the new count.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Callanor.CombatLogic
{
    public class Army
    {
        public Block Block { get; set; }

        public bool IsPlayer { get { return mOwner.IsPlayer(); } }

        private Vector3 mBattlePos;

        private Actor mOwner;
        private Troops mTroops;
        private Hero mHero;

        private List<Unit> mUnits;
        private List<Leader> mLeaders;
        /// <summary>
        /// Live fighters of the current fight, units first and then the leader, in the order
        /// StartFight adds them. Update removes the dead, so the count reaching zero means this
        /// army is beaten.
        /// </summary>
        private List<Fighter> mFighters = new List<Fighter>();
        /// <summary>
        /// Anchor position for all fighters. It starts at the block position, DragPosition moves
        /// it, and ResetBasePosition restores it.
        /// </summary>
        private Vector3 mPos;

        public Army(Actor owner, Troops troops, Hero hero, Block block)
        {
            mOwner = owner;
            mTroops = troops;
            mHero = hero;
            mUnits = new List<Unit>();
            mLeaders = new List<Leader>();
            Block = block;
            // The anchor must be set before the units are built, because Unit.Init reads it
            // through GetBasePosition to place its entity.
            mPos = GetBasePosition();
            for (int i = 0, count = GetTroopsUnitCount(); i < count; i++)
            {
                var unit = ReferencePool.Acquire<Unit>();
                unit.Init(troops, this, i);
                mUnits.Add(unit);
            }
            if (null != hero)
            {
                var leader = ReferencePool.Acquire<Leader>();
                // Index -1 sets the leader apart from the units, which use 0 to UnitNum-1; the
                // leader keeps the base local offset of zero.
                leader.Init(hero, this, -1);
                mLeaders.Add(leader);
            }
        }

        /// <summary>
        /// Returns the pooled units and leaders and nulls their slots. The lists keep their length,
        /// so the army must not be used after this.
        /// </summary>
        public void Destroy()
        {
            Block = null;
            mOwner = null;
            mTroops = null;
            mHero = null;
            for (int i = 0, count = mUnits.Count; i < count; i++)
            {
                ReferencePool.Release(mUnits[i]);
                mUnits[i] = null;
            }
            for (int i = 0, count = mLeaders.Count; i < count; i++)
            {
                ReferencePool.Release(mLeaders[i]);
                mLeaders[i] = null;
            }
        }

        public Actor GetOpposite()
        {
            return mOwner.Opposite;
        }

        /// <summary>
        /// The fighter list is rebuilt from scratch each fight, so fighters removed as dead in the
        /// last fight come back. Each fighter's own StartFight restores its HP and enters Idle.
        /// </summary>
        public void StartFight()
        {
            mFighters.Clear();
            mBattlePos = GetBasePosition();
            for (int i = 0, count = mUnits.Count; i < count; i++)
            {
                mFighters.Add(mUnits[i]);
                mUnits[i].StartFight();
            }
            for (int i = 0, count = mLeaders.Count; i < count; i++)
            {
                mFighters.Add(mLeaders[i]);
                mLeaders[i].StartFight();
            }
        }

        /// <summary>
        /// Empties the live list and puts each fighter back in its standing pose at its
        /// block-relative slot, with HP refilled.
        /// </summary>
        public void ExitFight()
        {
            mFighters.Clear();
            mBattlePos = Vector3.zero;
            for (int i = 0, count = mLeaders.Count; i < count; i++)
            {
                mLeaders[i].ExitFight();
            }
            for (int i = 0, count = mUnits.Count; i < count; i++)
            {
                mUnits[i].ExitFight();
            }
        }

        /// <summary>
        /// True only once every unit and leader entity has finished loading. An army with no units
        /// and no hero counts as loaded.
        /// </summary>
        public bool LoadFinished()
        {
            for (int i = 0, count = mUnits.Count; i < count; i++)
            {
                if (!mUnits[i].LoadFinished())
                {
                    return false;
                }
            }
            for (int i = 0, count = mLeaders.Count; i < count; i++)
            {
                if (!mLeaders[i].LoadFinished())
                {
                    return false;
                }
            }
            return true;
        }

        public Vector3 GetBasePosition()
        {
            return Block.GetPosition();
        }

        public Vector3 GetPosition()
        {
            return mPos;
        }

        /// <summary>
        /// Moves the anchor without recomputing local offsets (SyncPosition with no argument), so
        /// each fighter keeps its slot relative to the new point.
        /// </summary>
        public void DragPosition(Vector3 pos)
        {
            mPos = pos;
            for (int i = 0, count = mLeaders.Count; i < count; i++)
            {
                mLeaders[i].SyncPosition();
            }
            for (int i = 0, count = mUnits.Count; i < count; i++)
            {
                mUnits[i].SyncPosition();
            }
        }

        /// <summary>
        /// Snaps back to the block and recomputes each offset, which matters after the unit count
        /// has changed.
        /// </summary>
        public void ResetBasePosition()
        {
            mPos = GetBasePosition();
            for (int i = 0, count = mUnits.Count; i < count; i++)
            {
                mUnits[i].SyncPosition(true);
            }
            for (int i = 0, count = mLeaders.Count; i < count; i++)
            {
                mLeaders[i].SyncPosition(true);
            }
        }

        public int GetTroopsUnitCount()
        {
            return mTroops.UnitNum;
        }

        /// <summary>
        /// Scans from the end, so the last live fighter is returned. With a hero, the leader sits
        /// last in the list and wins while it is alive.
        /// </summary>
        public Fighter GetCurrentLeader()
        {
            for (int i = GetFighterCount() - 1; i >= 0; i--)
            {
                var fighter = mFighters[i];
                if (!fighter.IsDead())
                {
                    return fighter;
                }
            }
            return null;
        }

        public int GetFighterCount()
        {
            return mFighters.Count;
        }

        public Fighter GetFighter(int i)
        {
            // An index at or past the end gives null instead of throwing.
            if (i >= mFighters.Count)
            {
                return null;
            }
            return mFighters[i];
        }

        /// <summary>
        /// Linear search for the nearest live fighter by straight-line distance. On a tie the
        /// earlier fighter is kept, and null comes back when none is alive.
        /// </summary>
        public Fighter SearchTarget(Vector3 pos)
        {
            var minDistance = float.MaxValue;
            Fighter target = null;
            foreach (var item in mFighters)
            {
                if (item.IsDead())
                {
                    continue;
                }
                var distance = Vector3.Distance(item.GetFighterPos(), pos);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    target = item;
                }
            }
            return target;
        }

        public void Update()
        {
            // Walks backwards so RemoveAt does not shift fighters still to be visited. A fighter
            // found dead still gets its Update in that frame and is then dropped.
            for (int i = mFighters.Count - 1; i >= 0; i--)
            {
                var fighter = mFighters[i];
                fighter.Update();
                if (fighter.IsDead())
                {
                    mFighters.RemoveAt(i);
                }
            }
        }

        public bool IsAllDead()
        {
            return mFighters.Count == 0;
        }

        public void GoVictory()
        {
            for (int i = 0, count = mFighters.Count; i < count; i++)
            {
                mFighters[i].ChangeState(FighterState.Victory);
            }
        }

        /// <summary>
        /// A merge needs the same troop id and the same star, and the troop must allow another
        /// level. The two armies' levels are not compared.
        /// </summary>
        public bool CanLevelUp(Army replace)
        {
            if (mTroops.Id != replace.mTroops.Id || mTroops.Star != replace.mTroops.Star)
            {
                return false;
            }
            if (!mTroops.CanLevelUp())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// After Troops.LevelUp succeeds, the unit list is resized from replace's UnitNum to the
        /// new UnitNum. Example: replace has 3 and this becomes 5, so the existing units re-sync
        /// and units 3 and 4 are added. Replace has 5 and this becomes 3, so units 4 and 3 are
        /// released and removed.
        /// </summary>
        public void LevelUp(Army replace)
        {
            if (mTroops.LevelUp())
            {
                if (mTroops.UnitNum > replace.mTroops.UnitNum)
                {
                    for (int i = 0, count = mUnits.Count; i < count; i++)
                    {
                        // Existing units recompute their offsets now that GetTroopsUnitCount gives
                        // the larger count; the new units place themselves in Init.
                        mUnits[i].SyncPosition(true);
                    }
                    for (int i = replace.mTroops.UnitNum, count = mTroops.UnitNum; i < count; i++)
                    {
                        var unit = ReferencePool.Acquire<Unit>();
                        unit.Init(mTroops, this, i);
                        mUnits.Add(unit);
                    }
                }
                else if (mTroops.UnitNum < replace.mTroops.UnitNum)
                {
                    // Releases from the end down to index UnitNum, then RemoveRange drops that
                    // same tail from the list.
                    for (int i = mUnits.Count - 1, count = mTroops.UnitNum; i >= count; i--)
                    {
                        ReferencePool.Release(mUnits[i]);
                    }
                    mUnits.RemoveRange(mTroops.UnitNum, replace.mTroops.UnitNum - mTroops.UnitNum);
                }
            }
        }
    }
}
