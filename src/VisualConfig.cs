using UnityEngine;

public class VisualConfig : MonoBehaviour
{
    /// <summary>
    /// 尾气的资源ID
    /// </summary>
    public int smoke_assets_id;
    /// <summary>
    /// 尾气创建的位置
    /// </summary>
    public GameObject smoke_create_go;
    /// <summary>
    /// 动画器
    /// </summary>
    public Animator ani;
    /// <summary>
    /// 右拳的显示器
    /// </summary>
    public GameObject fist_go;
    /// <summary>
    /// 右拳在发射时使用的效果
    /// </summary>
    public GameObject fist_use_go;
    /// <summary>
    /// 拳头冷却的效果
    /// </summary>
    public GameObject fist_cooling_go;
    /// <summary>
    /// 拳头消失的效果
    /// </summary>
    public GameObject fist_disappear_go;
    /// <summary>
    /// 受伤尾气显示器
    /// </summary>
    public GameObject hurt_smoke_go;
    /// <summary>
    /// 上升能量球
    /// </summary>
    public HeroAddEnegry hero_add_enegry;
    /// <summary>
    /// 喷气
    /// </summary>
    public HeroWhiff hero_whiff;
    /// <summary>
    /// 对话后发射烟
    /// </summary>
    public HeroStartFight hero_start_fight;
    /// <summary>
    /// 射线发射器数组
    /// </summary>
    public Transform[] array_slot;
    /// <summary>
    /// 自动炮的挂点
    /// </summary>
    public Transform auto_gun_slot;
    /// <summary>
    /// 自动炮的发射前旋转效果
    /// </summary>
    public GameObject rotate_effect;
    /// <summary>
    /// 动画关注点，在发射射线的节点上可能使用
    /// </summary>
    public Transform tr_effect_root;
    /// <summary>
    /// 身体判定的大小
    /// </summary>
    public Vector2 body_size = Vector2.zero;
    /// <summary>
    /// 当前受伤烟的ID
    /// </summary>
    int current_hurt_smoke_id = 0;
    void Start()
    {
        CreateSmoke();
        if (fist_go != null) { fist_go.SetActive(false); }
    }
    void OnEnable() {
    }
    void OnDisable()
    {

    }
    void CreateSmoke()
    {
        // An asset ID of 0 or a missing anchor means this visual gets no exhaust smoke.
        if (smoke_assets_id == 0 || smoke_create_go == null) { return; }
        GameObject _smoke = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(smoke_assets_id, true);
        _smoke.transform.SetParent(smoke_create_go.transform);
        _smoke.transform.localRotation = Quaternion.identity;
        _smoke.transform.localScale = Vector3.one;
        _smoke.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// 创建受伤的效果，烟
    /// </summary>
    public void CreateHurtSmokeEffect(int _asset_id=0)
    {
        // Asking for the smoke already shown does nothing. Passing 0 clears any current smoke.
        if (current_hurt_smoke_id == _asset_id) return;
        if (hurt_smoke_go == null) { return; }
        for (int i = 0; i < hurt_smoke_go.transform.childCount; i++)
        {
            // The loop removes every child under hurt_smoke_go before a new smoke is attached, so
            // at most one smoke stays there.
            Singleton<ResourceManager>.Instance.DestroyObject(hurt_smoke_go.transform.GetChild(i).gameObject);
        }
        // Clearing with 0 resets current_hurt_smoke_id, so the same smoke can be asked for again.
        if(_asset_id == 0) { current_hurt_smoke_id = 0; return; }
        GameObject _smoke = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(_asset_id, false);
        _smoke.transform.SetParent(hurt_smoke_go.transform);
        _smoke.transform.localRotation = Quaternion.identity;
        _smoke.transform.localScale = Vector3.one;
        _smoke.transform.localPosition = Vector3.zero;
        current_hurt_smoke_id = _asset_id;
    }
    /// <summary>
    /// 普通添加能量的效果
    /// </summary>
    public void AddEnegry()
    {
        if (hero_add_enegry == null) { return; }
        hero_add_enegry.AddEnegry();
    }
    /// <summary>
    /// 普通攻击的效果
    /// </summary>
    public void Whiff()
    {
        if (hero_whiff == null) { return; }
        hero_whiff.Play();
    }
    /// <summary>
    /// 对话结束后的开启战斗特效
    /// </summary>
    public void PlayStartFightEffect()
    {
        if(hero_start_fight == null) { return; }
        hero_start_fight.PlayEffect();
    } 
    public void PlayPerform()
    {
        ani.Play("Perform");
    }
    /// <summary>
    /// 设定旋转效果
    /// </summary>
    /// <param name="_active"></param>
    public void SetRotateEffect(bool _active)
    {
        rotate_effect.SetActive(_active);
    }
}
