/*
 * Walks the level screen as a player would. Each test boots to the world, can pass earlier normal
 * levels with the server cheat, and enters the screen through the world's battle button. Buttons
 * are then pressed by name, and the player, the level data and the opened windows are read. Most
 * checks come straight after a press, so its effect must already hold when the press returns.
 */
using System.Linq;
using Local;
using LorbeVik;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level screen: chapter pages, the level panel, sweeps, chests and the modes that open as
/// levels are passed. Levels are passed with ServerLevelManager's cheats.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// The world, with the normal levels before _level_id passed at full stars, then the level screen.
    /// </summary>
    private static LevelDataManager EnterLevels(int _level_id)
    {
        GameHost.BootToWorld();
        // Level 1 needs no cheat; with 5, the cheat passes levels 1-4.
        if (_level_id > 1)
        {
            Singleton<ServerLevelManager>.Instance.CheatLevel(_level_id, false);
        }
        GameHost.Press("button_battle");
        GameHost.RunUntil(() => GameHost.IsSettled && SingletonUI<UILevel>.Instance != null);
        return Singleton<LevelDataManager>.Instance;
    }

    private static void PressIn(UIBase _ui, string _name)
    {
        // Looks only among the given window's own buttons, so a same-named button on the screen
        // below is not pressed; First throws if the window has none by that name.
        _ui.GetUIMono().GetComponentsInChildren<Button>().First(b => b.name == _name).onClick.Invoke();
    }

    [Fact]
    public void TheFirstPageIsBuiltOnEntryAndOnlyOpenLevelsOpenTheirPanel()
    {
        LevelDataManager _levels = EnterLevels(1);
        UILevelMono _mono = SingletonUI<UILevel>.Instance.Mono;
        Assert.NotNull(SingletonUI<UILevel>.Instance.GuideGetLevel(0));
        Assert.Equal("Chapter 1: Desert", _mono.text_chapter_name.text);
        Assert.Equal("0/30", _mono.text_collect_star.text);
        Assert.False(_levels.IsChapterUnlock(ELevelType.Normal, _levels.MaxChapter + 1));

        // Level 2 is still locked, so its button opens no panel, while level 1's leads into its
        // story.
        GameHost.Press("button_level_2");
        Assert.Null(SingletonUI<UILevelExplain>.Instance);
        GameHost.Press("button_level_1");
        GameHost.RunUntil(() => SingletonUI<UIStory>.Instance != null);

        GameHost.Press("button_back");
        GameHost.RunUntil(() => GameHost.IsSettled && SingletonUI<UIWorldMain>.Instance != null);
        Assert.Equal(StateManager.StateDefine.STATE_WORLD, GameHost.State);
    }

    [Fact]
    public void ASweepWithoutACardOffersOneAndWithACardPaysOutAndSpendsIt()
    {
        Level _level = EnterLevels(3).GetLevel(ELevelType.Normal, 2);
        Player _player = Global.MyPlayer;
        // Every card is used up so the first sweep starts with none.
        _player.UseItem(UILevelExplain.SWEEP_CARD_ID, _player.GetItemNum(UILevelExplain.SWEEP_CARD_ID));   // the cheats paid cards out
        GameHost.Press("button_level_2");
        int _energy = _player.Energy;
        int _gold = _player.Money3;

        GameHost.Press("button_mop_up");
        // Without a card the sweep spends no energy and offers to buy one instead.
        Assert.Equal(_energy, _player.Energy);
        PressIn(SingletonUI<UIBuySweepCard>.Instance, "button_confirm");
        Assert.Equal(1, _player.GetItemNum(UILevelExplain.SWEEP_CARD_ID));

        int[] _ids = _level.DropItemList.Select(d => d.item_id).ToArray();
        // The counts before the sweep, less the one card it is about to spend; the result's items
        // are added to these below.
        int[] _before = _ids.Select(id => _player.GetItemNum(id) - (id == UILevelExplain.SWEEP_CARD_ID ? 1 : 0)).ToArray();
        GameHost.Press("button_mop_up");
        Assert.Equal(_energy - _level.Energy, _player.Energy);
        Assert.Equal(_gold + _level.Gold, _player.Money3);
        // The sweep counts as one run against the level's limit.
        Assert.Equal(1, _level.CurrLimitCount);
        // Each item the result lists is in the pack, on top of what was there less the card.
        foreach (Lib_Item _item in SingletonUI<UISweepCardOver>.Instance.GetUIMono<UISweepCardOverMono>().item_list.Where(i => i.gameObject.activeSelf))
        {
            // A shown count has one leading character before the number, which Substring(1) drops;
            // with no count shown the cell stands for one item.
            int _num = _item.text_num.gameObject.activeSelf ? int.Parse(_item.text_num.text.Substring(1)) : 1;
            // The cell's item is read through GameHost.Field by its field name, to find its place
            // in the drop list.
            int i = System.Array.IndexOf(_ids, ((ItemActor)GameHost.Field(_item, "item")).ItemData.ItemID);
            _before[i] += _num;
        }
        Assert.Equal(_before, _ids.Select(id => _player.GetItemNum(id)).ToArray());
    }

    [Fact]
    public void AStarChestIsClaimedOnceItsStarsAreReached()
    {
        EnterLevels(5);   // four levels at three stars: 12 stars
        Player _player = Global.MyPlayer;
        int _fire_gems = _player.GetItemNum(310101);

        GameHost.Press("button_star_reward_02");   // 20 stars: only shown
        Assert.NotNull(SingletonUI<UIChestReward>.Instance);
        Assert.Null(SingletonUI<UIOwnItem>.Instance);

        GameHost.Press("button_star_reward_01");   // 10 stars: 310101 x1, 410101 x2
        Assert.NotNull(SingletonUI<UIOwnItem>.Instance);
        Assert.Equal(_fire_gems + 1, _player.GetItemNum(310101));
        // A second press must not pay the chest out again.
        GameHost.Press("button_star_reward_01");
        Assert.Equal(_fire_gems + 1, _player.GetItemNum(310101));
        // Index 0 is the first chest's claimed flag in the chapter's reward data.
        Assert.True(Singleton<ChapterRewardDataManager>.Instance.GetChapterRewardData(ELevelType.Normal, 1).HasGetStarReward[0]);
    }

    [Fact]
    public void PassingChapterOneOpensEliteAndShowsTheNewWorldButtons()
    {
        LevelDataManager _levels = EnterLevels(1);
        // Before chapter one is passed, the elite button leaves the mode at normal.
        GameHost.Press("button_elite");
        Assert.Equal(ELevelType.Normal, _levels.LevelType);

        // Passes normal levels 1-10 at full stars, enough to open the elite chapter checked below.
        Singleton<ServerLevelManager>.Instance.CheatLevel(11, false);
        GameHost.Press("button_back");
        GameHost.RunUntil(() => GameHost.IsSettled && SingletonUI<UINewOptionUnlock>.Instance != null);
        // The hangar, then endless mode, fly into place one after the other.
        UINewOptionUnlock _first = SingletonUI<UINewOptionUnlock>.Instance;
        GameHost.RunUntil(() => SingletonUI<UINewOptionUnlock>.Instance != _first);
        Assert.NotNull(SingletonUI<UINewOptionUnlock>.Instance);
        GameHost.RunUntil(() => SingletonUI<UINewOptionUnlock>.Instance == null);
        // The tech lab button no longer carries the gray material once its unlock has played.
        Assert.NotEqual(Singleton<UITool>.Instance.GrayMaterial, SingletonUI<UIWorldMain>.Instance.Mono.button_tech_lab.image.material);

        GameHost.Press("button_battle");
        GameHost.RunUntil(() => GameHost.IsSettled && SingletonUI<UILevel>.Instance != null);
        GameHost.Press("button_elite");
        Assert.Equal(ELevelType.Elite, _levels.LevelType);
        Assert.Equal(ELevelStateType.UnLock, _levels.GetLevel(ELevelType.Elite, 1).LevelState);
        Assert.Equal("Chapter 1: Desert (Elite)", SingletonUI<UILevel>.Instance.Mono.text_chapter_name.text);
    }

    [Fact]
    public void ASpentLimitIsResetForGems()
    {
        Level _level = EnterLevels(3).GetLevel(ELevelType.Normal, 2);
        // Uses up the level's limit so fighting it asks for a reset first.
        _level.CurrLimitCount = _level.LimitCount;
        GameHost.Press("button_level_2");
        GameHost.Press("button_fight");
        // The fight does not start: the state stays on the level screen while the confirm is open.
        Assert.Equal(StateManager.StateDefine.STATE_LEVEL, GameHost.State);

        PressIn(SingletonUI<UITwiceConfirm>.Instance, "button_confirm");
        // From the 100 gems a new world start holds, the reset takes 10.
        Assert.Equal(90, Global.MyPlayer.Money1);
        Assert.Equal(1, _level.CurrBuyCount);
    }

    /// <summary>
    /// Level 1 won, then next level from the win window: the screen comes back on its chapter page
    /// with level 2's panel, though the mode was left at normal.
    /// </summary>
    [Fact]
    public void NextLevelAfterAWinOpensItsPanelOnTheChapterPage()
    {
        EnterLevels(1);
        GameHost.Press("button_level_1");
        BattleTests.RunTalking(() => GameHost.FindButton("button_fight") != null);
        GameHost.Press("button_fight");
        BattleTests.RunTalking(() => SingletonUI<UIBattleWin>.Instance != null);

        GameHost.Press("button_next_level");
        BattleTests.RunTalking(() => GameHost.IsSettled && SingletonUI<UILevelExplain>.Instance != null);
        // Index 1 is level 2's entry on the rebuilt page, so the page shown is chapter one's.
        Assert.NotNull(SingletonUI<UILevel>.Instance.GuideGetLevel(1));
        Assert.Equal("Chapter 1: Desert", SingletonUI<UILevel>.Instance.Mono.text_chapter_name.text);
    }
}
