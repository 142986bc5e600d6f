/*
 * Keeps the rows of level_tips.csv in a static table keyed by CSVHelper.GetKey of each row's id.
 * Load fetches the bytes through CSVHelper and hands them to Load(byte[]). That method turns each
 * pipe-separated line into a new object flagged as refreshed, then either adds it or copies it
 * onto the object already stored under that key. A sweep afterwards clears the flags and drops
 * entries the file no longer lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVLevel_tips
{
  private bool _isRefresh;
  public static Dictionary<ulong, CSVLevel_tips> data_list = new Dictionary<ulong, CSVLevel_tips> ();
  public int id;
  public string text;
  public static string Name()
  {
    return "level_tips.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVLevel_tips Get (ulong key)
  {
    CSVLevel_tips value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  public static CSVLevel_tips GetLevel_tips (int id)
  {
    // Returns null when no row has this id, including before the first load.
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
        // Only the whole line is trimmed. An empty line gives a single empty field,
        // Convert.ToInt32 throws on it, and the load stops there as a failure.
        string[] arr = line.Trim ().Split ('|');
        int idx = 0;
        CSVLevel_tips info = new CSVLevel_tips ();
        info._isRefresh = true;
        info.id = Convert.ToInt32 (arr [idx++]);
        info.text = CSVHelper.GetLanguageValue ("level_tips",arr [idx++]);

        ulong hashKey = CSVHelper.GetKey (info.id);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          CSVLevel_tips _oldObject = null;
          data_list.TryGetValue (hashKey, out _oldObject);
          if (_oldObject == null) {
            Debug.LogError ("Load error,_oldObject is null, hashKey = " + hashKey);
          } else {
            // Updating the stored object in place keeps references held by callers current, and
            // the copied true flag lets the sweep keep it. A repeated id in one file leaves the
            // last row's values.
            _oldObject.CloneData (info);
          }
        }
        line = sReader.ReadLine ();
      }
      sReader.Close ();
      sReader.Dispose ();
    } catch (Exception ex) {
      Debug.LogError ("CSVLevel_tips.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVLevel_tips> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVLevel_tips item = keyValue.Value;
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
  private void CloneData (CSVLevel_tips baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.text = baseTable.text;
  }
}
