/*
 * Loads monster.csv into a static table keyed by CSVHelper.GetKey of monster_id and part, so one
 * monster id can have several rows, one per part. Load(byte[]) reads every line after the header,
 * converts thirty-four pipe-separated columns in fixed order, and merges each row, copying onto
 * the stored object when the key is already there. The name column is resolved through
 * CSVHelper.GetLanguageValue, four other text columns are stored with escaped newlines expanded,
 * and hurt_scale is divided by one hundred. A sweep after parsing clears the flags and removes
 * keys the file no longer lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVMonster
{
  private bool _isRefresh;
  /// <summary>
  /// Shared static table; the object for a key persists across reloads and is refreshed in place.
  /// </summary>
  public static Dictionary<ulong, CSVMonster> data_list = new Dictionary<ulong, CSVMonster> ();
  public int id;
  public int monster_id;
  public int type;
  public int part;
  public string name;
  public string remark_name;
  public string icon_name;
  public int dir;
  public int prefab_id;
  public int ai;
  public int shake_id;
  public int dead_ani_type;
  public int dead_eff_rate;
  public int dead_eff_id;
  public float hurt_scale;
  public int damage_body;
  public int sound_ID;
  public int is_hit_destory;
  public int is_map_speed;
  public int is_life;
  public int drop_item_rate;
  public string drop_item_num;
  public int effect_id;
  public int drop_box_rate;
  public string drop_box_num;
  public int score_gem_num;
  public int score;
  public int score_lv;
  public int attack;
  public int attack_lv;
  public int hp;
  public int hp_lv;
  public int damage_die;
  public int damage_die_lv;
  public static string Name()
  {
    return "monster.csv";
  }

  public static string Path()
  {
    return CSVHelper.Combine (Name ());
  }

  private static CSVMonster Get (ulong key)
  {
    CSVMonster value;
    if (data_list.TryGetValue (key, out value)) {
      return value;
    } else {
      return null;
    }
  }


  /// <summary>
  /// Both values are needed because the key combines monster_id and part, so there is no lookup by
  /// monster id alone here. Returns null when the pair has no row.
  /// </summary>
  public static CSVMonster GetMonster (int monster_id, int part)
  {
    ulong key = CSVHelper.GetKey (monster_id, part);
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
        CSVMonster info = new CSVMonster ();
        info._isRefresh = true;
        // Every column is read by its position, so inserting or removing a column in the file
        // shifts all later fields. A row with fewer than thirty-four fields throws and fails the
        // load.
        info.id = Convert.ToInt32 (arr [idx++]);
        info.monster_id = Convert.ToInt32 (arr [idx++]);
        info.type = Convert.ToInt32 (arr [idx++]);
        info.part = Convert.ToInt32 (arr [idx++]);
        // The raw cell is passed with the table name to CSVHelper.GetLanguageValue, and the
        // returned string is stored as the name.
        info.name = CSVHelper.GetLanguageValue("monster",arr [idx++]);
        info.remark_name = arr [idx++].Trim().Replace("\\n","\n");
        info.icon_name = arr [idx++].Trim().Replace("\\n","\n");
        info.dir = Convert.ToInt32 (arr [idx++]);
        info.prefab_id = Convert.ToInt32 (arr [idx++]);
        info.ai = Convert.ToInt32 (arr [idx++]);
        info.shake_id = Convert.ToInt32 (arr [idx++]);
        info.dead_ani_type = Convert.ToInt32 (arr [idx++]);
        info.dead_eff_rate = Convert.ToInt32 (arr [idx++]);
        info.dead_eff_id = Convert.ToInt32 (arr [idx++]);
        // hurt_scale is kept in hundredths in the file: a cell of 80 becomes 0.8f.
        info.hurt_scale = Convert.ToSingle (arr [idx++]) / 100.0f;
        info.damage_body = Convert.ToInt32 (arr [idx++]);
        info.sound_ID = Convert.ToInt32 (arr [idx++]);
        info.is_hit_destory = Convert.ToInt32 (arr [idx++]);
        info.is_map_speed = Convert.ToInt32 (arr [idx++]);
        info.is_life = Convert.ToInt32 (arr [idx++]);
        info.drop_item_rate = Convert.ToInt32 (arr [idx++]);
        // drop_item_num is stored as text, not converted, with each backslash-n pair turned into a
        // newline like the other plain text columns.
        info.drop_item_num = arr [idx++].Trim().Replace("\\n","\n");
        info.effect_id = Convert.ToInt32 (arr [idx++]);
        info.drop_box_rate = Convert.ToInt32 (arr [idx++]);
        info.drop_box_num = arr [idx++].Trim().Replace("\\n","\n");
        info.score_gem_num = Convert.ToInt32 (arr [idx++]);
        info.score = Convert.ToInt32 (arr [idx++]);
        info.score_lv = Convert.ToInt32 (arr [idx++]);
        info.attack = Convert.ToInt32 (arr [idx++]);
        info.attack_lv = Convert.ToInt32 (arr [idx++]);
        info.hp = Convert.ToInt32 (arr [idx++]);
        info.hp_lv = Convert.ToInt32 (arr [idx++]);
        info.damage_die = Convert.ToInt32 (arr [idx++]);
        info.damage_die_lv = Convert.ToInt32 (arr [idx++]);

        // The id column is not part of the key, so two rows sharing monster_id and part become one
        // entry holding the later row's values.
        ulong hashKey = CSVHelper.GetKey (info.monster_id, info.part);
        if (!data_list.ContainsKey (hashKey)) {
          data_list.Add (hashKey, info);
        } else {
          CSVMonster _oldObject = null;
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
      // Rows merged before the failing line keep their new values; later rows keep whatever they
      // held from the previous load.
      Debug.LogError ("CSVMonster.Load error failed");
      Debug.LogError (ex.Message);
      sReader.Close ();
      sReader.Dispose ();
      success = false;
    }
    // Anything not seen in this load is removed unless a row failed to parse; deletion is
    // deferred because the Dictionary cannot change during enumeration.
    List<ulong> del_list = new List<ulong> ();
    foreach (KeyValuePair<ulong, CSVMonster> keyValue in data_list) {
      ulong key = keyValue.Key;
      CSVMonster item = keyValue.Value;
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
  /// Copies all thirty-four columns plus the refresh flag. A column added to the loader must also
  /// be copied here, or existing entries keep the old value after a reload.
  /// </summary>
  private void CloneData (CSVMonster baseTable)
  {
    this._isRefresh = baseTable._isRefresh;
    this.id = baseTable.id;
    this.monster_id = baseTable.monster_id;
    this.type = baseTable.type;
    this.part = baseTable.part;
    this.name = baseTable.name;
    this.remark_name = baseTable.remark_name;
    this.icon_name = baseTable.icon_name;
    this.dir = baseTable.dir;
    this.prefab_id = baseTable.prefab_id;
    this.ai = baseTable.ai;
    this.shake_id = baseTable.shake_id;
    this.dead_ani_type = baseTable.dead_ani_type;
    this.dead_eff_rate = baseTable.dead_eff_rate;
    this.dead_eff_id = baseTable.dead_eff_id;
    this.hurt_scale = baseTable.hurt_scale;
    this.damage_body = baseTable.damage_body;
    this.sound_ID = baseTable.sound_ID;
    this.is_hit_destory = baseTable.is_hit_destory;
    this.is_map_speed = baseTable.is_map_speed;
    this.is_life = baseTable.is_life;
    this.drop_item_rate = baseTable.drop_item_rate;
    this.drop_item_num = baseTable.drop_item_num;
    this.effect_id = baseTable.effect_id;
    this.drop_box_rate = baseTable.drop_box_rate;
    this.drop_box_num = baseTable.drop_box_num;
    this.score_gem_num = baseTable.score_gem_num;
    this.score = baseTable.score;
    this.score_lv = baseTable.score_lv;
    this.attack = baseTable.attack;
    this.attack_lv = baseTable.attack_lv;
    this.hp = baseTable.hp;
    this.hp_lv = baseTable.hp_lv;
    this.damage_die = baseTable.damage_die;
    this.damage_die_lv = baseTable.damage_die_lv;
  }
}
