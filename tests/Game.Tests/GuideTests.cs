using System.IO;
using LitJson;
using LorbeVik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial guides as a new player meets them: the login guide leads into the opening and the
/// plot battle with its guides, the world guides open at their triggers and take their taps (touches
/// on the plane through the stand-in's Input), their progress is saved, and the skip button ends all.
/// </summary>
public class GuideTests
{
    private static UIGuide Guide
    {
        get { return Singleton<GuideManager>.Instance.CurGuide; }
    }

    private static Button GuideButton(string _name)
    {
        if (Guide == null)
        {
            return null;
        }
        foreach (Button _button in Guide.GetComponentsInChildren<Button>())
        {
            if (_button.name == _name && _button.isActiveAndEnabled)
            {
                return _button;
            }
        }
        return null;
    }

    /// <summary>
    /// Taps the overlay's button once it shows, each frame until its step has taken the tap.
    /// </summary>
    private static void Tap(string _name)
    {
        bool _seen = false;
        GameHost.RunUntil(() =>
        {
            Button _button = GuideButton(_name);
            if (_button == null)
            {
                return _seen;
            }
            _seen = true;
            _button.onClick.Invoke();
            return false;
        });
    }

    /// <summary>
    /// Runs until that guide shows, reading on through the stories on the way.
    /// </summary>
    private static void WaitGuide(EGuideType _type)
    {
        GameHost.RunUntil(() =>
        {
            foreach (Button _button in Object.FindObjectsOfType<Button>())
            {
                if (_button.name == "button_next" && _button.isActiveAndEnabled)
                {
                    _button.onClick.Invoke();
                }
            }
            return Guide != null && Guide.guide_type == _type;
        }, 120f);
    }

    /// <summary>
    /// A slide beside the object toward the angle (degrees from the right, counterclockwise).
    /// </summary>
    private static void Turn(GameObject _go, float _angle)
    {
        Vector2 _center = GameHost.ScreenPoint(_go.transform);
        Vector2 _dir = new Vector2((float)System.Math.Cos(_angle * System.Math.PI / 180), (float)System.Math.Sin(_angle * System.Math.PI / 180));
        GameHost.Drag(_center + _dir * 80f, 0.1f, _center + _dir * 120f, _center + _dir * 160f);
    }

    private static string SavedGuideFlags()
    {
        JsonData _save = JsonMapper.ToObject(File.ReadAllText(Path.Combine(GameHost.SaveDir, "save.json")));
        return (string)_save["GuideData"]["info"];
    }

    /// <summary>
    /// A new save's login runs the first guide into the opening and the plot battle; the battle's
    /// guides are taken as they come, up to the won battle's overlay.
    /// </summary>
    private static void PlayPlotBattle()
    {
        GameHost.Boot();
        WaitGuide(EGuideType.PlaneHurtIntroduce);
        Assert.Null(GuideButton("lib_jumpGuide_button(Clone)"));
        Tap("button_dialog_01");
        Tap("button_dialog_02");
        WaitGuide(EGuideType.BattleRotateWeapon);
        Tap("button_rotate(Clone)");
        Tap("button_range_01");
        Tap("button_dialog_01");
        WaitGuide(EGuideType.BattleRotateWeapon);
        Tap("button_rotate(Clone)");
        Tap("button_range_02");
        Tap("button_dialog_01");
        WaitGuide(EGuideType.Sheild);
        Tap("button_defense(Clone)");
        // The shield's last step goes on by itself in real time while the battle is paused.
        GameHost.RunUntil(() => Guide == null && Time.timeScale > 0);
        WaitGuide(EGuideType.GetExplodeGun);
    }

    [Fact]
    public void TheArsenalGuideRunsFromTheWorldIntoTheFirstLevelAndStaysDone()
    {
        PlayPlotBattle();
        Tap("button_confirm(Clone)");
        Tap("button_exit(Clone)");
        WaitGuide(EGuideType.WatchArsenal);
        UIPlane _plane = SingletonUI<UIPlane>.Instance;
        Tap("button_weapon(Clone)");
        Tap("button_dialog_01");
        GameHost.Drag(GameHost.ScreenPoint(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0)), 0.6f, GameHost.ScreenPoint(_plane.GetGuideSlot(0).transform));
        Tap("button_dialog_02");
        Tap("button_dialog_03");
        Turn(_plane.WeaponObj, 45f);
        Tap("button_dialog_04");
        GameHost.Drag(GameHost.ScreenPoint(_plane.AutoGunObj.transform), 0.1f);
        Turn(_plane.AutoGunObj, 45f);
        Tap("button_close(Clone)");
        Tap("button_battle(Clone)");

        GameHost.RunUntil(() => GameHost.IsSettled && GameHost.State == StateManager.StateDefine.STATE_BATTLE);
        Assert.Null(Guide);
        Assert.Equal(1, Singleton<LevelDataManager>.Instance.TempBattleLevelID);
        Assert.Single(Global.MyPlayer.FightHero.EquipList);
        Assert.StartsWith("0;0;0;0;0;0;0;1;", SavedGuideFlags());

        // The first level was left unfinished: after a restart the world offers it again instead.
        GameHost.Restart();
        GameHost.RunUntil(() => Guide != null);
        Assert.Equal(EGuideType.ContinueBattle, Guide.guide_type);
    }

    [Fact]
    public void QuittingDuringTheOpeningBringsItBackOnTheNextStart()
    {
        GameHost.Boot();
        GameHost.RunUntil(() => SingletonUI<UIOpenning>.Instance != null);
        GameHost.Run(3f);
        GameHost.Quit();
        GameHost.Boot(GameHost.SaveDir);
        GameHost.RunUntil(() => GameHost.IsSettled && (GameHost.State == StateManager.StateDefine.OPENNING || GameHost.State == StateManager.StateDefine.STATE_WORLD));
        Assert.Equal(StateManager.StateDefine.OPENNING, GameHost.State);
    }

    [Fact]
    public void TheContinueButtonTappedDuringTheFadeIntoTheWorldStartsTheBattle()
    {
        // Left in the plot battle: the next start offers to continue it while the world fades in.
        GameHost.Boot();
        GameHost.RunUntil(() => GameHost.IsSettled && GameHost.State == StateManager.StateDefine.STATE_BATTLE, 60f);
        GameHost.Quit();
        GameHost.Boot(GameHost.SaveDir);
        GameHost.RunUntil(() => GuideButton("button_battle(Clone)") != null);
        Assert.False(GameHost.IsSettled);
        GameHost.Press("button_battle(Clone)");
        GameHost.RunUntil(() => GameHost.IsSettled && GameHost.State == StateManager.StateDefine.STATE_BATTLE);
    }

    [Fact]
    public void TheSkipButtonEndsEveryGuideForGood()
    {
        PlayPlotBattle();
        Tap("lib_jumpGuide_button(Clone)");
        Assert.Null(Guide);
        Assert.False(Singleton<GuideManager>.Instance.IsNeedGuide);

        GameHost.Press("button_exit");
        GameHost.RunUntil(() => GameHost.IsSettled && SingletonUI<UIWorldMain>.Instance != null);
        GameHost.Run(2f);
        Assert.Null(Guide);
        GameHost.Restart();
        GameHost.Run(2f);
        Assert.Null(Guide);
        Assert.DoesNotContain("1", SavedGuideFlags());
    }
}
