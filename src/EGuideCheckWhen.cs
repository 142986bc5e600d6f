/// <summary>
/// The moments a tutorial step can start at; the values are the `when` column of guide.csv.
/// </summary>
public enum EGuideCheckWhen
{
    Login = 1,
    Pop_MainViewUI = 2,
    Pop_LevelViewUI_Normal = 3,
    Pop_LevelViewUI_LevelIntroduce = 4,
    Pop_LevelViewUI_Endless = 5,
    Start_Battle = 6,
    Battle_SpawnMonster = 7,
    Battle_MonsterIntroduceOver = 8,
    Battle_DestoryAllMonster = 9,
    Pop_Battle_ResultViewUI = 10,
}
