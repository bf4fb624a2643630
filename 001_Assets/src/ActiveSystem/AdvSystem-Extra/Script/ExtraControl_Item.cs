/*
 * Holds the per-slot record that the category handlers build, that the slot buttons draw, and that
 * clicks hand back.
 */
using DataSet;
using CoreSystem.Expander;

namespace ExtraScene
{
    public class ButtonDatas
    {
        public int index;
        public string file;
        public string ident;
        public int now;
        public int max;
        public string name;
        public bool view;
        public ExtraDataSet exData;
        /// <summary>
        /// The defaults leave the strings empty rather than null; exData stays null until a handler
        /// sets it.
        /// </summary>
        public ButtonDatas()
        {
            index = 0;
            ident = "";
            file = "";
            now = 0;
            max = 0;
            name = "";
            view = false;
            exData = null;
        }
    }
}
