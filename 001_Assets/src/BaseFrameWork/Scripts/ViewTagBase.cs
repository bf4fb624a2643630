using UnityEngine;

/// <summary>
/// ビュー基底
/// </summary>
public abstract class ViewTagBase : ViewBase
{
}
