/*
 * Checks what a start restores: the world screen, balances, the audio switches, regained energy
 * and the table language. Values are changed through the server managers or buttons, then
 * GameHost.Restart reloads everything from the save, so the assertions read what was written. The
 * table tests load CSV text straight into the table classes. One does this by hand, the rest by
 * reflection over their static Load, Name and data_list members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using Local;
using Xunit;

public class LoginTests
{
    [Fact]
    public void StartReachesTheWorldScreen()
    {
        GameHost.BootToWorld();
        Assert.NotNull(Global.MyPlayer);
        Assert.True(SingletonUI<UIWorldMain>.Instance.Visible);
    }

    [Fact]
    public void AChangedBalanceIsSavedAndReadBackAfterARestart()
    {
        GameHost.BootToWorld();
        int _gems = Global.MyPlayer.Money1;
        int _gold = Global.MyPlayer.Money3;
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(50);
        // A gem change writes the save at once.
        JsonData _saved = JsonMapper.ToObject(File.ReadAllText(Singleton<PersistentData>.Instance.SavePath));
        Assert.Equal(_gems + 50, (int)_saved["PlayerData"]["money1"]);

        // The gold change is only checked after the restart, through both the player and the
        // player bar's text.
        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(-300);
        GameHost.Restart();
        Assert.Equal(_gems + 50, Global.MyPlayer.Money1);
        Assert.Equal(_gold - 300, Global.MyPlayer.Money3);
        Assert.Equal((_gold - 300).ToString(), ((UIPlayerBarMono)SingletonUI<UIPlayerBar>.Instance.GetUIMono()).text_money3.text);
    }

    [Fact]
    public void TheWorldsMusicAndSoundSwitchesAreSavedAndReadBackAfterARestart()
    {
        GameHost.BootToWorld();
        // One press turns the music off and leaves the sound on.
        GameHost.Press("button_music");
        GameHost.Restart();
        AudioManager _audio = SingletonMono<AudioManager>.Instance;
        Assert.False(_audio.IsPlayBG);
        Assert.True(_audio.IsPlaySE);

        // Each switch toggles alone: the music comes back on, and only the sound goes off.
        GameHost.Press("button_music");
        GameHost.Press("button_sound");
        Assert.True(_audio.IsPlayBG);
        Assert.False(_audio.IsPlaySE);
    }

    [Fact]
    public void AnEnergyPointTheTimerGaveBackIsNotCountedAgainAfterARestart()
    {
        GameHost.BootToWorld();
        Player _player = Global.MyPlayer;
        Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(-6);
        // The real clock stands still while game time runs here: the full time is moved back by the
        // one point's time the game then runs, as the clock would move on.
        int _cd = CSVHelper.GetSettingIntValue(ESettingType.Energy_Recover_Time);
        _player.EnergyRealfullTime = System.DateTime.Parse(_player.EnergyRealfullTime).AddSeconds(-_cd).ToString();
        // Waits up to one recovery time plus 30 seconds for the single point the moved full time
        // makes due.
        GameHost.RunUntil(() => _player.Energy == 115, _cd + 30);
        GameHost.Restart();
        // The point given back before the restart is not added again when the saved time is read.
        Assert.Equal(115, Global.MyPlayer.Energy);
    }

    [Fact]
    public void TablesLoadInTheSavedLanguage()
    {
        GameHost.BootToWorld();
        Singleton<LanguageManager>.Instance.Language = ELanguageType.ZH_Hant;
        // The language is saved, so the restarted game loads its tables in traditional Chinese.
        GameHost.Restart();
        Assert.Equal("金幣不足。", CSVHelper.GetText(ETextType.Text_Not_Enough_Gold));

        Singleton<LanguageManager>.Instance.Language = ELanguageType.English;
        Assert.Equal("Endless Mode", CSVHelper.GetLanguageValue("text", " Endless "));
        // Only the row of the cell's own table translates it; an untranslated cell stays as it is.
        Assert.Equal("Chapter 1: Desert", CSVHelper.GetLanguageValue("text", "Chapter 1: Desert"));
    }

    [Fact]
    public void ABrokenRowStopsTheTableLoad()
    {
        GameHost.Boot();
        CSVText.Load(Encoding.UTF8.GetBytes("id|text\n1|One\n2|Two\n"));
        // The second load meets a non-numeric id in its second row and reports failure.
        Assert.False(CSVText.Load(Encoding.UTF8.GetBytes("id|text\n1|Uno\nx|Broken\n3|Tres\n")));
        Assert.Equal("Uno", CSVText.GetText(1).text);
        // Nothing after the broken row is read, and no row is dropped.
        Assert.Null(CSVText.GetText(3));
        Assert.Equal("Two", CSVText.GetText(2).text);
        // Reloads the table from its own file so the game's text is back in place.
        CSVText.Load();
    }

    [Theory]
    [InlineData(typeof(CSVCombo))]
    [InlineData(typeof(CSVDrop_item))]
    [InlineData(typeof(CSVEndless_buy))]
    [InlineData(typeof(CSVEndless_reward))]
    [InlineData(typeof(CSVExp))]
    [InlineData(typeof(CSVGame_center))]
    [InlineData(typeof(CSVGuide))]
    [InlineData(typeof(CSVHandbook))]
    [InlineData(typeof(CSVHelp))]
    [InlineData(typeof(CSVLevel_tips))]
    [InlineData(typeof(CSVLevel_trap))]
    [InlineData(typeof(CSVMap_element))]
    [InlineData(typeof(CSVRecharge))]
    [InlineData(typeof(CSVRecharge_info))]
    [InlineData(typeof(CSVSetting))]
    [InlineData(typeof(CSVShake))]
    [InlineData(typeof(CSVStore))]
    [InlineData(typeof(CSVWeapon))]
    [InlineData(typeof(CSVWeapon_formula))]
    public void ATableReloadWithABrokenRowKeepsItsRowsAndReportsTheFailure(Type _table)
    {
        GameHost.Boot();
        // Load with no arguments reads the game's own file and must succeed before the broken copy
        // is tried.
        Assert.True((bool)_table.GetMethod("Load", Type.EmptyTypes).Invoke(null, null));
        ICollection _rows = (ICollection)_table.GetField("data_list").GetValue(null);
        int _count = _rows.Count;

        // The game's own file with a broken row after its first row.
        string _file = Path.Combine(AppContext.BaseDirectory, "Resources", "Table", (string)_table.GetMethod("Name").Invoke(null, null));
        List<string> _lines = new List<string>(File.ReadAllLines(_file));
        // Index 2 falls after the header and the first row; Math.Min keeps Insert valid for a file
        // of fewer lines.
        _lines.Insert(Math.Min(2, _lines.Count), "x");
        byte[] _broken = Encoding.UTF8.GetBytes(string.Join("\n", _lines));
        Assert.False((bool)_table.GetMethod("Load", new[] { typeof(byte[]) }).Invoke(null, new object[] { _broken }));
        // The failed load must leave the same data_list with its row count unchanged.
        Assert.Equal(_count, _rows.Count);
    }
}
