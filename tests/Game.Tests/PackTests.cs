/*
 * Puts items into the player's pack through the server equip manager or an SDK callback. They are
 * then worked through the world screen's pack buttons or the player's own methods. Each test
 * checks the item counts, gems and windows that follow a use, a compound, a reward reply, a
 * restart with no weapon owned, or a removal by id.
 */
using Local;
using Xunit;

/// <summary>
/// The pack as the player works it from the world screen: tabs, a selected cell, and its actions.
/// </summary>
public class PackTests
{
    private const int GemPack = 610201;     // gift: 500 gems and a Fire rate gem Lv2, sure
    private const int FireGem1 = 310101;    // compounds into FireGem2
    private const int FireGem2 = 310102;
    private const int WeaponPart = 410101;

    private static void OpenPackWith(int _item_id, int _num)
    {
        GameHost.BootToWorld();
        Singleton<ServerEquipManager>.Instance.HandleAddItem(_item_id, _num);
        GameHost.Press("button_pack");
        GameHost.Run(0.5f);
    }

    [Fact]
    public void UsingAGiftGrantsItsRewardsAndIntroducesTheNewGem()
    {
        OpenPackWith(GemPack, 1);
        int _gems = Global.MyPlayer.Money1;
        GameHost.Press("button_column_consumable");
        GameHost.Run(0.1f);
        // The consumable tab must be showing before the cell is pressed, hence the short run
        // above.
        GameHost.Press("button_cell");
        GameHost.Press("button_use");

        Assert.Equal(0, Global.MyPlayer.GetItemNum(GemPack));
        Assert.Equal(_gems + 500, Global.MyPlayer.Money1);
        Assert.Equal(1, Global.MyPlayer.GetItemNum(FireGem2));
        Assert.NotNull(SingletonUI<UIOwnItem>.Instance);
        GameHost.RunUntil(() => SingletonUI<UINewItemIntroduce>.Instance != null, 3f);
    }

    [Fact]
    public void ThreeSameGemsCompoundIntoTheNextAndFewerAreRefused()
    {
        // With four gems, one compound takes three and leaves one, too few for the second compound
        // below.
        OpenPackWith(FireGem1, 4);
        GameHost.Press("button_cell");
        GameHost.Press("button_compound");
        Assert.Equal(1, Global.MyPlayer.GetItemNum(FireGem1));
        Assert.Equal(1, Global.MyPlayer.GetItemNum(FireGem2));

        // Lets the pack redraw before its cell is pressed again.
        GameHost.Run(0.1f);
        GameHost.Press("button_cell");
        GameHost.Press("button_compound");
        Assert.Equal(1, Global.MyPlayer.GetItemNum(FireGem1));
        Assert.Equal(1, Global.MyPlayer.GetItemNum(FireGem2));
    }

    [Fact]
    public void ACommunityRewardOfSeveralItemsPutsThemAllInThePack()
    {
        GameHost.BootToWorld();
        // The callback's reward fields name the part and its count as strings.
        SingletonMono<LorbeVik.Platform>.Instance.SDK_CallBack("{\"type\":\"1023\",\"rewardsID\":\"410101\",\"rewardsValue\":\"3\",\"rewardsName\":\"parts\"}");
        Assert.Equal(3, Global.MyPlayer.GetItemNum(WeaponPart));
    }

    [Fact]
    public void AKindOfItemsSavedEmptyLoadsEmptyAndTheWeaponScreenOpens()
    {
        GameHost.BootToWorld();   // the tutorials skipped, no weapon is owned
        GameHost.Restart();
        // A kind of item saved with no entries loads as an empty list.
        Assert.Empty(Global.MyPlayer.EquipList);
        GameHost.Press("button_weapon");
        GameHost.Run(0.5f);
        Assert.NotNull(SingletonUI<UIEquipMain>.Instance);
    }

    [Fact]
    public void RemovingByIdTakesAdjacentEqualItems()
    {
        GameHost.BootToWorld();
        Singleton<ServerEquipManager>.Instance.HandleAddItem(WeaponPart, 2);

        // Both parts added at once are taken in one call, which returns true.
        Assert.True(Global.MyPlayer.RemoveItemInPack(WeaponPart, 2));
        Assert.Equal(0, Global.MyPlayer.GetItemNum(WeaponPart));
    }
}
