/*
 * Fills fields marked with SetComponentAttribute by looking up objects by path. Bind visits every
 * MonoBehaviour under a root, inactive ones included. For each one it walks the class chain from
 * the concrete type up to MonoBehaviour, so private fields of base classes are reached too. A
 * field that already holds a value is left alone unless the attribute's force is set.
 */
using System;
using System.Collections;
using System.Reflection;

using UnityEngine;

namespace CoreSystem {
  // SetComponent アトリビュートの付いたフィールドを、オブジェクトの階層から埋める
  public static class SetComponentBinder {
    /// <summary>
    /// DeclaredOnly, together with the walk over base types, visits each field once.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // 階層の全コンポーネント(非アクティブも含む)のフィールドを埋める
    public static void Bind(GameObject root) {
      foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) {
        Bind(c);
      }
    }

    static void Bind(MonoBehaviour c) {
      for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
        foreach (var f in t.GetFields(Flags)) {
          var sc = f.GetCustomAttribute<SetComponentAttribute>();
          if (sc == null) continue;
          var now = f.GetValue(c);
          // 既に埋まっているものは force の時だけ上書き
          if (!sc.force && now != null && !(now is UnityEngine.Object o && o == null) && !(now is IList l && IsEmpty(l))) continue;
          if (f.FieldType.IsArray) {
            var et = f.FieldType.GetElementType();
            // Array fields get count elements, each found with the path formatted by its index, so
            // "Item{0}" with count 3 looks up Item0, Item1 and Item2.
            var arr = Array.CreateInstance(et, sc.count);
            for (int i = 0; i < sc.count; i++) arr.SetValue(Find(c, string.Format(sc.path, i), et), i);
            f.SetValue(c, arr);
          } else {
            f.SetValue(c, Find(c, sc.path, f.FieldType));
          }
        }
      }
    }

    // 要素が全て null の配列は未設定とみなす
    static bool IsEmpty(IList l) {
      foreach (var x in l) if (x != null && !(x is UnityEngine.Object o && o == null)) return false;
      return true;
    }

    // "this" は自分、"./" で始まるものはシーンの絶対パス、それ以外は子の相対パス
    static object Find(Component c, string path, Type type) {
      Transform t;
      if (path == "this") {
        t = c.transform;
      } else if (path.StartsWith("./")) {
        var go = GameObject.Find(path.Substring(2));
        t = go != null ? go.transform : null;
      } else {
        t = c.transform.Find(path);
      }
      if (t == null) return null;
      // GameObject fields take the object itself; other fields take the component of the field's
      // type.
      return type == typeof(GameObject) ? t.gameObject : t.GetComponent(type);
    }
  }
}
