/*
 * Loads shop entries into a static dictionary keyed by id and exposes them through GetStore.
 * Load() reads the bytes via CSVHelper. Load(byte[]) parses each line and merges it by id into the
 * stored rows, copying into existing objects. It then deletes the ids the new data does not list,
 * but only after a successful parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// A shop entry with ten columns in file order. Reloads overwrite stored instances instead of
/// replacing them.
/// </summary>
public class CSVStore
{
    /// <summary>
    /// Marks rows seen by the Load in progress. The prune step resets it to false.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
    public int type;
    public int sort;
    public int limit_buy;
    public string name;
    public string infor;
    public int reward_item;
    public int price_type;
    public int price;
    public int good_id;
    /// <summary>
    /// Keyed by CSVHelper.GetKey(id).
    /// </summary>
    public static Dictionary<ulong, CSVStore> data_list = new Dictionary<ulong, CSVStore>();
    public static string Name()
    {
        return "store.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVStore Get(ulong key)
    {
        CSVStore baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the id is absent.
    /// </summary>
    public static CSVStore GetStore( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // A failed read logs an error and returns false, and the current shop rows are left
        // intact.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Merges rows by id and prunes ids absent from this data. After a parse error nothing is
    /// pruned and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // data must be non-null, since MemoryStream throws on null before the try block.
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
                // Ten fields are read by position; a short row throws and ends the load, and nothing
                // is then pruned.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVStore baseTable = new CSVStore();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.type = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.sort = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.limit_buy = Convert.ToInt32(fieldArray[fieldIndex++]);
                    // name and infor are stored as the values that CSVHelper.GetLanguageValue
                    // returns for the "store" table and each raw field.
                    baseTable.name = CSVHelper.GetLanguageValue("store", fieldArray[fieldIndex++]);
                    baseTable.infor = CSVHelper.GetLanguageValue("store", fieldArray[fieldIndex++]);
                	baseTable.reward_item = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.price_type = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.price = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.good_id = Convert.ToInt32(fieldArray[fieldIndex++]);
                // The key comes from the id column alone. A duplicate id later in the data
                // replaces the earlier line's values.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    // This branch runs for ids already stored, whether from a previous load or
                    // from earlier in this data.
                    CSVStore _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // Overwritten in place, so references held by other code stay valid.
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
            // The failure is logged and reported as false. Lines merged before the error keep
            // their new values.
            Debug.LogError("CSVStore.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVStore> item in data_list)
        {
            ulong key = item.Key;
            CSVStore csv = item.Value;
            // A row refreshed in this load is kept, and its flag is cleared for the next load.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // Example: stored ids 101 and 102, new data with only 101. After a clean parse, 102 is
            // removed. If the parse throws, 102 stays.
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
    private void CloneData(CSVStore baseTable)
    {
        // Copies the flag and all ten columns. A new column has to be added here too, or its old
        // value would persist.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.type = baseTable.type;
        this.sort = baseTable.sort;
        this.limit_buy = baseTable.limit_buy;
        this.name = baseTable.name;
        this.infor = baseTable.infor;
        this.reward_item = baseTable.reward_item;
        this.price_type = baseTable.price_type;
        this.price = baseTable.price;
        this.good_id = baseTable.good_id;
    }
}
