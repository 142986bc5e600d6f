/*
 * Keeps the level_tactics table as a static dictionary keyed by level_id, filled from
 * pipe-separated text. Load() fetches the bytes through CSVHelper and passes them to Load(byte[]),
 * which parses each line after the first into a row. A row whose level_id already exists updates
 * the stored object. After a complete parse, rows absent from the text are removed.
 * GetLevel_tactics derives the same key from level_id to read a row.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVLevel_tactics
{
    #region Identity
    /// <summary>
    /// True only for rows parsed by the current Load, until its closing sweep resets it.
    /// </summary>
    private bool _isRefresh;
    /// <summary>
    /// Read from the first cell but not used for the key.
    /// </summary>
    public int id;

    public int level_id;    // 关卡ID

    public string tactics_info;    // 固定格式 战斗胜利条件[p1][4]例如“战斗胜利条件[英雄存活:巴恩斯,珀西瓦尔][ ]” 具体数值。。。key：英雄存活 + “value”：巴恩斯, 珀西瓦尔 value：空

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// One row per level_id; a later line with the same level_id overwrites the earlier one.
    /// </summary>
    public static Dictionary<ulong, CSVLevel_tactics> data_list = new Dictionary<ulong, CSVLevel_tactics>();

    public static string Name()
    {
        return "level_tactics.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    private static CSVLevel_tactics Get(ulong key)
    {
        CSVLevel_tactics result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Returns null if the level_id was not among the loaded lines.
    /// </summary>
    public static CSVLevel_tactics GetLevel_tactics( int level_id )
    {
        ulong key = CSVHelper.GetKey( level_id );
        return Get( key );
    }
    #endregion

    #region Load data
    /// <summary>
    /// Returns false when the bytes are null or a row fails to parse.
    /// </summary>
    public static bool Load()
    {
        // A null byte array makes the call return false without parsing, keeping the old rows.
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
                // The line is split on '|' before tactics_info is read, so that text cannot itself
                // contain a pipe; only the third field is taken and any further fields are
                // ignored.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVLevel_tactics _newObject = new CSVLevel_tactics();
                _newObject._isRefresh = true;
                _newObject.id = Convert.ToInt32( items[index++] );
                // A non-numeric or empty cell here or in id throws FormatException and marks the
                // load failed.
                _newObject.level_id = Convert.ToInt32( items[index++] );
                // Stored as raw text: trimmed, with the literal backslash-n sequence turned into a
                // newline; its bracketed structure is not parsed here.
                _newObject.tactics_info = items[index++].Trim().Replace("\\n","\n");
                
                // Keyed by level_id alone, matching GetLevel_tactics.
                ulong hash_key = CSVHelper.GetKey( _newObject.level_id );
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVLevel_tactics _oldObject = null;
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
            UnityEngine.Debug.LogError("CSVLevel_tactics.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // After a clean parse, rows without the flag are collected for deletion; after a failure
        // they stay, so old and new rows can coexist.
        foreach (KeyValuePair< ulong , CSVLevel_tactics > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVLevel_tactics data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
        // Deletes in a separate pass because the Dictionary cannot be modified during the foreach.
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
    /// Copies id, level_id, tactics_info and the flag onto the object already in the table.
    /// </summary>
    private void CloneData(CSVLevel_tactics baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.level_id = baseTable.level_id;
        this.tactics_info = baseTable.tactics_info;
    }
    #endregion
}
