/*
 * Plays a short hit flash on a character. The listed renderers switch to a white look and, if
 * enabled, the object scales from a smaller size back to its original along ani_scaleCure over
 * durtion seconds. Awake gathers the renderers and records the starting scale, and Play starts the
 * IE_Change coroutine. Stop, or the end of the coroutine, restores the material and scale.
 * Disabling the object stops the flash and removes the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

/// <summary>
/// 受伤和人物预警组件
/// </summary>
public class SizeAndSpriteComponent : MonoBehaviour
{
    /// <summary>
    /// 持续时间
    /// </summary>
    public float durtion = 1f;
    /// <summary>
    /// 正常怪物材质
    /// </summary>
    public Material mat_sprite_normal;
    /// <summary>
    /// 白色状态怪物材质
    /// </summary>
    public Material mat_sprite_change;
    /// <summary>
    /// 是否需要改变大小
    /// </summary>
    public bool is_changeSize = true;

    /// <summary>
    /// 更改大小曲线
    /// </summary>
    public AnimationCurve ani_scaleCure = new AnimationCurve(new Keyframe(0, 0.7f), new Keyframe(1, 1f));
    /// <summary>
    /// 要改变的渲染器列表
    /// </summary>
    public List<ChangeRendererInfo> renderInfo_list = new List<ChangeRendererInfo>();
    /// <summary>
    /// 设定大小
    /// </summary>
    /// <param name="_value"></param>
    public void SetScale(float _value)
    {
        // Only values strictly between 0 and 1 enable scaling; 0.6 makes the curve start at 60
        // percent size and end at full size. A value of 0, 1 or less than 0 leaves only the flash.
        if(0f < _value && _value < 1f)
        {
            is_changeSize = true;
            ani_scaleCure = new AnimationCurve(new Keyframe(0, _value), new Keyframe(1, 1f));
        }
        else
        {
            is_changeSize = false;
        }
    }

    /// <summary>
    /// 播放
    /// </summary>
    public void Play()
    {
        // A Play call during a flash is ignored. is_play is set inside IE_Change before its first
        // yield, and that part runs within StartCoroutine.
        if(is_play)
        {
            return;
        }
        // StartCoroutine cannot run on an inactive object, so the call is skipped.
        if (!this.gameObject.activeSelf)
        {
            //先得有组件
            return;
        }
        change_coroutine = StartCoroutine(IE_Change());
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        if (!is_play)
        {
            return;
        }
        if (change_coroutine != null)
        {
            StopCoroutine(change_coroutine);
            change_coroutine = null;
        }
        // Restores the scale captured in Awake, not the scale at the moment Play was called.
        transform.localScale = start_scale;
        SetMat(false);
        is_play = false;
    }

    /// <summary>
    /// 原始大小
    /// </summary>
    Vector3 start_scale;

    #region 过程
    /// <summary>
    /// 显示状态
    /// </summary>
    bool is_play = false;
    /// <summary>
    /// 正在运行的变化协程
    /// </summary>
    Coroutine change_coroutine;
    #endregion
    /// <summary>
    /// 改变渲染器的数据
    /// </summary>
    public class ChangeRendererInfo
    {
        /// <summary>
        /// 渲染器
        /// </summary>
        public Renderer renderer;
        /// <summary>
        /// 是否为龙骨类型
        /// </summary>
        public bool is_skeleton;
        public ChangeRendererInfo(Renderer _renderer, bool _is_skeleton)
        {
            renderer = _renderer;
            is_skeleton = _is_skeleton;
        }
    }
    void Awake()
    {
        // Renderers are gathered only when the inspector list is empty, and inactive children are
        // included.
        if (renderInfo_list.Count < 1)
        {
            SpriteRenderer[] _spriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>(true);
            if (_spriteRenderers != null)
            {
                // Sprites that carry BloodBar or VFXData are left out, so health bars and effects
                // do not flash.
                for (int i = 0; i < _spriteRenderers.Length; i++)
                {
                    //只改变不是血条了的精灵渲染器
                    if (_spriteRenderers[i].transform.GetComponent<BloodBar>() == null&& _spriteRenderers[i].GetComponent<VFXData>()==null)
                    {
                        renderInfo_list.Add(new ChangeRendererInfo(_spriteRenderers[i],false));
                    }
                }
            }
            SkeletonAnimator[] _skeletons = transform.GetComponentsInChildren<SkeletonAnimator>(true);
            if (_skeletons != null)
            {
                for (int i = 0; i < _skeletons.Length; i++)
                {
                    // Spine skeletons are flagged so that SetMat changes the brightness of their
                    // mesh material instead of swapping it.
                    MeshRenderer _meshRenderer = _skeletons[i].GetComponent<MeshRenderer>();
                    if (_meshRenderer != null)
                    {
                        renderInfo_list.Add(new ChangeRendererInfo(_meshRenderer, true));
                    }
                }
            }
        }

        #region Mat
        // Any material left empty in the inspector falls back to the shared one from UITool.
        mat_sprite_normal = (mat_sprite_normal == null) ? Singleton<UITool>.Instance.SpriteNormalMaterial : mat_sprite_normal;
        mat_sprite_change = (mat_sprite_change == null) ? Singleton<UITool>.Instance.SpriteWhiteMaterial : mat_sprite_change;
        #endregion
        // Any later change to the object's scale is overwritten by Stop and by the scaling
        // coroutine.
        start_scale = transform.localScale;
    }

    /// <summary>
    /// Because the component destroys itself here, it cannot flash again after the object is
    /// re-enabled.
    /// </summary>
    void OnDisable()
    {
        Stop();
        Destroy(this);
    }

    IEnumerator IE_Change()
    {
        // A duration of zero or less ends at once without changing the material or is_play.
        if (durtion <= 0f)
        {
            //等于0或小于直接抛出
            yield break;
        }
        is_play = true;
        SetMat(true);
        if (is_changeSize)
        {
            float _pross = 0f;
            while (true)
            {
                // Progress grows by frame time over durtion. With durtion 1 at 60 fps it reaches 1
                // after about 60 frames, and the last frame applies the curve's end value.
                _pross = Mathf.Clamp01(_pross + Time.deltaTime / durtion);
                Vector3 _nowScale = start_scale * ani_scaleCure.Evaluate(_pross);
                // The x sign comes from the current scale, so a facing flip made elsewhere is
                // kept; z is pinned to 1.
                _nowScale.x = System.Math.Abs(_nowScale.x) * Mathf.Sign(transform.localScale.x);
                _nowScale.z = 1;

                transform.localScale = _nowScale;

                if (_pross >= 1f)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            // Without scaling, the white look is simply held for durtion seconds.
            yield return new WaitForSeconds(durtion);
        }
        SetMat(false);
        is_play = false;
        change_coroutine = null;
    }

    /// <summary>
    /// 设定材质
    /// </summary>
    /// <param name="_state">为True时为白色</param>
    void SetMat(bool _state)
    {
        for (int i = 0; i < renderInfo_list.Count; i++)
        {
            if (renderInfo_list[i].is_skeleton)
            {
                // Skeleton materials get their _Bright float set to 1.62 for the flash and 1.0 to
                // restore it.
                float _value_bright = (_state) ? 1.62f : 1.0f;
                renderInfo_list[i].renderer.material.SetFloat("_Bright", _value_bright);
            }
            else
            {
                // Sprite renderers swap their whole material between the white one and the normal
                // one.
                renderInfo_list[i].renderer.material = (_state) ? mat_sprite_change : mat_sprite_normal;
            }
        }
    }
}
