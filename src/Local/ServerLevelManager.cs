/*
 * Runs level actions for the local game: switching to the level state, unlocking and passing
 * levels with their rewards, buying challenge resets and sweep cards, sweeping a level with random
 * drops, and claiming star and chapter rewards. Level data comes from the LevelDataManager
 * singleton and the player from Global.MyPlayer. Gold, experience and diamonds go through
 * ServerPlayerManager, so achievements and refreshes fire, and items go through
 * ServerEquipManager. Each action ends with EventManager notifications or a UI so the screens show
 * the new state.
 */
using LorbeVik;
using System.Collections.Generic;
using UnityEngine;

namespace Local
{
/// <summary>
/// Holds no fields; every change lands in other singletons, and callers reach it through
/// Singleton&lt;ServerLevelManager&gt;.Instance.
/// </summary>
public class ServerLevelManager : Singleton<ServerLevelManager>
{
    public ServerLevelManager()
    {
    }

    /// <summary>
    /// Only asks StateTransform to switch to STATE_LEVEL; no level data is read or changed here.
    /// </summary>
    public void HandlerCreateLevel()
    {
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_LEVEL);
    }


    /// <summary>
    /// 作弊，当前模式下，一直通过关卡，并设置最大星级
    /// </summary>
    /// <param name="_isIgnorePass">无视通过状态</param>
    public void CheatLevel(int _levelID, bool _isIgnorePass)
    {
        // Uses the level type currently selected in LevelDataManager.
        CheatLevel(_levelID, Singleton<LevelDataManager>.Instance.LevelType, _isIgnorePass);
    }

    /// <summary>
    /// Walks the levels of one type in list order. Every level whose ID is below _levelID is passed
    /// and rewarded, and the target is unlocked and made current. For example, with levels 1 to 6
    /// all Locked, _levelID 5 and _isIgnorePass false: levels 1 to 4 are passed, level 5 is
    /// unlocked and made current, and the loop stops before 6. If the target is not Locked, the
    /// loop runs on to the end, nothing more changes, and the current level ID stays as it was.
    /// </summary>
    private void CheatLevel(int _levelID, ELevelType _type, bool _isIgnorePass)
    {
        List<Level> levelList = Singleton<LevelDataManager>.Instance.GetAllLevelList(_type);
        for (int i = 0; i < levelList.Count; i++)
        {
            Level level = levelList[i];

            // Without _isIgnorePass, already passed levels are skipped, so their rewards are not
            // granted a second time. With it, they are passed and rewarded again.
            if (!_isIgnorePass && level.LevelState == ELevelStateType.Pass)
            {
                continue;
            }

            // The test compares IDs, not list positions, so list order only decides when the break
            // is reached.
            if (level.LevelID < _levelID)
            {
                level.SetLevelState(ELevelStateType.UnLock);
                level.SetStar(100000, 0.80f);
                Singleton<LevelDataManager>.Instance.PassLevel(level);

                // Grants the level's gold, experience, first-pass items and one of each drop item.
                CheatGetLevelReward(level);
            }
            else if (level.LevelID == _levelID && level.LevelState == ELevelStateType.Lock)
            {
                level.SetLevelState(ELevelStateType.UnLock);
                Singleton<LevelDataManager>.Instance.SetCurLevelID(_type, _levelID);
                break;
            }
        }

    }

    /// <summary>
    /// Passes and rewards every level of the type with no state check, so each call grants all the
    /// rewards again. The current level ID is then set to the list count; for 30 levels it is 30.
    /// </summary>
    public void CheatAllLevel(ELevelType _type)
    {
        List<Level> levelList = Singleton<LevelDataManager>.Instance.GetAllLevelList(_type);
        for (int i = 0; i < levelList.Count; i++)
        {
            Level level = levelList[i];
            level.SetStar(100000, 0.80f);
            Singleton<LevelDataManager>.Instance.PassLevel(level);

            CheatGetLevelReward(level);
        }
        Singleton<LevelDataManager>.Instance.SetCurLevelID(_type, levelList.Count);
    }

    public void CheatCharp(int _charpID)
    {
        // The chapter lookup uses _charpID + 1, so for _charpID 2 every level with an ID below the
        // first level of chapter 3 is passed.
        Level level = Singleton<LevelDataManager>.Instance.GetChapterFirstLevel(ELevelType.Normal, _charpID + 1);
        if (level == null)
        {
            // An unknown chapter is logged and nothing changes.
            Debug.LogError("该章节不存在：" + _charpID);
            return;
        }
        CheatLevel(level.LevelID, false);
        // A flat 200 experience and 80000 gold are added once per call, on top of the rewards for
        // each level.
        Singleton<ServerPlayerManager>.Instance.HandleAddExp(200);
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(80000);
    }

    /// <summary>
    /// Needs a player. Gold and experience go through ServerPlayerManager. First-pass rewards are
    /// added with their Num and marked in NewItemIntroDataManager. Each drop list entry adds
    /// exactly one item, whatever its drop rate.
    /// </summary>
    public void CheatGetLevelReward(Level _level)
    {
        Player player = Global.MyPlayer;
        if (player == null)
        {
            // With no player, nothing is granted.
            Debug.LogError(string.Empty);
            return;
        }

        // 金币，经验
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(_level.Gold);
        Singleton<ServerPlayerManager>.Instance.HandleAddExp(_level.Exp);

        // 初次通过奖励
        for (int i = 0; i < _level.FirstPassRewordList.Count; i++)
        {
            RewardData rewardData = _level.FirstPassRewordList[i];
            Singleton<ServerEquipManager>.Instance.HandleAddItem(rewardData.ItemID, rewardData.Num);
            Singleton<NewItemIntroDataManager>.Instance.AddItemIntro(rewardData.ItemID, true);
        }

        // 掉落物
        for (int i = 0; i < _level.DropItemList.Count; i++)
        {
            int dropItemID = _level.DropItemList[i].item_id;
            Singleton<ServerEquipManager>.Instance.HandleAddItem(dropItemID, 1);
            Singleton<NewItemIntroDataManager>.Instance.AddItemIntro(dropItemID, true);
        }
    }

    public void ClickEnterTestLevel()
    {
        // Sets the mode to Normal before the create-battle message is sent for the level at
        // TestLevelID.
        Level level = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, Singleton<LevelDataManager>.Instance.TestLevelID);
        Singleton<LevelDataManager>.Instance.SetLevelMode(ELevelType.Normal);
        Singleton<CClientSendMessage>.Instance.SendCreateNormalBattle(level);
    }

    public void CheatJumpNestScene()
    {
        // The opening UI singleton can be absent, and this check keeps NestScene from being called
        // on null.
        if (SingletonUI<UIOpenning>.Instance != null)
        {
            SingletonUI<UIOpenning>.Instance.NestScene();
        }
    }

    public void CheatOneLevel(int _levelID)
    {
        // Looks the ID up in the current level type; an unknown ID does nothing. It neither checks
        // the pass state nor sets the current level, so repeated calls grant the rewards again.
        Level level = Singleton<LevelDataManager>.Instance.GetLevel(Singleton<LevelDataManager>.Instance.LevelType, _levelID);
        if (level != null)
        {
            level.SetLevelState(ELevelStateType.UnLock);
            level.SetStar(100000, 0.80f);
            Singleton<LevelDataManager>.Instance.PassLevel(level);

            CheatGetLevelReward(level);
        }
    }


    /// <summary>
    /// 处理充值关卡挑战次数
    /// </summary>
    public void HandleRechargeLimitTimes(Level _level)
    {
        // The price of each purchase comes from a semicolon-separated setting, indexed by the buy
        // count clamped to the last entry. For example, "10;20;50" with CurrBuyCount 4 gives index
        // 2, a price of 50.
        int resetTimesLimit = CSVHelper.GetSettingIntValue(ESettingType.Level_Reset_Times);
        string resetMoneyStr = CSVHelper.GetSettingStrValue(ESettingType.Level_Reset_Money1);
        string[] resetMoneyList = resetMoneyStr.Split(';');
        int resetIndex = Mathf.Clamp(_level.CurrBuyCount, 0, resetMoneyList.Length - 1);
        int showMoney = Utility.StrToInt(resetMoneyList[resetIndex], -1);

        Player player = Global.MyPlayer;
        if (player == null)
        {
            return;
        }
        // Once the buy count reaches Level_Reset_Times, only a tip is shown.
        if (_level.CurrBuyCount >= resetTimesLimit)
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Not_Reset_Time));
            return;
        }
        // Diamonds are checked here before HandleChangeMoney1 deducts them; the buy count rises
        // only after payment.
        if (player.Money1 >= showMoney)
        {
            // 扣钻石
            Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(-showMoney);
            SingletonMono<Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(showMoney, "购买挑战次数", -1, 1);

            // 增加购买次数
            _level.CurrBuyCount++;
            // 刷新极限挑战界面
            Singleton<EventManager>.Instance.NotifyRefreshLimitCount();
        }
        else
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Not_Enough_Gem));
        }
    }


    /// <summary>
    /// 处理购买扫荡卡
    /// </summary>
    public void HandleBuySweepCard()
    {
        // Adds one sweep card (item 540101); no currency is deducted in this method.
        Player player = Global.MyPlayer;
        if (player == null)
        {
            Debug.LogError(string.Empty);
            return;
        }

        // 获取扫荡卡
        Singleton<ServerEquipManager>.Instance.HandleAddItem(540101, 1);

        // 刷新扫荡界面
        Singleton<EventManager>.Instance.NotifyRefreshSweepCard();
    }



    /// <summary>
    /// 处理扫荡关卡
    /// </summary>
    public void HandleSweepLevel(Level _level)
    {
        // The order is: find a card, take the energy, then remove the card. A failed energy change
        // therefore keeps the card and shows the buy-energy box. A missing card returns without a
        // tip.
        Player player = Global.MyPlayer;
        if (player == null)
        {
            Debug.LogError(string.Empty);
            return;
        }

        // 扣一张扫荡卡
        ItemActor sweepCard = player.GetItem(540101);
        if (sweepCard == null)
        {
            return;
        }

        // 扣体力
        if (!player.ChangeEnegry(-_level.Energy))
        {
            Singleton<ServerPlayerManager>.Instance.NotEnoughEnergy();
            return;
        }
        player.RemoveItem(sweepCard);

        // Counts one more sweep toward the level's limit count.
        _level.CurrLimitCount++;

        //------------------埋点
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(_level.Gold);
        SingletonMono<Platform>.Instance.Agent.SendGetCurrencyGood(_level.Gold, "扫荡关卡");
        SingletonMono<Platform>.Instance.Agent.SendLevelInfo(_level.LevelShotName, _level.ID, 3, _level.Star, 0);

        // 经验
        Singleton<ServerPlayerManager>.Instance.HandleAddExp(_level.Exp);

        // 掉落物
        List<RewardData> dropItemList = new List<RewardData>();
        Dictionary<int, int> itemCountDic = new Dictionary<int, int>();
        // int Random.Range excludes its upper bound, so the + 1 makes MaxSweepNum a possible roll
        // count.
        int curSweepNum = Random.Range(_level.MinSweepNum, _level.MaxSweepNum + 1);
        List<DropItemData> dropItemDataList = _level.DropItemList;
        for (int i = 0; i < curSweepNum; i++)
        {
            // Weighted pick: the roll falls in [0, TotalRote) and is matched against cumulative
            // rate bands. With rates 30, 50 and 20, a roll of 45 lands in 30 to 79, the second
            // item. A roll at or beyond the sum of the rates matches no entry and drops nothing.
            int randomNum = Random.Range(0, _level.TotalRote);
            int paramIndex = 0;
            for (int j = 0; j < dropItemDataList.Count; j++)
            {
                // The bands are disjoint, so at most one entry matches per roll even though the
                // inner loop does not break.
                if (randomNum >= paramIndex && randomNum < paramIndex + dropItemDataList[j].rate)
                {
                    int itemID = dropItemDataList[j].item_id;
                    // Drops are granted one at a time but tallied by item ID, so the result screen
                    // shows one line per item with its count.
                    if (itemCountDic.ContainsKey(itemID))
                    {
                        itemCountDic[itemID]++;
                    }
                    else
                    {
                        itemCountDic.Add(itemID, 1);
                    }
                    Singleton<ServerEquipManager>.Instance.HandleAddItem(itemID, 1);
                }
                paramIndex += dropItemDataList[j].rate;
            }
        }
        foreach (var item in itemCountDic.Keys)
        {
            dropItemList.Add(new RewardData(ERewardType.Item, item, itemCountDic[item]));
        }

        // The result screen gets the level's full gold and experience plus the tallied drops.
        UISweepCardOver UI = Singleton<UIHandler>.Instance.CreateUI<UISweepCardOver, UISweepCardOverMono>(EUIDepth.MainFront);
        UI.Init(_level.Gold, _level.Exp, dropItemList);

        // 刷新扫荡界面
        Singleton<EventManager>.Instance.NotifyRefreshSweepCard();
        // 刷新极限挑战界面
        Singleton<EventManager>.Instance.NotifyRefreshLimitCount();
    }

    /// <summary>
    /// 处理领取关卡星级奖励
    /// </summary>
    public void HandleGetStarReward(ELevelType _mode, int _chapter, int _index)
    {
        // _index picks both the claim flag and a reward list. The list is taken by copying
        // StarRewardDic's values into a list, so _index follows the dictionary's enumeration
        // order. A reward already claimed returns with no effect.
        ChapterRewardData starData = Singleton<ChapterRewardDataManager>.Instance.GetChapterRewardData(_mode, _chapter);
        if (starData.HasGetStarReward[_index])
        {
            return;
        }
        List<RewardData> rewards = new List<List<RewardData>>(starData.StarRewardDic.Values)[_index];
        for (int i = 0; i < rewards.Count; i++)
        {
            RewardData reward = rewards[i];
            Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
        }

        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
        // The flag is set only after all items are added.
        starData.SetHasStarReward(_index);

        // The UI is created before RefreshUI is called on SingletonUI<UIOwnItem>.Instance.
        Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
        SingletonUI<UIOwnItem>.Instance.RefreshUI(rewards, null);
        Singleton<EventManager>.Instance.NotifyRefreshChapterReward();
    }


    /// <summary>
    /// 处理领取章节奖励
    /// </summary>
    public void HandleGetChapterReward(ELevelType _mode, int _chapter)
    {
        // A single flag guards the whole chapter reward; once it is set, further calls return with
        // no effect.
        ChapterRewardData chapterRewardData = Singleton<ChapterRewardDataManager>.Instance.GetChapterRewardData(_mode, _chapter);
        if (chapterRewardData.HasGetChapterReward)
        {
            return;
        }
        for (int i = 0; i < chapterRewardData.ChapterRewardList.Count; i++)
        {
            RewardData reward = chapterRewardData.ChapterRewardList[i];
            Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
        }

        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
        chapterRewardData.SetHasChapterReward();

        Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
        SingletonUI<UIOwnItem>.Instance.RefreshUI(chapterRewardData.ChapterRewardList, null);
        Singleton<EventManager>.Instance.NotifyRefreshChapterReward();
    }
}
}
