/*
 * Loads the opening-sequence table into a static dictionary keyed by id and serves single rows
 * through GetOpenning. Load() reads the file bytes through CSVHelper. Load(byte[]) parses the
 * rows, adds new ids, and overwrites existing ones in place. It then prunes the ids the new data
 * left out, using a per-row refresh flag set during the parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// A row of the opening table. Stored instances keep their identity across reloads, because updates
/// are copied into them.
/// </summary>
public class CSVOpenning
{
    /// <summary>
    /// Marks a row as present in the load in progress. It is cleared at the end of every Load call.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
    public int type;
    public int delay_time;
    public string text;
    public int prefab_id;
    /// <summary>
    /// Keyed by CSVHelper.GetKey(id). Lookups and reloads both go through this single shared
    /// dictionary.
    /// </summary>
    public static Dictionary<ulong, CSVOpenning> data_list = new Dictionary<ulong, CSVOpenning>();
    public static string Name()
    {
        return "openning.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVOpenning Get(ulong key)
    {
        CSVOpenning baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null for an id that is not loaded, including every id before the first successful
    /// Load.
    /// </summary>
    public static CSVOpenning GetOpenning( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // When the bytes are missing, the method logs and returns false without parsing, and the
        // current rows stay untouched.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Loads and merges rows by id, then removes rows absent from this data. After a parse
    /// error nothing is removed and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // A null array throws ArgumentNullException here, before the try block can catch it.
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
                // Fields are read strictly by position; a short row throws and stops the load, and
                // nothing is then pruned.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVOpenning baseTable = new CSVOpenning();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.type = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.delay_time = Convert.ToInt32(fieldArray[fieldIndex++]);
                    // The text column is stored as the value CSVHelper.GetLanguageValue returns
                    // for the "openning" table and the raw field.
                    baseTable.text = CSVHelper.GetLanguageValue("openning", fieldArray[fieldIndex++]);
                	baseTable.prefab_id = Convert.ToInt32(fieldArray[fieldIndex++]);
                // The id column alone forms the key, so a repeated id later in the same data
                // overwrites the earlier line.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    CSVOpenning _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // Copying into the existing object keeps references held elsewhere
                        // pointing at current values.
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
            // The error is logged rather than rethrown, and the caller only sees false. Rows
            // handled before the bad line remain merged.
            Debug.LogError("CSVOpenning.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVOpenning> item in data_list)
        {
            ulong key = item.Key;
            CSVOpenning csv = item.Value;
            // Each row refreshed in this pass has its flag cleared and is kept.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // An id that the new data did not contain is queued for removal only if the whole
            // parse succeeded.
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
    private void CloneData(CSVOpenning baseTable)
    {
        // Every field is copied, including the flag, which keeps the existing row counted as
        // refreshed in the prune pass.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.type = baseTable.type;
        this.delay_time = baseTable.delay_time;
        this.text = baseTable.text;
        this.prefab_id = baseTable.prefab_id;
    }
}
