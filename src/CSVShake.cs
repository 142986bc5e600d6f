/*
 * Loads shake parameters into a static dictionary keyed by id and returns them through GetShake.
 * Load() obtains the bytes via CSVHelper. Load(byte[]) parses each line, converts three columns
 * from hundredths to floats, and adds or overwrites rows by id. It then prunes ids missing from
 * the data, and only does so if the parse completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// One shake entry. time stays an integer as written, while speed, min and max are stored already
/// divided by 100.
/// </summary>
public class CSVShake
{
    /// <summary>
    /// Set while the current Load has seen this row. It is cleared before Load returns.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
    public int time;
    public float speed;
    public float min;
    public float max;
    /// <summary>
    /// Keyed by CSVHelper.GetKey(id), and shared by lookups and reloads.
    /// </summary>
    public static Dictionary<ulong, CSVShake> data_list = new Dictionary<ulong, CSVShake>();
    public static string Name()
    {
        return "shake.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVShake Get(ulong key)
    {
        CSVShake baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the id is not loaded.
    /// </summary>
    public static CSVShake GetShake( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // A missing file is logged, false is returned, and the existing entries stay.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Merges by id and prunes missing rows; after a parse error nothing is pruned and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // A null array throws here, outside the try block.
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
                // Five positional fields are read. A short line or an unparsable number fails the
                // whole load.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVShake baseTable = new CSVShake();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.time = Convert.ToInt32(fieldArray[fieldIndex++]);
                	// The file stores hundredths. For example, 150 becomes 1.5f and 5 becomes
                	// 0.05f. min and max below follow the same scaling.
                	baseTable.speed = Convert.ToSingle(fieldArray[fieldIndex++]) / 100;
                	baseTable.min = Convert.ToSingle(fieldArray[fieldIndex++]) / 100;
                	baseTable.max = Convert.ToSingle(fieldArray[fieldIndex++]) / 100;
                // The key comes from id only, so a repeated id later in the data overwrites the
                // earlier one.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    CSVShake _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // Values are copied into the stored object, so references held elsewhere
                        // reflect the reload.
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
            // Logged and swallowed. success=false keeps the prune step from removing any entry.
            Debug.LogError("CSVShake.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVShake> item in data_list)
        {
            ulong key = item.Key;
            CSVShake csv = item.Value;
            // A row this load refreshed is kept, and its flag is cleared.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // Ids that the new data lacks are queued for removal only after a full parse.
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
    private void CloneData(CSVShake baseTable)
    {
        // The copied values are already scaled, so no second division by 100 happens here.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.time = baseTable.time;
        this.speed = baseTable.speed;
        this.min = baseTable.min;
        this.max = baseTable.max;
    }
}
