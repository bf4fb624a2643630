/*
 * Base for the extension hooks that XmlPreProcess calls for each script line; each instance
 * creates its own XmlDataBase.
 */
using UnityEngine;


namespace CoreSystem.AdvSystem
{
    public abstract class XmlPrePostProcessBass
    {
        protected XmlDataBase _xdb;
        public abstract bool OnProcess(params object[] args);
        public XmlPrePostProcessBass()
        {
            _xdb = new XmlDataBase();
        }
    }
}
