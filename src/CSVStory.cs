/*
 * Loads story and dialogue rows into a static dictionary keyed by id, read through GetStory.
 * Load() gets the file bytes from CSVHelper. Load(byte[]) parses each line and converts offsetY
 * from hundredths. It adds or overwrites rows by id, then removes the ids the new data no longer
 * holds, and it removes them only when parsing finished without error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// One line of story data. Stored instances are updated in place on reload, so references held by
/// other code stay current.
/// </summary>
public class CSVStory
{
    /// <summary>
    /// True only on rows that the running Load has seen. It is cleared before Load returns.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
    /// <summary>
    /// Capitalised field, distinct from the lowercase names used elsewhere in this class.
    /// </summary>
    public int Type;
    public int level_id;
    public int actor_type;
    public int delay_time;
    public int group_id;
    public int index;
    public int position;
    public float offsetY;
    public string actor_name;
    public int actor_icon_assetID;
    public string actor_icon_spriteName;
    public string talk;
    /// <summary>
    /// Keyed by CSVHelper.GetKey(id).
    /// </summary>
    public static Dictionary<ulong, CSVStory> data_list = new Dictionary<ulong, CSVStory>();
    public static string Name()
    {
        return "story.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVStory Get(ulong key)
    {
        CSVStory baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no row has this id.
    /// </summary>
    public static CSVStory GetStory( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // Missing bytes are logged, false is returned, and the existing story rows stay as they
        // were.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Merges by id and removes rows missing from this data; after a parse error nothing is
    /// removed and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // A null array throws ArgumentNullException before the try block.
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
                // Thirteen positional fields are read. A short or malformed line throws and ends
                // the load with nothing pruned.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVStory baseTable = new CSVStory();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.Type = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.level_id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.actor_type = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.delay_time = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.group_id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.index = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.position = Convert.ToInt32(fieldArray[fieldIndex++]);
                	// The file holds hundredths, so -25 becomes -0.25f and 300 becomes 3f.
                	baseTable.offsetY = Convert.ToSingle(fieldArray[fieldIndex++]) / 100;
                	// actor_name and actor_icon_spriteName are trimmed, and each literal
                	// backslash-n is turned into a newline. They are not passed through
                	// GetLanguageValue.
                	baseTable.actor_name = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                	baseTable.actor_icon_assetID = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.actor_icon_spriteName = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                    // talk is the value CSVHelper.GetLanguageValue returns for the "story" table
                    // and the raw field.
                    baseTable.talk = CSVHelper.GetLanguageValue("story", fieldArray[fieldIndex++]);
                // The key uses id only. level_id, group_id and index do not take part in matching
                // rows.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    CSVStory _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // Copying into the stored object keeps references held elsewhere valid. A
                        // repeated id keeps its last line.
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
            // Logged and swallowed. Rows merged before the error stay updated, and success=false
            // blocks pruning.
            Debug.LogError("CSVStory.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVStory> item in data_list)
        {
            ulong key = item.Key;
            CSVStory csv = item.Value;
            // A refreshed row is kept, and its flag is reset.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // A stale id is queued only if the whole parse succeeded.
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
    private void CloneData(CSVStory baseTable)
    {
        // Copies the flag and all thirteen columns. offsetY is copied already scaled.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.Type = baseTable.Type;
        this.level_id = baseTable.level_id;
        this.actor_type = baseTable.actor_type;
        this.delay_time = baseTable.delay_time;
        this.group_id = baseTable.group_id;
        this.index = baseTable.index;
        this.position = baseTable.position;
        this.offsetY = baseTable.offsetY;
        this.actor_name = baseTable.actor_name;
        this.actor_icon_assetID = baseTable.actor_icon_assetID;
        this.actor_icon_spriteName = baseTable.actor_icon_spriteName;
        this.talk = baseTable.talk;
    }
}
