/*
 * Logs a call under the ADV category, then runs a handler for the loaded adventure data model that
 * does nothing.
 */
using CoreSystem.AdvSystem;
using CoreSystem.Expander;
using DG.Tweening;
using UnityEngine;

namespace CoreSystem.AdvSystem.Events
{
    class AdvEvents
    {
        public void OnLoadEvent(AdventureDataModel adm)
        {
            CDebug.Logx(CDEnum.ADV, "Call OnLoadEvent");
            OnLoadEventExec(adm);
        }

        private void OnLoadEventExec(AdventureDataModel adm)
        {
        }
    }
}
