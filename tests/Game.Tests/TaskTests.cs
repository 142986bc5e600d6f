/*
 * Exercises the task manager through the world's task window. Levels are passed directly on
 * LevelDataManager, as a won battle does, which moves the matching main task or achievement to
 * canReceive. Pressing a row's button_get_N pays its rewards into Money1 and Money3 and marks it
 * finish. GameHost.Restart reloads the game, so each test checks that claimed or partly counted
 * state survives the reload. A claimed main task drops out of the list and the next one takes its
 * place.
 */
using Xunit;

/// <summary>
/// Main tasks and achievements as the task window (the world's button_achievement) shows and pays them.
/// </summary>
public class TaskTests
{
    private static TaskData MainTask(int _task_id)
    {
        // Returns null once the task with that id has left the main task list; the claims below
        // rely on this to tell a task has ended.
        return Singleton<TaskManager>.Instance.TaskList(ETaskType.MainTask).Find(a => a.TaskID == _task_id);
    }

    /// <summary>
    /// Passes a normal level of chapter 1 as a won battle does.
    /// </summary>
    private static void PassLevel(int _level_id)
    {
        LevelDataManager _levels = Singleton<LevelDataManager>.Instance;
        _levels.SetLevelMode(ELevelType.Normal);
        _levels.PassLevel(_levels.GetLevel(ELevelType.Normal, _level_id));
    }

    [Fact]
    public void ClearingALevelMakesItsTaskClaimableAndTheClaimPaysAndEndsIt()
    {
        GameHost.BootToWorld();
        TaskData _task = MainTask(1001);
        Assert.Equal(TaskData.Enum_TaskState.normal, _task.TaskState);

        PassLevel(1);
        Assert.Equal(TaskData.Enum_TaskState.canReceive, _task.TaskState);
        int _gems = Global.MyPlayer.Money1;
        int _gold = Global.MyPlayer.Money3;
        GameHost.Press("button_achievement");
        GameHost.Run(0.5f);
        GameHost.Press("button_get_0");

        Assert.Equal(TaskData.Enum_TaskState.finish, _task.TaskState);
        // Task 1001 pays 20 gems and 500 gold, and the owned-item window opens to show what was
        // received.
        Assert.Equal(_gems + 20, Global.MyPlayer.Money1);
        Assert.Equal(_gold + 500, Global.MyPlayer.Money3);
        Assert.NotNull(SingletonUI<UIOwnItem>.Instance);
        Assert.Null(MainTask(1001));
        Assert.NotNull(MainTask(1002));

        // The level clear also counted toward its achievement (raised as LEVEL, kept as FinishNormal).
        SingletonUI<UITask>.Instance.Mono.button_achievement.onClick.Invoke();
        GameHost.Run(0.5f);
        AchievementData _veteran = Singleton<TaskManager>.Instance.AchievementDic[2].Find(a => a.PartID == 1);
        Assert.Equal(TaskData.Enum_TaskState.canReceive, _veteran.TaskState);
        GameHost.Press("button_get_0");
        Assert.Equal(TaskData.Enum_TaskState.finish, _veteran.TaskState);
        // The achievement adds 30 gems on top of the task's 20, which brings the total to 50 over
        // the starting count.
        Assert.Equal(_gems + 50, Global.MyPlayer.Money1);

        GameHost.Restart();
        Assert.Null(MainTask(1001));
        Assert.Equal(TaskData.Enum_TaskState.finish, Singleton<TaskManager>.Instance.AchievementDic[2].Find(a => a.PartID == 1).TaskState);
    }

    [Fact]
    public void AHalfDoneMainTaskLoadsWithItsProgressAndStaysOpen()
    {
        GameHost.BootToWorld();
        PassLevel(1);
        PassLevel(2);

        GameHost.Restart();
        TaskData _claimable = MainTask(1001);
        Assert.Equal(TaskData.Enum_TaskState.canReceive, _claimable.TaskState);

        GameHost.Press("button_achievement");
        GameHost.Run(0.5f);
        GameHost.Press("button_get_0");
        TaskData _half_done = MainTask(1002);
        Assert.Equal(TaskData.Enum_TaskState.normal, _half_done.TaskState);
        // Task 1002 appears only after 1001 is claimed, yet it carries both level passes. Its
        // count is therefore 2 at load, and it stays normal rather than claimable.
        Assert.Equal(2, _half_done.FinishCount);
    }

    [Fact]
    public void AGroupsFinishedMainStageShowsAfterItsStagesAndStaysClaimed()
    {
        GameHost.BootToWorld();
        Singleton<Local.ServerPlayerManager>.Instance.HandleChangeMoney1(100);
        GameHost.Press("button_shop");
        // Ten purchases at 20 gems each spend the 200 gems that Gem Spender 1 needs, and they
        // count ten toward Shopper.
        for (int i = 0; i < 10; i++)
        {
            GameHost.Press("button_buy_3");   // a sweep card for 20 gems
        }
        GameHost.Press("button_achievement");
        GameHost.Run(0.5f);
        SingletonUI<UITask>.Instance.Mono.button_achievement.onClick.Invoke();
        GameHost.Run(0.5f);

        // Row 0 is Gem Spender 1 (200 gems spent), row 1 Shopper 1 and then Shopper, the main stage.
        GameHost.Press("button_get_1");
        int _gems = Global.MyPlayer.Money1;
        int _gold = Global.MyPlayer.Money3;
        // The same row index is pressed twice. Once Shopper 1 is claimed, that row shows the
        // group's main stage, Shopper, whose claim pays 100 gems and 2000 gold.
        GameHost.Press("button_get_1");
        Assert.Equal(_gems + 100, Global.MyPlayer.Money1);
        Assert.Equal(_gold + 2000, Global.MyPlayer.Money3);

        GameHost.Restart();
        AchievementData _shopper = Singleton<TaskManager>.Instance.GetMainAchieveData(14);
        Assert.Equal(TaskData.Enum_TaskState.finish, _shopper.TaskState);
        // After the reload, the main stage keeps both its finished state and its count of 10.
        Assert.Equal(10, _shopper.FinishCount);
    }

    [Fact]
    public void ThreeKindsOfWeaponsOwnedCountForArsenalAtTheNextStart()
    {
        GameHost.BootToWorld();
        foreach (int _weapon in new[] { 20101, 50101, 70101 })
        {
            Singleton<Local.ServerEquipManager>.Instance.HandleAddItem(_weapon);
        }

        GameHost.Restart();
        AchievementData _arsenal = Singleton<TaskManager>.Instance.AchievementDic[13].Find(a => a.PartID == 1);
        // The three owned weapons count only when the achievements load at the next start, so the
        // count is read after Restart rather than right after the items are added.
        Assert.Equal(3, _arsenal.FinishCount);
        GameHost.Press("button_achievement");
        GameHost.Run(0.5f);
        SingletonUI<UITask>.Instance.Mono.button_achievement.onClick.Invoke();
        GameHost.Run(0.5f);
        GameHost.Press("button_get_0");
        Assert.Equal(TaskData.Enum_TaskState.finish, _arsenal.TaskState);
    }
}
