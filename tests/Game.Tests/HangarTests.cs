/*
 * Drives the hangar from the world screen. A world start gets levels 1-3 passed and its gold set,
 * and the hangar's button opens the screen. The shield's level-up is then bought or refused
 * through its confirm. Results are read from the hangar's texts, the player bar, the player's
 * attribute levels and, after a restart, the saved state.
 */
using Local;
using Xunit;

public class HangarTests
{
    /// <summary>
    /// The world screen with the given gold and level 1-3 passed, which opens the hangar
    /// (system_unlock.csv); then the hangar's button on the world screen is pressed.
    /// </summary>
    private static UIHangarMono OpenHangar(int _gold)
    {
        GameHost.BootToWorld();
        for (int i = 1; i <= 3; i++)
        {
            Singleton<LevelDataManager>.Instance.PassLevel(Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, i));
        }
        // HandleChangeMoney3 takes a change, not a total: passing the difference from the current
        // gold leaves exactly _gold, whatever the world start gave.
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(_gold - Global.MyPlayer.Money3);
        GameHost.Press("button_tech_lab");
        GameHost.RunUntil(() => SingletonUI<UIHangar>.Instance != null);
        GameHost.Run(1f);
        return SingletonUI<UIHangar>.Instance.Mono;
    }

    [Fact]
    public void GoldBuysTheNextShieldLevel()
    {
        UIHangarMono _mono = OpenHangar(1000);
        GameHost.Press("button_add_lv_shield");
        GameHost.Run(0.5f);
        // Both values in seconds (the table keeps milliseconds), and the row's cost.
        Assert.Equal("3s", _mono.text_before_value.text);
        Assert.Equal("3.5s", _mono.text_after_value.text);
        Assert.Equal("300", _mono.text_money3.text);

        GameHost.Press("button_confirm");
        GameHost.Run(0.5f);
        // 1000 less the row's cost of 300 leaves 700, which the player bar must show too.
        Assert.Equal(700, Global.MyPlayer.Money3);
        Assert.Equal(2, Global.MyPlayer.FightHero.GetAttributeLv(EHangerAttributeType.shield));
        Assert.Equal("3.5s", System.Array.Find(_mono.array_attribute, a => a.type == EHangerAttributeType.shield).text_value.text);
        Assert.Equal("700", ((UIPlayerBarMono)SingletonUI<UIPlayerBar>.Instance.GetUIMono()).text_money3.text);

        GameHost.Restart();
        Assert.Equal(2, Global.MyPlayer.FightHero.GetAttributeLv(EHangerAttributeType.shield));
    }

    [Fact]
    public void TooLittleGoldBuysNothingAndSaysSo()
    {
        // One gold short of the 300 cost: the confirm must leave gold and level untouched and show
        // the not-enough-gold message.
        OpenHangar(299);
        GameHost.Press("button_add_lv_shield");
        GameHost.Run(0.5f);
        GameHost.Press("button_confirm");
        GameHost.Run(0.5f);
        Assert.Equal(299, Global.MyPlayer.Money3);
        Assert.Equal(1, Global.MyPlayer.FightHero.GetAttributeLv(EHangerAttributeType.shield));
        Assert.Equal(CSVHelper.GetText(ETextType.Text_Not_Enough_Gold), ((UIMessageBoxMono)SingletonUI<UIMessageBox>.Instance.GetUIMono()).text_content.text);
    }
}
