/// <summary>
/// Save and load contracts for game data, with the name choosing the save; the Pf variants form a
/// separate pair of save and load calls.
/// </summary>
public interface IGameDataSystem
{
    void LoadData(string name);
    void SaveData(string name);
    void SaveData(string name,bool d);
    void SaveDataPf(string name, bool d);
    void LoadDataPf(string name);
}
/// <summary>
/// Option data adds one call to set system information.
/// </summary>
public interface IGameDataOption : IGameDataSystem
{
    void SetSystemInfo();
}

/**
値保存データのインフォメーションに加えるもの
**/
public interface IGameDataValue : IGameDataSystem
{
    void Start();
    void Loaded(bool load);
    void ClearFlags();

    void SetAttach(string name,object att, byte[] sp);
    void SetSaveInfomationData(object at,bool pt);
    object GetAttach();
    object GetSaveDataAttach(string filename);
    object GetSaveDataAttachNew();
    void Stor();
    void Restor();
}
