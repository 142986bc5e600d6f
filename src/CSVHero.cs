/*
 * Holds the hero table as a static dictionary keyed by the pair (type, lv), parsed from
 * pipe-separated text. Load() gets the bytes via Path() and CSVHelper.GetBytes and hands them to
 * Load(byte[]), which builds one row per line after the first. That method merges each row into
 * data_list in place and then deletes rows missing from a fully parsed text. GetHero rebuilds the
 * same (type, lv) key to read a row back.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVHero
{
    #region Identity
    /// <summary>
    /// True only between a row being parsed in Load and the sweep at the end of that Load.
    /// </summary>
    private bool _isRefresh;
    public int id;

    /// <summary>
    /// Parsed with Convert.ToByte, so the cell must be 0 to 255; any other value fails the whole
    /// load.
    /// </summary>
    public byte type;    // classification 类型

    public byte lv;    // level 品阶

    public string name;    // name 名字

    public int prefab_id;    // prefab id 模型资源ID

    public float speed;    // speed 速度

    public float accelerated;    // accelerated 加速速度

    public int fist_cooling_time;    // fist_cooling_time 第一次冷却时间

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// Keyed by CSVHelper.GetKey(type, lv), not by id, so id plays no part in lookup or uniqueness.
    /// </summary>
    public static Dictionary<ulong, CSVHero> data_list = new Dictionary<ulong, CSVHero>();

    public static string Name()
    {
        return "hero.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    private static CSVHero Get(ulong key)
    {
        CSVHero result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no loaded row has this type and lv pair.
    /// </summary>
    public static CSVHero GetHero( byte type , byte lv )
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
        // On null bytes nothing is parsed or swept, so previously loaded heroes stay in place.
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
                // Eight '|'-separated fields are read in fixed order; a shorter line throws
                // IndexOutOfRangeException and the catch reports failure.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVHero _newObject = new CSVHero();
                _newObject._isRefresh = true;
                _newObject.id = Convert.ToInt32( items[index++] );
                _newObject.type = Convert.ToByte( items[index++] );
                _newObject.lv = Convert.ToByte( items[index++] );
                // The name is used raw after Trim, with a literal backslash-n sequence turned into
                // a real line break; for example, a cell reading A\nB becomes two lines.
                _newObject.name = items[index++].Trim().Replace("\\n","\n");

                _newObject.prefab_id = Convert.ToInt32( items[index++] );

                // The cell is divided by 100, so "250" is stored as 2.5; Convert.ToSingle parses
                // with the current culture's decimal separator.
                _newObject.speed = Convert.ToSingle( items[index++] ) / 100;

                _newObject.accelerated = Convert.ToSingle( items[index++] ) / 100;

                _newObject.fist_cooling_time = Convert.ToInt32( items[index++] );
                
                // Two lines with the same type and lv but different ids collide here, and the
                // later line's values replace the earlier one's.
                ulong hash_key = CSVHelper.GetKey( _newObject.type, _newObject.lv );
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVHero _oldObject = null;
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
            UnityEngine.Debug.LogError("CSVHero.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // Rows touched by this load lose their flag; untouched rows are deleted only if no
        // exception occurred, so a failed load keeps old heroes alongside the ones already
        // updated.
        foreach (KeyValuePair< ulong , CSVHero > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVHero data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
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
    /// Field-for-field copy that keeps the existing object identity; a new field added to the class
    /// must also be copied here or reloads will not update it.
    /// </summary>
    private void CloneData(CSVHero baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.type = baseTable.type;
        this.lv = baseTable.lv;
        this.name = baseTable.name;
        this.prefab_id = baseTable.prefab_id;
        this.speed = baseTable.speed;
        this.accelerated = baseTable.accelerated;
        this.fist_cooling_time = baseTable.fist_cooling_time;
    }
    #endregion
}
