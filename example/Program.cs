using System;
using Callanor;
using UnityEngine;

namespace Callanor.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scene.Build();
            Scene.Step(2);
            Console.WriteLine("Build version: " + (Game.GameData.BuildInfo != null ? Game.GameData.BuildInfo.GameVersion : "(none)"));
            Game.Quit();
            Scene.Step(1);
            return EngineLoop.QuitRequested ? 0 : 1;
        }
    }
}
