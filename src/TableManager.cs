/// <summary>
/// Loads every table at login. The translation tables come first, since the other tables
/// translate their language cells while they load.
/// </summary>
public class TableManager : Singleton<TableManager>
{
    /// <summary>
    /// Past the two translation tables the order is alphabetical by table name. A new table must
    /// still load below the translation loads so that its language cells find their translations.
    /// </summary>
    public void Init()
    {
        CSVTranslation_English.Load();
        CSVTranslation_ZH_Hant.Load();

        CSVAchieve.Load();
        CSVAchieve_google_play.Load();
        CSVCombo.Load();
        CSVDrop_item.Load();
        CSVEndless_buy.Load();
        CSVEndless_reward.Load();
        CSVExp.Load();
        CSVGame_center.Load();
        CSVGuide.Load();
        CSVHandbook.Load();
        CSVHelp.Load();
        CSVHero.Load();
        CSVHero_hanger.Load();
        CSVItem.Load();
        CSVLevel.Load();
        CSVLevel_formation.Load();
        CSVLevel_tactics.Load();
        CSVLevel_tips.Load();
        CSVLevel_trap.Load();
        CSVMap_element.Load();
        CSVMap_element_property.Load();
        CSVMap_speed.Load();
        CSVMonster.Load();
        CSVMonster_manual.Load();
        CSVMonster_property.Load();
        CSVOpenning.Load();
        CSVRecharge.Load();
        CSVRecharge_info.Load();
        CSVSetting.Load();
        CSVShake.Load();
        // ShopDataManager builds its goods from CSVStore.data_list, so its InitLogin_Data or
        // Load_Data finds goods only after this load.
        CSVStore.Load();
        CSVStory.Load();
        CSVSystem_unlock.Load();
        CSVTask.Load();
        CSVText.Load();
        CSVWeapon.Load();
        CSVWeapon_formula.Load();
    }
}
