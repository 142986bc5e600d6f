using LorbeVik;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The win window of a level: the stars, gold and experience won and the first-clear and dropped
/// items that the battle result stored in DataCenter. Exit goes back to the world; next level goes
/// to the level screen, which opens the next level's panel.
/// </summary>
public class UIBattleWin : SingletonUI<UIBattleWin>
{
    private UIBattleWinMono mono;

    public UIBattleWin()
    {
        assetName = "UI_BattleWin";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsMain = true;
        IsNeedMask = true;
    }

    public UIBattleWinMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UIBattleWinMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBattleWinMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_exit, ClickExit);
        Register(mono.button_next_level, ClickNextLevel);
        RefreshUI();
    }

    protected override void DoPanelAniOver(bool _is_open)
    {
        if (!_is_open)
        {
            return;
        }
        CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
        // New weapons or gems won here are introduced before the result guides run.
        if (Singleton<NewItemIntroDataManager>.Instance.IsNeedShowNewIntroItem)
        {
            Singleton<UIHandler>.Instance.CreateUI<UINewItemIntroduce, UINewItemIntroduceMono>(EUIDepth.MainFront);
        }
        Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Pop_Battle_ResultViewUI);
    }

    void RefreshUI()
    {
        Level _level = Singleton<LevelDataManager>.Instance.TempBattleLevel;
        Player _player = Global.MyPlayer;
        for (int i = 0; i < mono.star_list.Count; i++)
        {
            mono.star_list[i].gameObject.SetActive(i < _level.CurrentStar);
        }
        mono.text_gold.text = Global.CurBattle.Gold.ToString();
        mono.text_exp.text = _level.Exp.ToString();
        mono.text_lv.text = _player.Lv.ToString();
        mono.slider_exp.value = _player.ExpMax > 0 ? (float)_player.Exp / _player.ExpMax : 1f;

        DataCenter _data_center = Singleton<DataCenter>.Instance;
        mono.panel_first_drop.SetActive(ShowItems(mono.first_item_list, _data_center.TempFirstRewardDic) > 0);
        mono.panel_drop.SetActive(ShowItems(mono.drop_item_list, _data_center.TempDropItemDic) > 0);
    }

    /// <summary>
    /// Fills the slots with the items and their counts and hides the rest; returns how many show.
    /// </summary>
    int ShowItems(List<Lib_Item> _slots, Dictionary<ItemActor, int> _items)
    {
        List<ItemActor> _keys = _items == null ? new List<ItemActor>() : new List<ItemActor>(_items.Keys);
        for (int i = 0; i < _slots.Count; i++)
        {
            _slots[i].gameObject.SetActive(i < _keys.Count);
            if (i < _keys.Count)
            {
                _slots[i].Init(ERewardType.Item, _items[_keys[i]], _keys[i].ItemData.ItemID, false);
            }
        }
        return Mathf.Min(_slots.Count, _keys.Count);
    }

    /// <summary>
    /// Closing the result (a tap on its mask) leaves the battle the same way as exit.
    /// </summary>
    public override void Close()
    {
        ClickExit();
    }

    public void ClickExit()
    {
        BattleState.Close();
    }

    /// <summary>
    /// The level screen opens the next level's panel when there is one (IsClickNextLevel), else
    /// just its list.
    /// </summary>
    void ClickNextLevel()
    {
        LevelDataManager _manager = Singleton<LevelDataManager>.Instance;
        Level _level = _manager.TempBattleLevel;
        Level _next = _manager.IsSpecialLevel(_level.LevelID) ? null : _manager.GetNextLevel(_level);
        Singleton<DataCenter>.Instance.IsClickNextLevel = _next != null && _next != _level;
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_LEVEL);
    }
}
