/*
 * Buys goods from the world screen and the player bar, then checks gems, gold, energy, item counts
 * and buy counts. Gem and gold prices are paid at the press. Purchases for real money wait for a
 * JSON reply, which Sdk hands to the platform's SDK_CallBack. Good finds a good by id in the
 * novice gift or the secret shop list, and a restart shows which counts were saved.
 */
using Local;
using Xunit;

/// <summary>
/// Buying from the world screen. The store never answers here: only the test's own SDK replies pay
/// for a money good or a gem pack, restore one, or finish an advert.
/// </summary>
public class ShopTests
{
    private static void Sdk(string _json)
    {
        SingletonMono<LorbeVik.Platform>.Instance.SDK_CallBack(_json);
    }

    private static ShopData Good(int _id)
    {
        ShopDataManager _shop = Singleton<ShopDataManager>.Instance;
        // The novice gift is checked first; an id found in neither gives null.
        return _shop.NoviceGift.ID == _id ? _shop.NoviceGift : _shop.SecretShopList.Find(d => d.ID == _id);
    }

    [Fact]
    public void AGemPricedGoodIsPaidInGemsGrantedAndCounted()
    {
        GameHost.BootToWorld();
        Player _player = Global.MyPlayer;
        GameHost.Press("button_shop");
        GameHost.Press("button_secret_shop");

        // The secret crate costs 200: with 100 gems it is refused and the gem packs are offered.
        GameHost.Press("button_buy_6");
        Assert.Equal(100, _player.Money1);
        // A refused buy leaves the good's buy count at zero.
        Assert.Equal(0, Good(6).BuyCount);
        GameHost.Press("button_confirm");
        Assert.NotNull(SingletonUI<UIRechargeGem>.Instance);

        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(200);
        GameHost.Press("button_buy_6");
        // 300 gems less the 200 price leaves 100.
        Assert.Equal(100, _player.Money1);
        // The crate gives one of these two items, so their sum is checked.
        Assert.Equal(1, _player.GetItemNum(70101) + _player.GetItemNum(310103));
        Assert.NotNull(SingletonUI<UIOwnItem>.Instance);

        GameHost.Restart();
        Assert.Equal(1, Good(6).BuyCount);
    }

    [Fact]
    public void GemPacksAndMoneyGoodsComeOnlyWithAPaidReply()
    {
        GameHost.BootToWorld();
        Player _player = Global.MyPlayer;
        GameHost.Press("button_add_money1");
        GameHost.Press("button_pay_1");
        GameHost.Press("button_buy");   // the novice gift, paid in money
        GameHost.Run(1f);
        // Pressing buy alone pays nothing until a reply comes.
        Assert.Equal(100, _player.Money1);
        Assert.Equal(0, Good(1).BuyCount);

        // 60 gems: the first buy gives 120, a later one 60.
        Sdk("{\"type\":\"888\",\"orderID\":\"101\",\"sign\":\"s\"}");
        Assert.Equal(220, _player.Money1);
        Sdk("{\"type\":\"888\",\"orderID\":\"101\",\"sign\":\"s\"}");
        Assert.Equal(280, _player.Money1);
        // Both replies count as payments, though they carry the same order id.
        Assert.Equal(2, _player.PayCount);

        Sdk("{\"type\":\"888\",\"orderID\":\"201\",\"sign\":\"s\"}");
        Assert.Equal(1, Good(1).BuyCount);
        // The novice gift's reply adds 300 gems (280 to 580) and its item.
        Assert.Equal(580, _player.Money1);
        Assert.Equal(1, _player.GetItemNum(20201));
    }

    [Fact]
    public void ARestoreGrantsAGoodOnlyUnderItsLimit()
    {
        GameHost.BootToWorld();
        Player _player = Global.MyPlayer;
        GameHost.Press("button_shop");
        GameHost.Press("button_restore");
        Assert.Equal(100, _player.Money1);

        Sdk("{\"type\":\"1012\",\"productID\":\"gift_novice\"}");
        Assert.Equal(400, _player.Money1);
        // At the gift's limit, a second restore adds nothing; the gem pack's restore adds nothing
        // either.
        Sdk("{\"type\":\"1012\",\"productID\":\"gift_novice\"}");
        Sdk("{\"type\":\"1012\",\"productID\":\"gems_60\"}");
        Assert.Equal(400, _player.Money1);
        Assert.Equal(1, Good(1).BuyCount);
    }

    [Fact]
    public void EnergyAndGoldAreBoughtWithGemsFromThePlayerBar()
    {
        GameHost.BootToWorld();
        Player _player = Global.MyPlayer;
        Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(-10);
        int _energy = _player.Energy;
        GameHost.Press("button_add_energy");
        GameHost.Press("button_confirm");
        // 60 energy costs 50 of the 100 gems.
        Assert.Equal(_energy + 60, _player.Energy);
        Assert.Equal(50, _player.Money1);

        // Full energy is refused before any gem is spent.
        GameHost.Press("button_add_energy");
        GameHost.Press("button_confirm");
        Assert.Equal(50, _player.Money1);
        GameHost.Run(0.5f);
        // Closes the refusal message.
        GameHost.Press("button_confirm");

        GameHost.Press("button_add_money3");
        GameHost.Press("button_confirm");
        // The gold buy spends the last 50 gems.
        Assert.Equal(0, _player.Money1);
        Assert.Equal(7000, _player.Money3);

        // Too few gems: the gem packs are offered.
        GameHost.Press("button_add_money3");
        GameHost.Press("button_confirm");
        GameHost.Run(0.5f);
        // The first confirm meets too few gems; the second, on the prompt that follows, opens the
        // gem packs.
        GameHost.Press("button_confirm");
        Assert.NotNull(SingletonUI<UIRechargeGem>.Instance);
        Assert.Equal(7000, _player.Money3);
    }

    [Fact]
    public void AnAdvertGivesItsRewardOnlyWhenTheAdServiceReportsItWatched()
    {
        GameHost.BootToWorld();
        Player _player = Global.MyPlayer;
        GameHost.Press("button_add_money1");
        Sdk("{\"type\":\"1020\",\"hasAvailableAds\":\"true\"}");
        // A watched reply before the advert was asked for gives nothing.
        Sdk("{\"type\":\"1010\"}");
        Assert.Equal(100, _player.Money1);

        GameHost.Press("button_watch_ad");
        Assert.Equal(100, _player.Money1);
        Sdk("{\"type\":\"1010\"}");
        Assert.Equal(600, _player.Money1);
        // The reward adds 500 gems and counts one advert for today.
        Assert.Equal(1, _player.TodayAdDiamondTimes);
    }

    [Fact]
    public void AKTplayRewardReplyGrantsItsItems()
    {
        GameHost.BootToWorld();
        Sdk("{\"type\":\"1023\",\"rewardsID\":\"540101\",\"rewardsValue\":\"2\",\"rewardsName\":\"card\"}");
        // The reply's item id is the sweep card, granted two at once.
        Assert.Equal(2, Global.MyPlayer.GetItemNum(UILevelExplain.SWEEP_CARD_ID));
    }
}
