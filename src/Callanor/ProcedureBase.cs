/*
 * Abstract base for this project's procedures; it adds nothing to the framework's ProcedureBase.
 */
using GameFramework.Procedure;
using XLua;
using UnityEngine;
using UnityGameFramework.Runtime;
using GameFramework;
using LitJson;

namespace Callanor
{
    public abstract class ProcedureBase : GameFramework.Procedure.ProcedureBase
    {

        protected ProcedureBase() : base()
        {
        }
    }
}
