/*
 * Drives the game through GameHost from boot. The logo state must give way to the login state
 * within about 1.2 seconds of frames, and the logo window must be disposed by then. In the world,
 * each Escape press closes the topmost window, and the press after the last window asks to leave.
 * Every press is followed by half a second of frames so the key is read before the assertion.
 */
using System.IO;
using LorbeVik;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainShowsTheLogoThenMovesToTheLogin()
    {
        GameHost.Boot();
        GameHost.Run(0.2f);
        Assert.Equal(StateManager.StateDefine.STATE_LOGO, GameHost.State);
        Assert.NotNull(SingletonUI<UILogo>.Instance);

        GameHost.Run(1f);
        Assert.Equal(StateManager.StateDefine.STATE_LOGIN, GameHost.State);
        Assert.Null(SingletonUI<UILogo>.Instance);
    }

    [Fact]
    public void TheBackKeyClosesTheTopWindowThenAsksToLeaveAndLeavingSavesAndQuits()
    {
        GameHost.BootToWorld();
        // The change is added to the current gold, so money3 differs from its start value and the
        // save check at the end can find that exact number in the file.
        Local.ServerPlayerManager.Instance.HandleChangeMoney3(123);
        // The first press closes the tip drawn over the novice gift the world offers, the next the
        // gift, the next asks.
        Assert.NotNull(SingletonUI<UINoviceGift>.Instance);
        Singleton<MessageManager>.Instance.AddTips("tip");
        GameHost.Run(0.5f);
        UnityEngine.Input.PressKey(KeyCode.Escape);
        GameHost.Run(0.5f);
        // The tip's message box is hidden rather than destroyed, so its instance remains and only
        // its active flag tells that the press closed it.
        Assert.False(SingletonUI<UIMessageBox>.Instance.GetUIMono().gameObject.activeSelf);
        Assert.NotNull(SingletonUI<UINoviceGift>.Instance);
        UnityEngine.Input.PressKey(KeyCode.Escape);
        GameHost.Run(0.5f);
        Assert.Null(SingletonUI<UINoviceGift>.Instance);
        Assert.Null(SingletonUI<UITwiceConfirm>.Instance);
        UnityEngine.Input.PressKey(KeyCode.Escape);
        GameHost.Run(0.5f);
        UITwiceConfirm _confirm = SingletonUI<UITwiceConfirm>.Instance;
        Assert.Equal(CSVHelper.GetText(ETextType.Text_IsExitGame), _confirm.GetUIMono<UITwiceConfirmMono>().text_content.text);

        // A second press closes the question as its cancel does and the world stays; the next asks again.
        UnityEngine.Input.PressKey(KeyCode.Escape);
        GameHost.Run(0.5f);
        Assert.False(_confirm.GetUIMono().gameObject.activeSelf);
        Assert.NotNull(SingletonUI<UIWorldMain>.Instance);
        UnityEngine.Input.PressKey(KeyCode.Escape);
        GameHost.Run(0.5f);
        Assert.True(_confirm.GetUIMono().gameObject.activeSelf);
        Assert.False(Application.quitRequested);

        GameHost.Press("button_confirm");
        Assert.True(Application.quitRequested);
        // The file is read straight from disk, so the confirm must have written save.json under
        // SaveDir before returning, with money3 stored as a plain number key.
        Assert.Contains("\"money3\":" + Global.MyPlayer.Money3, File.ReadAllText(Path.Combine(GameHost.SaveDir, "save.json")));
    }
}
