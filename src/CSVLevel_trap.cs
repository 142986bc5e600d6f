/*
 * Parses level_trap.csv into a shared static table of trap rows, keyed by CSVHelper.GetKey of id
 * and looked up by id. Load(byte[]) reads every line after the header, converts ten pipe-separated
 * columns by position, and merges each row into the table. When the key is already present it
 * reuses the existing object. Rows absent from a successful load are removed afterwards; a failed
 * load removes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVLevel_trap
{
  private bool _isRefresh;
  /// <summary>
  /// Shared by all callers; objects stored here survive reloads and are updated in place.
  /// </summary>
  public static Dictionary<ulong, CSVLevel_trap> data_list = new Dictionary<ulong, CSVLevel_trap> ();
  public int id;
  public int prefab_id;
  public int damage;
  public int hp;
  public float speed;
  public float arg0;
  public float arg1;
  public float arg2;
  public float arg3;
  public float arg4;
  public static string Name()
  {
    return "level_trap.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVLevel_trap Get (ulong key)
  {
    CSVLevel_trap value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  public static CSVLevel_trap GetLevel_trap (int id)
  {
    // Returns null when the id has no row.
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
        CSVLevel_trap info = new CSVLevel_trap ();
        info._isRefresh = true;
        // Columns are read strictly by position. A row with fewer than ten fields throws and ends
        // the load as a failure, while extra fields are ignored.
        info.id = Convert.ToInt32 (arr [idx++]);
        info.prefab_id = Convert.ToInt32 (arr [idx++]);
        info.damage = Convert.ToInt32 (arr [idx++]);
        info.hp = Convert.ToInt32 (arr [idx++]);
        // Float columns hold hundredths: a cell of 150 becomes 1.5f and 5 becomes 0.05f. The arg0
        // to arg4 columns below are scaled the same way.
        info.speed = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.arg0 = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.arg1 = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.arg2 = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.arg3 = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.arg4 = Convert.ToSingle (arr [idx++]) / 100.0f;

        ulong hashKey = CSVHelper.GetKey (info.id);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          CSVLevel_trap _oldObject = null;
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
      // Rows parsed before the bad line are already merged, while rows after it keep their
      // previous values or stay absent.
      Debug.LogError ("CSVLevel_trap.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    // Rows not present in this load keep _isRefresh false and are removed here unless a row
    // failed to parse; removal is deferred because the Dictionary cannot change while being
    // enumerated.
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVLevel_trap> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVLevel_trap item = keyValue.Value;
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
  /// Copies every field, including the refresh flag. A field added to the class has to be copied
  /// here too, or reloads leave it stale on existing entries.
  /// </summary>
  private void CloneData (CSVLevel_trap baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.prefab_id = baseTable.prefab_id;
    this.damage = baseTable.damage;
    this.hp = baseTable.hp;
    this.speed = baseTable.speed;
    this.arg0 = baseTable.arg0;
    this.arg1 = baseTable.arg1;
    this.arg2 = baseTable.arg2;
    this.arg3 = baseTable.arg3;
    this.arg4 = baseTable.arg4;
  }
}
