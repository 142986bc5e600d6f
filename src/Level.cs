using System;
using System.Collections.Generic;

/// <summary>
/// A level: its level.csv row and its saved state (lock state, best star, today's attacks and
/// limit resets). Stars of a win: 1, plus 1 for a score of at least limit_score, plus 1 for an HP
/// ratio of at least limit_hp. drop_item is a ';' list of "item_id:rate" weights, first_reward a
/// reward list (RewardData).
/// </summary>
public class Level
{
    private CSVLevel table;
    private ELevelStateType level_state;
    private int star;
    private int current_star;
    private int curr_limit_count;
    private int curr_buy_count;
    private string buy_time;
    private string attack_time;
    private List<RewardData> first_pass_reword_list;
    private List<DropItemData> drop_item_list;
    private int total_rote;

    public CSVLevel Table { get { return table; } }
    public int ID { get { return table.id; } }
    public int LevelID { get { return table.level_id; } }
    public ELevelType LevelType { get { return (ELevelType)table.mode; } }
    public int ChapterID { get { return table.chapter; } }
    public string ChapterName { get { return table.chapter_name; } }
    public string LevelName { get { return table.level_name; } }
    public string LevelInform { get { return table.level_inform; } }

    /// <summary>
    /// The level's place in its chapter, 1 to 10.
    /// </summary>
    public int LevelNum { get { return LevelID - (ChapterID - 1) * UnityDefine.Chapter_Level_Num; } }

    public string LevelShotName { get { return string.Format(table.leve_shot_name, table.leve_shot_name_arg1); } }
    public ELevelStateType LevelState { get { return level_state; } }

    /// <summary>
    /// The best star of the level; CurrentStar is the star of the last win.
    /// </summary>
    public int Star { get { return star; } }
    public int CurrentStar { get { return current_star; } }
    public int OpenStar { get { return table.open_star; } }
    public int Energy { get { return table.energy; } }
    public int Gold { get { return table.reward_money; } }
    public int Exp { get { return table.exp; } }
    public bool IsBoss { get { return table.is_boss == 1; } }
    public int BattleMapId { get { return table.battle_map_id; } }
    public int DropLimit { get { return table.drop_limit; } }

    /// <summary>
    /// Seconds the battle gives.
    /// </summary>
    public int Time { get { return table.time; } }
    public int SuggestPower { get { return table.suggest_power; } }
    public int MinSweepNum { get { return table.min_sweep_num; } }
    public int MaxSweepNum { get { return table.max_sweep_num; } }
    public List<RewardData> FirstPassRewordList { get { return first_pass_reword_list; } }
    public List<DropItemData> DropItemList { get { return drop_item_list; } }

    /// <summary>
    /// The sum of the drop weights.
    /// </summary>
    public int TotalRote { get { return total_rote; } }

    /// <summary>
    /// Attacks a day (level.csv limit_count).
    /// </summary>
    public int LimitCount { get { return table.limit_count; } }

    /// <summary>
    /// Attacks made today; the count of an earlier day reads as 0.
    /// </summary>
    public int CurrLimitCount
    {
        get { return attack_time == Today ? curr_limit_count : 0; }
        set
        {
            curr_limit_count = value;
            attack_time = Today;
        }
    }

    /// <summary>
    /// Limit resets bought today; the count of an earlier day reads as 0.
    /// </summary>
    public int CurrBuyCount
    {
        get { return buy_time == Today ? curr_buy_count : 0; }
        set
        {
            curr_buy_count = value;
            buy_time = Today;
        }
    }

    public string BuyTime { get { return buy_time; } }
    public string AttackTime { get { return attack_time; } }

    private static string Today { get { return DateTime.Today.ToString("yyyy-MM-dd"); } }

    public void Init(CSVLevel _table, ELevelStateType _level_state, int _star)
    {
        table = _table;
        first_pass_reword_list = Utility.ParseList(_table.first_reward, a => new RewardData(a));
        drop_item_list = Utility.ParseList(_table.drop_item, a => new DropItemData(a));
        total_rote = 0;
        foreach (DropItemData _drop in drop_item_list)
        {
            total_rote += _drop.rate;
        }
        InitSetValue(_level_state, _star, 0, 0, null, null);
    }

    public void InitSetValue(ELevelStateType _level_state, int _star, int _curr_limit_count, int _curr_buy_count, string _last_buy_time, string _last_attack_time)
    {
        level_state = _level_state;
        star = _star;
        curr_limit_count = _curr_limit_count;
        curr_buy_count = _curr_buy_count;
        buy_time = _last_buy_time;
        attack_time = _last_attack_time;
    }

    public void SetLevelState(ELevelStateType _level_state)
    {
        level_state = _level_state;
    }

    public void SetStar(int _score, float _hp_rate)
    {
        current_star = 1;
        if (_score >= table.limit_score)
        {
            current_star++;
        }
        if (_hp_rate >= table.limit_hp)
        {
            current_star++;
        }
        star = Math.Max(star, current_star);
    }
}
