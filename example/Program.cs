// The start: plays the engine's part (scene, asset table, frame loop, mouse), checks that the game
// booted, runs one combat as the game's scripts would, prints what happened and quits.
using System;
using Callanor.CombatLogic;
using UnityEngine;

namespace Callanor.Example
{
    /// <summary>
    /// Runs every check in Main and keeps going after a failed one, so one failure does not hide
    /// the later ones; the exit code is 0 only if no Report call failed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Upper bound on frames for each StepUntil wait; at Scene.FrameTime of 1/30 s, 3000 frames
        /// is 100 seconds of game time.
        /// </summary>
        private const int FrameCap = 3000;

        /// <summary>
        /// Number of failed checks, raised only by Report; Main turns any nonzero count into exit
        /// code 1.
        /// </summary>
        private static int sFailures;

        public static int Main(string[] args)
        {
            // Build has to come first: it sets the working directory and runs one frame so the
            // Game accessors read below are set, and AddCombatAssets then fills the asset table
            // the combat loads from.
            Scene.Build();
            Scene.AddCombatAssets();

            BuildInfo info = Game.GameData.BuildInfo;
            Report("Build version: " + (info != null ? info.GameVersion : "(none)"), info != null);
            string gameName = Game.Localization.GetString("Game.Name");
            Report("Dictionary loaded: Game.Name = " + gameName, gameName == "Callanor");
            // LuaData.Value gives 0 when GameCfg.CombatInfo or its passlevel is missing, so the
            // check passes only for a positive value that was actually read.
            int passLevel = LuaData.Value<int>(LuaData.Table("GameCfg.CombatInfo"), "passlevel");
            Report("Lua ClientInit ran: GameCfg.CombatInfo.passlevel = " + passLevel, passLevel > 0);

            Combat combat = new Combat();
            combat.Init();
            // combat.LoadFinished is passed as the condition, so frames are stepped until loading
            // reports done or FrameCap frames have passed.
            Report("Combat loaded", Scene.StepUntil(combat.LoadFinished, FrameCap));
            combat.EnterCombat();
            // mPlayer and mEnemy are private to Combat, so they are read by reflection; if either
            // field is renamed, GetField throws ArgumentException.
            Actor player = Scene.GetField<Actor>(combat, "mPlayer");
            Actor enemy = Scene.GetField<Actor>(combat, "mEnemy");
            PrintArmies("Before the merge", player, enemy);

            // GameCfg puts two equal swordsman armies on the player's blocks 0_0 and 0_2.
            Camera camera = combat.GetPassLevelControl().GetBaseCamera();
            Block from = player.GetBlock(0, 0);
            Block to = player.GetBlock(0, 2);
            // The drag works in screen space: both block positions go through the level's base
            // camera, and combat.InputUpdate runs after each drag frame to read the mouse.
            Scene.MouseDrag(camera.WorldToScreenPoint(from.GetPosition()), camera.WorldToScreenPoint(to.GetPosition()),
                combat.InputUpdate);
            Scene.Step(3);
            PrintArmies("After the merge", player, enemy);
            // Both parts must hold: the source block is empty and the troops on the target block
            // have reached star 2.
            Report("Dragged 0_0 onto 0_2: merged", from.IsEmpty() && player.GetTroops(to.TroopsId).Star == 2);

            combat.CombatStart();
            LuaUIFormLogic result = null;
            int frames = 0;
            // Each pass calls combat.Update once and then looks under GameEntry for a
            // LuaUIFormLogic, which only the CombatWin and CombatLose prefabs carry; frames counts
            // passes, so a screen found on the first pass gives frames = 1 with no engine frame
            // stepped, and at the cap it reaches 3001.
            Scene.StepUntil(() =>
            {
                combat.Update();
                frames++;
                result = Scene.GameEntryObject.GetComponentInChildren<LuaUIFormLogic>();
                return result != null;
            }, FrameCap);
            Report("Fought for " + frames + " frames", result != null);
            Console.WriteLine("Fighters left: player " + Living(player) + ", enemy " + Living(enemy));
            // Fifteen frames at 1/30 s is half a second before the result screen's CanvasGroup
            // alpha is compared with exactly 1.
            Scene.Step(15);
            if (result != null)
            {
                float alpha = result.GetComponent<CanvasGroup>().alpha;
                Report("Result screen: " + result.Name + " (faded in to alpha " + alpha + ")", alpha == 1f);
            }

            combat.Destroy();
            Game.Quit();
            // One frame is stepped after Game.Quit before EngineLoop.QuitRequested is read.
            Scene.Step(1);
            Report("Quit", EngineLoop.QuitRequested);
            return sFailures == 0 ? 0 : 1;
        }

        /// <summary>
        /// Prints the message, with a FAILED: prefix when ok is false, and counts the failure; it
        /// never throws, so Main always reaches its exit code.
        /// </summary>
        private static void Report(string what, bool ok)
        {
            Console.WriteLine(ok ? what : "FAILED: " + what);
            if (!ok)
            {
                sFailures++;
            }
        }

        /// <summary>
        /// Lists each occupied block of both sides as row_col with troop asset, id, star, unit
        /// count and hero; empty blocks are skipped.
        /// </summary>
        private static void PrintArmies(string title, Actor player, Actor enemy)
        {
            Console.WriteLine(title + ":");
            foreach (Actor actor in new Actor[] { player, enemy })
            {
                foreach (Block block in actor.GetBaseFormation().mBlock)
                {
                    if (block.IsEmpty())
                    {
                        continue;
                    }

                    Troops troops = actor.GetTroops(block.TroopsId);
                    // A HeroID below 0 means the block has no hero, so no lookup is made.
                    Hero hero = block.HeroID >= 0 ? actor.GetHero(block.HeroID) : null;
                    // "enemy " carries a trailing space so it is as wide as the six-letter
                    // "player".
                    Console.WriteLine("  " + (actor == player ? "player" : "enemy ") + " " + block.Row + "_" + block.Col + ": "
                        + troops.Asset + " id " + troops.Id + " star " + troops.Star + ", "
                        + actor.GetArmyInDict(block).GetTroopsUnitCount() + " units"
                        + (hero != null ? ", hero " + hero.Asset : ""));
                }
            }
        }

        /// <summary>
        /// Counts the fighters that are not dead across all of a side's battle armies; a side with
        /// no armies gives 0.
        /// </summary>
        private static int Living(Actor actor)
        {
            int count = 0;
            foreach (Army army in actor.GetBattleArmyArray())
            {
                for (int i = 0; i < army.GetFighterCount(); i++)
                {
                    count += army.GetFighter(i).IsDead() ? 0 : 1;
                }
            }

            return count;
        }
    }
}
