/*
 * Plays the dialogue of chapter 1's first level. Selecting the level opens a story window whose
 * lines switch between a right and a left panel, and each button_next tap moves on one line. The
 * explain panel appears only once the story is hidden. The battle test gathers every line shown
 * until the win window opens, then checks that selecting the passed level again skips the story.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Stories of chapter 1's first level: before its explain panel and in its battle, a tap a line.
/// </summary>
public class StoryTests
{
    /// <summary>
    /// Runs frames until the condition holds, reading each story line shown and tapping on.
    /// </summary>
    private static List<string> TapThroughStories(Func<bool> _until, float _max_seconds)
    {
        List<string> _lines = new List<string>();
        GameHost.RunUntil(() =>
        {
            UIStory _story = SingletonUI<UIStory>.Instance;
            if (_story != null && _story.IsVisible)
            {
                UIStoryMono _mono = _story.Story_Mono;
                // The line is taken from the right panel's text while that panel is active and
                // from the left panel's text otherwise, so each line is read from the side that is
                // speaking.
                _lines.Add((_mono.panel_right.activeSelf ? _mono.text_right_talk : _mono.text_left_talk).text);
                GameHost.Press("button_next");
            }
            // The condition is checked after the tap, so a story line shown on the frame where the
            // condition turns true is still read and tapped on.
            return _until();
        }, _max_seconds);
        return _lines;
    }

    private static void SelectLevel1()
    {
        GameHost.Press("button_battle");
        GameHost.Run(1f);
        GameHost.Press("button_level_1");
    }

    [Fact]
    public void SelectingALevelPlaysItsLinesATapEachThenOpensTheExplain()
    {
        GameHost.BootToWorld();
        SelectLevel1();
        UIStoryMono _mono = SingletonUI<UIStory>.Instance.Story_Mono;
        Assert.Equal("The enemy holds the Sand Gate. Clear it first.", _mono.text_right_talk.text);
        Assert.Null(SingletonUI<UILevelExplain>.Instance);

        GameHost.Press("button_next");
        Assert.False(_mono.panel_right.activeSelf);
        Assert.Equal("Understood.", _mono.text_left_talk.text);
        Assert.Null(SingletonUI<UILevelExplain>.Instance);

        GameHost.Press("button_next");
        Assert.False(SingletonUI<UIStory>.Instance.IsVisible);
        Assert.NotNull(SingletonUI<UILevelExplain>.Instance);
    }

    [Fact]
    public void EachBattleStoryPlaysOnceAndAPassedLevelHasNoMore()
    {
        GameHost.BootToWorld();
        SelectLevel1();
        TapThroughStories(() => SingletonUI<UILevelExplain>.Instance != null, 2f);
        GameHost.Press("button_fight");

        List<string> _lines = TapThroughStories(() => SingletonUI<UIBattleWin>.Instance != null, 150f);
        Assert.Equal(new[] { "Enemy fighters ahead. Stay sharp.", "More of them are coming!", "Good work. The gate is ours.", "On to the next one." }, _lines);

        GameHost.Press("button_exit");
        // Waits for the scene change back to the world to settle, so the next SelectLevel1 presses
        // buttons on the new world window.
        GameHost.RunUntil(() => GameHost.IsSettled && GameHost.State == LorbeVik.StateManager.StateDefine.STATE_WORLD && SingletonUI<UIWorldMain>.Instance != null);
        SelectLevel1();
        // The story window may be gone or only hidden, and either one counts as no story played.
        Assert.True(SingletonUI<UIStory>.Instance == null || !SingletonUI<UIStory>.Instance.IsVisible);
        Assert.NotNull(SingletonUI<UILevelExplain>.Instance);
    }
}
