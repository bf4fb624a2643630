using UnityEngine;
using System;

/// <summary>
/// 制御モジュールで呼び出すモーダル係り受け属性
/// </summary>
[AttributeUsage (AttributeTargets.Class)]
class ModalStartDelayAttribute : System.Attribute
{
}
