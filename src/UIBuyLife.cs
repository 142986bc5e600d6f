using System;
using LorbeVik;

/// <summary>
/// The revive offer when the hero falls: pay the battle's revive price in gems, or watch an advert
/// (three a day), or decline. A revive resumes the paused battle and runs buySuccess_callBack; a
/// decline runs over_callBack, which ends the battle.
/// </summary>
public class UIBuyLife : SingletonUI<UIBuyLife>
{
    // Advert revives allowed per day (ServerBattleManager.HandleWatchAdBuyLife leaves the check to here).
    private const int AD_REVIVE_DAY_LIMIT = 3;
    // The advert entry of the revive (IPlatform.SendWatchAD).
    private const int AD_ENTRY_REVIVE = 2;

    public Action buySuccess_callBack;
    public Action over_callBack;

    private UIBuyLifeMono mono;
    private bool wait_watch_ad = false;

    public UIBuyLife()
    {
        assetName = "UI_BuyLife";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMask = true;
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBuyLifeMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_buy, ClickBuy);
        Register(mono.button_watch_ad, ClickWatchAd);
        Register(mono.button_close, ClickClose);
        mono.text_cost.text = Global.CurBattle.GetBuyLiftCost().ToString();
        RefreshWatchAd();
        EventRegister(true);
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<BattleEventManager>.Instance.EndlessBuyLifeResult += OnBuyLifeResult;
            Singleton<EventManager>.Instance.WatchAdFinished += OnWatchAdFinished;
            Singleton<EventManager>.Instance.RefreshWatchAd += RefreshWatchAd;
        }
        else
        {
            Singleton<BattleEventManager>.Instance.EndlessBuyLifeResult -= OnBuyLifeResult;
            Singleton<EventManager>.Instance.WatchAdFinished -= OnWatchAdFinished;
            Singleton<EventManager>.Instance.RefreshWatchAd -= RefreshWatchAd;
        }
    }

    /// <summary>
    /// Advert revives left today; the count of an earlier day no longer applies.
    /// </summary>
    int GetAdReviveLeft()
    {
        Player _player = Global.MyPlayer;
        if (_player.LastAdReviveDay != DateTime.Today.ToString())
        {
            _player.TodayAdReviveTimes = 0;
        }
        return AD_REVIVE_DAY_LIMIT - _player.TodayAdReviveTimes;
    }

    void RefreshWatchAd()
    {
        mono.button_watch_ad.gameObject.SetActive(SingletonMono<Platform>.Instance.AdAvailable && GetAdReviveLeft() > 0);
    }

    void ClickBuy()
    {
        Singleton<CClientSendMessage>.Instance.SendBattleBuyLife();
    }

    void ClickWatchAd()
    {
        if (GetAdReviveLeft() <= 0)
        {
            return;
        }
        // Only an advert asked for here revives; other windows hear the same finish event.
        wait_watch_ad = true;
        SingletonMono<Platform>.Instance.Agent.SendWatchAD(AD_ENTRY_REVIVE);
    }

    void OnWatchAdFinished()
    {
        if (!wait_watch_ad)
        {
            return;
        }
        wait_watch_ad = false;
        Singleton<CClientSendMessage>.Instance.SendWatchAdBuyLife();
    }

    /// <summary>
    /// A paid or watched revive: the battle resumes and goes on from the revive.
    /// </summary>
    void OnBuyLifeResult(bool _is_success)
    {
        if (!_is_success)
        {
            return;
        }
        Action _action = buySuccess_callBack;
        ForceClose();
        Global.CurBattle.PauseGame(false);
        if (_action != null)
        {
            _action();
        }
    }

    void ClickClose()
    {
        Action _action = over_callBack;
        ForceClose();
        if (_action != null)
        {
            _action();
        }
    }
}
