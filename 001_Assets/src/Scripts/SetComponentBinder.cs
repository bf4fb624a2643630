using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace CoreSystem {
  // SetComponent / SetGameObject アトリビュートの付いたフィールドを、オブジェクトの階層から埋める
  public static class SetComponentBinder {
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // 階層の全コンポーネント(非アクティブも含む)のフィールドを埋める
    public static void Bind(GameObject root) {
      foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) {
        Bind(c);
      }
    }

    public static void Bind(MonoBehaviour c) {
      for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
        foreach (var f in t.GetFields(Flags)) {
          var sc = f.GetCustomAttribute<SetComponentAttribute>();
          var sg = f.GetCustomAttribute<SetGameObjectAttribute>();
          if (sc == null && sg == null) continue;
          string path = sc != null ? sc.path : sg.path;
          bool force = sc != null && sc.force;
          var now = f.GetValue(c);
          // 既に埋まっているものは force の時だけ上書き
          if (!force && now != null && !(now is UnityEngine.Object o && o == null) && !(now is IList l && IsEmpty(l))) continue;
          if (f.FieldType.IsArray) {
            var et = f.FieldType.GetElementType();
            int count = sc != null ? sc.count : 0;
            var arr = Array.CreateInstance(et, count);
            for (int i = 0; i < count; i++) arr.SetValue(Find(c, string.Format(path, i), et), i);
            f.SetValue(c, arr);
          } else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) {
            var et = f.FieldType.GetGenericArguments()[0];
            int count = sc != null ? sc.count : 0;
            var list = (IList)Activator.CreateInstance(f.FieldType);
            for (int i = 0; i < count; i++) list.Add(Find(c, string.Format(path, i), et));
            f.SetValue(c, list);
          } else {
            var v = Find(c, path, f.FieldType);
            if (v != null) f.SetValue(c, v);
          }
        }
      }
    }

    // 要素が全て null の配列・リストは未設定とみなす
    static bool IsEmpty(IList l) {
      foreach (var x in l) if (x != null && !(x is UnityEngine.Object o && o == null)) return false;
      return true;
    }

    // "this" は自分、それ以外は子の相対パス、無ければシーンの絶対パス("./" で始まるものはシーンから)
    static object Find(Component c, string path, Type type) {
      Transform t = path == "this" || path == "" ? c.transform : path.StartsWith("./") ? null : c.transform.Find(path);
      if (t == null) {
        var go = GameObject.Find(path.StartsWith("./") ? path.Substring(2) : path);
        t = go != null ? go.transform : null;
      }
      if (t == null) return null;
      if (type == typeof(GameObject)) return t.gameObject;
      if (typeof(Component).IsAssignableFrom(type) || type.IsInterface) return t.GetComponent(type);
      return null;
    }
  }
}
