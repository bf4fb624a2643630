/// <summary>
/// ダイアログ制御の目印
/// </summary>
public interface IDialogControl
{
}
