/*
 * Wraps system settings data. LoadDataPf replaces saves with what BinaryLoad.GetPlayerPrefs
 * returns for name, given the current saves, and then calls Update on the result.
 */
using System.Runtime.Serialization;
namespace CoreSystem
{
    [DataContract]
    public class GameDataSystem : GameDatasData<SystemDataSet>, IGameDataSystem
    {
        public GameDataSystem(SystemDataSet o)
        {
            saves = o;
        }
        public void LoadDataPf(string name)
        {
            saves = BinaryLoad.GetPlayerPrefs(name, saves);
            saves.Update();
        }
    }
}
