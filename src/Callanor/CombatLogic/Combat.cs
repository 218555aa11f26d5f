/*
 * Runs one battle between the player actor and an enemy actor as a state machine. Init reads both
 * sides from the Lua config (Idle to Loading), LoadFinished polls the level, camera and both
 * actors until Loaded, EnterCombat opens Editing, CombatStart moves to Started, and _checkSuccess
 * ends in Finished. While Editing, InputUpdate lets the mouse drag the player's armies between
 * grid cells, merging or swapping them. Update drives the camera every frame but the actors only
 * while Started.
 */
using GameFramework;
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;
using XLua;

namespace Callanor.CombatLogic
{
    public class Combat
    {
        private int                        mMouseClickLayerMask;
        private Army                       mMouseDragArmy;
        private Actor                      mPlayer;
        private Actor                      mEnemy;
        private CombatState                mState;
        private SmoothCamera               mSmoothCamera;
        
        void _initInputData()
        {
            // Only colliders on the Grid layer are hit by the mouse raycast.
            mMouseClickLayerMask = 1 << LayerMask.NameToLayer("Grid");
        }

        void _destroyInputData()
        {
            mMouseDragArmy = null;
        }

        /// <summary>
        /// Input only applies while Editing. Holding the button picks up the player's army under
        /// the cursor, then drags it each frame at a depth of 8 in front of the camera; releasing
        /// the button drops it.
        /// </summary>
        public void InputUpdate()
        {
            if (mState != CombatState.Editing)
            {
                return;
            }

            // While the pointer is over UI the press is ignored, and the release branch is not
            // reached either, since the button is still down.
            if (Input.GetMouseButton(0) && !Tools.IsPointerOverUIObject())
            {
                if (mMouseDragArmy != null)
                {
                    var screenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 8);
                    var worldPos = mSmoothCamera.mCamera.ScreenToWorldPoint(screenPos);
                    mMouseDragArmy.DragPosition(worldPos);
                }
                else
                {
                    Block block = _getMousePointBlock();
                    if (block != null)
                    {
                        mMouseDragArmy = mPlayer.GetArmyInDict(block);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On release over a cell, the same army snaps back. If the army there can absorb
                // the dragged one, it levels up and the dragged army is destroyed. Otherwise the
                // two armies swap cells, or the dragged army moves onto the empty cell. Released
                // off the grid, the army snaps back.
                if (mMouseDragArmy != null)
                {
                    Block block = _getMousePointBlock();
                    if (block != null)
                    {
                        Army destArmy = mPlayer.GetArmyInDict(block);
                        if (destArmy != null)
                        {
                            if (destArmy == mMouseDragArmy)
                            {
                                mMouseDragArmy.ResetBasePosition();
                            }
                            else
                            {
                                if (destArmy.CanLevelUp(mMouseDragArmy))
                                {
                                    destArmy.LevelUp(mMouseDragArmy);
                                    mPlayer.DestroyArmy(mMouseDragArmy);
                                    // The drag is cleared here because the army it referred to was
                                    // just destroyed.
                                    mMouseDragArmy = null;
                                    return;
                                }

                                mPlayer.ChangeRank(block, mMouseDragArmy);
                            }
                        }
                        else
                        {
                            mPlayer.ChangeRank(block, mMouseDragArmy);
                        }
                    }
                    else
                    {
                        mMouseDragArmy.ResetBasePosition();
                    }

                    mMouseDragArmy = null;
                }
            }
        }

        /// <summary>
        /// Casts up to 1000 units against the Grid layer and parses the hit collider's parent name
        /// as "row_col", the form Block gives its entity. "2_3" yields the player's cell at row 2,
        /// column 3. Any other name gives null.
        /// </summary>
        private Block _getMousePointBlock()
        {
            Ray ray = mSmoothCamera.mCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, mMouseClickLayerMask))
            {
                try
                {
                    string[] rowCol = hit.collider.transform.parent.name.Split('_');
                    int row, col;
                    if (rowCol.Length == 2 && int.TryParse(rowCol[0], out row) && int.TryParse(rowCol[1], out col))
                    {
                        return mPlayer.GetBlock(row, col);
                    }
                }
                catch (System.Exception e)
                {
                    Log.Error("ray hit object name error:{0}, {1}", hit.collider.transform.parent.name, e.Message);
                }
            }

            return null;
        }

        private PassLevelControl mPassControl = new PassLevelControl();

        public Combat()
        {
            mState = CombatState.Idle;
        }

        /// <summary>
        /// The config's "Actors" list holds the player at Lua index 1 and the enemy at index 2.
        /// Both are created before the state becomes Loading.
        /// </summary>
        public void Init()
        {
            _initInputData();

            LuaTable cfgTable = LuaData.Table("GameCfg.CombatInfo");
            int passLevel     = LuaData.Value<int>(cfgTable, "passlevel");
            mPassControl.ChangeBasePassLevel(passLevel);
            LuaTable actors = LuaData.Table("Actors", cfgTable);
            LuaTable playerData = LuaData.List<LuaTable>(actors, 1);
            mPlayer = new Actor(this);
            mPlayer.Init(playerData);
            mEnemy = new Actor(this);
            mEnemy.Init(LuaData.List<LuaTable>(actors, 2));
            mState = CombatState.Loading;
        }

        /// <summary>
        /// Polled until it returns true. The camera is built only once, the first time the level
        /// reports loaded, and set to the top view. The actors are checked after that, so a false
        /// result may still have created the camera.
        /// </summary>
        public bool LoadFinished()
        {
            if (!mPassControl.LoadFinished())
            {
                return false;
            }

            if (mSmoothCamera == null)
            {
                Camera camera = mPassControl.GetBaseCamera();
                mSmoothCamera = new SmoothCamera(camera);
                mSmoothCamera.SetTransform(LuaData.CfgListValue<Vector3>("CombatCameraPos.Top", 1),
                    LuaData.CfgListValue<Vector3>("CombatCameraPos.Top", 2));
                AnimationInstancing.AnimationInstancingMgr.GetInstance().Camera = camera;
            }

            if (!mPlayer.LoadFinished())
            {
                return false;
            }

            if (!mEnemy.LoadFinished())
            {
                return false;
            }

            mState = CombatState.Loaded;
            return true;
        }

        /// <summary>
        /// Rejected before Loaded. Otherwise it queues a one-second camera move to the battle view
        /// and starts both sides' armies.
        /// </summary>
        public bool CombatStart()
        {
            if (mState < CombatState.Loaded)
            {
                Log.Error("Combat is not ready when Call CombatStart");
                return false;
            }

            mState = CombatState.Started;
            mSmoothCamera.AddPoint(new SmoothCamera.Point()
            {
                Pos = LuaData.CfgListValue<Vector3>("CombatCameraPos.Battle", 1),
                Euler = LuaData.CfgListValue<Vector3>("CombatCameraPos.Battle", 2),
                Duration = 1.0f
            });
            mPlayer.StartFight();
            mEnemy.StartFight();
            return true;
        }

        public void EnterCombat()
        {
            // Refused before loading and during a fight; from Loaded or Finished it opens Editing.
            if (mState < CombatState.Loaded || mState == CombatState.Started)
            {
                return;
            }

            mState = CombatState.Editing;
        }

        /// <summary>
        /// Returns any loaded state, a running fight included, to Loaded. Both sides leave the
        /// fight, which empties their fighting lists, and the camera jumps back to the top view.
        /// </summary>
        public void ExitCombat()
        {
            if (mState < CombatState.Loaded)
            {
                return;
            }

            mState = CombatState.Loaded;
            mPlayer.ExitFight();
            mEnemy.ExitFight();
            mSmoothCamera.SetTransform(LuaData.CfgListValue<Vector3>("CombatCameraPos.Top", 1),
                LuaData.CfgListValue<Vector3>("CombatCameraPos.Top", 2));
        }

        /// <summary>
        /// The camera is updated in every state, so Update must not run before LoadFinished has
        /// created it. The actors advance only while Started; a win or loss found here sets
        /// Finished, which stops further actor updates.
        /// </summary>
        public void Update()
        {
            mSmoothCamera.Update();

            if (mState != CombatState.Started)
            {
                return;
            }

            mPlayer.Update();
            mEnemy.Update();
            
            _checkSuccess();
        }

        public void Destroy()
        {
            _destroyInputData();
            mPassControl.Destroy();
            mPlayer.Destroy();
            mPlayer = null;
            mEnemy.Destroy();
            mEnemy = null;
            mSmoothCamera.Destroy();
            mSmoothCamera = null;
        }

        /// <summary>
        /// The enemy is tested first, so if both sides are wiped out in the same frame, the player
        /// wins.
        /// </summary>
        private void _checkSuccess()
        {
            if (mState == CombatState.Finished)
            {
                return;
            }

            if (mEnemy.BeDefeated())
            {
                mPlayer.GoVictory();
                mState = CombatState.Finished;
                LuaData.UIOpen("CombatWin");
                return;
            }

            if (mPlayer.BeDefeated())
            {
                mEnemy.GoVictory();
                mState = CombatState.Finished;
                LuaData.UIOpen("CombatLose");
                return;
            }

            return;
        }

        /// <summary>
        /// Any actor other than the player, null included, maps to the player; the player maps to
        /// the enemy.
        /// </summary>
        public Actor GetOpposite(Actor actor)
        {
            if (actor != mPlayer)
            {
                return mPlayer;
            }

            return mEnemy;
        }

        public bool IsPlayer(Actor actor)
        {
            return (mPlayer == actor);
        }

        public PassLevelControl GetPassLevelControl()
        {
            return mPassControl;
        }
    }
}
