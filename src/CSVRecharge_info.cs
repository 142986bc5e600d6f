/*
 * Maps recharge ids to per-store product strings, kept in a static dictionary and read through
 * GetRecharge_info. Load() reads the file through CSVHelper. Load(byte[]) parses each line, adds
 * or overwrites rows by id, and then drops the ids the new data omits. Dropping only happens when
 * the whole parse succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// A row pairing an id with three string columns. Stored rows are reused and overwritten on reload.
/// </summary>
public class CSVRecharge_info
{
    /// <summary>
    /// Tracks whether the current Load has seen this row. Load clears it before returning.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
//1
    public string appstore_product_id;
//2
    public string android_product_id;
//3
    public string android_money;
    /// <summary>
    /// Keyed by CSVHelper.GetKey(id) and shared by all lookups.
    /// </summary>
    public static Dictionary<ulong, CSVRecharge_info> data_list = new Dictionary<ulong, CSVRecharge_info>();
    public static string Name()
    {
        return "recharge_info.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVRecharge_info Get(ulong key)
    {
        CSVRecharge_info baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no row has this id.
    /// </summary>
    public static CSVRecharge_info GetRecharge_info( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // When the bytes cannot be obtained, the method logs and returns false, with no rows added
        // or removed.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Merges by id, then removes rows not present in this data. If parsing fails
    /// partway, nothing is removed and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // A null argument throws from MemoryStream, outside the try block's handling.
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
                // Four positional fields are read. A short line throws IndexOutOfRangeException,
                // which is caught below, so the load reports false.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVRecharge_info baseTable = new CSVRecharge_info();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	// All three string columns are trimmed, and each literal backslash-n is turned
                	// into a newline. None of them passes through GetLanguageValue.
                	baseTable.appstore_product_id = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                	baseTable.android_product_id = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                	baseTable.android_money = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                // Only the numeric id is parsed, so a non-numeric id is the only format error this
                // table can raise.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    CSVRecharge_info _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // Existing rows are overwritten in place. A duplicate id within the same
                        // data leaves the values of its last line.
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
            // Logged and swallowed. Rows already merged keep their new values, and the false
            // result suppresses pruning.
            Debug.LogError("CSVRecharge_info.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVRecharge_info> item in data_list)
        {
            ulong key = item.Key;
            CSVRecharge_info csv = item.Value;
            // A row this load refreshed is kept, and its flag is reset.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // A stale id is queued for removal only when success is still true.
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
    private void CloneData(CSVRecharge_info baseTable)
    {
        // Copies the flag and the four columns, so the stored row counts as refreshed in the prune
        // pass.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.appstore_product_id = baseTable.appstore_product_id;
        this.android_product_id = baseTable.android_product_id;
        this.android_money = baseTable.android_money;
    }
}
