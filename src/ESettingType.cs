/// <summary>
/// Tuning values; each value is the id of its row in setting.csv (read through CSVHelper.GetSettingIntValue/GetSettingStrValue).
/// </summary>
public enum ESettingType
{
    /// <summary>
    /// Each value is the setting.csv row id that the CSVHelper getters look up, so renumbering a
    /// member makes it read a different row.
    /// </summary>
    Init_Player_Money1 = 1,
    Init_Player_Money3 = 2,
    Energy_Recover_Time = 3,
    Enter_Level_Enegry = 4,
    Buy_Energy_Max_Count = 5,
    Free_Good_CD = 6,
    Level_Reset_Times = 7,
    Level_Reset_Money1 = 8,
    Buy_Life_Count = 9,
    Buy_Life_Money1 = 10,
    EndLess_Life_Count = 11,
    EndLess_Life_Money = 12,
    EndLessBattle_ScoreExchangeMoney_A = 13,
    EndLessBattle_ScoreExchangeMoney_B = 14,
    Battle_RotateWeapon_Count = 15,
    SuccessNormalStayTime = 16,
    SuccessBossStayTime = 17,
    PlaneRoateAngle_Up = 18,
    PlaneRoateAngle_Down = 19,
    PlaneRoateAngle_Speed = 20,
    Group_Uin = 21,
    Group_Key = 22,
    Hero_Hp = 23,
    Buy_Energy_Value = 24,
    Buy_Energy_Cost = 25,
    Buy_Gold_Value = 26,
    Buy_Gold_Cost = 27,
    /// <summary>
    /// The ids run without gaps from 1 to 28; a new setting takes a new value and needs a
    /// setting.csv row with the same id.
    /// </summary>
    Free_Good_Reward = 28,
}
