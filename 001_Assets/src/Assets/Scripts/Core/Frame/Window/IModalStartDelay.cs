/// <summary>
/// 制御モジュールで呼び出すモーダル係り受け
/// これを持つコンポーネントは CoreModalControl.EnabledDelayList で有効・無効を切り替えられる
/// </summary>
public interface IModalStartDelay
{
}
