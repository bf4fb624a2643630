using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ビューの初期設定
/// </summary>
public abstract class ViewFirstSetup : MonoBehaviour
{
}
