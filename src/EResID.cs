/// <summary>
/// Asset ids (Resources "Asset/<id>") of the scene art, effects and UI effects that the code names.
/// Maps are battlebgstarting + map id (normal maps by chapter, 101 the endless bonus map).
/// </summary>
public enum EResID
{
    // battle effects
    effect_master_starelight = 5001001,
    effect_master_starlight = 5001002,
    effect_master_starsparkle = 5001003,
    effect_particle_cut = 5001004,
    effect_particle_electricity = 5001005,
    effect_particle_fire = 5001006,
    effect_particle_freeze = 5001007,
    effect_effectburn = 5001008,
    effect_effectfreeze = 5001009,
    effect_particle_smallfire = 5001010,
    effect_master_stargold = 5001011,
    effect_master_stargold_reverse = 5001012,
    effect_master_starpurple = 5001013,
    white_point_big = 5001014,
    fxz_char_huandaoxuct_00 = 5001015,
    buff_add = 5001016,
    buff_backup = 5001017,
    buff_backdown = 5001018,

    // maps
    battlebgstarting = 6100000,
    battlehd = 6200001,
    battlehdbg = 6200002,
    battlefylight = 6200003,
    battlefyshadow = 6200004,

    // UI effects
    effect_uistar = 8051001,
    effect_fly_level_reward = 8051002,
    effect_world_worldin = 8051003,
    effect_uifly = 8051004,
    uiachieveunfinish = 8051005,
    uiachievefinish = 8051006,
}
