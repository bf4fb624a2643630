/*
 * On Awake, looks up this object's name in the option asset set and assigns any configured clip to
 * the test player. It then sets the object's active state from the entry; a name with no entry
 * leaves both unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

public class OptionVolumeDataSetter : CoreMonoBehaviour
{
    [SerializeField][SetComponent("this")]
    OptionTestPlay _OptionTestPlay;
    [SerializeField]
    OptionSettingAssetSet _datas;

    private void Awake()
    {
        OptionSettingAssetSet.ValueData val = _datas.Get(this.gameObject.name);

        if (val != null)
        {
            if (val.audio != null)
            {
                _OptionTestPlay.AudioClip = val.audio;
            }

            gameObject.SetActive(val.enable);
        }
    }
}
