/*
 * Holds map_speed.csv as a static table of rows with later, speed and time values, keyed by
 * CSVHelper.GetKey of id. Load(byte[]) converts each line after the header by column position and
 * merges it into the table by key. A closing sweep clears the refresh flags and drops rows the
 * file no longer contains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVMap_speed
{
  /// <summary>
  /// Set when a row is parsed in this load, copied onto an existing entry by CloneData, and cleared
  /// by the sweep.
  /// </summary>
  private bool _isRefresh;
  public static Dictionary<ulong, CSVMap_speed> data_list = new Dictionary<ulong, CSVMap_speed> ();
  public int id;
  public int later;
  public float speed;
  public int time;
  public static string Name()
  {
    return "map_speed.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVMap_speed Get (ulong key)
  {
    CSVMap_speed value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  public static CSVMap_speed GetMap_speed (int id)
  {
    // Returns null for an id with no row.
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
        // The whole line is trimmed before splitting, so a trailing carriage return or space is
        // removed. A blank line throws in Convert.ToInt32 and fails the load.
        string[] arr = line.Trim ().Split ('|');
        int idx = 0;
        CSVMap_speed info = new CSVMap_speed ();
        info._isRefresh = true;
        info.id = Convert.ToInt32 (arr [idx++]);
        info.later = Convert.ToInt32 (arr [idx++]);
        // Speed is stored in hundredths, so 120 gives 1.2f; later and time are kept as whole
        // numbers, unscaled.
        info.speed = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.time = Convert.ToInt32 (arr [idx++]);

        ulong hashKey = CSVHelper.GetKey (info.id);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          // A repeated id in the same file overwrites the earlier row through CloneData, so the
          // last row wins.
          CSVMap_speed _oldObject = null;
          data_list.TryGetValue (hashKey, out _oldObject);
          if (_oldObject == null) {
            Debug.LogError ("Load error,_oldObject is null, hashKey = " + hashKey);
          } else {
            _oldObject.CloneData (info);
          }
        }
        line = sReader.ReadLine ();
      }
      sReader.Close ();
      sReader.Dispose ();
    } catch (Exception ex) {
      // Entries merged before the failing line keep their new values.
      Debug.LogError ("CSVMap_speed.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    // Entries not flagged in this load are removed, unless a row failed to parse, after
    // enumeration, since removing inside foreach throws.
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVMap_speed> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVMap_speed item = keyValue.Value;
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
  private void CloneData (CSVMap_speed baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.later = baseTable.later;
    this.speed = baseTable.speed;
    this.time = baseTable.time;
  }
}
