using LorbeVik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of one level before the fight: name, energy, stars, first-clear and drop rewards,
/// tactics, the challenge count of limited levels and the sweep cards. Fight starts the battle; a
/// sweep pays out a passed level at once, spending a card.
/// </summary>
public class UILevelExplain : SingletonUI<UILevelExplain>
{
    public const int SWEEP_CARD_ID = 540101;

    private UILevelExplainMono mono;
    private Level level;

    public UILevelExplain()
    {
        assetName = "UI_LevelExplain";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMask = true;
        IsNeedMaskClose = true;
    }

    public UILevelExplainMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UILevelExplainMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UILevelExplainMono>();
        if (mono == null)
        {
            return;
        }
        Lib_LevelExplainMono _panel = mono.panel_normal;
        Register(_panel.button_fight, ClickFight);
        Register(_panel.button_mop_up, ClickSweep);
        Register(_panel.button_close, Close);
        Register(_panel.button_tactics_adjust, ClickTacticsAdjust);
        EventRegister(true);
    }

    protected override void DoPanelAniOver(bool _is_open)
    {
        if (_is_open && level != null)
        {
            Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Pop_LevelViewUI_LevelIntroduce, level);
        }
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshSweepCard += RefreshUI;
            Singleton<EventManager>.Instance.RefreshLimitCount += RefreshUI;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshSweepCard -= RefreshUI;
            Singleton<EventManager>.Instance.RefreshLimitCount -= RefreshUI;
        }
    }

    public void Init(Level _level)
    {
        level = _level;
        Lib_LevelExplainMono _panel = mono.panel_normal;
        _panel.Reset();

        mono.text_level_name.text = level.LevelName;
        _panel.text_introduce.text = level.LevelInform;
        _panel.text_cost_enegry.text = level.Energy.ToString();
        _panel.text_enemy_force.text = level.SuggestPower.ToString();
        _panel.image_new_unlock.gameObject.SetActive(level.LevelState == ELevelStateType.UnLock);
        _panel.image_boss_bg.gameObject.SetActive(level.IsBoss);
        _panel.lib_restrain_icon.Init(level);

        // Stars are shown once the level is passed.
        _panel.panel_star.SetActive(level.LevelState == ELevelStateType.Pass);
        for (int i = 0; i < _panel.array_image_star.Length; i++)
        {
            _panel.array_image_star[i].gameObject.SetActive(i < level.Star);
        }

        // First-clear rewards are given only on the first win, so they show until the level is passed.
        List<RewardData> _first_list = level.FirstPassRewordList;
        bool _show_first = level.LevelState != ELevelStateType.Pass && _first_list.Count > 0;
        _panel.panel_first_drop.gameObject.SetActive(_show_first);
        for (int i = 0; i < _panel.array_first_drop.Length; i++)
        {
            Lib_Item _item = _panel.array_first_drop[i];
            _item.gameObject.SetActive(_show_first && i < _first_list.Count);
            if (_show_first && i < _first_list.Count)
            {
                _item.Init(_first_list[i], false);
            }
        }
        List<DropItemData> _drop_list = level.DropItemList;
        for (int i = 0; i < _panel.array_special_drop.Length; i++)
        {
            Lib_Item _item = _panel.array_special_drop[i];
            _item.gameObject.SetActive(i < _drop_list.Count);
            if (i < _drop_list.Count)
            {
                _item.Init(ERewardType.Item, 1, _drop_list[i].item_id, false);
            }
        }

        // Tactics ids come from level_tactics.csv for this level; the group hides when there are none.
        CSVLevel_tactics _tactics_row = CSVLevel_tactics.GetLevel_tactics(level.LevelID);
        TacticsData _tactics = new TacticsData(_tactics_row == null ? null : _tactics_row.tactics_info);
        List<int> _tactics_list = _tactics.GetTacticsInfo();
        _panel.tr_group_tactics.gameObject.SetActive(_tactics.IsHaveTactics());
        for (int i = 0; i < _panel.array_lib_tactics.Length; i++)
        {
            if (i < _tactics_list.Count)
            {
                _panel.array_lib_tactics[i].Init(_tactics_list[i]);
            }
            else
            {
                _panel.array_lib_tactics[i].gameObject.SetActive(false);
            }
        }
        RefreshUI();
    }

    /// <summary>
    /// The sweep cards held and the challenges left; refreshed when a sweep, a card or a reset lands.
    /// </summary>
    void RefreshUI()
    {
        if (level == null)
        {
            return;
        }
        Lib_LevelExplainMono _panel = mono.panel_normal;
        _panel.text_mop_up_card.text = Global.MyPlayer.GetItemNum(SWEEP_CARD_ID).ToString();
        _panel.text_challenge_num.gameObject.SetActive(level.LimitCount > 0);
        _panel.text_challenge_num.text = string.Format("{0}/{1}", GetRemainCount(), level.LimitCount);
        // Only a passed level can be swept.
        _panel.button_mop_up.gameObject.SetActive(level.LevelState == ELevelStateType.Pass);
    }

    /// <summary>
    /// A limited level allows LimitCount challenges, and each bought reset allows LimitCount more.
    /// </summary>
    int GetRemainCount()
    {
        return Mathf.Max(0, level.LimitCount * (1 + level.CurrBuyCount) - level.CurrLimitCount);
    }

    /// <summary>
    /// With no challenge left the player is offered a reset for gems; true when the level may be played.
    /// </summary>
    bool CheckLimit()
    {
        if (level.LimitCount <= 0 || GetRemainCount() > 0)
        {
            return true;
        }
        Level _level = level;
        string[] _prices = CSVHelper.GetSettingStrValue(ESettingType.Level_Reset_Money1).Split(';');
        string _price = _prices[Mathf.Clamp(_level.CurrBuyCount, 0, _prices.Length - 1)];
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Level_Reset_Limit, _price), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendRechargeLimitTimes(_level);
        });
        return false;
    }

    void ClickFight()
    {
        if (!CheckLimit())
        {
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendCreateNormalBattle(level);
    }

    void ClickSweep()
    {
        if (level.LevelState != ELevelStateType.Pass || !CheckLimit())
        {
            return;
        }
        if (Global.MyPlayer.GetItemNum(SWEEP_CARD_ID) <= 0)
        {
            UIBuySweepCard _ui_buy = Singleton<UIHandler>.Instance.CreateUI<UIBuySweepCard, UIBuySweepCardMono>(EUIDepth.MainFront);
            CSVItem _card = CSVItem.GetItem(SWEEP_CARD_ID);
            _ui_buy.Init(_card == null ? 0 : _card.price);
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendSweepLevel(level);
    }

    /// <summary>
    /// Goes to the world to change the weapons for this level's tactics; the level screen opens this
    /// level again on return (DataCenter.GotoLevel).
    /// </summary>
    void ClickTacticsAdjust()
    {
        Singleton<DataCenter>.Instance.GotoLevel = level.LevelID;
        Singleton<DataCenter>.Instance.GotoLevelType = level.LevelType;
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_WORLD);
    }
}
