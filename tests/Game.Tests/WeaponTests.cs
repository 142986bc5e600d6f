/*
 * Works the equipment window opened from the world screen. Items are first added to the pack, and
 * button_weapon then opens the window. GameHost.Drag with a target point is used as a drag, while
 * a short hold with no target acts as a tap. A drag from a list cell onto a plane slot installs
 * the weapon, and a drag from the slot back to the cell removes it. A tap on a cell selects the
 * weapon and opens its panel for intensify, gem inlay, advance and resolve. Each action is checked
 * for its cost and for its refusal tip.
 */
using Local;
using UnityEngine;
using Xunit;

/// <summary>
/// The plane's weapons as the player works them from the world screen: the equipment window beside
/// the plane, weapons dragged from its list onto the plane's slots (touches through the stand-in's
/// Input), and the selected weapon's actions.
/// </summary>
public class WeaponTests
{
    private const int Flak = 50101;         // advances with 3 weapon parts into 50201
    private const int Blaster = 20101;
    private const int WeaponPart = 410101;
    private const int FireGem = 310101;     // inlaid for 100 gold, taken out for 50

    /// <summary>
    /// The world with the items in the pack, the equipment window open; the first weapon's cell.
    /// </summary>
    private static Lib_Equip OpenEquipWith(params int[] _item_ids)
    {
        GameHost.BootToWorld();
        foreach (int _id in _item_ids)
        {
            Singleton<ServerEquipManager>.Instance.HandleAddItem(_id);
        }
        GameHost.Press("button_weapon");
        GameHost.Run(1f);
        return SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0).GetComponent<Lib_Equip>();
    }

    /// <summary>
    /// The equipment window with the weapon selected by a tap on its cell.
    /// </summary>
    private static ItemActor SelectWith(params int[] _item_ids)
    {
        Lib_Equip _cell = OpenEquipWith(_item_ids);
        // A 0.1 second hold with no target acts as a tap on the cell, which opens the weapon panel
        // checked below.
        GameHost.Drag(GameHost.ScreenPoint(_cell.transform), 0.1f);
        Assert.True(SingletonUI<UIEquipMain>.Instance.Mono.panel_weapon.activeSelf);
        return _cell.item;
    }

    [Fact]
    public void AWeaponDraggedOntoASlotIsEquippedAndDraggedOffIsRemoved()
    {
        Lib_Equip _cell = OpenEquipWith(Flak);
        Lib_PlaneWeaponEquip _plane = SingletonUI<UIPlane>.Instance.CurrentPlane;
        Vector2 _slot = GameHost.ScreenPoint(_plane.area_collider_list[0].transform);

        GameHost.Drag(GameHost.ScreenPoint(_cell.transform), 0.5f, _slot);
        // Each install in this class is a drop followed by a tap on the slot, and the equip checks
        // come only after both.
        GameHost.Drag(_slot, 0.1f);
        Assert.True(_cell.item.IsEquip);
        Assert.Equal(_cell.item, Assert.Single(Global.MyPlayer.FightHero.EquipList));
        Assert.Single(_plane.AllWeaponList);

        // Dragging from the slot back onto the weapon's own cell takes the weapon off the plane
        // and out of the hero's equip list.
        GameHost.Drag(_slot, 0.2f, GameHost.ScreenPoint(_cell.transform));
        Assert.False(_cell.item.IsEquip);
        Assert.Empty(Global.MyPlayer.FightHero.EquipList);
        Assert.Empty(_plane.AllWeaponList);
    }

    [Fact]
    public void TheSortListsCellsTakeTheirSizeAndATappedCellSortsTheList()
    {
        OpenEquipWith(Blaster);
        GameHost.Press("button_sort");
        GameHost.Run(0.5f);
        // The cell is found by name among every RectTransform in the scene. Tapping it sets the
        // sort label shown in text_sort.
        RectTransform _cell = System.Array.Find(Object.FindObjectsOfType<RectTransform>(), _rt => _rt.name == "cell_2");
        Assert.Equal(new Vector2(200, 50), _cell.sizeDelta);

        GameHost.Drag(GameHost.ScreenPoint(_cell), 0.1f);
        Assert.Equal("Blaster", SingletonUI<UIEquipMain>.Instance.Mono.text_sort.text);
    }

    [Fact]
    public void AWeaponTurnedInItsSlotKeepsItsAngleOverARestart()
    {
        Lib_Equip _cell = OpenEquipWith(Flak);
        Vector2 _slot = GameHost.ScreenPoint(SingletonUI<UIPlane>.Instance.CurrentPlane.area_collider_list[0].transform);
        GameHost.Drag(GameHost.ScreenPoint(_cell.transform), 0.5f, _slot);
        // The finger lifts a frame after the move, while the 0.15 s turn still runs.
        Input.SetMouse(_slot, true);
        // Holding the slot for 0.1 s and then moving the touch 100 units up turns the installed
        // weapon. The restart below checks that it settled at 90 degrees.
        GameHost.Run(0.1f);
        Input.SetMouse(_slot + new Vector2(0, 100), true);
        GameHost.Run(PlayerLoop.FrameTime);
        Input.SetMouse(_slot + new Vector2(0, 100), false);
        GameHost.Run(0.5f);

        GameHost.Restart();
        Lib_PlaneWeaponEquip.STR_WeaponAndSlot _weapon = Assert.Single(SingletonUI<UIPlane>.Instance.CurrentPlane.AllWeaponList);
        Assert.Equal(Flak, _weapon.item.ItemData.ItemID);
        // The angle is compared to one decimal place after the reload, so the turn must have been
        // stored, not only applied to the transform.
        Assert.Equal(90f, _weapon.weapon.transform.localRotation.eulerAngles.z, 1);
    }

    [Fact]
    public void ADropOnAPlaneWithNoFreeSlotIsRefusedAndOffersTheHangarWhileItIsNotBuilt()
    {
        Lib_Equip _flak = OpenEquipWith(Flak, Blaster);
        Lib_PlaneWeaponEquip _plane = SingletonUI<UIPlane>.Instance.CurrentPlane;
        GameHost.Drag(GameHost.ScreenPoint(_flak.transform), 0.5f, GameHost.ScreenPoint(_plane.area_collider_list[0].transform));
        GameHost.Drag(GameHost.ScreenPoint(_plane.area_collider_list[0].transform), 0.1f);
        Lib_Equip _blaster = SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(1).GetComponent<Lib_Equip>();

        GameHost.Drag(GameHost.ScreenPoint(_blaster.transform), 0.5f, GameHost.ScreenPoint(_plane.transform));
        // The flak already fills the plane's slot, so the drop onto the plane body is refused with
        // the tip about adding slots, and the blaster stays unequipped.
        Assert.Equal(CSVHelper.GetText(ETextType.Text_Go_Slot_Add_Lv), GameHost.Tip());
        Assert.False(_blaster.item.IsEquip);
        Assert.Equal(_flak.item, Assert.Single(Global.MyPlayer.FightHero.EquipList));
        GameHost.Press("button_confirm");
        Assert.NotNull(SingletonUI<UIHangar>.Instance);
    }

    [Fact]
    public void IntensifyTakesItsGoldAndIsRefusedWithTooLittle()
    {
        ItemActor _flak = SelectWith(Flak);
        // The change is added to the current gold, so adding 50 minus the current amount leaves
        // exactly 50, which is too little for the 100 gold intensify.
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(50 - Global.MyPlayer.Money3);
        GameHost.Press("button_intensify");
        GameHost.Press("button_intensify_confirm");
        Assert.Equal(CSVHelper.GetText(ETextType.Text_Not_Enough_Gold), GameHost.Tip());
        Assert.Equal(0, _flak.WeaponData.IntensCount);
        Assert.Equal(50, Global.MyPlayer.Money3);

        // Confirming dismisses the refusal tip. With 150 gold, the retry takes 100 and leaves 50.
        GameHost.Press("button_confirm");
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(100);
        GameHost.Press("button_intensify_confirm");
        Assert.Equal(1, _flak.WeaponData.IntensCount);
        Assert.Equal(50, Global.MyPlayer.Money3);
    }

    [Fact]
    public void AGemIsInlaidForGoldAndTakenOutBackToThePack()
    {
        ItemActor _flak = SelectWith(Flak, FireGem);
        int _gold = Global.MyPlayer.Money3;
        GameHost.Press("button_gem");
        GameHost.Press("gem_0");
        GameHost.Press("button_inlay_confirm");
        Assert.Equal(FireGem, _flak.WeaponData.GetGem(0).ItemData.ItemID);
        Assert.Equal(0, Global.MyPlayer.GetItemNum(FireGem));
        Assert.Equal(_gold - 100, Global.MyPlayer.Money3);

        GameHost.Press("button_gem");
        GameHost.Press("button_confirm");
        Assert.Null(_flak.WeaponData.GetGem(0));
        Assert.Equal(1, Global.MyPlayer.GetItemNum(FireGem));
        // The inlay costs 100 gold and takes the gem from the pack. Taking the gem out costs 50
        // more, so gold ends 150 below the start and the gem count is back to 1.
        Assert.Equal(_gold - 150, Global.MyPlayer.Money3);
    }

    [Fact]
    public void AdvanceTakesItsStuffAndIsRefusedWithTooLittle()
    {
        // Two weapon parts are one short of the three that the advance needs, so the first attempt
        // is refused and keeps both parts.
        ItemActor _flak = SelectWith(Flak, WeaponPart, WeaponPart);
        GameHost.Press("button_intensify");
        GameHost.Press("button_advanced");
        GameHost.Press("button_advanced_confirm");
        Assert.Equal(CSVHelper.GetText(ETextType.Text_Not_Enough_Stuff), GameHost.Tip());
        Assert.Equal(Flak, _flak.ItemData.ItemID);
        Assert.Equal(2, Global.MyPlayer.GetItemNum(WeaponPart));

        GameHost.Press("button_confirm");
        Singleton<ServerEquipManager>.Instance.HandleAddItem(WeaponPart);
        GameHost.Press("button_advanced");
        GameHost.Press("button_advanced_confirm");
        // The advance changes the item id on the same ItemActor and uses up all three parts.
        Assert.Equal(50201, _flak.ItemData.ItemID);
        Assert.Equal(0, Global.MyPlayer.GetItemNum(WeaponPart));
    }

    [Fact]
    public void ResolvingAnInstalledWeaponTakesItOffThePlaneForItsStuff()
    {
        Lib_Equip _cell = OpenEquipWith(Flak);
        Lib_PlaneWeaponEquip _plane = SingletonUI<UIPlane>.Instance.CurrentPlane;
        Vector2 _slot = GameHost.ScreenPoint(_plane.area_collider_list[0].transform);
        GameHost.Drag(GameHost.ScreenPoint(_cell.transform), 0.5f, _slot);
        GameHost.Drag(_slot, 0.1f);
        // This third drag taps the weapon's cell to select it, so that resolve acts on the
        // installed weapon.
        GameHost.Drag(GameHost.ScreenPoint(_cell.transform), 0.1f);
        GameHost.Press("button_resolve");
        GameHost.Press("button_confirm");

        Assert.Empty(Global.MyPlayer.GetItemList(EItemType.Weapon));
        Assert.Empty(Global.MyPlayer.FightHero.EquipList);
        Assert.Empty(_plane.AllWeaponList);
        // Resolving removes the weapon from the pack, the hero and the plane, and yields one
        // weapon part.
        Assert.Equal(1, Global.MyPlayer.GetItemNum(WeaponPart));
    }
}
