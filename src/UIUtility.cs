/*
 * Static helpers for Unity UI code. They pick between 4:3 and 16:9 layouts by nearest aspect
 * ratio, build prefab paths, link UIBase panels with their UIMono behaviours, and search child
 * transforms by name. They also drive open, close and list-item entry animations through
 * TweenManager. Most animations chain tweens through completion callbacks: a first move or scale
 * overshoots the rest value, a shorter second tween settles back, and only then does the caller's
 * action run. The remaining helpers set sprites, text and button states and map game enums to text
 * keys; no state is kept beyond constants.
 */
using LitJson;
using LorbeVik;
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// @class UIUtility
/// 
/// UI相关的助手类
/// </summary>
public static class UIUtility
{
    /// <summary>
    /// Reference layout sizes; both layouts share a width of 1280, so they differ only in height.
    /// </summary>
    private const int m_width_4x3 = 1280;
    private const int m_height_4x3 = 960;

    private const int m_width_16x9 = 1280;
    private const int m_height_16x9 = 720;

    /// <summary>
    /// About 1.333 for 4:3 and about 1.778 for 16:9; Check4x3 measures the screen against these two
    /// ratios.
    /// </summary>
    private const float m_ratio_4x3 = (float)m_width_4x3 / (float)m_height_4x3;
    private const float m_ratio_16x9 = (float)m_width_16x9 / (float)m_height_16x9;

    private const string m_suffix_4x3 = "_1280x960";
    private const string m_suffix_16x9 = "_1280x720";

    /// <summary>
    /// Prepended by GetUIUrl, so the name "Shop" yields "UI/Prefab/Shop".
    /// </summary>
    private const string m_url_prefix = "UI/Prefab/";

    /// <summary>
    /// Reports the 16:9 reference size whatever the real screen is; the real values come from the
    /// two methods below.
    /// </summary>
    public static int WidthGameUse { get { return m_width_16x9; } }
    public static int HeightGameUse { get { return m_height_16x9; } }

    public static int GetReallyScreenWidth()
    {
        return Global.SCREEN_WIDTH;
    }

    public static int GetReallyScreenHeight()
    {
        return Global.SCREEN_HEIGHT;
    }

    /// <summary>
    /// Chooses whichever reference ratio is nearer the live screen ratio. For 1024x768 (1.333) a is
    /// 0 and the result is true. For 1920x1080 (1.778) b is 0 and the result is false. For 960x640
    /// (1.5) a is about 0.167 and b about 0.278, so 4:3 wins. An exact tie goes to 16:9 because the
    /// test is strict.
    /// </summary>
    public static bool Check4x3()
    {
        float _current_ratio = (float)Screen.width / (float)Screen.height;
        float a = Mathf.Abs(m_ratio_4x3 - _current_ratio);
        float b = Mathf.Abs(m_ratio_16x9 - _current_ratio);
        if (a < b)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the name unchanged, so GetUIUrl is the prefix plus the raw name.
    /// </summary>
    public static string GetAssetName(string name)
    {
        return name;
    }

    public static string GetUIUrl(string name)
    {
        return m_url_prefix + GetAssetName(name);
    }

    /// <summary>
    /// Links the pair in both directions, panel first, so each side can reach the other.
    /// </summary>
    public static void ReferenceUIAndMono<T1, T2>(T1 _base, T2 _mono)
        where T1 : UIBase
        where T2 : UIMono
    {
        _base.SetUIMono(_mono);
        _mono.SetUIBase(_base);
    }

    /// <summary>
    /// Resources.UnloadUnusedAssets runs as an AsyncOperation that is not awaited here, so memory
    /// is released after this method returns.
    /// </summary>
    public static void ReleaseUIResource(UIBase ui)
    {
        // 限于当前U3D能力，强制卸载所有无用资源
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Returns the T component on the first transform FindByName matches, or null when no transform
    /// has that name or the match lacks a T.
    /// </summary>
    public static T Find<T>(Transform transform, string name) where T : MonoBehaviour
    {
        Transform _find_result = FindByName(transform, name);

        if (_find_result != null)
        {
            return _find_result.gameObject.GetComponent<T>();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Walks root and all its descendants, including inactive ones because of the true argument.
    /// The root itself is a candidate. With duplicate names, the first in GetComponentsInChildren
    /// order wins. A fresh array is allocated on every call.
    /// </summary>
    public static Transform FindByName(Transform root, string name)
    {
        Transform[] all_transform = root.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform tra in all_transform)
        {
            if (tra.name == name)
            {
                return tra;
            }
        }
        return null;
    }

    /// <summary>
    /// A null object yields null; otherwise the UIWidgetData component comes from
    /// Utility.AddComponent on that object.
    /// </summary>
    public static UIWidgetData GetUIWidgetData(GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        return Utility.AddComponent<UIWidgetData>(go);
    }

    /// <summary>
    /// Only BattleHero values are stored; any other type of obj is silently ignored after the
    /// component has been fetched.
    /// </summary>
    public static void SetUIWidgetDataObject<T>(T obj, GameObject go)
    {
        UIWidgetData _data = GetUIWidgetData(go);
        if (_data == null)
        {
            return;
        }

        // 添加根据类型的数据设置
        if (obj is BattleHero)
        {
            _data.SetBattleHero(obj as BattleHero);
        }
    }

    /// <summary>
    /// The current localPosition or localScale is taken as the resting state. Opening starts the
    /// panel offset from it and animates back into place; closing animates away from it, and
    /// _action runs after the final tween.
    /// </summary>
    public static void OpenUI(Transform _transform, EUIAppearType _type, bool _open, Action _action)
    {
        switch (_type)
        {
            case EUIAppearType.PopUp:
                {
                    // PopUp opening, traced from rest (0,0,0): snap to (0,-1280,0), rise to the
                    // overshoot (0,80,0) in 0.28s, then return 80 units to (0,0,0) in 0.12s.
                    // Closing moves 1280 units down from the current spot.
                    Vector3 _direcyion = Vector3.up;
                    Vector3 _target_pos = _transform.localPosition;
                    Vector3 _pingpong_dis = _direcyion * 80f;
                    if (_open)
                    {
                        _transform.localPosition = _target_pos - _direcyion * 1280;
                        _target_pos += _pingpong_dis;
                    }
                    else
                    {
                        _target_pos -= _direcyion * 1280;
                    }

                    float _time = 0.28f;
                    float _time_2 = 0.12f;
                    int _pingpong_count = 1;

                    TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, _transform, _target_pos, _time, () =>
                    {
						// Closing has no bounce, so the action runs as soon as the slide ends.
						if (!_open)
						{
							Utility.DoAction(_action);
							return;
						}

                        TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.LimitNumberPingPong, _transform, _target_pos - _pingpong_dis, _time_2, () =>
                        {
                            Utility.DoAction(_action);
                        }, _pingpong_count, 0f, 0f, false, false, false);
                    }, 0, 0f, 0f, false, true, true);
                }
                break;
            case EUIAppearType.PopDown:
                {
                    // Mirror of PopUp: the panel enters from 1280 above, overshoots 80 below rest
                    // and settles back; closing moves 1280 up.
                    Vector3 _direcyion = Vector3.down;
                    Vector3 _target_pos = _transform.localPosition;
                    Vector3 _pingpong_dis = _direcyion * 80f;
                    if (_open)
                    {
                        _transform.localPosition = _target_pos - _direcyion * 1280;
                        _target_pos += _pingpong_dis;
                    }
                    else
                    {
                        _target_pos -= _direcyion * 1280;
                    }

                    float _time = 0.28f;
                    float _time_2 = 0.12f;
                    int _pingpong_count = 1;

                    TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, _transform, _target_pos, _time, () =>
                    {
						if (!_open)
						{
							Utility.DoAction(_action);
							return;
						}

                        TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.LimitNumberPingPong, _transform, _target_pos - _pingpong_dis, _time_2, () =>
                        {
                            Utility.DoAction(_action);
                        }, _pingpong_count, 0f, 0f, false, false, false);
                    }, 0, 0f, 0f, false, true, true);
                }
                break;
            case EUIAppearType.PopLeft:
                {
                    // The panel enters from 640 units to the right while travelling left,
                    // overshoots 100 past rest and settles. Timings are 0.4s then 0.2s, longer
                    // than the vertical cases. Closing moves 640 to the right.
                    Vector3 _direcyion = Vector3.left;
                    Vector3 _target_pos = _transform.localPosition;
                    Vector3 _pingpong_dis = _direcyion * 100f;
                    if (_open)
                    {
                        _transform.localPosition = _target_pos - _direcyion * 640;
                        _target_pos += _pingpong_dis;
                    }
                    else
                    {
                        _target_pos -= _direcyion * 640;
                    }

                    float _time = 0.4f;
                    float _time_2 = 0.2f;
                    int _pingpong_count = 1;

                    TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, _transform, _target_pos, _time, () =>
                    {
						if (!_open)
						{
							Utility.DoAction(_action);
							return;
						}

                        TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.LimitNumberPingPong, _transform, _target_pos - _pingpong_dis, _time_2, () =>
                        {
                            Utility.DoAction(_action);
                        }, _pingpong_count, 0f, 0f, false, false, false);
                    }, 0, 0f, 0f, false, true, true);
                }
                break;
            case EUIAppearType.PopRight:
                {
                    // Mirror of PopLeft, entering from 640 on the left with a smaller 50-unit
                    // overshoot.
                    Vector3 _direcyion = Vector3.right;
                    Vector3 _target_pos = _transform.localPosition;
                    Vector3 _pingpong_dis = _direcyion * 50f;
                    if (_open)
                    {
                        _transform.localPosition = _target_pos - _direcyion * 640;
                        _target_pos += _pingpong_dis;
                    }
                    else
                    {
                        _target_pos -= _direcyion * 640;
                    }

                    float _time = 0.4f;
                    float _time_2 = 0.2f;
                    int _pingpong_count = 1;

                    TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, _transform, _target_pos, _time, () =>
                    {
						if (!_open)
						{
							Utility.DoAction(_action);
							return;
						}

                        TweenManager.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.LimitNumberPingPong, _transform, _target_pos - _pingpong_dis, _time_2, () =>
                        {
                            Utility.DoAction(_action);
                        }, _pingpong_count, 0f, 0f, false, false, false);
                    }, 0, 0f, 0f, false, true, true);
                }
                break;
            case EUIAppearType.TransformBig:
                {
                    // Scales are Vector3 times int, which gives a float vector, so 400/1000
                    // evaluates to 0.4 rather than truncating to zero.
                    Vector3 _small_scale = Vector3.zero;
                    Vector3 _big_scale = Vector3.zero;
                    float _time = 0.12f;
                    float _time_2 = 0.08f;

					if (_open)
					{
						// Opening snaps to 0.4, grows to 1.2 in 0.12s, then shrinks to 1.0 in
						// 0.08s from whatever scale the first tween left.
						_small_scale = Vector3.one * 400 / 1000;
						_big_scale = Vector3.one * 1200 / 1000;

						_transform.localScale = _small_scale;
						TweenManager.Instance.ChangeScale(_transform, _small_scale, _big_scale, _time, 0, 0).SetOverCallBack(() =>
						{
							TweenManager.Instance.ChangeScale(_transform, _transform.localScale, Vector3.one, _time_2, 0, 0).
							                                     SetOverCallBack(() =>
							{
									Utility.DoAction(_action);
							}).SetIgnoreTimeScale(true).Open();
						}).SetIgnoreTimeScale(true).Open();
					}
					else
					{
						// Closing shrinks from the current scale to 0.4 in 0.12s, and the action
						// fires when the scale tween ends.
						_big_scale = Vector3.one * 400 / 1000;

						TweenManager.Instance.ChangeScale(_transform, _transform.localScale, _big_scale, _time, 0, 0).
						                     SetOverCallBack(() =>
						{
							Utility.DoAction(_action);
						}).SetIgnoreTimeScale(true).Open();

						// When a CanvasGroup exists, alpha fades from 1 to 0 over the same 0.12s
						// in parallel, treating x as progress from 0 to 1.
						CanvasGroup _group = _transform.GetComponent<CanvasGroup>();
						if (_group != null)
						{
							TweenManager.Instance.CreateValueTweener(_transform, _time, delegate(float x) {
								_group.alpha = 1f - x;
							}).SetIgnoreTimeScale(true).Open();
						}
					}
                }
                break;
            case EUIAppearType.Expand:
                {
                    // Opening unfolds only the Y axis from 0.1 to 1 over 0.15s; closing folds back
                    // to 0.1 and fades any CanvasGroup over the same time.
                    Vector3 _small_scale = new Vector3(1f, 0.1f, 1f);
                    Vector3 _big_scale = Vector3.one;
                    float _time = 0.15f;

                    if (_open)
                    {
                        _transform.localScale = _small_scale;
                        TweenManager.Instance.ChangeScale(_transform, _small_scale, _big_scale, _time, 0, 0).SetOverCallBack(()=>
                        {
                            Utility.DoAction(_action);
                        }).SetIgnoreTimeScale(true).Open();
                    }
                    else
                    {
                        _big_scale = _small_scale;

                        TweenManager.Instance.ChangeScale(_transform, _transform.localScale, _big_scale, _time, 0, 0).
                                                                        SetOverCallBack(() =>
                        {
                            Utility.DoAction(_action);
                        }).SetIgnoreTimeScale(true).Open();
                        
                        CanvasGroup _group = _transform.GetComponent<CanvasGroup>();
                        if (_group != null)
                        {
                            TweenManager.Instance.CreateValueTweener(_transform, _time, delegate(float x) {
                                _group.alpha = 1f - x;
                            }).SetIgnoreTimeScale(true).Open();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Staggers list items: each starts after _delay + _index * _deltaDelay, so with defaults index
    /// 3 waits 0.15s. Items past _maxIndex or inactive in the hierarchy are skipped. Types not
    /// listed here do nothing.
    /// </summary>
    public static void TweenScrollItem(EUIAppearType _type, RectTransform _rect, int _index, int _maxIndex, float _delay = 0, float _duration = 0.25f, float _movementScale = 2f, float _deltaDelay = 0.05f, Action _callBack = null)
    {
        if (_index > _maxIndex)
        {
            return;
        }

        if (false == _rect.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (_type)
        {
            case EUIAppearType.PopLeft:
                {
					// The travel distance is the item's size times _movementScale; a 200-wide item
					// with scale 2 travels 400 units. Because TweenMovement starts at rest minus
					// this vector, PopLeft items come in from the right.
					Vector3 _pingpongMove = _rect.sizeDelta.x * Vector3.left * _movementScale;
                    TweenMovement(_rect, _pingpongMove, _duration, _delay + _index * _deltaDelay, true, _callBack);
                }
                break;
            case EUIAppearType.PopRight:
                {
					Vector3 _pingpongMove = _rect.sizeDelta.x * Vector3.right * _movementScale;
                    TweenMovement(_rect, _pingpongMove, _duration, _delay + _index * _deltaDelay, true, _callBack);
                }
                break;
            case EUIAppearType.PopDown:
                {
					Vector3 _pingpongMove = _rect.sizeDelta.y * Vector3.down * _movementScale;
                    TweenMovement(_rect, _pingpongMove, _duration, _delay + _index * _deltaDelay, true, _callBack);
                }
                break;
            case EUIAppearType.PopUp:
                {
					Vector3 _pingpongMove = _rect.sizeDelta.y * Vector3.up * _movementScale;
                    TweenMovement(_rect, _pingpongMove, _duration, _delay + _index * _deltaDelay, true, _callBack);
                }
                break;
            case EUIAppearType.FadeIn:
                {
                    // Alpha is set to 0 at once, so the item stays hidden during its stagger delay
                    // before fading in.
                    CanvasGroup _group = Utility.AddComponent<CanvasGroup>(_rect.gameObject);
                    _group.alpha = 0f;
                    ValueTweener _tween = TweenManager.Instance.CreateValueTweener(_rect, _duration, delegate(float x)
                    {
                        _group.alpha = x;
                    });

                    _tween.SetOverCallBack(_callBack).SetStartDelayTime(_delay + _index * _deltaDelay).Open();
                }
                break;
            case EUIAppearType.FadeOut:
                {
                    // Alpha is forced to 1 before the fade, so the fade-out always starts fully
                    // visible.
                    CanvasGroup _group = Utility.AddComponent<CanvasGroup>(_rect.gameObject);
                    _group.alpha = 1f;
                    ValueTweener _tween = TweenManager.Instance.CreateValueTweener(_rect, _duration, delegate(float x)
                    {
                        _group.alpha = 1f - x;
                    });

                    _tween.SetOverCallBack(_callBack).SetStartDelayTime(_delay + _index * _deltaDelay).Open();
                }
                break;

        }
    }

    /// <summary>
    /// 移动界面入场动画
    /// </summary>
    /// <param name="_rect">动画UI</param>
    /// <param name="_movement">入场距离</param>
    /// <param name="_duration">移动时间</param>
    /// <param name="_delay">延迟时间</param>
    /// <param name="_needFadeIn">渐变</param>
    public static void TweenMovement(RectTransform _rect, Vector3 _movement, float _duration, float _delay, bool _needFadeIn = false, Action _callback = null)
    {
        CanvasGroup _group = null;
        // The overshoot is 10% of the travel. One value tweener covers both phases: the approach
        // lasts _duration and the settle lasts half of it.
        Vector3 _pingpongMove = _movement * 0.1f;
        Vector3 _targetPos = _rect.anchoredPosition;
        Vector3 _fromPos = _targetPos - _movement;
        // The item jumps to its start position immediately, before the start delay elapses.
        _rect.anchoredPosition = _fromPos;

		_targetPos += _pingpongMove;

        float time1 = _duration;
        float time2 = _duration * 0.5f;

        if (_needFadeIn)
        {
            _group = Utility.AddComponent<CanvasGroup>(_rect.gameObject);
            _group.alpha = 0f;
        }

        // 由于由物体限制，不允许组件重复
        TweenManager.Instance.KillValueTweener(_rect.transform);

        // Example with movement (400,0) and duration 0.25: the item goes from P-(400,0) to
        // P+(40,0) over 0.25s, then back to P over the next 0.125s, for a total of 0.375s.
        ValueTweener _tween = TweenManager.Instance.CreateValueTweener(_rect, time1 + time2, delegate(float x)
        {
            // x is the normalised progress, so multiplying by the total time recovers elapsed
            // seconds and shows which phase applies.
            float _changed_time = x * (time1 + time2);
            if(_changed_time <= time1)
            {
                // Phase 1 is a linear interpolation from start to overshoot.
                _rect.anchoredPosition = _fromPos + (_changed_time) / (time1) * (_targetPos - _fromPos);
            }
            else
            {
                // Phase 2 pulls back by the overshoot, landing exactly on the original
                // anchoredPosition when x reaches 1.
                _rect.anchoredPosition = _targetPos + (_changed_time - time1) / time2 * -_pingpongMove;
            }
            
            if (_needFadeIn)
            {
                // The fade spans the whole 1.5 x _duration, not just the approach.
                _group.alpha = x;
            }
        });

        _tween.SetOverCallBack(_callback).SetStartDelayTime(_delay).Open();
    }

    /// <summary>
    /// Scales from _scale_from to 10% beyond _scale_to, then back to _scale_to in half the time.
    /// From 0 to 1 with duration 0.2 this is 0 to 1.1 in 0.2s, then to 1.0 in 0.1s. _delay applies
    /// only to the first tween, and _callback runs after the second.
    /// </summary>
    public static void TweenScale(Transform _transform, Vector3 _scale_from, Vector3 _scale_to, float _duration, float _delay, Action _callback = null, bool _ignoreTimeScale = true)
    {
        Vector3 _pingpongValue = (_scale_to - _scale_from) * 0.1f;
        Vector3 _targetValue = _scale_to;

        _targetValue += _pingpongValue;
        // The first tween reads localScale, so it must be set to _scale_from beforehand.
        _transform.localScale = _scale_from;

        float time1 = _duration;
        float time2 = _duration * 0.5f;

        TweenManager.Instance.ChangeScale(_transform, _transform.localScale, _targetValue, time1, _delay, 0).SetIgnoreTimeScale(_ignoreTimeScale).
                                             SetOverCallBack(
        ()=>
        {
            TweenManager.Instance.ChangeScale(_transform, _transform.localScale, _targetValue - _pingpongValue, time2, 0, 0).
                                                SetIgnoreTimeScale(_ignoreTimeScale).SetOverCallBack(_callback).Open();
        }).Open();
    }

    /// <summary>
    /// The original text also keeps the new string and colour; zero counts as a gain and shows "+0"
    /// in green.
    /// </summary>
    public static void TweenAddText(Text _text, int _add, Action _callBack = null)
    {
        if (_add >= 0)
        {
            _text.text = string.Format("+{0}", _add);
            _text.color = Singleton<UITool>.Instance.green;
        }
        else
        {
            _text.text = string.Format("{0}", _add);
            _text.color = Singleton<UITool>.Instance.red;
        }

        // The floating label is a clone placed under the same parent and activated. It tweens from
        // (0,0) to (0,50) over 0.5s, then is destroyed before the callback runs.
        GameObject _clone = GameObject.Instantiate(_text.gameObject);
        RectTransform _clone_rect = _clone.GetComponent<RectTransform>();
        Utility.SetRectTransformToParent(_clone_rect, _text.rectTransform.parent);
        _clone.SetActive(true);
        TweenManager.Instance.ChangeRectTransformPos(_clone_rect, Vector3.zero, new Vector3(0, 50), 0.5f, 0, () =>
        {
            GameObject.Destroy(_clone);
            if (_callBack != null)
            {
                _callBack();
            }
        });
    }

    /// <summary>
    /// When the sprite fails to load, an error is logged and the image keeps its old sprite and
    /// size. On success, SetNativeSize resizes the rect to the sprite's pixel size.
    /// </summary>
    public static void SetSpriteName(Image _image, int assetID, string name)
    {
        Sprite _sprite = ResourceManager.Instance.LoadSprite(assetID, name);
        if (_sprite == null)
        {
            Debug.LogError("_sprite is null!");
            return;
        }

        _image.sprite = _sprite;
        _image.SetNativeSize();
    }

    public static void SetSpriteColor(Image _image, Color color)
    {
        if (_image != null)
        {
            _image.color = color;
        }
    }

    /// <summary>
    /// Converts the pixel pivot to 0..1 fractions of the sprite rect; a pivot of (50,25) on a
    /// 100x50 rect gives (0.5,0.5).
    /// </summary>
    public static Vector2 GetSpritePivotNormalize(Sprite _sprite)
    {
        Vector2 _pivot = _sprite.pivot;
        _pivot = new Vector2(_pivot.x / _sprite.rect.width, _pivot.y / _sprite.rect.height);
        return _pivot;
    }

    public static Sprite GetSpriteByLoad(int _assetID, string _name)
    {
        return ResourceManager.Instance.LoadSprite(_assetID, _name);
    }


    public static void ShowImage(Image _image, Sprite _sprite)
    {
        _image.sprite = _sprite;
        _image.enabled = true;
    }

    public static void HideImage(Image _image)
    {
        // Clearing the sprite as well as disabling the image means a later ShowImage must supply a
        // sprite.
        _image.sprite = null;
        _image.enabled = false;
    }

    /// <summary>
    /// With the default true, only the Text component changes; false also activates the GameObject.
    /// HideText likewise deactivates it.
    /// </summary>
    public static void ShowText(Text _text, string _str, bool _isIgnoreObjActive = true)
    {
        _text.text = _str;
        _text.enabled = true;
        if (!_isIgnoreObjActive)
        {
            _text.gameObject.SetActive(true);
        }
    }

    public static void HideText(Text _text, bool _isIgnoreObjActive = true)
    {
        _text.text = string.Empty;
        _text.enabled = false;

        if (!_isIgnoreObjActive)
        {
            _text.gameObject.SetActive(false);
        }
    }

    public static void SetButtonStatusByMat(Button _btn, bool _isActive, Material _mat)
    {
        // The material is applied whatever the state; only enabling the Button component follows
        // _isActive.
        _btn.image.material = _mat;
        _btn.enabled = _isActive;
    }

    public static void SetButtonStatusImage(Button _btn, bool _isActive, Image _replace_image)
    {
        // The replacement image is shown exactly when the button is inactive, and hidden
        // otherwise.
        _btn.image.enabled = _isActive;
        _btn.enabled = _isActive;
        _replace_image.gameObject.SetActive(!_isActive);
        _replace_image.enabled = !_isActive;
    }

    /// <summary>
    /// Zero yields an empty string, unlike TweenAddText's "+0". Negating through long keeps
    /// int.MinValue correct: it prints "-2147483648" instead of overflowing back to a negative.
    /// </summary>
    public static void RefreshTextChangeIntValue(Text _text, int _value)
    {
        if (_value > 0)
        {
            _text.text = string.Format("+{0}", _value);
        }
        else if (_value < 0)
        {
            _text.text = string.Format("-{0}", -(long)_value);
        }
        else
        {
            _text.text = string.Empty;
        }
    }

    public static void SetRedPoint(Button _button, bool _active)
    {
        // Only a direct child with this exact name is found; when there is none, nothing changes.
        Transform _red_point = _button.transform.FindChild("image_red_point");
        if (_red_point != null)
        {
            _red_point.gameObject.SetActive(_active);
        }
    }

    public static ETextType GetAttName(EGunAttributeType _type)
    {
        // Any attribute not listed below, including values outside the enum, maps to Text_Damage.
        ETextType _result = ETextType.Text_Damage;
        switch (_type)
        {
            case EGunAttributeType.firerate:
                _result = ETextType.Text_Firerate;
                break;
            case EGunAttributeType.projectiles:
                _result = ETextType.Text_Projectiles;
                break;
            case EGunAttributeType.range:
                _result = ETextType.Text_Range;
                break;
            case EGunAttributeType.special:
                _result = ETextType.Text_Special;
                break;
            case EGunAttributeType.personal:
                _result = ETextType.Text_Personal;
                break;
        }

        return _result;
    }

    public static ETextType GetGemText(EGemType _type)
    {
        // Gem types not listed fall back to Text_All.
        ETextType _result = ETextType.Text_All;
        switch (_type)
        {
            case EGemType.firerate:
                _result = ETextType.Text_Firerate_Gem;
                break;
            case EGemType.personal:
                _result = ETextType.Text_Personal_Gem;
                break;
            case EGemType.projectiles:
                _result = ETextType.Text_Projectiles_Gem;
                break;
            case EGemType.range:
                _result = ETextType.Text_Range_Gem;
                break;
            case EGemType.special:
                _result = ETextType.Text_Special_Gem;
                break;
        }

        return _result;
    }

    public static ETextType GetGunText(EGunType _type)
    {
        // Gun types not listed fall back to Text_All.
        ETextType _result = ETextType.Text_All;
        switch (_type)
        {
            case EGunType.acid_spitter:
                _result = ETextType.Text_Acid_Spitter;
                break;
            case EGunType.blaster:
                _result = ETextType.Text_Blaster;
                break;
            case EGunType.drone_swarmer:
                _result = ETextType.Text_Drone_Swarmer;
                break;
            case EGunType.energy_blades:
                _result = ETextType.Text_Energy_Blades;
                break;
            case EGunType.flak_cannon:
                _result = ETextType.Text_Flak_Cannon;
                break;
            case EGunType.flamethrower:
                _result = ETextType.Text_Flamethrower;
                break;
            case EGunType.laser:
                _result = ETextType.Text_Laser;
                break;
            case EGunType.lightning_gun:
                _result = ETextType.Text_Lightning_Gun;
                break;
            case EGunType.missile_launcher:
                _result = ETextType.Text_Missile_Launcher;
                break;
            case EGunType.rifle:
                _result = ETextType.Text_Rifle;
                break;
        }

        return _result;
    }

}
