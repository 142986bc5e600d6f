/// <summary>
/// Asset ids (Resources "Asset/<id>") of the common battle prefabs. The pickups share drop_item.csv's
/// rule: prefab 7100000 + the EDropItemType value.
/// </summary>
public enum ComID
{
    prefab_Base_Explosion = 5002001,
    VFX_Battle_JF4B = 5002002,
    VFX_dp_01 = 5002003,
    VFX_dl_05 = 5002004,
    prefab_Common_ItemGem = 7100000 + (int)EDropItemType.gem,
    prefab_Common_ItemBox = 7100000 + (int)EDropItemType.itemBox,
    prefab_Common_Aerotransport = 7200001,
    UI_Battle_Text_Normal = 8003001,
}
