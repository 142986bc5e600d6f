/*
 * Keeps monster_manual.csv in a static table keyed by CSVHelper.GetKey of monster_id, giving at
 * most one manual row per monster id. Load(byte[]) parses each line after the header into five
 * fields, running both word columns through CSVHelper.GetLanguageValue with the table name. It
 * merges the row by key, copying onto the existing object if one is stored. A sweep afterwards
 * clears the flags and removes monster ids the file no longer lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVMonster_manual
{
  private bool _isRefresh;
  public static Dictionary<ulong, CSVMonster_manual> data_list = new Dictionary<ulong, CSVMonster_manual> ();
  public int id;
  public int monster_id;
  public string icon_name;
  public string word_barrage;
  public string word_trait;
  public static string Name()
  {
    return "monster_manual.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVMonster_manual Get (ulong key)
  {
    CSVMonster_manual value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  /// <summary>
  /// Takes a monster id, not the row's own id; returns null when that monster has no manual row.
  /// </summary>
  public static CSVMonster_manual GetMonster_manual (int monster_id)
  {
    ulong key = CSVHelper.GetKey (monster_id);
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
        CSVMonster_manual info = new CSVMonster_manual ();
        info._isRefresh = true;
        info.id = Convert.ToInt32 (arr [idx++]);
        info.monster_id = Convert.ToInt32 (arr [idx++]);
        // icon_name is trimmed and each backslash-n pair becomes a newline; the word columns
        // instead take whatever GetLanguageValue returns.
        info.icon_name = arr [idx++].Trim().Replace("\\n","\n");
        info.word_barrage = CSVHelper.GetLanguageValue("monster_manual",arr [idx++]);
        info.word_trait = CSVHelper.GetLanguageValue("monster_manual",arr [idx++]);

        // Keying on monster_id means two rows for the same monster with different ids merge into
        // one entry holding the later row.
        ulong hashKey = CSVHelper.GetKey (info.monster_id);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          CSVMonster_manual _oldObject = null;
          data_list.TryGetValue (hashKey, out _oldObject);
          if (_oldObject == null) {
            Debug.LogError ("Load error,_oldObject is null, hashKey = " + hashKey);
          } else {
            // The copy keeps references from earlier lookups current and brings over the true flag
            // so the sweep keeps this entry.
            _oldObject.CloneData (info);
          }
        }
        line = sReader.ReadLine ();
      }
      sReader.Close ();
      sReader.Dispose ();
    } catch (Exception ex) {
      // A failed load skips deletion, so monster ids missing from the file stay until a later load
      // succeeds.
      Debug.LogError ("CSVMonster_manual.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    // Entries left unflagged are removed, unless a row failed to parse, after enumeration ends,
    // since changing the Dictionary inside foreach throws.
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVMonster_manual> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVMonster_manual item = keyValue.Value;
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
  private void CloneData (CSVMonster_manual baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.monster_id = baseTable.monster_id;
    this.icon_name = baseTable.icon_name;
    this.word_barrage = baseTable.word_barrage;
    this.word_trait = baseTable.word_trait;
  }
}
