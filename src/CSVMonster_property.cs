/*
 * Holds monster stat rows parsed from a pipe-separated table and keeps them in one static
 * dictionary keyed by the pair of type_part and lv. Load() fetches the bytes through CSVHelper and
 * passes them to Load(byte[]). That method turns each line into a fresh row, then either adds it
 * or copies it into the row already stored under the same key. It then removes the stored rows
 * that the new data no longer contains. The private _isRefresh flag carries "seen in this load"
 * between the parse phase and the prune phase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// One row of the monster table. Public fields follow the column order of the file, and the
/// instances held in data_list are updated in place on reload rather than replaced.
/// </summary>
public class CSVMonster_property
{
    /// <summary>
    /// Set to true on each freshly parsed row and copied onto the stored row by CloneData. The
    /// prune pass clears it again, so between loads it is false on every stored row.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
    public string name;
    public int type_part;
    public int drop_item_rate;
    public int score_gem_num;
    public int score;
    public int lv;
    public int attack;
    public int hp;
    public int damage_die;
    public int ace_attack;
    public int ace_hp;
    public int ace_damage_die;
    public int hell_attack;
    public int hell_hp;
    public int hell_damage_die;
    /// <summary>
    /// Shared static store that Load mutates. The key is CSVHelper.GetKey(type_part, lv), not id,
    /// so two lines with the same type_part and lv end up as one entry.
    /// </summary>
    public static Dictionary<ulong, CSVMonster_property> data_list = new Dictionary<ulong, CSVMonster_property>();
    public static string Name()
    {
        return "monster_property.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    /// <summary>
    /// Returns null rather than throwing when the key is absent.
    /// </summary>
    private static CSVMonster_property Get(ulong key)
    {
        CSVMonster_property baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Builds the key with the same argument order that Load uses (type_part, then lv), so swapping
    /// the arguments looks up a different key. Returns null when no row matches.
    /// </summary>
    public static CSVMonster_property GetMonster_property( int type_part,  int lv) 
    {
        ulong key = CSVHelper.GetKey(type_part, lv);
        return Get(key);
    }
    
    public static bool Load()
    {
        // A null result is logged and returns false before data_list is touched, so the rows from
        // an earlier load stay as they were.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Parses the whole file into data_list, then drops any cached row this file did not contain.
    /// If parsing stopped on a bad row, nothing is dropped and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // data must not be null, because MemoryStream throws ArgumentNullException here, outside
        // the try block.
        var stream = new MemoryStream(data);
        StreamReader reader = null;
        bool success = true;
        try
        {
            reader = new StreamReader(stream, Encoding.UTF8);
            //read file description and ignore
            reader.ReadLine();
            string line = reader.ReadLine();
            while (line != null)
            {
                // The line is trimmed and split on '|', and the fields are then consumed strictly
                // by position. An empty line gives a single empty field, Convert.ToInt32 throws on
                // it, and the load ends as a failure. Fields beyond the sixteenth are ignored.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                // A new object is built for every line, even when its key already exists, so a row
                // that fails partway never leaves half-written values in a stored entry.
                CSVMonster_property baseTable = new CSVMonster_property();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                    // The stored name is whatever CSVHelper.GetLanguageValue returns for the table
                    // name and the raw field, not the field text itself.
                    baseTable.name = CSVHelper.GetLanguageValue("monster_property", fieldArray[fieldIndex++]);
                	baseTable.type_part = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.drop_item_rate = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.score_gem_num = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.score = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.lv = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.attack = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.hp = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.damage_die = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.ace_attack = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.ace_hp = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.ace_damage_die = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.hell_attack = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.hell_hp = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.hell_damage_die = Convert.ToInt32(fieldArray[fieldIndex++]);
                // The composite key comes from the parsed type_part and lv columns, so the id
                // column plays no part in matching rows across reloads.
                ulong hashKey = CSVHelper.GetKey(baseTable.type_part, baseTable.lv);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    // The key already exists, either from an earlier load or from an earlier line
                    // of this same data. In the second case the later line wins.
                    CSVMonster_property _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // The stored object is overwritten field by field instead of being swapped
                        // out, so references that other code already holds see the new values.
                        _oldObject.CloneData(baseTable);
                    }
                }
                line = reader.ReadLine();
            }
            reader.Close();
            reader.Dispose();
        }
        catch(Exception e)
        {
            // Rows merged before the failing line keep their new values. success becomes false,
            // which stops the prune below from removing anything.
            Debug.LogError("CSVMonster_property.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        // Prune phase. It runs on success and on failure, but only a successful parse can schedule
        // removals.
        foreach(KeyValuePair<ulong, CSVMonster_property> item in data_list)
        {
            ulong key = item.Key;
            CSVMonster_property csv = item.Value;
            // A row seen in this load is kept, and its flag is reset so the next load has to mark
            // it again.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // Example: the stored keys are A and B, and the new data lists only A. If the parse
            // completes, B is removed. If the parse throws on some line, B survives.
            if(success)
            {
                data_key_list.Add(key);
            }
        }
        //remove data
        for(int i = 0, size = data_key_list.Count; i < size; ++i)
        {
            ulong key = data_key_list[i];
            if(data_list.ContainsKey(key))
            {
                data_list.Remove(key);
            }
        }
        return success;
    }
    /// <summary>
    /// clone from td-package csv file,
    /// </summary>
    private void CloneData(CSVMonster_property baseTable)
    {
        // Copies the flag and every column. A column added to the class also needs a line here, or
        // a reload would keep the old value of that column.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.name = baseTable.name;
        this.type_part = baseTable.type_part;
        this.drop_item_rate = baseTable.drop_item_rate;
        this.score_gem_num = baseTable.score_gem_num;
        this.score = baseTable.score;
        this.lv = baseTable.lv;
        this.attack = baseTable.attack;
        this.hp = baseTable.hp;
        this.damage_die = baseTable.damage_die;
        this.ace_attack = baseTable.ace_attack;
        this.ace_hp = baseTable.ace_hp;
        this.ace_damage_die = baseTable.ace_damage_die;
        this.hell_attack = baseTable.hell_attack;
        this.hell_hp = baseTable.hell_hp;
        this.hell_damage_die = baseTable.hell_damage_die;
    }
}
