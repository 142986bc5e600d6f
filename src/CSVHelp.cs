/*
 * Keeps the help table in memory as a static dictionary of CSVHelp rows and fills it from
 * pipe-separated text. Load() fetches the bytes through Path() and CSVHelper.GetBytes, then
 * Load(byte[]) parses every line after the first into a row. A row whose key is already present
 * updates the existing object in place. After a parse with no exception, rows the new text no
 * longer contains are removed. GetHelp looks rows up with the same CSVHelper.GetKey(id) derivation
 * that Load uses to store them.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVHelp
{
    #region Identity
    /// <summary>
    /// Set on each row built or updated during the current Load and cleared by its closing sweep,
    /// so a row still false at the sweep was not in the new text.
    /// </summary>
    private bool _isRefresh;
    public int id;

    public string question;    // 问题

    public string answer_1;    // 回答1

    public string answer_2;    // 回答2

    public string answer_3;    // 回答3

    public string answer_4;    // 回答4

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// Reloads update existing row objects through CloneData instead of swapping them, so a
    /// reference obtained from GetHelp keeps seeing current values until that row is removed.
    /// </summary>
    public static Dictionary<ulong, CSVHelp> data_list = new Dictionary<ulong, CSVHelp>();

    public static string Name()
    {
        return "help.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    /// <summary>
    /// Returns null when the key is absent, so callers must null-check.
    /// </summary>
    private static CSVHelp Get(ulong key)
    {
        CSVHelp result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// The key comes from id alone, matching Load; an id that no loaded line carries returns null.
    /// </summary>
    public static CSVHelp GetHelp( int id )
    {
        ulong key = CSVHelper.GetKey( id );
        return Get( key );
    }
    #endregion

    #region Load data
    /// <summary>
    /// Returns false when the file bytes are null or a row fails to parse.
    /// </summary>
    public static bool Load()
    {
        // A null result returns false before any parsing, so the dictionary keeps whatever it
        // held.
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
                // Fields are split on '|' with no quoting and read by position, so a cell cannot
                // contain a pipe. A line with fewer than six fields throws
                // IndexOutOfRangeException, which the catch turns into a false result.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVHelp _newObject = new CSVHelp();
                _newObject._isRefresh = true;
                // Convert.ToInt32 throws on an empty or non-numeric cell, so a blank line (one
                // empty field) fails the load.
                _newObject.id = Convert.ToInt32( items[index++] );
                // The stored text is whatever CSVHelper.GetLanguageValue returns for the cell
                // under the "help" table name, not the raw cell.
                _newObject.question = CSVHelper.GetLanguageValue("help",items[index++]);

                _newObject.answer_1 = CSVHelper.GetLanguageValue( "help" , items[index++] );

                _newObject.answer_2 = CSVHelper.GetLanguageValue( "help", items[index++] );

                _newObject.answer_3 = CSVHelper.GetLanguageValue( "help", items[index++] );

                _newObject.answer_4 = CSVHelper.GetLanguageValue( "help", items[index++] );
                
                ulong hash_key = CSVHelper.GetKey( _newObject.id );
                // If two lines share an id, the second one's values overwrite the first through
                // CloneData, so the last line wins.
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVHelp _oldObject = null;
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
            UnityEngine.Debug.LogError("CSVHelp.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // Flagged rows are reset for the next load. Unflagged rows were absent from this text and
        // are queued for removal only when parsing succeeded. Example: the table holds ids 1, 2, 3
        // and the text has 1 and 3, so 2 is removed. A header-only input removes all rows.
        foreach (KeyValuePair< ulong , CSVHelp > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVHelp data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
        // Removal waits until after the foreach because modifying a Dictionary while enumerating
        // it throws.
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
    /// Also copies _isRefresh, which is true during Load, so the kept object counts as seen by the
    /// sweep.
    /// </summary>
    private void CloneData(CSVHelp baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.question = baseTable.question;
        this.answer_1 = baseTable.answer_1;
        this.answer_2 = baseTable.answer_2;
        this.answer_3 = baseTable.answer_3;
        this.answer_4 = baseTable.answer_4;
    }
    #endregion
}
