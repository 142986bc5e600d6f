/*
 * Loads map_element.csv into a static table of map element rows, each with a prefab id and a
 * speed, keyed by CSVHelper.GetKey of id. Load(byte[]) parses each line after the header into a
 * flagged object and adds it or copies it onto the stored one. It ends with a sweep that clears
 * flags and removes rows the file dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVMap_element
{
  /// <summary>
  /// Marks rows seen in the current load; the sweep resets it, so it is false between loads.
  /// </summary>
  private bool _isRefresh;
  public static Dictionary<ulong, CSVMap_element> data_list = new Dictionary<ulong, CSVMap_element> ();
  public int id;
  public int prefab_id;
  public float speed;
  public static string Name()
  {
    return "map_element.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVMap_element Get (ulong key)
  {
    CSVMap_element value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  public static CSVMap_element GetMap_element (int id)
  {
    // Null when no row has this id.
    ulong key = CSVHelper.GetKey (id);
    return Get (key);
  }

  // 载入数据文件
  public static bool Load ()
  {
    byte[] data = CSVHelper.GetBytes (Path ());
    if (data == null) {
      Debug.LogError ("Load ERROR, data is null");
      return false;
    }
    return Load (data);
  }
  // 从字节数组加载配置文件
  public static bool Load (byte[] data)
  {
    System.IO.MemoryStream stream = new System.IO.MemoryStream (data);
    System.IO.StreamReader sReader = null;
    bool success = true;
    try {
      sReader = new System.IO.StreamReader (stream, System.Text.Encoding.UTF8);
      // 跳过第一行文字
      sReader.ReadLine ();
      string line = sReader.ReadLine ();
      while (line != null) {
        string[] arr = line.Trim ().Split ('|');
        int idx = 0;
        CSVMap_element info = new CSVMap_element ();
        info._isRefresh = true;
        info.id = Convert.ToInt32 (arr [idx++]);
        info.prefab_id = Convert.ToInt32 (arr [idx++]);
        // The third column is stored in hundredths, so a cell of 250 gives a speed of 2.5f.
        info.speed = Convert.ToSingle (arr [idx++]) / 100.0f;

        ulong hashKey = CSVHelper.GetKey (info.id);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          CSVMap_element _oldObject = null;
          data_list.TryGetValue (hashKey, out _oldObject);
          if (_oldObject == null) {
            Debug.LogError ("Load error,_oldObject is null, hashKey = " + hashKey);
          } else {
            // Copying in place keeps any reference returned earlier by GetMap_element pointing at
            // the reloaded values.
            _oldObject.CloneData (info);
          }
        }
        line = sReader.ReadLine ();
      }
      sReader.Close ();
      sReader.Dispose ();
    } catch (Exception ex) {
      Debug.LogError ("CSVMap_element.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVMap_element> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVMap_element item = keyValue.Value;
      if (item != null && item._isRefresh) {
        item._isRefresh = false;
      } else if (success) {
        del_list.Add (key);
      }
    }
    for (int i = 0; i < del_list.Count; i++) {
      ulong key = del_list [i];
      if (data_list.ContainsKey (key)) {
        data_list.Remove (key);
      }
    }
    return success;
  }
  private void CloneData (CSVMap_element baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.prefab_id = baseTable.prefab_id;
    this.speed = baseTable.speed;
  }
}
