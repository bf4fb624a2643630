/*
 * Stores and restores object graphs with BinaryFormatter, either as a file on disk or from a
 * TextAsset under Unity's Resources. Disk loads resolve types through BinaryLoad.SaveDataBinder.
 * Saving and the resource load use the formatter's default type handling.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    public class AdvDataSaveLoad
    {
        // ファイルからの読み込み
        public object LoadFromBinaryFile(string path)
        {

            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // Only disk loads get the binder. LoadFromBinaryResources below deserializes with
                // the formatter's default type resolution.
                return new BinaryFormatter() { Binder = new BinaryLoad.SaveDataBinder() }.Deserialize(stream);
            }
        }
        // ファイルへの保存
        public void SaveToBinaryFile(object obj, string path)
        {

            // FileMode.Create truncates any existing file, so each save replaces the whole file
            // rather than adding to it.
            FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            new BinaryFormatter().Serialize(stream, obj);
            stream.Close();
        }

        // リソースファイルからの読込  
        public object LoadFromBinaryResources(string path)
        {
            MemoryStream stream = new MemoryStream((Resources.Load(path) as TextAsset).bytes);
            object obj = new BinaryFormatter().Deserialize(stream);
            stream.Close();
            return obj;
        }
    }
}
