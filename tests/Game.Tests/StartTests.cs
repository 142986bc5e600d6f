using LorbeVik;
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
}
