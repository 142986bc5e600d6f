/*
 * Holds one public delegate field per game event and a method that raises it. A window attaches
 * its handler to a field, and the code that changes state calls the matching method, which runs
 * the attached handlers in turn or does nothing when none are attached. The typed fields carry the
 * changed item, shop, task or achievement data, a success or open flag, or a link string to every
 * handler.
 */
using System;

/// <summary>
/// The game's events: windows add their handlers to a field, and the Notify method of the field
/// calls them (nothing happens while no handler is attached).
/// </summary>
public class EventManager : Singleton<EventManager>
{
    /// <summary>
    /// The fields are public multicast delegates: attach with += and detach with -=, since
    /// assigning with = drops every handler already attached; calling a field directly while it is
    /// empty throws NullReferenceException, which the Notify methods avoid.
    /// </summary>
    public Action RefreshPlayerInfo;
    public Action RefreshAllTaskData;
    public Action BuyGemSucces;
    /// <summary>
    /// The bool is the success flag handed in by NotifyHangarAddLv.
    /// </summary>
    public Action<bool> HangarAddLv;
    public Action RefreshWatchAd;
    public Action WatchAdFinished;
    public Action RefreshGoodPrice;
    public Action<ShopData> BuyGoodSuccess;
    public Action RefreshShopRedPoint;
    public Action RefreshPackPanel;
    /// <summary>
    /// Handlers get the item and whether equipping it succeeded, in that order.
    /// </summary>
    public Action<ItemActor, bool> EquipWeaponResult;
    public Action<ItemActor> RemoveWeaponResult;
    public Action<bool> RemoveAllWeaponResult;
    public Action<bool> SellWeaponResult;
    public Action<ItemActor> ResolveWeaponResult;
    public Action RefreshEquipPanel;
    public Action<ItemActor> RefreshItemAddLv;
    public Action RefreshGemInfo;
    /// <summary>
    /// The bool is the open flag handed to NotifyOpenEquipMainPanel.
    /// </summary>
    public Action<bool> OpenEquipMainPanel;
    public Action RefreshChapterReward;
    public Action RefreshLimitCount;
    public Action RefreshSweepCard;
    public Action<TaskData> TaskGetReward;
    public Action<AchievementData> AchieveGetReward;
    public Action RefreshJumpGuide;

    /// <summary>
    /// The community SDK has new activity, or asks to open a link; KTplayHasMessage on Platform holds the flag.
    /// </summary>
    public Action KTplayHasNotification;
    public Action<string> KTplayLink;

    /// <summary>
    /// Handlers run synchronously in the order they were attached; if one throws, the ones after it
    /// are skipped and the exception reaches the caller. Every raising method below follows this
    /// same check-then-call pattern.
    /// </summary>
    public void NotifyRefreshPlayerInfo()
    {
        if (RefreshPlayerInfo != null)
        {
            RefreshPlayerInfo();
        }
    }

    public void NotifyRefreshAllTaskData()
    {
        if (RefreshAllTaskData != null)
        {
            RefreshAllTaskData();
        }
    }

    public void NotifyBuyGemSucces()
    {
        if (BuyGemSucces != null)
        {
            BuyGemSucces();
        }
    }

    public void NotifyHangarAddLv(bool _is_success)
    {
        if (HangarAddLv != null)
        {
            HangarAddLv(_is_success);
        }
    }

    public void NotifyRefreshWatchAd()
    {
        if (RefreshWatchAd != null)
        {
            RefreshWatchAd();
        }
    }

    public void NotifyWatchAdFinished()
    {
        if (WatchAdFinished != null)
        {
            WatchAdFinished();
        }
    }

    public void NotifyRefreshGoodPrice()
    {
        if (RefreshGoodPrice != null)
        {
            RefreshGoodPrice();
        }
    }

    /// <summary>
    /// Every handler receives the same _data argument the caller passed.
    /// </summary>
    public void NotifyBuyGoodSuccess(ShopData _data)
    {
        if (BuyGoodSuccess != null)
        {
            BuyGoodSuccess(_data);
        }
    }

    public void NotifyRefreshShopRedPoint()
    {
        if (RefreshShopRedPoint != null)
        {
            RefreshShopRedPoint();
        }
    }

    public void NotifyRefreshPackPanel()
    {
        if (RefreshPackPanel != null)
        {
            RefreshPackPanel();
        }
    }

    public void NotifyEquipWeaponResult(ItemActor _item, bool _is_success)
    {
        if (EquipWeaponResult != null)
        {
            EquipWeaponResult(_item, _is_success);
        }
    }

    public void NotifyRemoveWeaponResult(ItemActor _item)
    {
        if (RemoveWeaponResult != null)
        {
            RemoveWeaponResult(_item);
        }
    }

    public void NotifyRemoveAllWeaponResult(bool _is_success)
    {
        if (RemoveAllWeaponResult != null)
        {
            RemoveAllWeaponResult(_is_success);
        }
    }

    public void NotifySellWeaponResult(bool _is_success)
    {
        if (SellWeaponResult != null)
        {
            SellWeaponResult(_is_success);
        }
    }

    public void NotifyResolveWeaponResult(ItemActor _item)
    {
        if (ResolveWeaponResult != null)
        {
            ResolveWeaponResult(_item);
        }
    }

    public void NotifyRefreshEquipPanel()
    {
        if (RefreshEquipPanel != null)
        {
            RefreshEquipPanel();
        }
    }

    public void NotifyRefreshItemAddLv(ItemActor _item)
    {
        if (RefreshItemAddLv != null)
        {
            RefreshItemAddLv(_item);
        }
    }

    public void NotifyRefreshGemInfo()
    {
        if (RefreshGemInfo != null)
        {
            RefreshGemInfo();
        }
    }

    public void NotifyOpenEquipMainPanel(bool _is_open)
    {
        if (OpenEquipMainPanel != null)
        {
            OpenEquipMainPanel(_is_open);
        }
    }

    public void NotifyRefreshChapterReward()
    {
        if (RefreshChapterReward != null)
        {
            RefreshChapterReward();
        }
    }

    public void NotifyRefreshLimitCount()
    {
        if (RefreshLimitCount != null)
        {
            RefreshLimitCount();
        }
    }

    public void NotifyRefreshSweepCard()
    {
        if (RefreshSweepCard != null)
        {
            RefreshSweepCard();
        }
    }

    public void NotifyTaskGetReward(TaskData _data)
    {
        if (TaskGetReward != null)
        {
            TaskGetReward(_data);
        }
    }

    public void NotifyAchieveGetReward(AchievementData _data)
    {
        if (AchieveGetReward != null)
        {
            AchieveGetReward(_data);
        }
    }

    public void NotifyRefreshJumpGuide()
    {
        if (RefreshJumpGuide != null)
        {
            RefreshJumpGuide();
        }
    }

    /// <summary>
    /// Raises KTplayHasNotification; unlike the others its name lacks the Notify prefix, so trace
    /// it by the field name.
    /// </summary>
    public void KTplayNotification()
    {
        if (KTplayHasNotification != null)
        {
            KTplayHasNotification();
        }
    }

    /// <summary>
    /// Passes the link on unchanged to every KTplayLink handler, null included.
    /// </summary>
    public void KTplayLinkScheme(string _link)
    {
        if (KTplayLink != null)
        {
            KTplayLink(_link);
        }
    }
}
