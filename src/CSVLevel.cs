/*
 * Keeps the level table as a static dictionary keyed by the pair (mode, level_id), filled from
 * pipe-separated text. Load() reads the file's bytes through CSVHelper and Path(), and
 * Load(byte[]) parses every line after the first into a CSVLevel. Each parsed row either is added
 * or overwrites the existing object for its key. Once parsing completes without an exception, rows
 * missing from the text are removed. GetLevel derives the same key from mode and level_id to look
 * a row up.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CSVLevel
{
    #region Identity
    /// <summary>
    /// Raised for each row parsed or updated in the running Load and lowered again by its sweep, so
    /// outside Load it is false on all kept rows.
    /// </summary>
    private bool _isRefresh;
    /// <summary>
    /// Parsed but not part of the key, so it does not make a row unique.
    /// </summary>
    public int id;

    public int mode;    // 模式 1.普通 2.精英  

    public int chapter;    // 章节 号

    public string chapter_name;    // 章节 名

    public int level_id;    // 关卡 编号

    public string level_name;    // 关卡 名字

    public string level_inform;    // 关卡 介绍

    public int data_id;    // tactics重要数值id

    public int time;    // 关卡 给的时间

    public int limit_count;    // 关卡 出现最大怪物

    public int suggest_power;    // 关卡 建议战斗力

    public int energy;    // 战斗 消耗体力

    public int exp;    // 战斗 兑换经验

    public int reward_money;    // 战斗 兑换金币

    public int attribute;    // 战斗 出战英雄属性

    public int is_boss;    // 是否 世界boss关卡

    /// <summary>
    /// Kept as raw text; this class does not split it into ids and counts.
    /// </summary>
    public string first_reward;    // 道具 奖励【id，num】

    public string drop_item;    // 道具 掉落序列

    /// <summary>
    /// Holds the cell value divided by 100, so a cell of "35" becomes 0.35.
    /// </summary>
    public float drop_item_rate;    // 掉落出 放红包概率

    public int drop_limit;    // 掉落 item 上限(单次)

    public int min_sweep_num;    // 活动 最小扫荡次数

    public int max_sweep_num;    // 活动 最大扫荡次数

    /// <summary>
    /// Also divided by 100 at load, like property_rate.
    /// </summary>
    public float limit_hp;    // boss 进入发条扑杀血量

    public int limit_score;    // boss 保持时间(s)

    public float property_rate;    // boss 人数增加伤害减免比例

    public int lv;    // 等级 限制

    public int battle_map_id;    // 地图 ID

    public string boss_explain_bg;    // boss关解说图片

    public string leve_shot_name;    // 关卡名

    public int leve_shot_name_arg1;    // 关卡名参数

    public int open_star;    // 解锁本关至你需要的通关评价

    #endregion

    #region Field


    #endregion

    #region Methods
    /// <summary>
    /// Keyed by the (mode, level_id) pair; the same level_id under two modes gives two separate
    /// rows.
    /// </summary>
    public static Dictionary<ulong, CSVLevel> data_list = new Dictionary<ulong, CSVLevel>();

    public static string Name()
    {
        return "level.csv";
    }

    public static string Path()
    {
        return CSVHelper.Combine(Name());
    }

    private static CSVLevel Get(ulong key)
    {
        CSVLevel result;
        if (data_list.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Argument order must match Load's GetKey(mode, level_id) call; returns null when the pair was
    /// not loaded.
    /// </summary>
    public static CSVLevel GetLevel( int mode , int level_id )
    {
        ulong key = CSVHelper.GetKey( mode , level_id );
        return Get( key );
    }
    #endregion

    #region Load data
    /// <summary>
    /// Returns false when the bytes are null or a row fails to parse.
    /// </summary>
    public static bool Load()
    {
        // A null result aborts with false before the stream is built, so the dictionary is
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
                // A line must supply thirty-one '|'-separated fields in the order read below; a
                // shorter one throws IndexOutOfRangeException and the catch turns the load into a
                // failure.
                string[] items = value.Trim().Split( '|' );
                int index = 0;

                CSVLevel _newObject = new CSVLevel();
                _newObject._isRefresh = true;
                _newObject.id = Convert.ToInt32( items[index++] );
                // Integer cells use Convert.ToInt32, which throws on an empty or non-numeric cell,
                // so a blank line fails the load.
                _newObject.mode = Convert.ToInt32( items[index++] );
                _newObject.chapter = Convert.ToInt32( items[index++] );
                // chapter_name, level_name and leve_shot_name go through
                // CSVHelper.GetLanguageValue with the "level" table name; level_inform and the
                // other string cells stay raw.
                _newObject.chapter_name = CSVHelper.GetLanguageValue( "level" , items[index++] );

                _newObject.level_id = Convert.ToInt32( items[index++] );
                _newObject.level_name = CSVHelper.GetLanguageValue( "level" , items[index++] );

                // Trimmed, with the literal backslash-n sequence converted to a real newline.
                _newObject.level_inform = items[index++].Trim().Replace("\\n","\n");

                _newObject.data_id = Convert.ToInt32( items[index++] );

                _newObject.time = Convert.ToInt32( items[index++] );

                _newObject.limit_count = Convert.ToInt32( items[index++] );

                _newObject.suggest_power = Convert.ToInt32( items[index++] );

                _newObject.energy = Convert.ToInt32( items[index++] );

                _newObject.exp = Convert.ToInt32( items[index++] );

                _newObject.reward_money = Convert.ToInt32( items[index++] );

                _newObject.attribute = Convert.ToInt32( items[index++] );

                _newObject.is_boss = Convert.ToInt32( items[index++] );

                _newObject.first_reward = items[index++].Trim().Replace("\\n","\n");

                _newObject.drop_item = items[index++].Trim().Replace("\\n","\n");

                // Convert.ToSingle parses with the current culture's decimal separator before the
                // division by 100.
                _newObject.drop_item_rate = Convert.ToSingle( items[index++] ) / 100;

                _newObject.drop_limit = Convert.ToInt32( items[index++] );

                _newObject.min_sweep_num = Convert.ToInt32( items[index++] );

                _newObject.max_sweep_num = Convert.ToInt32( items[index++] );

                // Divided by 100, so "5000" is stored as 50.
                _newObject.limit_hp = Convert.ToSingle( items[index++] ) / 100;

                // Read as a plain integer with no scaling, unlike limit_hp and property_rate.
                _newObject.limit_score = Convert.ToInt32( items[index++] );

                _newObject.property_rate = Convert.ToSingle( items[index++] ) / 100;

                _newObject.lv = Convert.ToInt32( items[index++] );

                _newObject.battle_map_id = Convert.ToInt32( items[index++] );

                _newObject.boss_explain_bg = items[index++].Trim().Replace("\\n","\n");

                // Its companion leve_shot_name_arg1 is read as a separate integer cell; this
                // method does not combine the two.
                _newObject.leve_shot_name = CSVHelper.GetLanguageValue( "level" , items[index++] );

                _newObject.leve_shot_name_arg1 = Convert.ToInt32( items[index++] );

                _newObject.open_star = Convert.ToInt32( items[index++] );
                
                // When two lines share mode and level_id, the later line's values are cloned onto
                // the earlier object, so the last line wins.
                ulong hash_key = CSVHelper.GetKey( _newObject.mode, _newObject.level_id );
                if (!data_list.ContainsKey(hash_key))
                {
                    data_list.Add(hash_key, _newObject);
                }
                else
                {
                    CSVLevel _oldObject = null;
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
            // Rows parsed before the failing line keep their new values; rows after it are never
            // reached.
            UnityEngine.Debug.LogError("CSVLevel.Load error failed");
            UnityEngine.Debug.LogError(e.Message);
            streamReader.Close();
            streamReader.Dispose();
            success = false;
        }

        //刷新
        List<ulong> delKeyList = new List<ulong>();
        // Flagged rows are reset. Unflagged rows are queued for deletion only if success is still
        // true, so a failed parse deletes nothing.
        foreach (KeyValuePair< ulong , CSVLevel > pair in data_list)
        {
             ulong keyHash = pair.Key;
             CSVLevel data_obj = pair.Value;
             if(data_obj != null && data_obj._isRefresh)
             {
                 data_obj._isRefresh = false;
             }
             else if (success)
             {
                 delKeyList.Add(keyHash);
             }
        }
        // Keys are removed after the enumeration finishes, since changing the Dictionary inside
        // the foreach would throw.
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
    /// Copies all thirty-one data fields and the flag onto the existing object; a new field must be
    /// added here for reloads to update it.
    /// </summary>
    private void CloneData(CSVLevel baseTable)
    {
        this._isRefresh = baseTable._isRefresh;  
        this.id = baseTable.id;
        this.mode = baseTable.mode;
        this.chapter = baseTable.chapter;
        this.chapter_name = baseTable.chapter_name;
        this.level_id = baseTable.level_id;
        this.level_name = baseTable.level_name;
        this.level_inform = baseTable.level_inform;
        this.data_id = baseTable.data_id;
        this.time = baseTable.time;
        this.limit_count = baseTable.limit_count;
        this.suggest_power = baseTable.suggest_power;
        this.energy = baseTable.energy;
        this.exp = baseTable.exp;
        this.reward_money = baseTable.reward_money;
        this.attribute = baseTable.attribute;
        this.is_boss = baseTable.is_boss;
        this.first_reward = baseTable.first_reward;
        this.drop_item = baseTable.drop_item;
        this.drop_item_rate = baseTable.drop_item_rate;
        this.drop_limit = baseTable.drop_limit;
        this.min_sweep_num = baseTable.min_sweep_num;
        this.max_sweep_num = baseTable.max_sweep_num;
        this.limit_hp = baseTable.limit_hp;
        this.limit_score = baseTable.limit_score;
        this.property_rate = baseTable.property_rate;
        this.lv = baseTable.lv;
        this.battle_map_id = baseTable.battle_map_id;
        this.boss_explain_bg = baseTable.boss_explain_bg;
        this.leve_shot_name = baseTable.leve_shot_name;
        this.leve_shot_name_arg1 = baseTable.leve_shot_name_arg1;
        this.open_star = baseTable.open_star;
    }
    #endregion
}
