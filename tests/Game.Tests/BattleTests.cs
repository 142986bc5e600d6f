/*
 * Drives level 1's battle end to end: EnterLevelOne boots to the world and walks the level screens
 * into the fight with wave spawning off, then each test acts on the live battle (damage, summons,
 * button presses, touches) and checks the player data, windows and level records. RunTalking wraps
 * GameHost.RunUntil and clicks through any story button each frame while waiting. Tests that
 * restart on the same save folder check what was kept there, and private fields are reached by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    [Fact]
    public void ClearingTheWavesWinsAndTheSaveGainsWhatTheWinWindowShows()
    {
        EnterLevelOne();
        Player _me = Global.MyPlayer;
        int _gold = _me.Money3;
        int _exp = _me.Exp;
        // Every CSVItem row's count is noted, so shown items are added to their own row and all
        // other rows must come back unchanged.
        Dictionary<int, int> _items = new Dictionary<int, int>();
        foreach (CSVItem _row in CSVItem.data_list.Values)
        {
            _items[_row.item_id] = _me.GetItemNum(_row.item_id);
        }
        // The field is private, so it is set by reflection on the running battle.
        typeof(BaseBattle).GetField("damage_item_additon", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Global.CurBattle, 100f);
        Global.CurBattle.SetMakeMonsterStatus(true);
        // Spawning, off since EnterLevelOne, is back on; RunTalking then waits up to its
        // 120-second default for the win window.
        RunTalking(() => SingletonUI<UIBattleWin>.Instance != null);

        UIBattleWinMono _win = SingletonUI<UIBattleWin>.Instance.Mono;
        int _stars = _win.star_list.FindAll(_star => _star.gameObject.activeSelf).Count;
        int _shown_gold = int.Parse(_win.text_gold.text);
        int _shown_exp = int.Parse(_win.text_exp.text);
        List<Lib_Item> _shown_items = _win.first_item_list.FindAll(_slot => _slot.gameObject.activeSelf);
        _shown_items.AddRange(_win.drop_item_list.FindAll(_slot => _slot.gameObject.activeSelf));
        foreach (Lib_Item _slot in _shown_items)
        {
            // The id comes from the slot's private item field. A hidden count text counts as one;
            // otherwise the first character is dropped before parsing, so one sign then 3 adds 3.
            // An id without a CSVItem row has no entry here and throws.
            _items[((ItemActor)GameHost.Field(_slot, "item")).ItemData.ItemID] += _slot.text_num.gameObject.activeSelf ? int.Parse(_slot.text_num.text.Substring(1)) : 1;
        }
        Assert.True(_stars > 0 && _shown_gold > 0 && _shown_exp > 0 && _shown_items.Count > 0);

        GameHost.Press("button_exit");
        GameHost.RunUntil(() => GameHost.IsSettled && GameHost.State == LorbeVik.StateManager.StateDefine.STATE_WORLD);
        // Quit saves and BootToWorld reloads the same folder, so what is read next comes from the
        // save, not the old player.
        GameHost.Restart();
        Player _saved = Global.MyPlayer;
        // 1000 gold before and 150 shown must come back as 1150; exp follows the same rule.
        Assert.Equal(_gold + _shown_gold, _saved.Money3);
        Assert.Equal(_exp + _shown_exp, _saved.Exp);
        foreach (KeyValuePair<int, int> _item in _items)
        {
            Assert.Equal(_item.Value, _saved.GetItemNum(_item.Key));
        }
        LevelDataManager _levels = Singleton<LevelDataManager>.Instance;
        Assert.Equal(ELevelStateType.Pass, _levels.GetLevel(ELevelType.Normal, 1).LevelState);
        Assert.Equal(_stars, _levels.GetLevel(ELevelType.Normal, 1).Star);
        Assert.Equal(ELevelStateType.UnLock, _levels.GetLevel(ELevelType.Normal, 2).LevelState);
    }

    [Fact]
    public void LosingAllHpOffersAReviveAndDecliningLosesTheLevel()
    {
        BattleHero _hero = EnterLevelOne();
        int _gold = Global.MyPlayer.Money3;
        // Full-hp damage kills the plane; the revive offer must come within five seconds, with the
        // battle paused.
        _hero.TakeDamage(_hero.HPMax);
        GameHost.RunUntil(() => SingletonUI<UIBuyLife>.Instance != null, 5f);
        Assert.True(Global.CurBattle.IsPause);
        GameHost.Press("button_close");
        GameHost.RunUntil(() => SingletonUI<UIBattleFail>.Instance != null, 5f);
        Assert.False(Global.CurBattle.IsWin);
        // A lost level pays no gold and leaves level 1 unlocked, not passed.
        Assert.Equal(_gold, Global.MyPlayer.Money3);
        Assert.Equal(ELevelStateType.UnLock, Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, 1).LevelState);
        GameHost.Press("button_exit");
        GameHost.RunUntil(() => GameHost.IsSettled && GameHost.State == LorbeVik.StateManager.StateDefine.STATE_WORLD);
    }

    [Fact]
    public void AReviveNeedsItsGemsAndTheBattleRunsOn()
    {
        BattleHero _hero = EnterLevelOne();
        _hero.TakeDamage(_hero.HPMax);
        GameHost.RunUntil(() => SingletonUI<UIBuyLife>.Instance != null, 5f);
        int _cost = Global.CurBattle.GetBuyLiftCost();
        Local.ServerPlayerManager _server = Singleton<Local.ServerPlayerManager>.Instance;
        // HandleChangeMoney1 takes a change: with 50 gems and a price of 20 it adds -31, leaving
        // 19, one short.
        _server.HandleChangeMoney1(_cost - 1 - Global.MyPlayer.Money1);

        // One gem short, nothing happens: half a second on, the plane is still dead, no gem is
        // taken and the offer stays.
        GameHost.Press("button_buy");
        GameHost.Run(0.5f);
        Assert.True(_hero.IsDie);
        Assert.Equal(_cost - 1, Global.MyPlayer.Money1);
        Assert.NotNull(SingletonUI<UIBuyLife>.Instance);
        Assert.True(Global.CurBattle.IsPause);

        // With the last gem the purchase works at once, with no frame run: zero gems, full hp,
        // offer closed, battle resumed.
        _server.HandleChangeMoney1(1);
        GameHost.Press("button_buy");
        Assert.Equal(0, Global.MyPlayer.Money1);
        Assert.Equal(_hero.HPMax, _hero.HP);
        Assert.Null(SingletonUI<UIBuyLife>.Instance);
        Assert.False(Global.CurBattle.IsPause);
        RunTalking(() => Global.CurBattle.Step == EBattleStep.Update, 10f);
        GameHost.Run(3f);
        Assert.False(_hero.IsDie);
        Assert.Equal(1, Global.CurBattle.BuyLifeCount);

        // The second revive has a price of its own, refused with a gem too few.
        _hero.TakeDamage(_hero.HPMax);
        GameHost.RunUntil(() => SingletonUI<UIBuyLife>.Instance != null, 5f);
        int _second = Global.CurBattle.GetBuyLiftCost();
        Assert.True(_second > 0);
        // Gems are zero after the first revive, so this leaves one fewer than the second price.
        _server.HandleChangeMoney1(_second - 1);
        GameHost.Press("button_buy");
        GameHost.Run(0.5f);
        Assert.True(_hero.IsDie);
        Assert.Equal(_second - 1, Global.MyPlayer.Money1);
        _server.HandleChangeMoney1(1);
        GameHost.Press("button_buy");
        Assert.Equal(0, Global.MyPlayer.Money1);
        Assert.Equal(2, Global.CurBattle.BuyLifeCount);
    }

    [Fact]
    public void AnEmitterBulletHitsAMonster()
    {
        BattleHero _hero = EnterLevelOne();
        Singleton<FlyEmitterManager>.Instance.ClearEmitterBreak(_hero);
        BattleMonster _monster = Global.CurBattle.BattleMonsterManager.SummonMonster(10201, _hero.TransformAgent.position + Vector3.right * 5f, Quaternion.identity, Vector3.one);
        Singleton<FlyEmitterManager>.Instance.AddEmitter(_hero, _monster, 100);
        // The wait stops on the first frame the monster's hp drops, so the check holds only if
        // that drop is a single hit of emitter 100's damage.
        RunTalking(() => _monster.HP < _monster.HPMax, 10f);
        Assert.Equal(_monster.HPMax - _hero.GetAttackDamage(100), _monster.HP);
    }

    [Fact]
    public void AMonsterRunsItsAIOrdersInTurn()
    {
        BattleHero _hero = EnterLevelOne();
        Singleton<FlyEmitterManager>.Instance.ClearEmitterBreak(_hero);
        Vector3 _start = _hero.TransformAgent.position + Vector3.right * 6f;
        BattleMonster _monster = Global.CurBattle.BattleMonsterManager.SummonMonster(10201, _start, Quaternion.identity, Vector3.one);
        // AI 10201: first a Move of 1.6 s at 2.5 units a second, then an aimed Attack (emitter 201).
        RunTalking(() => _monster.LiveTime >= 1600);
        Vector3 _moved = _monster.TransformAgent.position;
        // 1.6 s at 2.5 units a second is 4 units, checked to one decimal.
        Assert.Equal(4f, Vector3.Distance(_start, _moved), 1);
        Assert.Equal(_hero.HPMax, _hero.HP);
        RunTalking(() => _hero.HP < _hero.HPMax, 5f);
        Assert.Equal(_hero.HPMax - _monster.GetAttackDamage(201), _hero.HP);

        // A straight Move runs its time even with no target, as a state without one hands it on.
        DataAIOrderMove _move = new DataAIOrderMove { time = 1f, move_type = AIMoveType.Uniform, speed = 2f, angle_dir = 90 };
        _start = _monster.TransformAgent.position;
        // The order is run by hand with null for all but the monster; one update of 1000 must
        // finish it and move it 2 units (2 a second for one second) along x.
        _move.NotifyStartAI(null, _monster, null);
        Assert.True(_move.NotifyUpdateAI(null, _monster, null, 1000));
        Assert.Equal(2f, _monster.TransformAgent.position.x - _start.x, 1);
    }

    [Fact]
    public void AHurtSmokeClearedByHealingShowsAgainWhenAskedFor()
    {
        BattleHero _hero = EnterLevelOne();
        VisualConfig _visual = _hero.Controller.GetComponent<VisualConfig>();
        Transform _smoke = _visual.hurt_smoke_go.transform;
        _visual.CreateHurtSmokeEffect(5000003);
        // An hp pickup clears the smoke, as DropItemComponent does.
        _visual.CreateHurtSmokeEffect();
        // Frames run so the clearing completes before the smoke is asked for again.
        GameHost.Run(0.1f);
        _visual.CreateHurtSmokeEffect(5000003);
        // The smoke must come back: the holder has a child again and its last one is not null.
        Assert.True(_smoke.childCount > 0 && _smoke.GetChild(_smoke.childCount - 1) != null);
    }

    [Fact]
    public void TheBattleTrackAskedForWhileTheWorldTrackFadesInComesUpToFullVolume()
    {
        GameHost.BootToWorld();
        AudioSource _music = (AudioSource)GameHost.Field(SingletonMono<AudioManager>.Instance, "bg_source");
        // Right after boot the world track plays below full volume, still fading in.
        Assert.True(_music.isPlaying && _music.volume < 1f);
        SingletonMono<AudioManager>.Instance.PlayMusic(EAudioClip.Battle);
        GameHost.Run(3f);
        // Three seconds after the battle track is asked for, the volume must reach 1 to three
        // decimals.
        Assert.Equal(1f, _music.volume, 3);
    }

    /// <summary>
    /// The drag is made through the stand-in's touch input.
    /// </summary>
    [Fact]
    public void ATouchDragMovesThePlane()
    {
        BattleHero _hero = EnterLevelOne();
        Vector2 _start = PlaneOnScreen(_hero);
        Vector2 _finger = new Vector2(600f, 300f);
        Vector2 _drag = new Vector2(-100f, -100f);
        // The finger goes down at (600, 300), moves by (-100, -100), holds two seconds and lifts,
        // with frames run between the steps.
        Input.SimulateTouch(TouchPhase.Began, _finger);
        GameHost.Run(0.1f);
        Input.SimulateTouch(TouchPhase.Moved, _finger + _drag);
        GameHost.Run(2f);
        Input.SimulateTouch(TouchPhase.Ended, _finger + _drag);
        GameHost.Run(0.1f);
        // The plane keeps to the finger on the screen while the camera follows it over the map.
        Vector2 _moved = PlaneOnScreen(_hero) - _start;
        // To whole pixels, the plane must end 100 left and 100 down on the screen.
        Assert.Equal(_drag.x, _moved.x, 0);
        Assert.Equal(_drag.y, _moved.y, 0);
    }

    private static Vector2 PlaneOnScreen(BattleHero _hero)
    {
        // Projected through the main game camera, not the UI camera.
        return Global.MainCamera.WorldToScreenPoint(_hero.TransformAgent.position);
    }

    /// <summary>
    /// Boots to the world and goes as a player does to level 1's fight, through its stories, until
    /// the plane is under control; no waves are spawned yet.
    /// </summary>
    private static BattleHero EnterLevelOne()
    {
        GameHost.BootToWorld();
        GameHost.Press("button_battle");
        RunTalking(() => SingletonUI<UILevel>.Instance != null && GameHost.IsSettled);
        GameHost.Press("button_level_1");
        RunTalking(() => GameHost.FindButton("button_fight") != null);
        GameHost.Press("button_fight");
        RunTalking(() => Global.CurBattle != null && Global.CurBattle.Step == EBattleStep.Update && !Global.CurBattle.IsPause);
        // Spawning is off so each test chooses which monsters appear.
        Global.CurBattle.SetMakeMonsterStatus(false);
        return Global.CurBattle.SelfActor;
    }

    /// <summary>
    /// Runs frames until the condition holds, reading on through stories and monster introductions.
    /// </summary>
    internal static void RunTalking(Func<bool> _condition, float _max_seconds = 120f)
    {
        GameHost.RunUntil(() =>
        {
            // button_next is preferred to button_bg; at most one is clicked per frame by invoking
            // onClick, and the condition is read after the click.
            Button _talk = GameHost.FindButton("button_next") ?? GameHost.FindButton("button_bg");
            if (_talk != null)
            {
                _talk.onClick.Invoke();
            }
            return _condition();
        }, _max_seconds);
    }
}
