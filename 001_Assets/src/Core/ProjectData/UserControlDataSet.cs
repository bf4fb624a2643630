/*
 * Per-save-slot control data serialized by data contract. A new instance holds an empty flag set
 * and an empty cutin queue rather than nulls.
 */
using System.Runtime.Serialization;

namespace CoreSystem
{
    /// <summary>
    /// セーブ枠ごとの制御データ：ユーザーフラグと未表示の情報カットイン
    /// </summary>
    [DataContract]
    public class UserControlDataSet
    {
        [DataMember]
        public DataFlagSet Flg;
        [DataMember]
        public InformationCutinQueueDataQueue DialogQueue;

        public UserControlDataSet()
        {
            Flg = new DataFlagSet();
            DialogQueue = new InformationCutinQueueDataQueue();
        }
    }
}
