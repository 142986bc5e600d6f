using LorbeVik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A word flashed over the battle (asset 8000007, pooled): it plays its animation once and goes back
/// to the pool.
/// </summary>
public class BoomWordControl : MonoBehaviour
{
    public Image image_word;

    private const float SHOW_TIME = 0.8f;

    public void Init(EBoomWordType _word_type, EBoomWordAniType _ani_type)
    {
        image_word.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_word_" + _word_type.ToString().ToLower());
        image_word.SetNativeSize();
        Color _color = Color.white;
        image_word.color = _color;
        Vector3 _start_pos = transform.localPosition;
        transform.localScale = _ani_type == EBoomWordAniType.Pop ? Vector3.one * 0.5f : Vector3.one;
        Singleton<TweenManager>.Instance.CreateValueTweener(transform, SHOW_TIME, (x) =>
        {
            switch (_ani_type)
            {
                case EBoomWordAniType.Pop:
                    // Grows to full size in the first third, then holds.
                    transform.localScale = Vector3.one * Mathf.Min(1f, 0.5f + x * 1.5f);
                    break;
                case EBoomWordAniType.Rise:
                    transform.localPosition = _start_pos + Vector3.up * 100f * x;
                    _color.a = 1 - x;
                    image_word.color = _color;
                    break;
            }
        }).SetOverCallBack(() =>
        {
            transform.localScale = Vector3.one;
            Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
        }).Open();
    }
}
