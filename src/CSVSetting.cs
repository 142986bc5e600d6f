/*
 * Keeps a table of id-to-string settings in a static dictionary, read one at a time through
 * GetSetting. Load() fetches the file via CSVHelper. Load(byte[]) parses each line, merges it by
 * id into existing objects, and then removes ids absent from the new data. Removal happens only if
 * every line parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// A setting row. The value is kept as text, so any numeric reading of it happens in the caller.
/// </summary>
public class CSVSetting
{
    /// <summary>
    /// Per-row marker that the current Load has seen this row. Load resets it before returning.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
    public string value;
    /// <summary>
    /// Keyed by CSVHelper.GetKey(id).
    /// </summary>
    public static Dictionary<ulong, CSVSetting> data_list = new Dictionary<ulong, CSVSetting>();
    public static string Name()
    {
        return "setting.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVSetting Get(ulong key)
    {
        CSVSetting baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown id, so callers need to handle a missing setting.
    /// </summary>
    public static CSVSetting GetSetting( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // Missing bytes are logged, false is returned, and the existing settings remain in effect.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Merges rows by id and drops ids missing from this data. After a caught parse error
    /// nothing is dropped and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // Passing null here throws before the try block starts.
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
                // Two positional fields are read. A line with only an id throws and fails the
                // load, and extra fields are ignored.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVSetting baseTable = new CSVSetting();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	// The value is trimmed, and each literal backslash-n becomes a real newline.
                	// It is not passed through GetLanguageValue.
                	baseTable.value = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                // The key comes from id alone, so a repeated id keeps the value of its last line.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    CSVSetting _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // Overwriting in place keeps any reference to this setting object current.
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
            // The exception is logged and not rethrown. Rows merged so far stay updated, and
            // pruning is skipped.
            Debug.LogError("CSVSetting.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVSetting> item in data_list)
        {
            ulong key = item.Key;
            CSVSetting csv = item.Value;
            // A refreshed row is kept, and its flag is cleared.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // Example: the stored ids are 10 and 11, and the new data has only 10. After a clean
            // parse, 11 is dropped. After a failed parse, it remains.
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
    private void CloneData(CSVSetting baseTable)
    {
        // Copies the flag along with id and value.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.value = baseTable.value;
    }
}
