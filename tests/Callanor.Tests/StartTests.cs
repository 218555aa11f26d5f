using Callanor.Example;
using UnityEngine;
using XLua;
using Xunit;

namespace Callanor.Tests
{
    /// <summary>
    /// The start (issue 8): booting the scene enters the launch procedure, which loads the build
    /// info and the dictionary and runs the Lua main script's ClientInit.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void BootRunsTheLaunchProcedure()
        {
            Scene.Build();

            Assert.IsType<ProcedureLaunch>(Game.Procedure.CurrentProcedure);
            Assert.Equal("0.1.0", Game.GameData.BuildInfo.GameVersion);
            Assert.Equal("Callanor", Game.Localization.GetString("Game.Name"));
            Assert.Equal("OK", Game.Localization.GetString("Dialog.Confirm"));
            Assert.NotNull(Game.Lua.Env.Global.Get<LuaFunction>("ClientInit"));
            Assert.Equal(1, LuaData.Value<int>(LuaData.Table("GameCfg.CombatInfo"), "passlevel"));
            Assert.Equal("Unit/Swordsman", LuaData.Value<string>(DataHelper.TroopsData(1), "Asset"));
            Assert.Equal(new Vector3(0f, 12f, -7f), LuaData.CfgListValue<Vector3>("CombatCameraPos.Top", 1));
        }
    }
}
