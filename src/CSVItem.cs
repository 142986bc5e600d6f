/*
 * Holds the item table as a static dictionary keyed by CSVHelper.GetKey(item_id), parsed from
 * pipe-separated text. Load() fetches the bytes via Path() and passes them to Load(byte[]). That
 * method turns each line after the first into a CSVItem, merges it into existing objects by key
 * and then removes rows absent from a fully parsed text. GetItem rebuilds the key from item_id to
 * find a row.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVItem
{
    #region Identity
    /// <summary>
    /// Flag raised on each row Load creates or updates and lowered by its final sweep; rows left
    /// false at the sweep are stale.
    /// </summary>
    private bool _isRefresh;
    /// <summary>
    /// The first cell, separate from item_id; only item_id drives lookup.
    /// </summary>
    public int id;

    public int item_id;    // 物品ID 服务端返回的ID

    public int big_type;    // 大类型

    public int small_type;    // 小类型

    public int grade;    // 颜色分级

    public int level;    // 物品等级

    public string name;    // 名字

    public string info;    // 描述

    /// <summary>
    /// Kept as raw text from the cell, not converted to a number.
    /// </summary>
    public string icon;    // 资源ID

    public int prefab_id;    // 模型资源ID

    public int price;    // 绑钻回收价格

    public int overlap;    // 是否可叠加

    /// <summary>
    /// Stored as unparsed text; any inner structure is left to the code that reads it.
    /// </summary>
    public string drop_level;    // 掉落关卡

    public string power_1;    // 战力

    public string power_2;    // 战力

    public string power_3;    // 战力

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// Shared static table keyed by item_id. Reloading mutates existing CSVItem objects in place,
    /// so cached references stay valid unless their row disappears.
    /// </summary>
    public static Dictionary<ulong, CSVItem> data_list = new Dictionary<ulong, CSVItem>();

    public static string Name()
    {
        return "item.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    private static CSVItem Get(ulong key)
    {
        CSVItem result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Takes item_id, not id; returns null for an item_id that no loaded line carries.
    /// </summary>
    public static CSVItem GetItem( int item_id )
    {
        ulong key = CSVHelper.GetKey( item_id );
        return Get( key );
    }
    #endregion

    #region Load data
    /// <summary>
    /// Returns false when the bytes are null or a row fails to parse.
    /// </summary>
    public static bool Load()
    {
        // A null byte array ends the call with false and leaves the table as it was.
        byte[] bytes = CSVHelper.GetBytes( Path() );

        if (bytes == null)
        {
            UnityEngine.Debug.LogError("Load ERROR, data is null");
            return false;
        }

        return Load( bytes );
    }

    public static bool Load( byte[] data )
    {
        // 通过二进制数组创建一个二进制流 
        MemoryStream fs = new MemoryStream( data );
        StreamReader streamReader = null;
        bool success = true;
        try
        {
            // 使用读取二进制的方式将流转换成StreamReader类型
            streamReader = new StreamReader( fs , System.Text.Encoding.UTF8 );
            // 跳过注释 
            streamReader.ReadLine();
            // 第一行数据从第二行开始 
            string value = streamReader.ReadLine();
            while (value != null)
            {
                // Sixteen fields split on '|' are consumed by position; a line with fewer throws
                // IndexOutOfRangeException, which the catch handles.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVItem _newObject = new CSVItem();
                _newObject._isRefresh = true;
                _newObject.id = Convert.ToInt32( items[index++] );
                _newObject.item_id = Convert.ToInt32( items[index++] );
                _newObject.big_type = Convert.ToInt32( items[index++] );
                _newObject.small_type = Convert.ToInt32( items[index++] );
                _newObject.grade = Convert.ToInt32( items[index++] );
                _newObject.level = Convert.ToInt32( items[index++] );
                // name and info go through CSVHelper.GetLanguageValue with the "item" table name,
                // so they hold its output, not the cell text.
                _newObject.name = CSVHelper.GetLanguageValue( "item" , items[index++] );

                _newObject.info = CSVHelper.GetLanguageValue( "item" , items[index++] );

                // Raw string fields are trimmed and have the literal two-character sequence
                // backslash-n replaced by a newline.
                _newObject.icon = items[index++].Trim().Replace("\\n","\n");

                _newObject.prefab_id = Convert.ToInt32( items[index++] );

                _newObject.price = Convert.ToInt32( items[index++] );

                // Read as a plain integer; this code applies no restriction to 0 or 1.
                _newObject.overlap = Convert.ToInt32( items[index++] );

                _newObject.drop_level = items[index++].Trim().Replace("\\n","\n");

                _newObject.power_1 = items[index++].Trim().Replace("\\n","\n");

                _newObject.power_2 = items[index++].Trim().Replace("\\n","\n");

                _newObject.power_3 = items[index++].Trim().Replace("\\n","\n");
                
                // If two lines share item_id, the later one overwrites the earlier through
                // CloneData even when their ids differ.
                ulong hash_key = CSVHelper.GetKey( _newObject.item_id );
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVItem _oldObject = null;
                    data_list.TryGetValue(hash_key, out _oldObject);
                    if (_oldObject == null)
                    {
                        UnityEngine.Debug.LogError("Load error,_oldObject is null, hashKey = " + hash_key);
                    }
                    else
                    {
                        _oldObject.CloneData(_newObject);
                    }
                }
                value = streamReader.ReadLine();
            }
            
            streamReader.Close();
            streamReader.Dispose();
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError("CSVItem.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // Rows not seen in this load are removed only if parsing finished without an exception.
        // Example: the table held item_ids 10 and 20 and the new text lists only 20, so 10 is
        // removed.
        foreach (KeyValuePair< ulong , CSVItem > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVItem data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
        // Kept separate from the foreach because removing from data_list while iterating it would
        // throw.
        for (int i = 0;i < delKeyList.Count;++i)
        {
            ulong delKey = delKeyList[i];
            if (data_list.ContainsKey( delKey ) )
            {
                data_list.Remove(delKey);
            }
        }
        return success;
    }

    /// <summary>
    /// Copies all sixteen data fields plus _isRefresh; a field added to the class must be added
    /// here for reloads to refresh it.
    /// </summary>
    private void CloneData(CSVItem baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.item_id = baseTable.item_id;
        this.big_type = baseTable.big_type;
        this.small_type = baseTable.small_type;
        this.grade = baseTable.grade;
        this.level = baseTable.level;
        this.name = baseTable.name;
        this.info = baseTable.info;
        this.icon = baseTable.icon;
        this.prefab_id = baseTable.prefab_id;
        this.price = baseTable.price;
        this.overlap = baseTable.overlap;
        this.drop_level = baseTable.drop_level;
        this.power_1 = baseTable.power_1;
        this.power_2 = baseTable.power_2;
        this.power_3 = baseTable.power_3;
    }
    #endregion
}
