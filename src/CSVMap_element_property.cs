/*
 * Builds a static table from map_element_property.csv keyed by the pair of map_id and element_id,
 * so one element can carry different name and damage values on each map. Load(byte[]) parses the
 * five pipe-separated columns of each line after the header and merges the row under its pair key.
 * When the pair is already present it copies onto the existing object. A sweep after parsing
 * removes pairs the file no longer has.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVMap_element_property
{
  private bool _isRefresh;
  public static Dictionary<ulong, CSVMap_element_property> data_list = new Dictionary<ulong, CSVMap_element_property> ();
  public int id;
  public int map_id;
  public int element_id;
  public string name;
  public int damage;
  public static string Name()
  {
    return "map_element_property.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVMap_element_property Get (ulong key)
  {
    CSVMap_element_property value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  /// <summary>
  /// Looks up by the pair rather than by id; returns null when the pair has no row.
  /// </summary>
  public static CSVMap_element_property GetMap_element_property (int map_id, int element_id)
  {
    ulong key = CSVHelper.GetKey (map_id, element_id);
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
        CSVMap_element_property info = new CSVMap_element_property ();
        info._isRefresh = true;
        info.id = Convert.ToInt32 (arr [idx++]);
        info.map_id = Convert.ToInt32 (arr [idx++]);
        info.element_id = Convert.ToInt32 (arr [idx++]);
        // Trims the field and turns each two-character backslash-n sequence into a real newline,
        // so a cell reading a\nb yields two lines.
        info.name = arr [idx++].Trim().Replace("\\n","\n");
        info.damage = Convert.ToInt32 (arr [idx++]);

        // The id column is not part of the key. Two rows with different ids but the same map_id
        // and element_id collapse into one entry holding the later row.
        ulong hashKey = CSVHelper.GetKey (info.map_id, info.element_id);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          CSVMap_element_property _oldObject = null;
          data_list.TryGetValue (hashKey, out _oldObject);
          if (_oldObject == null) {
            Debug.LogError ("Load error,_oldObject is null, hashKey = " + hashKey);
          } else {
            // Updating in place keeps references handed out earlier current and carries over the
            // true refresh flag.
            _oldObject.CloneData (info);
          }
        }
        line = sReader.ReadLine ();
      }
      sReader.Close ();
      sReader.Dispose ();
    } catch (Exception ex) {
      Debug.LogError ("CSVMap_element_property.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    // Anything not flagged in this load is removed unless a row failed to parse; keys are
    // collected first to avoid changing the Dictionary during enumeration.
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVMap_element_property> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVMap_element_property item = keyValue.Value;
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
  /// <summary>
  /// Must copy every field the loader sets, including the flag, or updated rows keep stale values.
  /// </summary>
  private void CloneData (CSVMap_element_property baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.map_id = baseTable.map_id;
    this.element_id = baseTable.element_id;
    this.name = baseTable.name;
    this.damage = baseTable.damage;
  }
}
