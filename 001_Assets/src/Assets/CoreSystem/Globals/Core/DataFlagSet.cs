/*
 * Flag store used as SystemDataSet.Flg and UserControlDataSet.Flg; it only adds data-contract
 * marking and constructors that forward to DataFlagSetBf.
 */
using System.Runtime.Serialization;

namespace CoreSystem
{
    /// <summary>
    /// ゲームのフラグ置き場（SystemDataSet.Flg / UserControlDataSet.Flg）
    /// </summary>
    [DataContract]
    public class DataFlagSet : DataFlagSetBf
    {
        public DataFlagSet() : base()
        {
        }

        public DataFlagSet(DataFlagSet d) : base(d)
        {
        }
    }
}
