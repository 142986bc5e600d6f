/*
 * Each Send call runs at once as a direct call into one Local singleton, whose handler does the
 * work and applies the result, and returns nothing to the caller. The client does no checks of its
 * own; costs, counts and items pass through unchanged. Real-money goods are the only requests that
 * leave the process: they go to the platform's Pay, and the store's answer comes back through
 * OnRechargeResult or OnRestorePurchase. Those two calls map the store's good id back onto a
 * recharge row or a shop entry before anything is granted.
 */
using LorbeVik;
using Local;

/// <summary>
/// The client's side of every request: each Send call hands the request to the Local server manager
/// that handles it; the On calls take the store's replies.
/// </summary>
public class CClientSendMessage : Singleton<CClientSendMessage>
{
    #region Login
    public void SendLogin()
    {
        // Two handlers run for one login: the player is created first, then the weapon statistics
        // are counted.
        Singleton<ServerLoginManager>.Instance.HandlerCreatePlayer();
        // The weapon counts of the loaded pack, which the weapon achievements and tasks read.
        Singleton<ServerEquipManager>.Instance.InitWeaponStatistics();
    }
    #endregion

    #region Player
    public void SendHangarAddLv(EHangerAttributeType _type)
    {
        // Only the attribute type is sent; the handler works out the level and cost.
        Singleton<ServerPlayerManager>.Instance.HandleHeroAddLv(_type);
    }

    public void SendRechargeEnergy(int _value, int _cost)
    {
        // Value and cost are passed on as given; the client checks neither the balance nor the
        // sign.
        Singleton<ServerPlayerManager>.Instance.HandleRechargeEnergy(_value, _cost);
    }

    public void SendRechargeGold(int _add_gold, int _cost)
    {
        Singleton<ServerPlayerManager>.Instance.HandleRechargeGold(_add_gold, _cost);
    }

    public void SendWatchAdDiamond(int _reward_item_id)
    {
        Singleton<ServerPlayerManager>.Instance.HandleWatchAdDiamond(_reward_item_id);
    }
    #endregion

    #region Equip
    public void SendRemoveAllWeapon()
    {
        Singleton<ServerEquipManager>.Instance.HandleRemoveAllWeapon();
    }

    /// <summary>
    /// Equip requests hand over the ItemActor itself, not an id, so the handler works on the
    /// client's own item object.
    /// </summary>
    public void SendEquipWeapon(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleEquipWeapon(_item);
    }

    public void SendRemoveWeapon(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleRemoveWeapon(_item);
    }

    public void SendSellWeapon(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleSellWeapon(_item);
    }

    public void SendSellItem(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleSellItem(_item);
    }

    public void SendResolveWeapon(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleResolveWeapon(_item);
    }

    public void SendAdvancedWeapon(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleAdvancedWeapon(_item);
    }

    public void SendInnovatWeapon(ItemActor _item)
    {
        Singleton<ServerEquipManager>.Instance.HandleInnovatWeapon(_item);
    }

    /// <summary>
    /// _add is forwarded as is; how much it raises the weapon is up to the handler.
    /// </summary>
    public void SendIntentifyWeapon(ItemActor _item, int _add)
    {
        Singleton<ServerEquipManager>.Instance.HandleIntentifyWeapon(_item, _add);
    }

    public void SendInlayGem(ItemActor _equip, ItemActor _gem, int _pos)
    {
        // _pos is the gem slot on the equipment; the same slot index is used by SendRemoveGem.
        Singleton<ServerEquipManager>.Instance.HandleInlayGem(_equip, _gem, _pos);
    }

    public void SendRemoveGem(ItemActor _equip, int _pos)
    {
        Singleton<ServerEquipManager>.Instance.HandleRemoveGem(_equip, _pos);
    }

    public void SendCompoundSameGem(int _item_id, int _count)
    {
        // _item_id and _count name the gem and how many to combine; the handler checks the stock.
        Singleton<ServerEquipManager>.Instance.HandleCompoundSameGem(_item_id, _count);
    }

    public void SendUseStuff(int _item_id, int _count)
    {
        Singleton<ServerEquipManager>.Instance.HandleUseStuff(_item_id, _count);
    }

    public void SendUseGift(int _item_id, int _count)
    {
        Singleton<ServerEquipManager>.Instance.HandleUseGift(_item_id, _count);
    }
    #endregion

    #region Shop
    /// <summary>
    /// Goods paid in real money go to the store; they are granted only when its paid reply comes back
    /// (OnRechargeResult). Other goods are handled at once.
    /// </summary>
    public void SendBuyGood(ShopData _data)
    {
        // A null shop entry is dropped silently, with no reply.
        if (_data == null)
        {
            return;
        }
        // For money goods nothing is granted here; the early return keeps HandleBuyGood from
        // running before the store answers.
        if (_data.RechagerType == EShopRechagerType.Rmb)
        {
            SingletonMono<Platform>.Instance.Agent.Pay(_data.GoodID);
            return;
        }
        Singleton<ServerEquipManager>.Instance.HandleBuyGood(_data);
    }

    /// <summary>
    /// The store's paid reply: the id is the one Pay sent, a gem pack's or a good's.
    /// </summary>
    public void OnRechargeResult(string _good_id)
    {
        int _id;
        // An id that is not a whole number is dropped, so neither table below is searched; for
        // example "12a" is ignored.
        if (!int.TryParse(_good_id, out _id))
        {
            return;
        }
        // A linear scan in which the first recharge row with a matching good_id wins and returns.
        // An id found in both tables is therefore handled only as a recharge, never as a shop
        // good.
        foreach (CSVRecharge _recharge in CSVRecharge.data_list.Values)
        {
            if (_recharge.good_id == _id)
            {
                Singleton<ServerPlayerManager>.Instance.HandleRechageMoney1(_recharge);
                return;
            }
        }
        // The shop lookup takes the original string, not the parsed number.
        ShopData _data = Singleton<ShopDataManager>.Instance.GetShopDataByGoodID(_good_id);
        if (_data != null)
        {
            Singleton<ServerEquipManager>.Instance.HandleBuyGood(_data);
        }
    }

    public void OnRestorePurchase(string _good_id)
    {
        // A restored purchase uses the same good-id lookup; an id with no shop entry is ignored.
        ShopData _data = Singleton<ShopDataManager>.Instance.GetShopDataByGoodID(_good_id);
        if (_data != null)
        {
            Singleton<ServerEquipManager>.Instance.HandleRestorePurchase(_data);
        }
    }

    public void OnKTplayGetRewards(int _rewards_id, int _rewards_value, string _rewards_name)
    {
        // The reward id and value go straight to the item grant as item id and count.
        Singleton<ServerEquipManager>.Instance.HandleGetItems(_rewards_id, _rewards_value);
    }
    #endregion

    #region Endless
    public void SendBuyEndLessItem(EEndLessBuyItemType _type)
    {
        Singleton<ServerEquipManager>.Instance.BuyEndLessItem(_type);
    }

    public void SendBuyEndLessFreeWish()
    {
        Singleton<ServerEquipManager>.Instance.BuyEndLessFreeWish();
    }
    #endregion

    #region Level
    public void SendCreateLevel()
    {
        // Level creation takes no arguments; the level manager builds the level data itself.
        Singleton<ServerLevelManager>.Instance.HandlerCreateLevel();
    }

    public void SendBuySweepCard()
    {
        Singleton<ServerLevelManager>.Instance.HandleBuySweepCard();
    }

    public void SendSweepLevel(Level _level)
    {
        Singleton<ServerLevelManager>.Instance.HandleSweepLevel(_level);
    }

    public void SendRechargeLimitTimes(Level _level)
    {
        Singleton<ServerLevelManager>.Instance.HandleRechargeLimitTimes(_level);
    }

    public void SendGetChapterReward(ELevelType _mode, int _chapter)
    {
        Singleton<ServerLevelManager>.Instance.HandleGetChapterReward(_mode, _chapter);
    }

    public void SendGetStarReward(ELevelType _mode, int _chapter, int _index)
    {
        Singleton<ServerLevelManager>.Instance.HandleGetStarReward(_mode, _chapter, _index);
    }
    #endregion

    #region Battle
    public void SendCreateNormalBattle(Level _level)
    {
        // A normal battle is created from the chosen Level, while the endless battle below needs
        // no level.
        Singleton<ServerBattleManager>.Instance.HandleCreateBattle(_level);
    }

    public void SendCreateEndlessBattle()
    {
        Singleton<ServerBattleManager>.Instance.HandleCreateEndlessBattle();
    }

    public void SendBattleResult(bool _is_win)
    {
        // _is_win is the only battle data sent; the battle manager reads the rest itself.
        Singleton<ServerBattleManager>.Instance.HandleBattleResult(_is_win);
    }

    public void SendEndlessBattleResult()
    {
        Singleton<ServerBattleManager>.Instance.HandleEndlessBattleResult();
    }

    public void SendEndlessBattlePhaseResult()
    {
        // Reports the end of one endless phase, as opposed to SendEndlessBattleResult, which
        // reports the whole run.
        Singleton<ServerBattleManager>.Instance.HandleEndlessBattlePhaseResult();
    }

    public void SendBattleBuyLife()
    {
        Singleton<ServerBattleManager>.Instance.HandleBattleBuyLife();
    }

    public void SendWatchAdBuyLife()
    {
        Singleton<ServerBattleManager>.Instance.HandleWatchAdBuyLife();
    }
    #endregion

    #region Task
    public void SendGetTaskReward(TaskData _data)
    {
        // Task and achievement rewards pass their data objects straight through.
        Singleton<ServerTaskManager>.Instance.HandleGetReward(_data);
    }

    public void SendGetAchieveReward(AchievementData _data)
    {
        Singleton<ServerTaskManager>.Instance.HandleAchieveGetReward(_data);
    }

    public void SendEarnGameAchievement(EGameAchievementType _type)
    {
        Singleton<ServerTaskManager>.Instance.HandleEarnGameAchievement(_type);
    }
    #endregion
}
