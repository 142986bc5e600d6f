/*
 * Covers endless mode from unlock to chapter change: it opens once levels 1-1 to 1-8 are passed,
 * the panel sells run items for gold, gems or free, an ad callback grants the free wish, and a run
 * has its own revive prices, score-to-gold payout, record and bonus map. The helpers chain:
 * OpenEndlessPanel boots a fresh save, passes the levels and opens the panel; StartRun waits for
 * the EndlessBattle; Die kills the plane and returns the revive price shown; End declines it and
 * returns the result window.
 */
using LorbeVik;
using Xunit;

public class EndlessTests
{
    /// <summary>
    /// Reads Global.MyPlayer each time, so after a restart it gives the reloaded player, not the
    /// old one.
    /// </summary>
    private static Player Me { get { return Global.MyPlayer; } }

    private static int Held(EEndLessBuyItemType _type)
    {
        EndlessBattleItem _item = Me.GetEndlessBattleItem(_type);
        // An item not held counts as 0.
        return _item == null ? 0 : _item.Count;
    }

    /// <summary>
    /// Passes levels 1-1 to 1-8, which opens endless mode (system_unlock.csv).
    /// </summary>
    private static void PassTo1_8()
    {
        LevelDataManager _levels = Singleton<LevelDataManager>.Instance;
        // Levels 1 to 8 inclusive are passed through the manager, without fighting.
        for (int i = 1; i <= 8; i++)
        {
            _levels.PassLevel(_levels.GetLevel(ELevelType.Normal, i));
        }
    }

    private static void OpenEndlessPanel()
    {
        GameHost.BootToWorld();
        PassTo1_8();
        GameHost.Press("button_endless");
        GameHost.RunUntil(() => SingletonUI<UILevel>.Instance != null && GameHost.IsSettled);
    }

    [Fact]
    public void EndlessModeGivesItsUnlockTipOnBothScreensUntil1_8IsPassed()
    {
        GameHost.BootToWorld();
        GameHost.Press("button_endless");
        // Before 1-8 is passed, the world's endless button only shows this tip.
        Assert.Equal("Endless mode opens after you pass level 1-8.", GameHost.Tip());
        GameHost.Press("button_battle");
        GameHost.RunUntil(() => SingletonUI<UILevel>.Instance != null && GameHost.IsSettled);
        GameHost.Press("button_endless");
        // The level screen's endless button stays in normal mode while endless is locked.
        Assert.Equal(ELevelType.Normal, Singleton<LevelDataManager>.Instance.LevelType);

        PassTo1_8();
        GameHost.Press("button_endless");
        Assert.Equal(ELevelType.Endless, Singleton<LevelDataManager>.Instance.LevelType);

        // Back to normal and again to endless: the panel's items are built anew, not added twice.
        GameHost.Press("button_normal");
        GameHost.Press("button_endless");
        // Frames run so the rebuilt panel is counted after the switch; it must hold one entry per
        // CSVEndless_buy row.
        GameHost.Run(0.1f);
        Assert.Equal(CSVEndless_buy.data_list.Count, SingletonUI<UILevel>.Instance.Mono.image_endless_bg.GetComponentsInChildren<Lib_Endless>().Length);
    }

    [Fact]
    public void ItemsAreBoughtWithGoldGemsOrFreeAsTheRowSays()
    {
        OpenEndlessPanel();
        int _gold = Me.Money3, _gems = Me.Money1;

        GameHost.Press("button_buy_HpAddition");      // gold, 500
        Assert.Equal(_gold - 500, Me.Money3);
        Assert.Equal(1, Held(EEndLessBuyItemType.HpAddition));

        GameHost.Press("button_buy_ScoreAddition");   // free
        Assert.Equal(_gold - 500, Me.Money3);
        Assert.Equal(_gems, Me.Money1);
        Assert.Equal(1, Held(EEndLessBuyItemType.ScoreAddition));

        GameHost.Press("button_buy_Luck");            // gems, 30: one of the boosts not yet full
        Assert.Equal(_gems - 30, Me.Money1);
        // Luck gives one HpAddition or DamageAddition, so with the earlier HpAddition the two
        // total 2.
        Assert.Equal(2, Held(EEndLessBuyItemType.HpAddition) + Held(EEndLessBuyItemType.DamageAddition));

        // Gold short of the price: nothing is taken, nothing is given.
        Me.ChangeMoney3(700 - Me.Money3);
        GameHost.Press("button_buy_DamageAddition");  // gold, 800
        Assert.Equal(700, Me.Money3);
        Assert.Equal(2, Held(EEndLessBuyItemType.HpAddition) + Held(EEndLessBuyItemType.DamageAddition));
    }

    [Fact]
    public void TheFreeWishIsGrantedOnlyWhenTheAdReportsWatched()
    {
        OpenEndlessPanel();
        // The first callback reports ads available; pressing the wish and waiting a second grants
        // nothing before the second callback.
        SingletonMono<Platform>.Instance.SDK_CallBack("{\"type\":\"1020\",\"hasAvailableAds\":\"true\"}");
        GameHost.Press("button_free_wish");
        GameHost.Run(1);
        Assert.False(Me.HasBuyFreeWish);

        SingletonMono<Platform>.Instance.SDK_CallBack("{\"type\":\"1010\"}");
        Assert.True(Me.HasBuyFreeWish);
        // Exactly one item among the three boost types is granted, and the wish button is
        // disabled.
        Assert.Equal(1, Held(EEndLessBuyItemType.HpAddition) + Held(EEndLessBuyItemType.DamageAddition) + Held(EEndLessBuyItemType.ScoreAddition));
        Assert.False(SingletonUI<UILevel>.Instance.GetUIMono<UILevelMono>().button_free_wish.enabled);
    }

    private static EndlessBattle StartRun()
    {
        GameHost.Press("button_start_endless");
        GameHost.RunUntil(() => Global.CurBattle is EndlessBattle && Global.CurBattle.Step == EBattleStep.Update, 60);
        return (EndlessBattle)Global.CurBattle;
    }

    /// <summary>
    /// The plane falls; the revive offer comes up and its price is returned.
    /// </summary>
    private static string Die(EndlessBattle _battle)
    {
        // Full-hp damage, with no source given.
        _battle.SelfActor.TakeDamage(_battle.SelfActor.HPMax, null);
        GameHost.RunUntil(() => SingletonUI<UIBuyLife>.Instance != null);
        // The price comes back as shown text, so callers compare strings.
        return SingletonUI<UIBuyLife>.Instance.GetUIMono<UIBuyLifeMono>().text_cost.text;
    }

    /// <summary>
    /// Declines the revive and returns the result window, once it shows.
    /// </summary>
    private static UIBattleEndlessResultMono End()
    {
        GameHost.Press("button_close");
        GameHost.RunUntil(() => SingletonUI<UIBattleEndlessResult>.Instance != null);
        return SingletonUI<UIBattleEndlessResult>.Instance.GetUIMono<UIBattleEndlessResultMono>();
    }

    [Fact]
    public void ARunUsesTheItemsRevivesAtTheEndlessPriceAndPaysGoldForItsScore()
    {
        OpenEndlessPanel();
        GameHost.Press("button_buy_HpAddition");
        EndlessBattle _battle = StartRun();
        // One HpAddition gives 1100 maximum hp, and starting the run uses it up.
        Assert.Equal(1100, _battle.SelfActor.HPMax);
        Assert.Equal(0, Held(EEndLessBuyItemType.HpAddition));

        int _gems = Me.Money1;
        Assert.Equal("20", Die(_battle));
        GameHost.Press("button_buy");
        Assert.Equal(_gems - 20, Me.Money1);
        GameHost.RunUntil(() => _battle.Step == EBattleStep.Update && !_battle.SelfActor.IsDie);

        _battle.AddScore(300);
        // The first revive cost 20 gems; the second costs 40.
        Assert.Equal("40", Die(_battle));
        int _gold = Me.Money3;
        UIBattleEndlessResultMono _result = End();
        Assert.Equal(_battle.Score.ToString(), _result.text_record.text);
        // Gold paid is at least the score to the power 0.8, cut to an int: a score of 300 needs at
        // least 95.
        Assert.True(_battle.Gold >= (int)System.Math.Pow(_battle.Score, 0.8));
        Assert.Equal(_gold + _battle.Gold, Me.Money3);

        GameHost.Press("button_exit");
        GameHost.RunUntil(() => SingletonUI<UILevel>.Instance != null && GameHost.IsSettled);
        // After a restart the record equals this run's score and the gold credited at the result
        // stays.
        GameHost.Restart();
        Assert.Equal(_battle.Score, Me.EndLessScoreRecord);
        Assert.Equal(_gold + _battle.Gold, Me.Money3);
    }

    [Fact]
    public void ARunsResultUpdatesTheRecordOnlyWhenItBeatsIt()
    {
        OpenEndlessPanel();
        EndlessBattle _first = StartRun();
        _first.AddScore(500);
        Die(_first);
        Assert.True(End().obj_new_record.activeSelf);
        int _record = Me.EndLessScoreRecord;
        Assert.Equal(_first.Score, _record);
        GameHost.Press("button_exit");
        GameHost.RunUntil(() => SingletonUI<UILevel>.Instance != null && GameHost.IsSettled);

        EndlessBattle _second = StartRun();
        Die(_second);
        UIBattleEndlessResultMono _result = End();
        // The second run adds no score, so it stays under the record: no flag, the old record
        // shown, and the total adds both runs, counted from zero on this fresh save.
        Assert.True(_second.Score < _record);
        Assert.False(_result.obj_new_record.activeSelf);
        Assert.Equal(_record.ToString(), _result.text_record.text);
        Assert.Equal(_first.Score + _second.Score, Me.EndLessScoreTotal);
    }

    [Fact]
    public void AClearedRoundGoesThroughTheBonusMapToTheNextChapterHarder()
    {
        OpenEndlessPanel();
        EndlessBattle _battle = StartRun();
        // Every monster falls as it comes (the nuclear pickup's path), so the rounds run short.
        GameHost.RunUntil(() => { _battle.KillAllMonster(); return _battle.Step == EBattleStep.PhaseResult; }, 200);
        Assert.Equal(1, _battle.WaveRecord);
        GameHost.RunUntil(() => SingletonUI<EndlessBattleReward>.Instance != null && _battle.Step == EBattleStep.Update);
        // The first cleared round leads to the bonus map, with difficulty still 1.
        Assert.StartsWith("battle_map_101", _battle.Scene.MapController.name);
        Assert.Equal(1f, _battle.DifficultCoefficient);

        GameHost.RunUntil(() => { _battle.KillAllMonster(); return _battle.Scene.MapController.name.StartsWith("battle_map_2"); }, 60);
        Assert.Equal(2, _battle.CurExecuteStep);
        // The next chapter's map brings step 2 and difficulty 1.1, checked to three decimals.
        Assert.Equal(1.1f, _battle.DifficultCoefficient, 3);
    }
}
