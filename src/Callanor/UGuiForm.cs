using System;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace Callanor
{
    /// <summary>
    /// Base of the project's UGUI forms. A callback stored under a method's name replaces that
    /// method's own work (see LoadingForm).
    /// </summary>
    public abstract class UGuiForm : UIFormLogic
    {
        protected Dictionary<string, Delegate> m_saveFunctions = new Dictionary<string, Delegate>();

        public void SaveFunction(string name, Delegate function)
        {
            m_saveFunctions[name] = function;
        }
    }
}
