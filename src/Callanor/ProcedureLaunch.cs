using ProcedureOwner = GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager>;

namespace Callanor
{
    /// <summary>
    /// Entrance procedure: loads the build info and the default dictionary, then starts Lua.
    /// </summary>
    public class ProcedureLaunch : ProcedureBase
    {
        protected override void OnEnter(ProcedureOwner procedureOwner)
        {
            base.OnEnter(procedureOwner);
            Game.GameData.InitGameData();
            Game.GameData.InitDefaultDictionary();
            Game.Lua.Initialize();
        }
    }
}
