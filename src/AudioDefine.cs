/// <summary>
/// AudioDefine is an empty class with only a blank constructor. EAudioClip names each music and
/// sound clip and gives it an int id; AudioManager casts a value to int and passes it to
/// ResourceManager.LoadAudio, so the enum member and the stored clip must carry the same number.
/// </summary>
public class AudioDefine
{
    public AudioDefine()
    {

    }
}

/// <summary>
/// The game's audio clips; each value is the clip's resource id (Resources "Audio/<id>").
/// </summary>
public enum EAudioClip
{
    /// <summary>
    /// Ids run one by one from 9000001 to 9000040, with no gaps or repeats, so a new clip takes the
    /// next free number.
    /// </summary>
    Menu = 9000001,
    Battle = 9000002,
    Battle_Endless = 9000003,
    Battle_Boss = 9000004,
    ButtonClick = 9000005,
    OpenChild = 9000006,
    GetReward = 9000007,
    LevelUnlockItem = 9000008,
    BattleWin = 9000009,
    BattleFail = 9000010,
    BattlePlaneFly = 9000011,
    HeroAppear = 9000012,
    FightSound = 9000013,
    FightVoice = 9000014,
    Grating = 9000015,
    MosaicGem = 9000016,
    SyntheticGem = 9000017,
    WeaponSelect = 9000018,
    WeaponInstall = 9000019,
    WeaponOpenAssemble = 9000020,
    WeaponCloseAssemble = 9000021,
    Sfx_Wupin_Jinbi = 9000022,
    Sfx_Wupin_Yaoshui = 9000023,
    sound_barrier_broken = 9000024,
    sound_barrier_levelup = 9000025,
    sound_barriercreate = 9000026,
    sound_c_attack_long = 9000027,
    sound_c_attack_short = 9000028,
    sound_c_levelup = 9000029,
    sound_c_lose = 9000030,
    sound_c_win = 9000031,
    sound_character_hurt_1 = 9000032,
    sound_character_hurt_2 = 9000033,
    sound_character_hurt_3 = 9000034,
    sound_deadbody = 9000035,
    sound_deadstormy = 9000036,
    sound_explode = 9000037,
    sound_monster_dead = 9000038,
    sound_Moster_Die = 9000039,
    sound_switcheson = 9000040,
}
