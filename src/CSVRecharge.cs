/*
 * Loads the recharge table into a static dictionary keyed by id and returns rows by id through
 * GetRecharge. Load() gets the bytes from CSVHelper. Load(byte[]) parses each pipe-separated line
 * and merges it into data_list, copying into an existing row when the id is already present.
 * Afterwards it removes the ids the new data no longer lists. The _isRefresh flag links the parse
 * and prune steps and is false again when Load returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
/// <summary>
/// A single recharge row, with columns in file order. Reloads update stored instances in place.
/// </summary>
public class CSVRecharge
{
    /// <summary>
    /// True only while a Load call is running, on rows that this call has seen.
    /// </summary>
    private Boolean _isRefresh;
    public int id;
//1
    public string icon;
//2
    public string name;
    public int name_arg1;
//4
    public int dsp1;
//5
    public string dsp2;
    public int dsp2_arg1;
//7
    public string dsp3;
//8
    public int get;
    public int cost;
    public int good_id;
    public int send;
    /// <summary>
    /// Shared static map, keyed by CSVHelper.GetKey(id).
    /// </summary>
    public static Dictionary<ulong, CSVRecharge> data_list = new Dictionary<ulong, CSVRecharge>();
    public static string Name()
    {
        return "recharge.csv";
    }
    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }
    private static CSVRecharge Get(ulong key)
    {
        CSVRecharge baseTable;
        if(data_list.TryGetValue(key, out baseTable))
        {
            return baseTable;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the id is absent.
    /// </summary>
    public static CSVRecharge GetRecharge( int id) 
    {
        ulong key = CSVHelper.GetKey(id);
        return Get(key);
    }
    
    public static bool Load()
    {
        // A missing file logs an error and returns false, with data_list left unchanged.
        byte[] data = CSVHelper.GetBytes(Path());
        if(data == null)
        {
            Debug.LogError( "Load ERROR, data is null");
            return false;
        }
        return Load(data);
    }
    /// <summary>
    /// Merges rows by id and prunes rows missing from this data. After a caught parse error
    /// nothing is pruned and false is returned.
    /// </summary>
    public static bool Load(byte[] data)
    {
        // data has to be non-null, because a null array makes MemoryStream throw before the try
        // block begins.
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
                // The fields are positional. A row shorter than twelve fields, or a non-numeric
                // numeric column, throws and ends the load with nothing pruned.
                string[] fieldArray = line.Trim().Split(new char[]{'|'});
                int fieldIndex = 0;
                CSVRecharge baseTable = new CSVRecharge();
                baseTable._isRefresh = true;
                
                	baseTable.id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	// Plain string column: after trimming, each literal backslash-n pair becomes a
                	// real newline, so a field written as a\nb in the file is stored as two lines
                	// of text.
                	baseTable.icon = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                    // name and dsp2 go through CSVHelper.GetLanguageValue with the "recharge"
                    // table name. icon and dsp3 are kept as written, apart from the newline
                    // unescaping.
                    baseTable.name = CSVHelper.GetLanguageValue("recharge", fieldArray[fieldIndex++]);
                	baseTable.name_arg1 = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.dsp1 = Convert.ToInt32(fieldArray[fieldIndex++]);
                    baseTable.dsp2 = CSVHelper.GetLanguageValue("recharge", fieldArray[fieldIndex++]);
                	baseTable.dsp2_arg1 = Convert.ToInt32(fieldArray[fieldIndex++]);
                	// Unescaped the same way as icon: trimmed, and each literal \n turned into a
                	// line break.
                	baseTable.dsp3 = fieldArray[fieldIndex++].Trim().Replace("\\n","\n");
                	baseTable.get = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.cost = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.good_id = Convert.ToInt32(fieldArray[fieldIndex++]);
                	baseTable.send = Convert.ToInt32(fieldArray[fieldIndex++]);
                // The id column alone forms the key. A duplicate id later in the data overwrites
                // the earlier line through CloneData.
                ulong hashKey = CSVHelper.GetKey(baseTable.id);
                if(false == data_list.ContainsKey(hashKey))
                {
                    data_list.Add(hashKey, baseTable);
                }
                else
                {
                    CSVRecharge _oldObject = null;
                    data_list.TryGetValue(hashKey, out _oldObject);
                    if(null == _oldObject)
                    {
                        Debug.LogError("Load error,_oldObject is null, hashKey = " + hashKey);
                    }
                    else
                    {
                        // The update happens in place, so callers holding this row see the new
                        // values without looking it up again.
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
            // The failure is logged and reported through the return value. Lines merged before the
            // error keep their updates.
            Debug.LogError("CSVRecharge.Load error failed");
            Debug.LogError(e.Message);
            reader.Close();
            reader.Dispose();
            success = false;
        }
        //开发版本：清理：消除数据修改行为不随版本更新问题
        //generate the key list to remove
        List<ulong> data_key_list = new List<ulong>();
        foreach(KeyValuePair<ulong, CSVRecharge> item in data_list)
        {
            ulong key = item.Key;
            CSVRecharge csv = item.Value;
            // A row seen in this load survives, and its flag is cleared ready for the next load.
            if(null != csv && csv._isRefresh)
            {
                csv._isRefresh = false;
                continue;
            }
            // Example: ids 1, 2 and 3 are stored, and the new data has 1 and 3. After a clean
            // parse, id 2 is removed. After a failed parse, it is kept.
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
    private void CloneData(CSVRecharge baseTable)
    {
        // Copies the flag together with all twelve columns. A new field needs a line here, or
        // reloads would leave it stale.
        this._isRefresh = baseTable._isRefresh;
        this.id = baseTable.id;
        this.icon = baseTable.icon;
        this.name = baseTable.name;
        this.name_arg1 = baseTable.name_arg1;
        this.dsp1 = baseTable.dsp1;
        this.dsp2 = baseTable.dsp2;
        this.dsp2_arg1 = baseTable.dsp2_arg1;
        this.dsp3 = baseTable.dsp3;
        this.get = baseTable.get;
        this.cost = baseTable.cost;
        this.good_id = baseTable.good_id;
        this.send = baseTable.send;
    }
}
