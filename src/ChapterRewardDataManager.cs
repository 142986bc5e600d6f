using System.Collections.Generic;
using LitJson;

/// <summary>
/// The chests of each chapter of each level mode, from chapter_reward.csv (columns
/// id|mode|chapter|star|reward: star 0 is the chapter chest, opened by passing the chapter's last
/// level; any other star is a star chest and its star threshold, in rising order; reward is a
/// RewardData list of items). The save keeps which chests are taken.
/// </summary>
public class ChapterRewardDataManager : Singleton<ChapterRewardDataManager>, Local.IPersistentData
{
    private Dictionary<ulong, ChapterRewardData> data_dic = new Dictionary<ulong, ChapterRewardData>();

    /// <summary>
    /// A chapter with no rows has no chests.
    /// </summary>
    public ChapterRewardData GetChapterRewardData(ELevelType _mode, int _chapter)
    {
        ulong _key = CSVHelper.GetKey((int)_mode, _chapter);
        ChapterRewardData _data;
        if (!data_dic.TryGetValue(_key, out _data))
        {
            _data = new ChapterRewardData(_mode, _chapter);
            data_dic.Add(_key, _data);
        }
        return _data;
    }

    public void InitLogin_Data()
    {
        data_dic.Clear();
        foreach (string[] _row in RewardData.ReadTable("chapter_reward.csv"))
        {
            ChapterRewardData _data = GetChapterRewardData((ELevelType)Utility.StrToInt(_row[1], 0), Utility.StrToInt(_row[2], 0));
            int _star = Utility.StrToInt(_row[3], 0);
            List<RewardData> _list = Utility.ParseList(_row[4], a => new RewardData(a));
            if (_star == 0)
            {
                _data.ChapterRewardList.AddRange(_list);
            }
            else
            {
                _data.AddStarReward(_star, _list);
            }
        }
    }

    public void Save_Data(JsonData writer)
    {
        JsonData _json = new JsonData();
        _json.SetJsonType(JsonType.Object);
        foreach (ChapterRewardData _data in data_dic.Values)
        {
            string _key = string.Format("{0}_{1}", (int)_data.Mode, _data.Chapter);
            _json[_key + "_chapter"] = _data.HasGetChapterReward;
            for (int i = 0; i < _data.HasGetStarReward.Count; i++)
            {
                _json[_key + "_star_" + i] = _data.HasGetStarReward[i];
            }
        }
        writer["ChapterRewardData"] = _json;
    }

    public void Load_Data(JsonData reader)
    {
        InitLogin_Data();
        JsonData _json = Utility.FixJsonData(reader, "ChapterRewardData");
        foreach (ChapterRewardData _data in data_dic.Values)
        {
            string _key = string.Format("{0}_{1}", (int)_data.Mode, _data.Chapter);
            if (Utility.FixJsonDataToBool(_json, _key + "_chapter", false))
            {
                _data.SetHasChapterReward();
            }
            for (int i = 0; i < _data.HasGetStarReward.Count; i++)
            {
                if (Utility.FixJsonDataToBool(_json, _key + "_star_" + i, false))
                {
                    _data.SetHasStarReward(i);
                }
            }
        }
    }
}

/// <summary>
/// The chests of one chapter: the star chests by threshold (HasGetStarReward[i] belongs to the
/// i-th threshold) and the chapter chest.
/// </summary>
public class ChapterRewardData
{
    private ELevelType mode;
    private int chapter;
    private Dictionary<int, List<RewardData>> star_reward_dic = new Dictionary<int, List<RewardData>>();
    private List<bool> has_get_star_reward = new List<bool>();
    private List<RewardData> chapter_reward_list = new List<RewardData>();
    private bool has_get_chapter_reward;

    public ChapterRewardData(ELevelType _mode, int _chapter)
    {
        mode = _mode;
        chapter = _chapter;
    }

    public ELevelType Mode { get { return mode; } }
    public int Chapter { get { return chapter; } }
    public Dictionary<int, List<RewardData>> StarRewardDic { get { return star_reward_dic; } }
    public List<bool> HasGetStarReward { get { return has_get_star_reward; } }
    public List<RewardData> ChapterRewardList { get { return chapter_reward_list; } }
    public bool HasGetChapterReward { get { return has_get_chapter_reward; } }

    public void AddStarReward(int _star, List<RewardData> _list)
    {
        star_reward_dic.Add(_star, _list);
        has_get_star_reward.Add(false);
    }

    public void SetHasStarReward(int _index)
    {
        has_get_star_reward[_index] = true;
    }

    public void SetHasChapterReward()
    {
        has_get_chapter_reward = true;
    }
}
