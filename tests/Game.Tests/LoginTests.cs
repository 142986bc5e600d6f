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
}
