/*
 * Holds the level_formation table as a static dictionary keyed by formation_id, parsed from
 * pipe-separated text. Load() obtains the bytes via CSVHelper.GetBytes(Path()) and delegates to
 * Load(byte[]). That method reads the lines after the first, adds or updates rows by key and then
 * removes rows absent from a complete parse. GetLevel_formation recomputes the key from
 * formation_id to return a row or null.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVLevel_formation
{
    #region Identity
    /// <summary>
    /// Marks rows seen during the Load in progress; the end-of-load sweep clears it and deletes
    /// rows that lack it.
    /// </summary>
    private bool _isRefresh;
    public int id;

    /// <summary>
    /// Sole key field: lines with the same formation_id collapse into one row holding the last
    /// line's values.
    /// </summary>
    public int formation_id;    // 阵型ID

    public int type;    // 类型

    public int num;    // 奖励类型下标或者所需要道具

    /// <summary>
    /// Stored as the cell divided by 100, so "120" yields 1.2.
    /// </summary>
    public float space;    // 间距系数

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// Static and shared; reloads modify the existing objects rather than replacing them.
    /// </summary>
    public static Dictionary<ulong, CSVLevel_formation> data_list = new Dictionary<ulong, CSVLevel_formation>();

    public static string Name()
    {
        return "level_formation.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    private static CSVLevel_formation Get(ulong key)
    {
        CSVLevel_formation result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no row with this formation_id was loaded.
    /// </summary>
    public static CSVLevel_formation GetLevel_formation( int formation_id )
    {
        ulong key = CSVHelper.GetKey( formation_id );
        return Get( key );
    }
    #endregion

    #region Load data
    /// <summary>
    /// Returns false when the bytes are null or a row fails to parse.
    /// </summary>
    public static bool Load()
    {
        // If GetBytes returns null, the method logs and returns false, leaving the table
        // unchanged.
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
                // Five '|'-separated fields are read by position; missing ones cause
                // IndexOutOfRangeException and a false result.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVLevel_formation _newObject = new CSVLevel_formation();
                _newObject._isRefresh = true;
                _newObject.id = Convert.ToInt32( items[index++] );
                _newObject.formation_id = Convert.ToInt32( items[index++] );
                _newObject.type = Convert.ToInt32( items[index++] );
                _newObject.num = Convert.ToInt32( items[index++] );

                // Convert.ToSingle follows the current culture's decimal separator, so a cell such
                // as "1.5" can parse differently on other locales.
                _newObject.space = Convert.ToSingle( items[index++] ) / 100;
                
                // A repeated formation_id sends the row to CloneData instead of Add, which would
                // throw on a duplicate key.
                ulong hash_key = CSVHelper.GetKey( _newObject.formation_id );
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVLevel_formation _oldObject = null;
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
            UnityEngine.Debug.LogError("CSVLevel_formation.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // Rows not marked during this load are queued for removal only after a successful parse,
        // so an empty or header-only input clears the table.
        foreach (KeyValuePair< ulong , CSVLevel_formation > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVLevel_formation data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
        // Removal is deferred to this loop because the Dictionary cannot change while the foreach
        // enumerates it.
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
    /// Copies the flag too, so the updated object stays marked as seen for the sweep.
    /// </summary>
    private void CloneData(CSVLevel_formation baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.formation_id = baseTable.formation_id;
        this.type = baseTable.type;
        this.num = baseTable.num;
        this.space = baseTable.space;
    }
    #endregion
}
