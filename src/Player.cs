/*
 * Holds one player's save state: currencies, level and experience, energy with a wall-clock refill
 * schedule, heroes, an item pack grouped by item type, endless-mode buffs and daily ad counters.
 * Either Load_Data rebuilds that state from a JSON object or InitLogin_Data builds a fresh player,
 * and Save_Data writes it back under the same keys. Energy is kept in two linked forms: a stored
 * time at which energy will be full, and a millisecond countdown to the next point, which DoUpdate
 * ticks down. ChangeEnegry, SetRealTime and ReflashEnergyByLoginTime keep those two in step. Most
 * changes also report to the task manager's achievement checks, and item removals report to the
 * platform agent.
 */
using System;
using System.Collections;
using UnityEngine;
using Local;
using System.Collections.Generic;

public class Player : IPersistentData
{
    private int endLess_score_record;
    public int EndLessScoreRecord { get { return endLess_score_record; } }
    private int endLess_wave_record;
    public int EndLessWaveRecord { get { return endLess_wave_record; } set { endLess_wave_record = value; } }
    private long endLess_score_total;
    public long EndLessScoreTotal { get { return endLess_score_total; } set { endLess_score_total = value; } }
    private long endLess_gold_total;
    public long EndLessGoldTotal { get { return endLess_gold_total; } set { endLess_gold_total = value; } }
    private int endLess_enter_count;
    public int EndLessEnterCount { get { return endLess_enter_count; } set { endLess_enter_count = value; } }
    /// <summary>
    /// One slot per hero species at index Species-1. The array starts with one slot and is never
    /// resized here, so only species 1 can be stored or found.
    /// </summary>
    private GameHero[] hero_list = new GameHero[1];
    public GameHero[] HeroList { get { return hero_list; } }
    private GameHero fight_hero;
    public GameHero FightHero { get { return fight_hero; } }
    private ESpeciesHero fight_hero_species;
    public ESpeciesHero Fight_Hero_Species { get { return fight_hero_species; } }
    private int money1;
    public int Money1 { get { return money1; } }
    private int money3;
    public int Money3 { get { return money3; } }
    private int lv;
    public int Lv { get { return lv; } }
    private int max_lv;
    public int MaxLv { get { return max_lv; } }
    private int exp;
    public int Exp { get { return exp; } }
    private int exp_max;
    public int ExpMax { get { return exp_max; } }
    private int energy;
    public int Energy { get { return energy; } }
    private int energy_max = 120;
    public int EnergyMax { get { return energy_max; } }
    /// <summary>
    /// Milliseconds left until the next energy point; ResetEnergyRecoverTime sets it to the
    /// configured recover seconds times 1000, and DoUpdate counts it down.
    /// </summary>
    private int energy_recover_time;
    public int EnergyRecoverTime { get { return energy_recover_time; } set { energy_recover_time = value; } }
    /// <summary>
    /// A DateTime text for the moment energy will be full. SetRealTime moves it, and
    /// ReflashEnergyByLoginTime uses it to work out energy after time away.
    /// </summary>
    private string energy_real_time;
    public string EnergyRealfullTime { get { return energy_real_time; } set { energy_real_time = value; } }
    private string buy_energy_record;
    public string BuyEnergyRecord { get { return buy_energy_record; } set { buy_energy_record = value; } }
    /// <summary>
    /// Backed by buy_energy_record in the form "&lt;today's short date&gt;,&lt;count&gt;", so the
    /// count resets by itself once the stored date no longer matches today.
    /// </summary>
    public int BuyEnergyCount
    {
        get
        {
            int count = 0;
            string str_today = DateTime.Today.ToShortDateString();
            // The date test is a substring match on the record, and a null record counts as 0.
            if (buy_energy_record != null && buy_energy_record.Contains(str_today))
            {
                var record = buy_energy_record.Split(new char[] { ',' });
                // The count is the text after the first comma; if that text is not an integer,
                // int.Parse throws.
                count = int.Parse(record[1]);
            }
            return count;
        }
        set
        {
            string str_today = DateTime.Today.ToShortDateString();
            // The setter always stamps today's date and replaces the whole record, so the count
            // for an earlier day is lost.
            buy_energy_record = str_today + "," + value;
        }
    }

    /// <summary>
    /// Recharge IDs joined by ';', for example "3;7;12"; HasRecharged parses this text and
    /// AddRechargeID appends to it.
    /// </summary>
    private string recharged_id_list;
    public bool HasRecharged(int _id)
    {
        bool result = false;
        if (!string.IsNullOrEmpty(recharged_id_list))
        {
            // Empty pieces, such as one left by a leading ';', are skipped below; any other
            // non-numeric piece makes int.Parse throw.
            string[] arr_record = recharged_id_list.Split(new char[] { ';' });
            for (int i = 0; i < arr_record.Length; i++)
            {
                if (string.IsNullOrEmpty(arr_record[i])) continue;
                int id = int.Parse(arr_record[i]);
                if (id == _id)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Appends without checking for the ID first, so the same ID can appear more than once;
    /// HasRecharged still answers true for it.
    /// </summary>
    public void AddRechargeID(int _id)
    {
        if (string.IsNullOrEmpty(recharged_id_list))
        {
            recharged_id_list = _id.ToString();
        }
        else
        {
            recharged_id_list = recharged_id_list + ";" + _id;
        }
    }
    private int pay_count;
    public int PayCount { get { return pay_count; } set { pay_count = value; } }
    private float pay_total;
    public float PayTotal { get { return pay_total; } set { pay_total = value; } }
    private int buy_energy;
    public int BuyEnergy { get { return buy_energy; } set { buy_energy = value; } }
    private int buy_gold;
    public int BuyGold { get { return buy_gold; } set { buy_gold = value; } }
    private int buy_relive;
    public int BuyRelive { get { return buy_relive; } set { buy_relive = value; } }
    private int buy_supply;
    public int BuySupply { get { return buy_supply; } set { buy_supply = value; } }
    private int use_gold;
    public int UseGold { get { return use_gold; } set { use_gold = value; } }
    private int use_gem;
    public int UseGem { get { return use_gem; } set { use_gem = value; } }
    private string last_recharge_date;//最后一次充值时间
    public string LastRechargeDate { get { return last_recharge_date; } set { last_recharge_date = value; } }

    private bool luckDrop_status;
    public bool LuckDropStatus { get { return luckDrop_status; } }
    public void SetLuckDropStatus(bool _status)
    {
        luckDrop_status = _status;
    }

    private bool energyCore_status;
    public bool EnergyCoreStatus { get { return energyCore_status; } }
    public void SetEnergyCoreStatus(bool _status)
    {
        energyCore_status = _status;
    }

    private bool foreverMagnet_status;
    public bool ForeverMagnetStatus { get { return foreverMagnet_status; } }
    public void SetForeverMagnetStatus(bool _status)
    {
        foreverMagnet_status = _status;
    }

    //游戏退出时间
    private string last_exit_time;
    public string LastExitTime { get { return last_exit_time; } set { last_exit_time = value; } }
    //上次在线时间
    private string last_login_time;
    public string LastLoginTime { get { return last_login_time; } set { last_login_time = value; } }
    private string first_login_time;
    public string FirstLoginTime { get { return first_login_time; } set { first_login_time = value; } }
    //登录天数
    private int login_days;
    public int LoginDays { get { return login_days; } set { login_days = value; } }
    //今日看广告获得钻石次数
    private int today_ad_diamond_times;
    public int TodayAdDiamondTimes { get { return today_ad_diamond_times; } }
    /// <summary>
    /// SetNextRefreshAD runs before the field changes, so it compares the new count with the old
    /// one. It does nothing when they match.
    /// </summary>
    public void SetTodayAdDiamondTimes(int _index)
    {
        SetNextRefreshAD(_index);
        today_ad_diamond_times = _index;
    }
    private string last_ad_diamond_day;
    public string LastAdDiamondDay { get { return last_ad_diamond_day; } set { last_ad_diamond_day = value; } }
    //今日可复活次数
    private int today_ad_revive_times;
    public int TodayAdReviveTimes { get { return today_ad_revive_times; } set { today_ad_revive_times = value; } }
    private string last_ad_revive_day;
    public string LastAdReviveDay { get { return last_ad_revive_day; } set { last_ad_revive_day = value; } }

    /// <summary>
    /// Pack contents per item type. Both Load_Data and InitLogin_Data create a list for every type
    /// from Weapon to Gift, so EquipList's Weapon lookup finds a key after either has run.
    /// </summary>
    private Dictionary<EItemType, List<ItemActor>> item_dic;
    //获取装备信息
    public List<ItemActor> EquipList { get { return item_dic[EItemType.Weapon]; } }
    //获取物品列表
    public List<ItemActor> GetItemList(EItemType _type)
    {
        if (item_dic.ContainsKey(_type))
        {
            return item_dic[_type];
        }
        else
        {
            // A fresh list is returned for a missing type and not stored, so adding to it does not
            // change the pack.
            return new List<ItemActor>();
        }
    }

    //获取无尽战斗道具
    private Dictionary<EEndLessBuyItemType, EndlessBattleItem> endlessBattle_item_dic;
    /// <summary>
    /// Endless-mode buffs, at most one entry per type; AddEndlessBattleItem merges counts into that
    /// entry, and a missing type returns null.
    /// </summary>
    public EndlessBattleItem GetEndlessBattleItem(EEndLessBuyItemType _type)
    {
        if (endlessBattle_item_dic.ContainsKey(_type))
        {
            return endlessBattle_item_dic[_type];
        }
        return null;
    }

    private bool has_buy_free_wish;
    public bool HasBuyFreeWish { get { return has_buy_free_wish; } set { has_buy_free_wish = value; } }
    private bool need_open_energy;
    public bool NeedOpenEnergy { get { return need_open_energy; } set { need_open_energy = value; } }
    private bool shop_red_point_click;
    public bool ShopRedPointClick { get { return shop_red_point_click; } set { shop_red_point_click = value; } }

    //购买礼包次数
    private int buy_special_gift_count;
    public int BuySpecailGiftCount { get { return buy_special_gift_count; } set { buy_special_gift_count = value; } }

    //钻石
    public void InitMoney(int _value_money1, int _value_money3)
    {
        money1 = _value_money1;
        money3 = _value_money3;
    }

    /// <summary>
    /// When the level has a row in the experience table, the row gives the experience needed for
    /// the next level and the table's row count gives the top level. Without a row, the current exp
    /// is taken as the cap and the current level as the top, so AddExp cannot raise it.
    /// </summary>
    public void InitLv(int _lv, int _exp)
    {
        CSVExp exp_csv = CSVExp.GetExp(_lv);
        if (exp_csv != null)
        {
            lv = _lv;
            exp = _exp;

            exp_max = exp_csv.exp;
            max_lv = CSVExp.data_list.Count;
        }
        else
        {
            lv = _lv;
            exp = _exp;

            exp_max = exp;
            max_lv = lv;
        }
    }

    public void InitEnergy(int _energy)
    {
        energy = _energy;
    }

    public void InitFunctionStatus(bool _luckDrop_status,bool _energyCore_status,bool _foreverMagnet_status)
    {
        SetLuckDropStatus(_luckDrop_status);
        SetEnergyCoreStatus(_energyCore_status);
        SetForeverMagnetStatus(_foreverMagnet_status);
    }

    /// <summary>
    /// Species is 1-based, so it is stepped down to an array index. Out-of-range species are logged
    /// and the hero is dropped.
    /// </summary>
    public void SetHero(GameHero _hero)
    {
        int _index = _hero.Species;
        _index--;
        if (_index < 0 || _index >= hero_list.Length)
        {
            Debug.LogError("_index=" + _index);
            return;
        }

        hero_list[_index] = _hero;
    }

    /// <summary>
    /// 设置出战英雄
    /// </summary>
    /// <param name="_hero"></param>
    public void SetFightHero(GameHero _hero)
    {
        // A null hero is ignored. A locked hero still becomes the fight hero, but the fight
        // species keeps its previous value.
        if (_hero == null) return;

        fight_hero = _hero;
        if (_hero.IsUnlock)
        {
            SetFightSpecies((ESpeciesHero)_hero.Species);
        }
    }

    /// <summary>
    /// 设置出战种族信息
    /// </summary>
    /// <param name="_species"></param>
    public void SetFightSpecies(ESpeciesHero _species)
    {
        fight_hero_species = _species;
    }

    //设置记录
    public void SetEndLessScoreRecord(int _score)
    {
        endLess_score_record = _score;
    }

    /// <summary>
    /// Keeps the higher value only: with a record of 500, passing 480 or 500 changes nothing, and
    /// passing 520 stores 520.
    /// </summary>
    public void RefrenshEndLessScoreRecord(int _score)
    {
        if (_score <= endLess_score_record) return;
        SetEndLessScoreRecord(_score);
    }

    /// <summary>
    /// Runs while loading. An equipped item is attached to its hero, so heroes must be loaded
    /// before items. If that hero cannot be found the item is marked unequipped, and it goes into
    /// the pack either way.
    /// </summary>
    public void LoadItem(ItemActor _itemActor)
    {
        if (_itemActor.IsEquip)
        {
            GameHero hero = GetHero(_itemActor.EquipHeroSpecies);
            if (hero != null)
            {
                hero.AddItemData(_itemActor);
            }
            else
            {
                _itemActor.SetEquipedHero(ESpeciesHero.None);
            }
        }

        AddItemToPack(_itemActor);
    }

    /// <summary>
    /// 获取英雄数据
    /// </summary>
    /// <param name="_species"></param>
    /// <returns></returns>
    public GameHero GetHero(ESpeciesHero _species)
    {
        // Uses the same Species-1 mapping as SetHero, but an out-of-range species returns null
        // without logging.
        int _index = (int)_species;
        _index--;
        if (_index < 0 || _index >= hero_list.Length)
        {
            return null;
        }
        else
        {
            return hero_list[_index];
        }
    }

    /// <summary>
    /// 改变金钱1
    /// </summary>
    public bool ChangeMoney1(int _value)
    {
        // Rejects any change that would leave the balance below zero. In that case nothing is
        // changed, saved or reported.
        if (money1 + _value < 0)
        {
            return false;
        }

        money1 += _value;

        if (_value < 0)
        {
            // Spending is reported to the achievement as a positive amount, so a change of -50
            // counts as 50 spent.
            TaskManager.Instance.CheckGameAchieve(EGameAchievementType.Spendthrift, -_value);
        }

        // Every successful change of this currency triggers a full save.
        SaveManager.Instance.Save();

        return true;
    }

    /// <summary>
    /// 改变钻石
    /// </summary>
    public bool ChangeMoney3(int _value)
    {
        if (money3 + _value < 0)
        {
            return false;
        }

        money3 += _value;

        // Reports the signed change, so spending also passes a negative amount to this achievement
        // check. Unlike ChangeMoney1, no save happens here.
        TaskManager.Instance.CheckGameAchieve(EGameAchievementType.ManOfWealth, _value);
        return true;
    }

    /// <summary>
    /// 增加经验
    /// </summary>
    public void AddExp(int _value)
    {
        // The loop allows several level-ups from one gain. With lv 1, exp_max 100 and exp 50,
        // adding 180 gives 230. If level 2 needs 150, that leaves lv 2 and exp 130, and the loop
        // stops since 130 < 150.
        exp += _value;
        while (true)
        {
            if (exp >= exp_max)
            {
                CSVExp exp_csv = CSVExp.GetExp(lv + 1);
                // There is no row for the next level, so the level stays as it is and the surplus
                // is cut off at exp_max.
                if (exp_csv == null)
                {
                    exp = exp_max;
                    break;
                }
                exp -= exp_max;
                lv++;
                exp_max = exp_csv.exp;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// 改变体力
    /// </summary>
    public bool ChangeEnegry(int _value)
    {
        // A change that would leave energy below zero is refused. The upper limit is not enforced,
        // so gains can push energy past EnergyMax.
        if (energy + _value < 0) return false;

        if (_value < 0)
        {
            TaskManager.Instance.CheckGameAchieve(EGameAchievementType.Activist, -_value);
        }

        ArrayList achievement_args = new ArrayList();
        achievement_args.Add(Mathf.Abs(_value));
        // Gains are reported as UseFood and spends as UseEnegry, both with the absolute amount.
        // Zero goes to UseEnegry with 0.
        TaskManager.Instance.CheckAchievement(_value > 0 ? EAchievementType.UseFood : EAchievementType.UseEnegry, achievement_args);
        energy += _value;
        // The full time moves by the opposite of the change: spending 5 points pushes it 5 recover
        // periods later, and gaining 1 pulls it one period earlier. Once energy is at or above the
        // maximum, the full time is simply set to now.
        if (energy < EnergyMax)
        {
            SetRealTime(-_value);//设置计时器
        }
        else
        {
            EnergyRealfullTime = DateTime.Now.ToString();
        }
        return true;
    }
    //增加计时
    private void SetRealTime(int needTime)
    {
        // Converts recover seconds × points into DateTime ticks: ×1000 gives milliseconds and
        // ×10000 gives 100-ns ticks. With a 300-second setting and 2 points, that is 6,000,000,000
        // ticks, which is 600 seconds.
        long time = CSVHelper.GetSettingIntValue(ESettingType.Energy_Recover_Time) * (long)needTime * 1000 * 10000;
        long ntime = 0;
        // With no full time yet, the whole gap up to the maximum is scheduled from now and the
        // argument is ignored. For example, 110 of 120 energy with 300-second recovery gives a
        // full time 3000 seconds from now.
        if (string.IsNullOrEmpty(this.EnergyRealfullTime))
        {
            time = (CSVHelper.GetSettingIntValue(ESettingType.Energy_Recover_Time) * (long)(this.EnergyMax - energy) * 1000 * 10000);
            ntime = time + DateTime.Now.Ticks;
            ResetEnergyRecoverTime();
        }
        else if (DateTime.Parse(this.EnergyRealfullTime) < DateTime.Now)
        {
            ntime = time + DateTime.Now.Ticks;
            ResetEnergyRecoverTime();
        }
        else
        {
            // Otherwise the change is added to the pending full time, so several spends stack up.
            ntime = time + DateTime.Parse(this.EnergyRealfullTime).Ticks;
        }

        DateTime dt = new DateTime(ntime);
        this.EnergyRealfullTime = dt.ToString();
    }


    /// <summary>
    /// _delta_time is in milliseconds, matching energy_recover_time. The countdown only runs while
    /// energy differs from energy_max, and each time it expires exactly one point is granted.
    /// </summary>
    public void DoUpdate(int _delta_time)
    {
        if (energy != energy_max)
        {
            energy_recover_time -= _delta_time;
            if (energy_recover_time <= 0 && energy < energy_max)
            {
                // The timer's point was already counted in the full time: ChangeEnegry(1) would pull
                // it one point earlier, so it is put back.
                string _full_time = EnergyRealfullTime;
                ChangeEnegry(1);
                if (energy < energy_max) EnergyRealfullTime = _full_time;

                // Restarts the countdown for the next point, whether or not energy is now full.
                ResetEnergyRecoverTime();

                EventManager.Instance.NotifyRefreshPlayerInfo();
            }
        }

        UpDateAD(_delta_time);
    }

    /// <summary>
    /// Recover seconds from the settings table, converted to milliseconds for the countdown.
    /// </summary>
    void ResetEnergyRecoverTime()
    {
        energy_recover_time = CSVHelper.GetSettingIntValue(ESettingType.Energy_Recover_Time) * 1000;
    }

    /// <summary>
    /// Recomputes energy from the stored full time and the wall clock rather than from elapsed
    /// ticks, then tells listeners to redraw the player info.
    /// </summary>
    public void PauseGameResetTime(int _inval_time)
    {
        ReflashEnergyByLoginTime();

        EventManager.Instance.NotifyRefreshPlayerInfo();
    }

    /// <summary>
    /// 根据 当前时间和 体力最大时间 重置体力信息
    /// </summary>
    public void ReflashEnergyByLoginTime()
    {
        // With no full time or with energy already full, there is nothing to recompute.
        if (string.IsNullOrEmpty(this.EnergyRealfullTime))
        {
            return;
        }

        if (energy >= energy_max)
        {
            return;
        }

        DateTime now = DateTime.Now;
        DateTime time = DateTime.Parse(energy_real_time);
        // rt is the number of whole seconds until the full time. It is negative once that time has
        // passed.
        int rt = (int)((time.Ticks - now.Ticks) / 10000000);
        int cd = CSVHelper.GetSettingIntValue(ESettingType.Energy_Recover_Time);
        // Each full recover period still pending is one missing point, and the point in progress
        // is another. With a maximum of 120, a cd of 300 and an rt of 650, 650/300 = 2, so energy
        // becomes 120-1-2 = 117. C# integer division truncates toward zero, and the clamp keeps
        // the result between 0 and energy_max.
        int newEnergy = Mathf.Clamp(energy_max - 1 - rt / cd, 0, energy_max);
        energy = newEnergy;
        if (energy < energy_max)
        {
            // The leftover seconds become the countdown for the point in progress: 650 % 300 = 50,
            // so the countdown is 50,000 ms.
            int t = rt % cd;
            energy_recover_time = t * 1000;
        }
        else
        {
            ResetEnergyRecoverTime();
        }
    }

    /// <summary>
    /// 添加物品到背包
    /// </summary>
    public bool AddItem(int _itemID, int _num = 1)
    {
        // Counts below 1 are rejected. The first Create only checks that the ID is known, and for
        // counts above 1 a fresh actor is made per unit, so each unit is a separate pack entry.
        if (_num < 1)
            return false;

        ItemActor item = ItemActor.Create(_itemID);
        if (item == null)
        {
            return false;
        }
        if (_num == 1)
        {
            return AddItem(item);
        }

        for (int i = 0; i < _num; i++)
        {
            ItemActor item1 = ItemActor.Create(_itemID);
            AddItem(item1);
        }
        return true;
    }

    public bool AddItem(ItemActor _item)
    {
        AddItemToPack(_item);
        return true;
    }
    /// <summary>
    /// The new item is both stored in the pack and handed to the given hero.
    /// </summary>
    public bool AddItem(int _itemID, GameHero _hero)
    {
        ItemActor item = ItemActor.Create(_itemID);
        if (item == null)
        {
            return false;
        }
        AddItemToPack(item);
        _hero.AddItemData(item);
        return true;
    }

    /// <summary>
    /// 出售道具
    /// </summary>
    /// <returns></returns>
    public bool SellItem(ItemActor _item)
    {
        // The sell price is credited as the currency that ChangeMoney3 tracks, through the server
        // player manager. The sale and the removal are then reported to the platform agent before
        // the item leaves the pack.
        Singleton<Local.ServerPlayerManager>.Instance.HandleChangeMoney3(_item.ItemData.PriceSell);
        LorbeVik.Platform.Instance.Agent.SendGetCurrencyGood(_item.ItemData.PriceSell, "出售装备");
        LorbeVik.Platform.Instance.Agent.SendConsumeItemGood(_item.ItemData.Name, _item.ItemData.ItemID);
        RemoveItemInPack(_item);
        return true;
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="_itemID"></param>
    /// <param name="_count"></param>
    /// <returns></returns>
    public bool UseItem(int _itemID, int _count)
    {
        if (_count <= 0)
        {
            return false;
        }
        // A temporary actor is created only to learn the item's type and data. An unknown ID
        // returns false, and a type with no pack entry makes the dictionary lookup throw.
        ItemActor item = ItemActor.Create(_itemID);
        if (item == null)
        {
            return false;
        }

        List<ItemActor> list = item_dic[item.ItemType];
        if (list == null || list.Count <= 0)
        {
            return false;
        }

        // Only unequipped copies with the same ID count. If fewer than _count exist, nothing is
        // removed and false is returned.
        List<ItemActor> ts_item_list = list.FindAll(x => { return (x.ItemData.ItemID == _itemID) && (!x.IsEquip); });
        if (ts_item_list == null || ts_item_list.Count < _count)
        {
            return false;
        }


        switch (item.ItemType)
        {
            case EItemType.Stuff:
                break;
            case EItemType.Consumable:
                break;
            default:
                break;
        }

        // Removes the first _count matching entries in pack order, then reports the total consumed
        // to the platform agent.
        for (int i = 0; i < _count; i++)
        {
            list.Remove(ts_item_list[i]);
        }
        LorbeVik.Platform.Instance.Agent.SendConsumeItemGood(item.ItemData.Name, item.ItemData.ItemID, _count);
        return true;
    }

    public bool ResolveItem(ItemActor _item)
    {
        // An equipped item is taken off its hero first, so the hero no longer lists it once it
        // leaves the pack.
        if (_item.IsEquip)
        {
            GetHero(_item.EquipHeroSpecies).RemoveItemData(_item);
        }
        RemoveItemInPack(_item);
        LorbeVik.Platform.Instance.Agent.SendConsumeItemGood(_item.ItemData.Name, _item.ItemData.ItemID);
        return true;
    }

    public bool RemoveItem(ItemActor _item)
    {
        RemoveItemInPack(_item);
        LorbeVik.Platform.Instance.Agent.SendConsumeItemGood(_item.ItemData.Name, _item.ItemData.ItemID);
        return true;
    }

    private bool AddItemToPack(ItemActor _item)
    {
        if (_item == null) return false;

        // Every weapon passed in is reported to this achievement, and this happens before the
        // duplicate check below.
        if (_item.ItemType == EItemType.Weapon)
        {
            TaskManager.Instance.CheckGameAchieve(EGameAchievementType.WeaponMaster, 1, _item);
        }

        if (item_dic.ContainsKey(_item.ItemType))
        {
            List<ItemActor> item_list = item_dic[_item.ItemType];

            bool can_mutual_add = false;
            if (!can_mutual_add)
            {
                // The same item object is never stored twice in one type's list; checks are by
                // reference.
                if (!item_list.Contains(_item))
                {
                    item_list.Add(_item);
                }
            }
            return true;
        }
        else
        {
            // The first item of a type that has no list yet creates that list.
            List<ItemActor> new_item_list = new List<ItemActor>();
            new_item_list.Add(_item);
            item_dic.Add(_item.ItemType, new_item_list);
            return true;
        }
    }

    /// <summary>
    /// Removes the given object by reference. It returns false when the item's type or the object
    /// itself is not in the pack.
    /// </summary>
    public bool RemoveItemInPack(ItemActor _item, int _count = 1)
    {
        if (item_dic.ContainsKey(_item.ItemType))
        {
            List<ItemActor> item_list = item_dic[_item.ItemType];
            if (item_list.Contains(_item))
            {
                item_list.Remove(_item);
                return true;
            }
            return false;
        }
        else
            return false;
    }

    /// <summary>
    /// 根据物品的id和个数扣除背包中的物品
    /// </summary>
    public bool RemoveItemInPack(int _id, int _num = 1)
    {
        // Removes matching entries one at a time until _num reach zero. The platform agent is told
        // only when the full count was removed. If there are too few, the entries already removed
        // stay removed and false is returned.
        ItemActor item = ItemActor.Create(_id);
        List<ItemActor> list = item_dic[item.ItemType];
        int _count = _num;
        for (int i = 0; i < list.Count; i++)
        {
            ItemActor ite_temp = list[i];
            if (ite_temp.ItemData.ItemID == _id)
            {
                if (RemoveItemInPack(ite_temp))
                {
                    _num -= 1;
                    // Removal shifts later entries down one place, so the index steps back to
                    // re-check the slot that was just filled.
                    i--;
                }
                if (_num == 0)
                {
                    LorbeVik.Platform.Instance.Agent.SendConsumeItemGood(ite_temp.ItemData.Name, _id, _count);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Adds up each matching entry's own Count rather than the number of entries, so stacked items
    /// count by quantity. A type missing from the pack gives 0.
    /// </summary>
    public int GetStuffNum(ItemActor _item)
    {
        int hava_num = 0;
        if (!item_dic.ContainsKey(_item.ItemType))
        {
            return 0;
        }
        List<ItemActor> item_list = item_dic[_item.ItemType];
        for (int i = 0; i < item_list.Count; i++)
        {
            ItemActor item_actor = item_list[i];
            if (item_actor.ItemData.ItemID == _item.ItemData.ItemID)
            {
                hava_num += item_actor.Count;
            }
        }
        return hava_num;
    }

    /// <summary>
    /// Unknown IDs are logged and count as 0.
    /// </summary>
    public int GetItemNum(int _item_id)
    {
        ItemActor item = ItemActor.Create(_item_id);
        if (item == null)
        {
            Debug.LogError(_item_id);
            return 0;
        }
        return GetStuffNum(item);
    }

    /// <summary>
    /// Searches every type list in turn; sole IDs are the numbers assigned by AfreshItemSoleID.
    /// When none matches, the ID is logged and null is returned.
    /// </summary>
    public ItemActor GetItemForSoleID(int _sole_id)
    {
        List<List<ItemActor>> list_list = new List<List<ItemActor>>(item_dic.Values);
        for (int i = 0; i < list_list.Count; i++)
        {
            List<ItemActor> item_list = list_list[i];
            for (int j = 0; j < item_list.Count; j++)
            {
                ItemActor item = item_list[j];
                if (_sole_id == item.sole_id)
                {
                    return item;
                }
            }
        }
        Debug.LogError("没有找到这个道具：" + _sole_id);
        return null;
    }

    /// <summary>
    /// Returns the first pack entry with this item ID, or null when there is none.
    /// </summary>
    public ItemActor GetItem(int _item_id)
    {
        ItemActor item = ItemActor.Create(_item_id);
        List<ItemActor> list = item_dic[item.ItemType];
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ItemData.ItemID == _item_id)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Numbers every pack entry from 0 in dictionary and list order. Save_Data calls this before
    /// writing, so sole IDs held elsewhere point to different items after a renumber.
    /// </summary>
    public void AfreshItemSoleID()
    {
        int _sole = 0;
        foreach (List<ItemActor> item_list in item_dic.Values)
        {
            for (int i = 0; i < item_list.Count; i++)
            {
                ItemActor item = item_list[i];
                item.sole_id = _sole;
                _sole++;
            }
        }
    }

    /// <summary>
    /// A null buff, or one with a count below 1, is ignored. If the type is already present only
    /// the count is merged and the passed object is dropped; otherwise the passed object itself is
    /// stored.
    /// </summary>
    public void AddEndlessBattleItem(EndlessBattleItem _new_item)
    {
        if (_new_item == null || _new_item.Count < 1) return;
        EEndLessBuyItemType item_type = _new_item.Type;
        if (endlessBattle_item_dic.ContainsKey(item_type))
        {
            EndlessBattleItem old_type = endlessBattle_item_dic[item_type];
            old_type.ChangeCount(_new_item.Count);
        }
        else
        {
            endlessBattle_item_dic.Add(item_type, _new_item);
        }
    }

    /// <summary>
    /// True once the stored count has reached the type's OverLap cap. A missing type gives false.
    /// </summary>
    public bool IsEndlessBattleItemOverLay(EEndLessBuyItemType _type)
    {
        EndlessBattleItem item =  GetEndlessBattleItem(_type);
        if(item != null)
        {
            return item.Count >= item.OverLap;
        }
        return false;
    }

    public float GetEndlessBattleItemAddtion(EEndLessBuyItemType _type)
    {
        EndlessBattleItem item = GetEndlessBattleItem(_type);
        if (item == null) return 0f;
        // Arg1 is taken per unit as a percentage: an Arg1 of 5 with 3 units gives 15, which is
        // returned as 0.15. A total of zero or less gives 0.
        int total_add = item.Arg1 * item.Count;
        return total_add > 0 ? total_add / 100f : 0f;
    }

    public void ClearAllEndlessBattleItem()
    {
        endlessBattle_item_dic.Clear();
    }

    //快速获取钻石
    System.DateTime next_refresh_ad_day;
    /// <summary>
    /// next_refresh_ad_day is the next daily reset of the ad counter, and next_refresh_ad_times is
    /// when the next ad reward becomes available.
    /// </summary>
    System.DateTime next_refresh_ad_times;//下次刷新时间;
    int AD_total_times;
    /// <summary>
    /// Cooldowns in minutes, read from the Free_Good_CD setting; the entry at index n applies after
    /// n rewards have been taken today.
    /// </summary>
    List<int> AD_refresh_time;//之间间隔时间
    /// <summary>
    /// Milliseconds left on the current ad cooldown, counted down by UpDateAD.
    /// </summary>
    int AD_recover_time;
    private void SetNextResetAD()
    {
        DateTime now = DateTime.Now;
        DateTime n_time = this.next_refresh_ad_day;

        // Once the reset time has passed, the count goes back to 0 and the next reset is set to
        // 04:00. At 02:30 that is 04:00 today; at 10:00 it is 04:00 tomorrow.
        if (n_time <= now)
        {
            today_ad_diamond_times = 0;
            DateTime t = DateTime.Today;
            DateTime n = now.Hour < 4 ? t.AddHours(4) : t.AddDays(1).AddHours(4);
            next_refresh_ad_day = n;
        }
        // The cooldown table is reloaded on every reset, so changes to the setting take effect
        // then.
        SetADData();
        SetNextRefreshAD(today_ad_diamond_times);
    }
    public DateTime NextRefreshAdTimes { get { return next_refresh_ad_times; } }
    private void SetNextRefreshAD(int _count)
    {
        DateTime now = DateTime.Now;
        // Nothing changes while the current cooldown is still running, or when the count is the
        // same as the stored one.
        if (now < next_refresh_ad_times || _count == today_ad_diamond_times)
        {
            return;
        }

        // Once the day's ads are used up, the refresh time is set to now and no cooldown is
        // scheduled.
        if (_count >= AD_total_times)
        {
            next_refresh_ad_times = DateTime.Now;
        }
        else
        {
            // With a table of "5;10;30" and a count of 1, the next reward opens 10 minutes from
            // now and the countdown becomes 600,000 ms.
            DateTime n_time = now.AddMinutes(AD_refresh_time[_count]);//下次刷新广告时间
            next_refresh_ad_times = n_time;
            int t_index = Mathf.Min(_count, AD_total_times);
            AD_recover_time = AD_refresh_time[t_index] * 60 * 1000;
        }
    }
    public int ADTotalTimes { get { return AD_total_times; } }
    private void SetADData()
    {
        AD_refresh_time = new List<int>();
        string cell_value = CSVHelper.GetSettingStrValue(ESettingType.Free_Good_CD);
        // Each ';'-separated entry is one ad slot, so the entry count sets the day's total.
        // Entries are converted with -1 passed as the fallback.
        string[] cell_array = cell_value.Split(new char[] { ';' });
        AD_total_times = cell_array.Length;
        for (int i = 0; i < AD_total_times; i++)
        {
            int time = Utility.StrToInt(cell_array[i], -1);
            AD_refresh_time.Add(time);
        }
    }
    private void UpDateAD(int _delta_time)
    {
        // The cooldown only counts down while ads remain for the day, and it stops at 0.
        if (AD_total_times > today_ad_diamond_times)
        {
            if (AD_recover_time <= 0)
            {
                AD_recover_time = 0;
            }
            else
            {
                AD_recover_time -= _delta_time;
            }
        }

        // The daily reset is checked on every tick, so it happens while the game is running and
        // not only at load.
        DateTime now = DateTime.Now;
        DateTime n_time = this.next_refresh_ad_day;
        if (n_time < now)
        {
            SetNextResetAD();
        }
    }

    #region IPersistentData
    /// <summary>
    /// Writes everything into a new PlayerData object. The keys must match those read by Load_Data,
    /// including the spelling "enegry".
    /// </summary>
    public void Save_Data(LitJson.JsonData writer)
    {
        try
        {
            writer["PlayerData"] = new LitJson.JsonData();
            LitJson.JsonData perfomance = writer["PlayerData"];

            //写入PlayerData对象数据项
            perfomance["money1"] = Money1;
            perfomance["money3"] = Money3;
            perfomance["lv"] = Lv;
            perfomance["exp"] = Exp;
            perfomance["enegry"] = Energy;

            perfomance["endLess_score_record"] = EndLessScoreRecord;
            perfomance["endLess_wave_record"] = endLess_wave_record;
            perfomance["endLess_score_total"] = endLess_score_total;
            perfomance["endLess_gold_total"] = endLess_gold_total;
            perfomance["endLess_enter_count"] = endLess_enter_count;

            // Written as the current fight hero's species; Load_Data reads this key to pick the
            // fight hero back out of the loaded heroes.
            perfomance["fight_Hero_Species"] = (int)FightHero.Species;
            perfomance["luckDrop_status"] = LuckDropStatus;
            perfomance["energyCore_status"] = EnergyCoreStatus;
            perfomance["foreverMagnet_status"] = ForeverMagnetStatus;

            // The exit time is taken at save time, in yyyyMMddHHmmssffff form, and also kept on
            // the player.
            LastExitTime = string.Format("{0:yyyyMMddHHmmssffff}", System.DateTime.Now);
            perfomance["last_exit_time"] = LastExitTime;
            perfomance["last_login_time"] = last_login_time;
            perfomance["first_login_time"] = first_login_time;
            perfomance["login_days"] = login_days;

            perfomance["buy_energy_record"] = BuyEnergyRecord;
            perfomance["recharged_id_list"] = recharged_id_list;
            perfomance["pay_count"] = pay_count;
            perfomance["pay_total"] = pay_total;
            perfomance["buy_energy"] = buy_energy;
            perfomance["buy_gold"] = buy_gold;
            perfomance["buy_relive"] = buy_relive;
            perfomance["buy_supply"] = buy_supply;
            perfomance["use_gold"] = use_gold;
            perfomance["use_gem"] = use_gem;
            perfomance["last_recharge_date"] = last_recharge_date;

            perfomance["energy_real_full_time"] = EnergyRealfullTime;
            perfomance["buy_special_gift_count"] = BuySpecailGiftCount;

            perfomance["today_ad_diamond_times"] = today_ad_diamond_times;
            perfomance["last_ad_diamond_day"] = last_ad_diamond_day;
            // Both ad times are written as DateTime text and are read back with DateTime.Parse.
            perfomance["next_refresh_ad_day"] = next_refresh_ad_day.ToString();
            perfomance["next_refresh_ad_times"] = next_refresh_ad_times.ToString();

            perfomance["today_ad_revive_times"] = today_ad_revive_times;
            perfomance["last_ad_revive_day"] = last_ad_revive_day;

            int hero_count = HeroList.Length;
            perfomance["hero_count"] = hero_count;
            for (int i = 0; i < hero_count; i++)
            {
                GameHero hero = HeroList[i];
                // Each hero is stored under "Hero_" followed by its species number.
                string hero_id = string.Format("Hero_{0}", hero.Species);
                perfomance[hero_id] = new LitJson.JsonData();
                LitJson.JsonData hero_json = perfomance[hero_id];
                hero.SerializeBytes(hero_json);
            }

            // Renumbering first makes the saved sole IDs follow pack order.
            AfreshItemSoleID();
            // Walks the item types from Weapon to Gift. Each type stores its entry count, then
            // entries keyed "item_pack_<type>_<n>" with n starting at 1.
            for (EItemType item_type = EItemType.Weapon; item_type <= EItemType.Gift; item_type++)
            {
                if (!item_dic.ContainsKey(item_type))
                    continue;

                List<ItemActor> item_list = item_dic[item_type];

                perfomance["item_pack_count" + (int)item_type] = item_list.Count;
                for (int i = 0; i < item_list.Count; i++)
                {
                    string item_id = string.Format("item_pack_{0}_{1}", (int)item_type, i + 1);
                    perfomance[item_id] = new LitJson.JsonData();
                    LitJson.JsonData item_json = perfomance[item_id];
                    item_list[i].SerializeBytes(item_json);
                }
            }

            perfomance["has_buy_free_wish"] = has_buy_free_wish;

            if (endlessBattle_item_dic.Count > 0)
            {
                List<EEndLessBuyItemType> type_list = new List<EEndLessBuyItemType>(endlessBattle_item_dic.Keys);
                for (int i = 0; i < type_list.Count; i++)
                {
                    EndlessBattleItem item = endlessBattle_item_dic[type_list[i]];
                    // Each buff is keyed by its type number, so one entry is written per type.
                    string item_key = string.Format("endless_item_{0}", (int)item.Type);
                    perfomance[item_key] = new LitJson.JsonData();
                    LitJson.JsonData nowJobJson = perfomance[item_key];
                    item.SerializeBytes(nowJobJson);
                }
            }
        }
        catch
        {
            // Any failure while writing is replaced by this one generic exception, and the
            // original exception is not attached.
            throw new System.Exception("Save Player Error");
        }
    }

    public void Load_Data(LitJson.JsonData reader)
    {
        LitJson.JsonData perfomance = Utility.FixJsonData(reader, "PlayerData");

        // These locals share names with the fields. The Init calls below are what write the
        // fields.
        int money1 = Utility.FixJsonDataToInt(perfomance, "money1", 0);
        int money3 = Utility.FixJsonDataToInt(perfomance, "money3", 0);
        int enegry = Utility.FixJsonDataToInt(perfomance, "enegry", 0);
        // A missing level defaults to 1, and InitLv then looks up that level's row in the
        // experience table.
        int lv = Utility.FixJsonDataToInt(perfomance, "lv", 1);
        int exp = Utility.FixJsonDataToInt(perfomance, "exp", 0);
        int endLess_score_record = Utility.FixJsonDataToInt(perfomance, "endLess_score_record", 0);//最高记录
        endLess_wave_record = Utility.FixJsonDataToInt(perfomance, "endLess_wave_record", 0);
        endLess_score_total = Utility.FixJsonDataToLong(perfomance, "endLess_score_total", 0);
        endLess_enter_count = Utility.FixJsonDataToInt(perfomance, "endLess_enter_count", 0);//次数
        endLess_gold_total = Utility.FixJsonDataToLong(perfomance, "endLess_gold_total", 0);

        ESpeciesHero fight_Hero_Species = (ESpeciesHero)Utility.FixJsonDataToInt(perfomance, "fight_Hero_Species", 0);
        bool luckDrop_status = Utility.FixJsonDataToBool(perfomance, "luckDrop_status", false);
        bool energyCore_status = Utility.FixJsonDataToBool(perfomance, "energyCore_status", false);
        bool foreverMagnet_status = Utility.FixJsonDataToBool(perfomance, "foreverMagnet_status", false);

        //init

        InitMoney(money1, money3);
        //增加体力
        InitEnergy(enegry);
        InitLv(lv, exp);
        InitFunctionStatus(luckDrop_status, energyCore_status, foreverMagnet_status);
        SetEndLessScoreRecord(endLess_score_record);
        SetFightSpecies(fight_Hero_Species);

        LastExitTime = Utility.FixJsonDataToString(perfomance, "last_exit_time", string.Empty);
        string real_full_time = Utility.FixJsonDataToString(perfomance, "energy_real_full_time", string.Empty);
        // Old saves without a full time get one computed from the loaded energy by
        // ChangeEnegry(0). Energy must therefore be set before this point.
        if (string.IsNullOrEmpty(real_full_time))
        {
            ChangeEnegry(0);
        }
        else
        {
            this.EnergyRealfullTime = real_full_time;
        }
        this.first_login_time = Utility.FixJsonDataToString(perfomance, "first_login_time", DateTime.Now.ToString());
        this.last_login_time = Utility.FixJsonDataToString(perfomance, "last_login_time", DateTime.Now.ToString());
        this.login_days = Utility.FixJsonDataToInt(perfomance, "login_days", 0);
        // A last login on an earlier date counts as a new login day. The stored time is then moved
        // to now, so a second load on the same day adds nothing.
        DateTime time = DateTime.Parse(last_login_time);
        if (time.Date != DateTime.Today)
        {
            this.login_days += 1;
        }
        this.last_login_time = DateTime.Now.ToString();
        this.buy_energy = Utility.FixJsonDataToInt(perfomance, "buy_energy", 0);
        this.buy_gold = Utility.FixJsonDataToInt(perfomance, "buy_gold", 0);
        this.buy_relive = Utility.FixJsonDataToInt(perfomance, "buy_relive", 0);
        this.buy_supply = Utility.FixJsonDataToInt(perfomance, "buy_supply", 0);
        this.use_gold = Utility.FixJsonDataToInt(perfomance, "use_gold", 0);
        this.use_gem = Utility.FixJsonDataToInt(perfomance, "use_gem", 0);
        // Runs after energy and the full time are in place, so time spent away is turned into
        // recovered energy.
        ReflashEnergyByLoginTime();
        this.BuyEnergyRecord = Utility.FixJsonDataToString(perfomance, "buy_energy_record", string.Empty);
        this.recharged_id_list = Utility.FixJsonDataToString(perfomance, "recharged_id_list", string.Empty);
        this.pay_count = Utility.FixJsonDataToInt(perfomance, "pay_count", 0);
        this.pay_total = Utility.FixJsonDataToFloat(perfomance, "pay_total", 0f);
        this.last_recharge_date = Utility.FixJsonDataToString(perfomance, "last_recharge_date", string.Empty);
        this.buy_special_gift_count = Utility.FixJsonDataToInt(perfomance, "buy_special_gift_count", 0);
        this.last_ad_diamond_day = Utility.FixJsonDataToString(perfomance, "last_ad_diamond_day", string.Empty);

        // Ad and revive counts are restored only when their stored day is today's DateTime.Today
        // text; otherwise the saved value is not read.
        if (this.last_ad_diamond_day == DateTime.Today.ToString())
        {
            this.today_ad_diamond_times = Utility.FixJsonDataToInt(perfomance, "today_ad_diamond_times", 0);
        }

        this.last_ad_revive_day = Utility.FixJsonDataToString(perfomance, "last_ad_revive_day", string.Empty);

        if (this.last_ad_revive_day == DateTime.Today.ToString())
        {
            this.today_ad_revive_times = Utility.FixJsonDataToInt(perfomance, "today_ad_revive_times", 0);
        }

        string next_day = Utility.FixJsonDataToString(perfomance, "next_refresh_ad_day", string.Empty);
        // A missing reset time defaults to now, so SetNextResetAD below resets the counter at once
        // and schedules the next 04:00.
        if (string.IsNullOrEmpty(next_day))
        {
            this.next_refresh_ad_day = DateTime.Now;
        }
        else
        {
            this.next_refresh_ad_day = DateTime.Parse(next_day);
        }
        string retime = Utility.FixJsonDataToString(perfomance, "next_refresh_ad_times", string.Empty);
        if (string.IsNullOrEmpty(retime))
        {
            this.next_refresh_ad_times = DateTime.Now;
        }
        else
        {
            this.next_refresh_ad_times = DateTime.Parse(retime);
        }
        // Runs after both times are loaded, so a reset that fell due while the game was closed
        // happens here.
        SetNextResetAD();

        int hero_count = Utility.FixJsonDataToInt(perfomance, "hero_count", 0);
        bool has_fight_hero = false;
        for (int i = 0; i < hero_count; i++)
        {
            // Heroes are read from "Hero_1" up to "Hero_<hero_count>", and a missing key is
            // skipped.
            string hero_id = string.Format("Hero_{0}", i + 1);
            GameHero hero = new GameHero();
            LitJson.JsonData hero_json = Utility.FixJsonData(perfomance, hero_id);
            if (hero_json != null)
            {
                hero.ParseBytes(hero_json);
                this.SetHero(hero);
                if (hero.Species == (byte)fight_Hero_Species)
                {
                    has_fight_hero = true;
                    this.SetFightHero(hero);
                }
            }
        }

        // When no loaded hero matches the saved fight species, a default species-1 hero is
        // created, stored and made the fight hero.
        if (!has_fight_hero)
        {
            GameHero hero_1 = new GameHero();
            hero_1.SetInitParam(1, 1, true, 1, 1, 1, 1, Quaternion.identity);
            this.SetHero(hero_1);

            this.SetFightHero(hero_1);
        }

        //物品背包
        item_dic = new Dictionary<EItemType, List<ItemActor>>();
        for (EItemType item_type = EItemType.Gift; item_type >= EItemType.Weapon; item_type--)
        {
            item_dic[item_type] = new List<ItemActor>();
            int item_count = Utility.FixJsonDataToInt(perfomance, "item_pack_count" + (int)item_type, 0);
            for (int i = 0; i < item_count; i++)
            {
                string item_id = string.Format("item_pack_{0}_{1}", (int)item_type, i + 1);
                LitJson.JsonData item_json = Utility.FixJsonData(perfomance, item_id);
                ItemActor item = new ItemActor();
                item.ParseBytes(item_json);
                LoadItem(item);
            }
        }

        has_buy_free_wish = Utility.FixJsonDataToBool(perfomance, "has_buy_free_wish", false);

        endlessBattle_item_dic = new Dictionary<EEndLessBuyItemType, EndlessBattleItem>();
        // One lookup per enum value. A buff is kept only when its type can be created and the
        // parsed count is above 0.
        foreach(EEndLessBuyItemType type in Enum.GetValues(typeof(EEndLessBuyItemType)) )
        {
            string item_key = string.Format("endless_item_{0}", (int)type);
            LitJson.JsonData item_json = Utility.FixJsonData(perfomance, item_key);
            if (item_json != null)
            {
                var item = EndlessBattleItem.Create(type);
                if (item != null)
                {
                    item.ParseBytes(item_json);
                }
                if (item != null && item.Count > 0) endlessBattle_item_dic.Add(type, item);
            }
        }
    }

    /// <summary>
    /// Sets up a brand-new player from settings. Energy starts at 120, which equals energy_max, so
    /// ChangeEnegry(0) sets the full time to now.
    /// </summary>
    public void InitLogin_Data()
    {
        int money1 = CSVHelper.GetSettingIntValue(ESettingType.Init_Player_Money1);
        int money3 = CSVHelper.GetSettingIntValue(ESettingType.Init_Player_Money3);

        InitMoney(money1, money3);
        //增加体力
        InitEnergy(120);
        InitLv(1, 0);
        InitFunctionStatus(false, false, false);
        SetEndLessScoreRecord(0);
        ChangeEnegry(0);

        // login_days is not reset here, so on a new player object it goes from 0 to 1.
        login_days++;
        this.last_login_time = DateTime.Now.ToString();
        this.first_login_time = this.last_login_time;

        // A new player starts with one unlocked species-1 hero, which is also the fight hero.
        GameHero hero_1 = new GameHero();
        hero_1.SetInitParam(1, 1, true, 1, 1, 1, 1, Quaternion.identity);
        this.SetHero(hero_1);

        this.SetFightHero(hero_1);

        //物品背包        
        item_dic = new Dictionary<EItemType, List<ItemActor>>();
        for (EItemType item_type = EItemType.Weapon; item_type <= EItemType.Gift; item_type++)
        {
            item_dic.Add(item_type, new List<ItemActor>());
        }

        endlessBattle_item_dic = new Dictionary<EEndLessBuyItemType, EndlessBattleItem>();

        // Setting the reset time to now makes SetNextResetAD zero the ad counter, schedule the
        // next 04:00 reset and load the cooldown table.
        this.next_refresh_ad_day = DateTime.Now;
        SetNextResetAD();
    }

    #endregion
}
