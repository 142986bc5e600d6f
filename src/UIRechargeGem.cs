using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gem packs of recharge.csv, each paid through the store, and the free gems an advert gives a
/// few times a day (the count and waits of Free_Good_CD, the reward item of Free_Good_Reward).
/// </summary>
public class UIRechargeGem : SingletonUI<UIRechargeGem>
{
    private const float Cell_Width = 260f;

    private UIRechargeGemMono mono;
    private List<Lib_Recharge> recharge_list = new List<Lib_Recharge>();
    /// <summary>
    /// Set while this window's advert plays, since other windows raise the same finish event.
    /// </summary>
    private bool is_wait_watch_ad;

    public UIRechargeGem()
    {
        assetName = "UI_RechargeGem";
        type = EUIType.None;
        IsMain = true;
        IsNeedMask = true;
        IsNeedMaskClose = true;
        appear_type = EUIAppearType.TransformBig;
    }

    public UIRechargeGemMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIRechargeGemMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIRechargeGemMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_close, Close);
        Register(mono.button_watch_ad, ClickWatchAd);
        mono.obj_recharge_temp.SetActive(false);

        List<CSVRecharge> _list = new List<CSVRecharge>(CSVRecharge.data_list.Values);
        _list.Sort((a, b) => a.id.CompareTo(b.id));
        for (int i = 0; i < _list.Count; i++)
        {
            GameObject _go = UnityEngine.Object.Instantiate(mono.obj_recharge_temp);
            _go.name = string.Format("recharge_{0}", _list[i].id);
            _go.SetActive(true);
            RectTransform _rect = _go.GetComponent<RectTransform>();
            Utility.SetRectTransformToParent(_rect, mono.rect_recharge_content);
            _rect.anchoredPosition = new Vector2(Cell_Width * i, 0f);
            Lib_Recharge _lib = _go.GetComponent<Lib_Recharge>();
            _lib.Init(_list[i]);
            recharge_list.Add(_lib);
        }
        Vector2 _size = mono.rect_recharge_content.sizeDelta;
        _size.x = _list.Count * Cell_Width;
        mono.rect_recharge_content.sizeDelta = _size;

        RefreshWatchAd();
        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {
        // The wait before the next free gems runs out while the window is open.
        if (!mono.button_watch_ad.enabled && IsAdReady())
        {
            RefreshWatchAd();
        }
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.BuyGemSucces += RefreshRecharge;
            Singleton<EventManager>.Instance.RefreshGoodPrice += RefreshPrice;
            Singleton<EventManager>.Instance.RefreshWatchAd += RefreshWatchAd;
            Singleton<EventManager>.Instance.WatchAdFinished += OnWatchAdFinished;
        }
        else
        {
            Singleton<EventManager>.Instance.BuyGemSucces -= RefreshRecharge;
            Singleton<EventManager>.Instance.RefreshGoodPrice -= RefreshPrice;
            Singleton<EventManager>.Instance.RefreshWatchAd -= RefreshWatchAd;
            Singleton<EventManager>.Instance.WatchAdFinished -= OnWatchAdFinished;
        }
    }

    /// <summary>
    /// A bought pack gives its repeat amount from now on.
    /// </summary>
    private void RefreshRecharge()
    {
        for (int i = 0; i < recharge_list.Count; i++)
        {
            recharge_list[i].RefreshUI();
        }
    }

    private void RefreshPrice()
    {
        for (int i = 0; i < recharge_list.Count; i++)
        {
            recharge_list[i].RefreshPrice();
        }
    }

    #region Free gems
    /// <summary>
    /// An advert can be shown, today's free gems are not used up and the wait after the last is over.
    /// </summary>
    private bool IsAdReady()
    {
        Player _player = Global.MyPlayer;
        return SingletonMono<LorbeVik.Platform>.Instance.AdAvailable
            && _player.TodayAdDiamondTimes < _player.ADTotalTimes
            && DateTime.Now >= _player.NextRefreshAdTimes;
    }

    private void RefreshWatchAd()
    {
        Player _player = Global.MyPlayer;
        mono.text_watch_ad_times.text = string.Format("{0}/{1}", Mathf.Max(0, _player.ADTotalTimes - _player.TodayAdDiamondTimes), _player.ADTotalTimes);
        Singleton<UITool>.Instance.SetButtonActive(mono.button_watch_ad, IsAdReady(), EAudioClip.ButtonClick);
    }

    private void ClickWatchAd()
    {
        if (!IsAdReady())
        {
            return;
        }
        is_wait_watch_ad = true;
        SingletonMono<LorbeVik.Platform>.Instance.Agent.SendWatchAD(1);
    }

    private void OnWatchAdFinished()
    {
        if (!is_wait_watch_ad)
        {
            return;
        }
        is_wait_watch_ad = false;
        Singleton<CClientSendMessage>.Instance.SendWatchAdDiamond(CSVHelper.GetSettingIntValue(ESettingType.Free_Good_Reward));
    }
    #endregion
}
