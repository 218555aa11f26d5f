/*
 * Runs xUnit tests of the grid battle against a freshly built scene, reading private fields
 * through Scene.GetField to check formation cells, positions, HP, animations and forms. Most tests
 * build their own Combat and share no state with the others. The order they rely on is
 * Scene.Build, combat asset registration, Init, stepping until LoadFinished, then EnterCombat
 * before any drag edits and CombatStart with per-frame Update for fighting. The first group drives
 * the whole job from loading through a win or loss to exit and destroy. The second checks single
 * rules such as formation parsing, unit layout, targeting, hit timing, level-ups and skill timing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Callanor.CombatLogic;
using Callanor.Example;
using UnityEngine;
using XLua;
using Xunit;
using FrameworkEntity = UnityGameFramework.Runtime.Entity;
using Instancing = AnimationInstancing.AnimationInstancing;

namespace Callanor.Tests
{
    /// <summary>
    /// The grid battle (issue 7) on a fresh scene with the combat prefabs of example/Scene.cs, and
    /// its rules. GameCfg: the player has swordsmen 1*1 on 0_0 and 0_2 and archers with a hero on
    /// 1_1; the enemy has swordsmen 2*2 on 0_0 and archers on 0_1.
    /// </summary>
    public class CombatTests
    {
        /// <summary>
        /// Frame budget FightToTheEnd gives Scene.StepUntil; the test fails if no result form has
        /// opened by then.
        /// </summary>
        private const int FightCap = 1500;

        /// <summary>
        /// Block centres lie on a 2-unit grid with x in -2, 0 and 2, so x = 8 is beyond every
        /// column of both formations; a drop here matches no block and the army goes back.
        /// </summary>
        private static readonly Vector3 OffGrid = new Vector3(8f, 0f, -2f);

        // Helpers

        private static Combat NewCombat()
        {
            // Assets are registered before Init, because Init starts the loads that LoadFinished
            // later waits for.
            Scene.Build();
            Scene.AddCombatAssets();
            Combat combat = new Combat();
            combat.Init();
            return combat;
        }

        /// <summary>
        /// Pass false to stay before EnterCombat; the drag test relies on drags being ignored in
        /// that phase.
        /// </summary>
        private static Combat Loaded(bool enter = true)
        {
            Combat combat = NewCombat();
            Assert.True(Scene.StepUntil(combat.LoadFinished, 30));
            if (enter)
            {
                combat.EnterCombat();
            }

            return combat;
        }

        private static Actor Player(Combat combat)
        {
            return Scene.GetField<Actor>(combat, "mPlayer");
        }

        private static Actor Enemy(Combat combat)
        {
            return Scene.GetField<Actor>(combat, "mEnemy");
        }

        private static Army ArmyAt(Actor actor, int row, int col)
        {
            // Gives null for an empty block, as the null checks in AllFighters and Cells rely on.
            return actor.GetArmyInDict(actor.GetBlock(row, col));
        }

        private static List<Unit> Units(Army army)
        {
            return Scene.GetField<List<Unit>>(army, "mUnits");
        }

        /// <summary>
        /// Collects units and leaders of every occupied block in mBlock order, dead ones included,
        /// so callers filter with IsDead themselves.
        /// </summary>
        private static List<Fighter> AllFighters(Actor actor)
        {
            List<Fighter> fighters = new List<Fighter>();
            foreach (Block block in actor.GetBaseFormation().mBlock)
            {
                Army army = actor.GetArmyInDict(block);
                if (army != null)
                {
                    fighters.AddRange(Units(army));
                    fighters.AddRange(Scene.GetField<List<Leader>>(army, "mLeaders"));
                }
            }

            return fighters;
        }

        private static CEntity EntityOf(object owner)
        {
            return Scene.GetField<CEntity>(owner, "mEntity");
        }

        private static Transform Body(Fighter fighter)
        {
            // The transform of the entity's mUnit logic carries the visible facing, which the yaw
            // and forward checks read.
            return Scene.GetField<CEntityLogic>(EntityOf(fighter), "mUnit").transform;
        }

        private static float HP(Fighter fighter)
        {
            return Scene.GetField<float>(fighter, "mHP");
        }

        private static string Anim(Fighter fighter)
        {
            AnimationInstancing.AnimationInfo info = Scene.GetField<Instancing>(EntityOf(fighter), "mInstancing").GetCurrentAnimationInfo();
            // Null when the instancing has no current animation.
            return info == null ? null : info.animationName;
        }

        /// <summary>
        /// Puts the fighter's unit at pos, as its walk would, so its next position read sees it.
        /// </summary>
        private static void Move(Fighter fighter, Vector3 pos)
        {
            EntityOf(fighter).SetPosition(pos);
            Scene.SetField(fighter, "mFighterPosDirty", true);
        }

        private static void Kill(Fighter fighter)
        {
            // An attack of 1000 is far above the HP values the tests see (70 to 80), so one hit
            // must kill, and the assert guards that.
            fighter.Hurt(new Hero { Attack = 1000f });
            Assert.True(fighter.IsDead());
        }

        private static void Drag(Combat combat, Vector3 from, Vector3 to, Action afterFrame = null)
        {
            // The base camera exists only after loading finishes (it is null right after Init), so
            // Drag needs a loaded combat; world points become screen points for the simulated
            // mouse.
            Camera camera = combat.GetPassLevelControl().GetBaseCamera();
            Scene.MouseDrag(camera.WorldToScreenPoint(from), camera.WorldToScreenPoint(to), () =>
            {
                // afterFrame runs after InputUpdate on each drag frame, so it sees the army while
                // it is still held.
                combat.InputUpdate();
                afterFrame?.Invoke();
            });
        }

        private static Vector3 Pos(Actor actor, int row, int col)
        {
            return actor.GetBlock(row, col).GetPosition();
        }

        private static LuaTable Lua(string chunk)
        {
            // Takes the chunk's first return value and expects it to be a table.
            return (LuaTable)Game.Lua.Env.DoString(chunk)[0];
        }

        private static LuaUIFormLogic ResultForm()
        {
            // Win and lose forms are found as the LuaUIFormLogic under the game entry object; this
            // is null until one opens.
            return Scene.GameEntryObject.GetComponentInChildren<LuaUIFormLogic>();
        }

        private static LuaUIFormLogic FightToTheEnd(Combat combat)
        {
            // Fighting needs CombatStart and then Update on each stepped frame; the loop ends as
            // soon as a result form exists.
            combat.CombatStart();
            Assert.True(Scene.StepUntil(() =>
            {
                combat.Update();
                return ResultForm() != null;
            }, FightCap));
            return ResultForm();
        }

        private static void AssertNear(Vector3 expected, Vector3 actual, float eps = 1e-3f)
        {
            // Compares by distance with a default tolerance of 0.001, so float drift from
            // transforms does not fail the check.
            Assert.True(Vector3.Distance(expected, actual) < eps, "expected " + expected + ", got " + actual);
        }

        private static void AssertPlaced(Army army, Vector3 blockPos)
        {
            AssertNear(blockPos, army.GetPosition());
            foreach (Unit unit in Units(army))
            {
                Assert.True(unit.LoadFinished());
                // Each unit sits at the block position plus its own layout offset, and must be
                // loaded before its entity position counts.
                AssertNear(blockPos + unit.GetFighterLocalPos(), EntityOf(unit).GetPosition());
            }
        }

        /// <summary>
        /// Each occupied block becomes "row_col:troops@hero" in mBlock order, joined by spaces;
        /// "1_1:2@0" means troops index 2 with hero 0, and a hero of -1 means none.
        /// </summary>
        private static string Cells(Actor actor)
        {
            List<string> cells = new List<string>();
            foreach (Block block in actor.GetBaseFormation().mBlock)
            {
                if (actor.GetArmyInDict(block) != null)
                {
                    cells.Add(block.Row + "_" + block.Col + ":" + block.TroopsId + "@" + block.HeroID);
                }
            }

            return string.Join(" ", cells);
        }

        // 1. The combat job

        [Fact]
        public void InitLaysOutBothFormationsAndLoadFinishesOnceAllIsShown()
        {
            Combat combat = NewCombat();
            Actor player = Player(combat);
            Actor enemy = Enemy(combat);

            Assert.Equal("0_0:0@-1 0_2:1@-1 1_1:2@0", Cells(player));
            Assert.Equal("0_0:0@-1 0_1:1@-1", Cells(enemy));
            // The enemy's first troops are the 2*2 swordsmen, so their config id and star are both
            // 2.
            Assert.Equal(2, enemy.GetTroops(0).Id);
            Assert.Equal(2, enemy.GetTroops(0).Star);
            // Player rows run towards -z and enemy rows towards +z, two units apart: player 0_0 at
            // (-2,0,-2) and 1_1 at (0,0,-4), enemy 0_1 at (0,0,2) and 1_2 at (2,0,4).
            AssertNear(new Vector3(-2f, 0f, -2f), Pos(player, 0, 0));
            AssertNear(new Vector3(0f, 0f, -4f), Pos(player, 1, 1));
            AssertNear(new Vector3(0f, 0f, 2f), Pos(enemy, 0, 1));
            AssertNear(new Vector3(2f, 0f, 4f), Pos(enemy, 1, 2));
            // Init only starts loading; the camera and the entities appear over the following
            // frames.
            Assert.False(combat.LoadFinished());
            Assert.Null(combat.GetPassLevelControl().GetBaseCamera());

            Assert.True(Scene.StepUntil(combat.LoadFinished, 30));
            Transform camera = combat.GetPassLevelControl().GetBaseCamera().transform;
            AssertNear(new Vector3(0f, 12f, -7f), camera.position);
            AssertNear(new Vector3(60f, 0f, 0f), camera.eulerAngles);
            // An empty block still gets an entity, named after its row and column.
            Assert.Equal("1_2", Scene.GetField<NormalEntity>(enemy.GetBlock(1, 2), "mEntity").GetName());
            foreach (Actor actor in new Actor[] { player, enemy })
            {
                foreach (Block block in actor.GetBaseFormation().mBlock)
                {
                    Army army = actor.GetArmyInDict(block);
                    if (army != null)
                    {
                        AssertPlaced(army, block.GetPosition());
                        float yaw = Body(Units(army)[0]).eulerAngles.y;
                        // Player units face +z (yaw 0) and enemy units face back (yaw 180), so the
                        // two sides look at each other.
                        Assert.Equal(actor == player ? 0f : 180f, yaw, 3);
                    }
                }
            }
        }

        [Fact]
        public void LoadStaysUnfinishedWhileAUnitIsNotShown()
        {
            Scene.Build();
            Scene.AddCombatAssets();
            // With no prefab for the enemy archers their units never show, which must keep the
            // whole combat unfinished.
            Assets.Set(AssetUtility.GetPrefabPath("Unit/Archer_Enemy"), null);
            Combat combat = new Combat();
            combat.Init();

            string log = ConsoleLog.Capture(() => Scene.StepUntil(combat.LoadFinished, 20));

            Assert.Contains("Unit/Archer_Enemy", log);
            Assert.False(combat.LoadFinished());
            // Every other part finishes, including the enemy formation itself, so
            // Combat.LoadFinished fails only through the enemy actor's units.
            Assert.True(combat.GetPassLevelControl().LoadFinished());
            Assert.True(Player(combat).LoadFinished());
            Assert.True(Enemy(combat).GetBaseFormation().LoadFinished());
            Assert.False(Enemy(combat).LoadFinished());
            AssertNear(new Vector3(0f, 12f, -7f), combat.GetPassLevelControl().GetBaseCamera().transform.position);
        }

        [Fact]
        public void DragMovesSwapsMergesOrPutsBackOnlyWhileEditing()
        {
            Combat combat = Loaded(false);
            Actor player = Player(combat);
            Army swordsA = ArmyAt(player, 0, 0);
            Army swordsB = ArmyAt(player, 0, 2);
            Army archers = ArmyAt(player, 1, 1);

            // Before EnterCombat the drag does nothing, so the cells are unchanged.
            Drag(combat, Pos(player, 0, 0), Pos(player, 1, 0));
            Assert.Equal("0_0:0@-1 0_2:1@-1 1_1:2@0", Cells(player));

            combat.EnterCombat();
            // Dropping onto an empty block moves the army there and empties its old block.
            Drag(combat, Pos(player, 1, 1), Pos(player, 1, 0));
            Assert.Equal("0_0:0@-1 0_2:1@-1 1_0:2@0", Cells(player));
            Assert.True(player.GetBlock(1, 1).IsEmpty());
            Assert.Same(player.GetBlock(1, 0), archers.Block);
            AssertPlaced(archers, Pos(player, 1, 0));

            // Dropping onto a block held by other troops swaps the two armies: the archers go to
            // 0_0 and the swordsmen to 1_0.
            Drag(combat, Pos(player, 0, 0), Pos(player, 1, 0));
            Assert.Equal("0_0:2@0 0_2:1@-1 1_0:0@-1", Cells(player));
            Assert.Same(archers, ArmyAt(player, 0, 0));
            AssertPlaced(swordsA, Pos(player, 1, 0));

            List<CEntity> draggedEntities = Units(swordsA).ConvertAll(unit => EntityOf(unit));
            // Dropping onto the same troops at the same star merges them; the three steps let the
            // dragged army's entities be released.
            Drag(combat, Pos(player, 1, 0), Pos(player, 0, 2));
            Scene.Step(3);
            Assert.Equal("0_0:2@0 0_2:1@-1", Cells(player));
            Troops merged = player.GetTroops(1);
            // The target's troops level up as in TroopsLevelUpToTheirNextLevelUntilTheMaxStar:
            // from id 1, star 1 and 2 units to id 2, star 2 and 4 units; the dragged army leaves
            // the grid and its block is freed.
            Assert.Equal(new[] { 2, 2, 4 }, new[] { merged.Id, merged.Star, merged.UnitNum });
            Assert.Equal(4, Units(swordsB).Count);
            AssertPlaced(swordsB, Pos(player, 0, 2));
            Assert.Null(swordsA.Block);
            Assert.All(draggedEntities, entity => Assert.False(entity.IsLoaded()));

            bool followedMouse = false;
            // While held, the army follows the mouse more than one unit from its block, but the
            // drop off the grid returns it unchanged.
            Drag(combat, Pos(player, 0, 2), OffGrid,
                () => followedMouse |= Vector3.Distance(swordsB.GetPosition(), Pos(player, 0, 2)) > 1f);
            Assert.True(followedMouse);
            Assert.Equal("0_0:2@0 0_2:1@-1", Cells(player));
            AssertPlaced(swordsB, Pos(player, 0, 2));
        }

        [Fact]
        public void MergedPlayerWinsThenExitRestoresAndDestroyReleases()
        {
            Combat combat = Loaded();
            Actor player = Player(combat);
            Actor enemy = Enemy(combat);
            // Merging the two swordsmen armies before the fight is what lets the player win here;
            // without it the player loses in the next test.
            Drag(combat, Pos(player, 0, 0), Pos(player, 0, 2));
            Scene.Step(3);
            Transform camera = combat.GetPassLevelControl().GetBaseCamera().transform;

            LuaUIFormLogic form = FightToTheEnd(combat);

            // During the fight the camera moves to (0,7,-12) with a 30-degree pitch, from
            // (0,12,-7) at 60 degrees after loading.
            AssertNear(new Vector3(0f, 7f, -12f), camera.position);
            AssertNear(new Vector3(30f, 0f, 0f), camera.eulerAngles);
            Assert.True(enemy.BeDefeated());
            Assert.False(player.BeDefeated());
            Assert.All(AllFighters(enemy), fighter => Assert.True(fighter.IsDead()));
            // At least one player fighter has taken damage, so the win came from a real fight.
            Assert.Contains(AllFighters(player), fighter => HP(fighter) < fighter.GetMaxHP());
            Assert.All(AllFighters(player).FindAll(fighter => !fighter.IsDead()),
                fighter => Assert.True(fighter.IsCurrentState(FighterState.Victory)));
            Assert.Equal("CombatWin", form.Name);
            Scene.Step(15);
            // Fifteen frames after opening, the form's CanvasGroup has reached full alpha.
            Assert.Equal(1f, form.GetComponent<CanvasGroup>().alpha);

            // ExitCombat restores every fighter, dead ones too, to full HP, an active entity and
            // its base position, and puts the camera back.
            combat.ExitCombat();
            foreach (Actor actor in new Actor[] { player, enemy })
            {
                foreach (Fighter fighter in AllFighters(actor))
                {
                    Assert.Equal(fighter.GetMaxHP(), HP(fighter));
                    Assert.True(EntityOf(fighter).IsActive());
                    AssertNear(fighter.GetBasePosition(false), EntityOf(fighter).GetPosition());
                }
            }

            AssertNear(new Vector3(0f, 12f, -7f), camera.position);

            Assert.NotEmpty(Game.Entity.GetComponentsInChildren<FrameworkEntity>());
            combat.Destroy();
            // Entities are released on the frame after Destroy, not during the call.
            Scene.Step(1);
            Assert.Empty(Game.Entity.GetComponentsInChildren<FrameworkEntity>());
        }

        [Fact]
        public void UnmergedPlayerLosesAndCombatLoseOpens()
        {
            Combat combat = Loaded();

            LuaUIFormLogic form = FightToTheEnd(combat);

            Assert.True(Player(combat).BeDefeated());
            Assert.All(AllFighters(Enemy(combat)).FindAll(fighter => !fighter.IsDead()),
                fighter => Assert.True(fighter.IsCurrentState(FighterState.Victory)));
            Assert.Equal("CombatLose", form.Name);
            Scene.Step(15);
            Assert.Equal(1f, form.GetComponent<CanvasGroup>().alpha);
        }

        // 2. Rules

        [Fact]
        public void FormationCellsParseAndANonNumberIsLogged()
        {
            Scene.Build();
            Combat combat = new Combat();
            // The pass level is set before the Actor and its Formation are built.
            combat.GetPassLevelControl().ChangeBasePassLevel(1);
            Actor actor = new Actor(combat);

            // Rows split on newlines and cells on commas, with spaces trimmed; numbers are stored
            // one lower, "a@b" sets both troops and hero, and an empty cell stays -1/-1. Row 0 " 1
            // , ,3@2" gives (0,-1), (-1,-1), (2,1); MaxCol is the widest row, 3.
            Formation formation = new Formation(actor, Lua("return { array = ' 1 , ,3@2\\n,2,' }"));
            Assert.Equal(2, formation.MaxRow);
            Assert.Equal(3, formation.MaxCol);
            int[,] expected = { { 0, -1, -1, -1, 2, 1 }, { -1, -1, 1, -1, -1, -1 } };
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Assert.Equal(expected[i, 2 * j], formation.mBlock[i, j].TroopsId);
                    Assert.Equal(expected[i, 2 * j + 1], formation.mBlock[i, j].HeroID);
                }
            }

            Formation bad = null;
            // "2,x,1\n3" logs the error at x; block 0_0 keeps 2-1 = 1, but 0_2 and row 1 stay
            // empty, so nothing after the bad cell is placed.
            string log = ConsoleLog.Capture(() => bad = new Formation(actor, Lua("return { array = '2,x,1\\n3' }")));
            Assert.Contains("Formation array is not pure number", log);
            Assert.Equal(1, bad.mBlock[0, 0].TroopsId);
            Assert.True(bad.mBlock[0, 2].IsEmpty());
            Assert.True(bad.mBlock[1, 0].IsEmpty());
        }

        [Fact]
        public void UnitLayoutsFillTheBlockWithoutOverlap()
        {
            Combat combat = NewCombat();
            Army army = ArmyAt(Player(combat), 0, 0);
            Troops troops = Player(combat).GetTroops(0);
            // Sets UnitNum on the shared troops and builds a fresh Unit at the given index, so
            // each call reads the layout for that unit count.
            Func<int, int, Vector3> local = (count, index) =>
            {
                troops.UnitNum = count;
                Unit unit = new Unit();
                unit.Init(troops, army, index);
                return unit.GetFighterLocalPos();
            };

            // For 1 to 9 units every offset must be distinct, on the ground and within 0.25 of the
            // block centre.
            for (int count = 1; count <= 9; count++)
            {
                HashSet<Vector3> seen = new HashSet<Vector3>();
                for (int i = 0; i < count; i++)
                {
                    Vector3 pos = local(count, i);
                    Assert.True(seen.Add(pos), count + " units: " + i + " overlaps");
                    Assert.True(Mathf.Abs(pos.x) <= 0.25f && pos.y == 0f && Mathf.Abs(pos.z) <= 0.25f);
                }
            }

            // Sample offsets: two units split along x at ±0.125, an odd count puts its middle unit
            // at the centre (5 units, index 2), and 12 units still give index 11 at the centre.
            AssertNear(new Vector3(-0.125f, 0f, 0f), local(2, 0));
            AssertNear(new Vector3(0.125f, 0f, 0.125f), local(4, 3));
            AssertNear(Vector3.zero, local(5, 2));
            AssertNear(new Vector3(-0.25f, 0f, 0.25f), local(5, 3));
            AssertNear(new Vector3(0.25f, 0f, 0.125f), local(6, 5));
            AssertNear(new Vector3(-0.25f, 0f, 0.25f), local(7, 6));
            AssertNear(new Vector3(0.25f, 0f, 0.25f), local(9, 8));
            AssertNear(Vector3.zero, local(12, 11));
        }

        [Fact]
        public void ChangeStateRefusesTheCurrentState()
        {
            Combat combat = Loaded();
            combat.CombatStart();
            Fighter fighter = ArmyAt(Player(combat), 0, 0).GetFighter(0);

            Assert.True(fighter.IsCurrentState(FighterState.Idle));
            // ChangeState returns false and changes nothing when asked for the state the fighter
            // is already in.
            Assert.False(fighter.ChangeState(FighterState.Idle));
            Assert.True(fighter.ChangeState(FighterState.Victory));
            Assert.True(fighter.IsCurrentState(FighterState.Victory));
            Assert.Equal("Victory", Anim(fighter));
            Assert.False(fighter.ChangeState(FighterState.Victory));
        }

        [Fact]
        public void AfterAKillTheTargetsArmyIsSearchedFirstThenTheNearestEnemy()
        {
            Combat combat = Loaded();
            combat.CombatStart();
            Army swords = ArmyAt(Enemy(combat), 0, 0);
            Army archers = ArmyAt(Enemy(combat), 0, 1);
            Fighter fighter = ArmyAt(Player(combat), 0, 0).GetFighter(0);

            // At (1,0,0) no enemy is in range, so FindTarget returns false, but it still picks the
            // nearest enemy, archer 1.
            Move(fighter, new Vector3(1f, 0f, 0f));
            Assert.False(fighter.FindTarget());
            Assert.Same(archers.GetFighter(1), fighter.GetTarget());

            Vector3 pos = new Vector3(-1f, 0f, 1f);
            Move(fighter, pos);
            // After the target dies, its own army is searched first: archer 0 is chosen although
            // the swordsmen army has a closer fighter.
            Kill(fighter.GetTarget());
            fighter.FindTarget();
            Assert.Same(archers.GetFighter(0), fighter.GetTarget());
            Assert.True(Vector3.Distance(swords.SearchTarget(pos).GetFighterPos(), pos)
                < Vector3.Distance(archers.GetFighter(0).GetFighterPos(), pos));

            Kill(fighter.GetTarget());
            fighter.FindTarget();
            // With the archers all dead, the search falls back to the nearest enemy, the swordsmen
            // leader.
            Assert.Same(swords.GetCurrentLeader(), fighter.GetTarget());

            // Half a unit away is within attack range, so FindTarget now reports true.
            Move(fighter, swords.GetCurrentLeader().GetFighterPos() + new Vector3(0.5f, 0f, 0f));
            Assert.True(fighter.FindTarget());
        }

        [Fact]
        public void MeleeHitsAtOnceAndRangedWhenItsArrowLands()
        {
            Combat combat = Loaded();
            combat.CombatStart();
            Actor player = Player(combat);
            Fighter target = ArmyAt(Enemy(combat), 0, 0).GetCurrentLeader();
            Fighter sword = ArmyAt(player, 0, 0).GetFighter(0);
            // Placed half a unit behind the target in z, so the hit lands without a walk and the
            // sword must face +z.
            Move(sword, target.GetFighterPos() + new Vector3(0f, 0f, -0.5f));
            Assert.True(sword.ChangeState(FighterState.Attack));
            Assert.Same(target, sword.GetTarget());

            Action frame = () =>
            {
                Scene.Step(1);
                sword.Update();
            };
            frame();
            // A melee attack hits on its first frame, leaving the target at 70.
            Assert.Equal(70f, HP(target));
            Assert.Equal("Attack", Anim(sword));
            Transform swordTransform = Body(sword);
            Assert.True(Vector3.Dot(swordTransform.forward, Vector3.forward) > 0.99f);
            // No second hit in the next 28 frames, and one within 4 more: the next 10 damage lands
            // 30 to 33 frames after the first.
            for (int i = 0; i < 28; i++)
            {
                frame();
            }

            Assert.Equal(70f, HP(target));
            for (int i = 0; i < 4; i++)
            {
                frame();
            }

            Assert.Equal(60f, HP(target));
            // Moving out of range makes the next Update switch to Walk.
            Move(sword, new Vector3(5f, 0f, -5f));
            frame();
            Assert.True(sword.IsCurrentState(FighterState.Walk));

            Fighter archer = ArmyAt(player, 1, 1).GetFighter(0);
            Move(archer, new Vector3(-0.125f, 0f, -2f));
            Assert.True(archer.ChangeState(FighterState.Attack));
            Fighter aimed = archer.GetTarget();
            float hp = HP(aimed);
            Bullet bullet = Scene.GetField<Bullet>(archer, "mBullet");
            int frames = 0;
            // Steps until the aimed target's HP drops, at most 30 frames; until then the arrow
            // must still be in flight.
            while (HP(aimed) == hp && frames < 30)
            {
                Scene.Step(1);
                archer.Update();
                frames++;
                Assert.True(bullet.IsActive() || HP(aimed) < hp);
                // Halfway through its flight from z = -2 the arrow must lie between z = -1.5 and
                // 1.5.
                if (frames == 8)
                {
                    float z = EntityOf(bullet).GetPosition().z;
                    Assert.True(z > -1.5f && z < 1.5f, "arrow halfway at z " + z);
                }
            }

            // Ranged damage is 8 and lands 14 to 16 frames after the shot, when the arrow is
            // deactivated.
            Assert.Equal(hp - 8f, HP(aimed));
            Assert.InRange(frames, 14, 16);
            Assert.False(bullet.IsActive());
        }

        [Fact]
        public void TroopsLevelUpToTheirNextLevelUntilTheMaxStar()
        {
            Combat combat = NewCombat();
            Troops troops = new Troops();
            // Config {1, 1} starts the troops at id 1, star 1 with 2 units.
            troops.Init(Lua("return {1, 1}"), 0);
            Assert.Equal(new[] { 1, 1, 2 }, new[] { troops.Id, troops.Star, troops.UnitNum });

            Assert.True(troops.LevelUp());
            Assert.Equal(new[] { 2, 2, 4 }, new[] { troops.Id, troops.Star, troops.UnitNum });
            Assert.Equal(80f, troops.HP);
            // Past the first level-up only the star rises; id stays 2.
            Assert.True(troops.LevelUp());
            Assert.Equal(new[] { 2, 3 }, new[] { troops.Id, troops.Star });
            while (troops.CanLevelUp())
            {
                troops.LevelUp();
            }

            // Star 9 is the cap: CanLevelUp turns false and LevelUp refuses without change.
            Assert.Equal(9, troops.Star);
            Assert.False(troops.LevelUp());
            Assert.Equal(9, troops.Star);

            Actor player = Player(combat);
            Army a = ArmyAt(player, 0, 0);
            Army b = ArmyAt(player, 0, 2);
            // Armies can merge only with equal troops and star below the cap: archers differ, a
            // star of 2 against 1 differs, and 9 against 9 is at the cap.
            Assert.True(a.CanLevelUp(b));
            Assert.False(a.CanLevelUp(ArmyAt(player, 1, 1)));
            player.GetTroops(1).Star = 2;
            Assert.False(a.CanLevelUp(b));
            player.GetTroops(0).Star = 9;
            player.GetTroops(1).Star = 9;
            Assert.False(a.CanLevelUp(b));
        }

        private static SkillConfig.ActionConfig Action(float time, SkillConfig.AffectConfig affect)
        {
            // Builds one timed action with a single affect.
            return new SkillConfig.ActionConfig { Time = time, Affects = new[] { affect } };
        }

        [Fact]
        public void SkillFiresEachTimedActionOnceWithEffectsAndStopsAtItsCastLimit()
        {
            SkillConfig conf = new SkillConfig { Duration = 1f, ActiveCount = 1 };
            conf.Actions = new[]
            {
                Action(0f, new SkillConfig.AffectConfig_Damage { Damage = 1 }),
                Action(0.5f, new SkillConfig.AffectConfig_Damage { Damage = 2 }),
                Action(0.5f, new SkillConfig.AffectConfig_Effect { Duration = 0.2f }),
            };
            Skill skill = new Skill(conf);
            Assert.True(skill.IsReady());

            string log = ConsoleLog.Capture(() =>
            {
                skill.StartSkill();
                for (int i = 0; i < 4; i++)
                {
                    // Four updates of 0.3 cover 1.2 seconds, past both action times and the
                    // 1-second duration, yet each damage affect is logged only once and the effect
                    // affect writes no line.
                    skill.Update(0.3f);
                }
                skill.StopSkillCast();
            });

            Assert.Equal(new[] { "Damage:1", "Damage:2" },
                log.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            // ActiveCount 1 is used up by the single cast, so the skill is no longer ready.
            Assert.False(skill.IsReady());
        }
    }
}
