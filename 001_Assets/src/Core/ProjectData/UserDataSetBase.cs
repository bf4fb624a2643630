namespace CoreSystem
{
    /// <summary>
    /// 今使っているデータセットを静的に持つ（Save / GetSaveSet / SetSaveSet は InstancedDataSet のもの）
    /// </summary>
    public abstract class UserDataSetBase<T> : InstancedDataSet<T> where T : class, new()
    {
    }
}
