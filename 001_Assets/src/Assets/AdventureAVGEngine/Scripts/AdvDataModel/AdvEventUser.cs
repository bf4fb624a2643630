using UnityEngine;
using System.Xml.Serialization;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.AdvSystem;
using CoreSystem.AdvSystem.Events;
using DG.Tweening;
using TMPro;



namespace CoreSystem.AdvSystem
{
    // 2022,8/3 ユーザー独自処理登録
    [AdvEventUserClass]
    public class AdvEventUser : AdvEventUserBase
    {
    }
}
