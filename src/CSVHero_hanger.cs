/*
 * Keeps the hero_hanger table as a static dictionary of rows keyed by the pair (type, lv), filled
 * from pipe-separated text. Load() reads the file named by Name() through CSVHelper and passes its
 * bytes to Load(byte[]). That method parses the lines after the first and merges them into the
 * existing objects. A closing sweep then drops rows absent from a successful parse. GetHero_hanger
 * derives the same key to return a row or null.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVHero_hanger
{
    #region Identity
    /// <summary>
    /// Marks rows seen by the Load in progress; the sweep at the end of Load relies on it and
    /// resets it to false.
    /// </summary>
    private bool _isRefresh;
    /// <summary>
    /// Parsed from the first cell but not used for the key, so two lines with equal type and lv
    /// clash whatever their ids.
    /// </summary>
    public int id;

    public int type;    // 类型

    public int lv;    // 等级

    public int attack;    // 攻击力描述

    public int value;    // 攻击力参数

    public int max_value;    // 最大攻击力参数

    public int cost;    // 重铸消耗

    public int sort;    // 排序

    public int unlock_lv;    // 解锁等级

    public int resource_id;    // 资源ID

    /// <summary>
    /// Holds the output of CSVHelper.GetLanguageValue for the last cell under the "hero_hanger"
    /// table name.
    /// </summary>
    public string info;    // 担当介绍

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// Static and public, so all callers share one table, and it changes only when Load runs or
    /// when outside code writes to it.
    /// </summary>
    public static Dictionary<ulong, CSVHero_hanger> data_list = new Dictionary<ulong, CSVHero_hanger>();

    public static string Name()
    {
        return "hero_hanger.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    private static CSVHero_hanger Get(ulong key)
    {
        CSVHero_hanger result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Returns null if no row with this type and lv was loaded.
    /// </summary>
    public static CSVHero_hanger GetHero_hanger( int type , int lv )
    {
        ulong key = CSVHelper.GetKey( type , lv );
        return Get( key );
    }
    #endregion

    #region Load data
    /// <summary>
    /// Returns false when the bytes are null or a row fails to parse.
    /// </summary>
    public static bool Load()
    {
        // When CSVHelper.GetBytes yields null, the method logs and returns false without touching
        // data_list.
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
                // Eleven '|'-separated fields are expected in the order below; missing ones raise
                // IndexOutOfRangeException and extra ones are ignored.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVHero_hanger _newObject = new CSVHero_hanger();
                _newObject._isRefresh = true;
                // All cells through resource_id must be integers; one non-numeric or empty cell
                // throws FormatException and stops parsing at this line.
                _newObject.id = Convert.ToInt32( items[index++] );
                _newObject.type = Convert.ToInt32( items[index++] );
                _newObject.lv = Convert.ToInt32( items[index++] );
                _newObject.attack = Convert.ToInt32( items[index++] );
                _newObject.value = Convert.ToInt32( items[index++] );
                _newObject.max_value = Convert.ToInt32( items[index++] );
                _newObject.cost = Convert.ToInt32( items[index++] );
                _newObject.sort = Convert.ToInt32( items[index++] );
                _newObject.unlock_lv = Convert.ToInt32( items[index++] );
                _newObject.resource_id = Convert.ToInt32( items[index++] );
                _newObject.info = CSVHelper.GetLanguageValue("hero_hanger",items[index++]);
                
                // Key built from type and lv, as in GetHero_hanger; for a line whose pair already
                // exists, the older object takes the new values.
                ulong hash_key = CSVHelper.GetKey( _newObject.type, _newObject.lv );
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVHero_hanger _oldObject = null;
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
            UnityEngine.Debug.LogError("CSVHero_hanger.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // After a parse without exceptions, any row not flagged during this load is gathered for
        // deletion. After a failure nothing is deleted, so rows from before the bad line hold new
        // values and the rest keep old ones.
        foreach (KeyValuePair< ulong , CSVHero_hanger > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVHero_hanger data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
        // Deletion happens in a second loop because a Dictionary cannot be changed while the
        // foreach above enumerates it.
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
    /// Copies _isRefresh as well, which keeps the updated object marked as seen for the sweep.
    /// </summary>
    private void CloneData(CSVHero_hanger baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.type = baseTable.type;
        this.lv = baseTable.lv;
        this.attack = baseTable.attack;
        this.value = baseTable.value;
        this.max_value = baseTable.max_value;
        this.cost = baseTable.cost;
        this.sort = baseTable.sort;
        this.unlock_lv = baseTable.unlock_lv;
        this.resource_id = baseTable.resource_id;
        this.info = baseTable.info;
    }
    #endregion
}
