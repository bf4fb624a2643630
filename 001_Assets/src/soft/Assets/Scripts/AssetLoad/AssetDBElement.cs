/*
 * Wraps a loaded AssetBundle with a use count that starts at 1; only the shown Unload call
 * releases the bundle.
 */
using UnityEngine;

namespace CoreSystem
{
    //---------------------------------------------------
    //ロード済みバンドルの参照数管理
    //生成時に1、SetLoad で +1、SetUnload で -1。使用中で無くなった物は Unload で破棄する。
    public class AssetDBElement
    {
        public AssetBundle bundle;
        int _count;

        public AssetDBElement(AssetBundle b)
        {
            bundle = b;
            _count = 1;
        }

        //もう一度使う
        public void SetLoad()
        {
            _count++;
        }

        //使い終わった
        public void SetUnload()
        {
            _count--;
        }

        //使用中で無ければ破棄する。b = true は使用中でも破棄し、取り出したアセットも解放する
        public void Unload(bool b)
        {
            if (b || _count <= 0)
            {
                // b is passed on, so true also unloads assets taken from the bundle. The field is
                // cleared so the element no longer refers to it.
                bundle.Unload(b);
                bundle = null;
            }
        }
    }
}
