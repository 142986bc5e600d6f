using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers the windows share: the gray and sprite materials, the gain and loss colours, per-language
/// word images, enabled or grayed buttons with their click sound, and buttons of systems that unlock
/// later.
/// </summary>
public class UITool : Singleton<UITool>
{
    public Color green = new Color(0.33f, 0.86f, 0.24f);
    public Color red = new Color(0.94f, 0.2f, 0.2f);

    private Material gray_material;
    private Material sprite_normal_material;
    private Material sprite_white_material;

    /// <summary>
    /// The sound a button plays when pressed, following its enabled or grayed state.
    /// </summary>
    private Dictionary<Button, EAudioClip> button_sound_dic = new Dictionary<Button, EAudioClip>();

    public Material GrayMaterial
    {
        get
        {
            if (gray_material == null)
            {
                gray_material = Resources.Load<Material>("Material/UIGray");
            }
            return gray_material;
        }
    }

    public Material SpriteNormalMaterial
    {
        get
        {
            if (sprite_normal_material == null)
            {
                sprite_normal_material = Resources.Load<Material>("Material/SpriteNormal");
            }
            return sprite_normal_material;
        }
    }

    public Material SpriteWhiteMaterial
    {
        get
        {
            if (sprite_white_material == null)
            {
                sprite_white_material = Resources.Load<Material>("Material/SpriteWhite");
            }
            return sprite_white_material;
        }
    }

    /// <summary>
    /// Word images are drawn once per language: the sprite of the name is taken from the folder of the
    /// current language.
    /// </summary>
    public void SetLanguageImage(Image _image, string _sprite_name, bool _is_native_size)
    {
        if (_image == null)
        {
            return;
        }
        Sprite _sprite = Singleton<ResourceManager>.Instance.LoadSprite("Sprite/Language/" + Singleton<LanguageManager>.Instance.Language, _sprite_name);
        if (_sprite == null)
        {
            return;
        }
        _image.sprite = _sprite;
        if (_is_native_size)
        {
            _image.SetNativeSize();
        }
    }

    /// <summary>
    /// A grayed button does nothing when pressed; _sound is the click it plays in its new state.
    /// </summary>
    public void SetButtonActive(Button _button, bool _active, EAudioClip _sound)
    {
        if (_button == null)
        {
            return;
        }
        if (_button.image != null)
        {
            _button.image.material = _active ? null : GrayMaterial;
        }
        _button.enabled = _active;
        if (!button_sound_dic.ContainsKey(_button))
        {
            Button _key = _button;
            _button.onClick.AddListener(() =>
            {
                EAudioClip _clip;
                if (button_sound_dic.TryGetValue(_key, out _clip))
                {
                    SingletonMono<AudioManager>.Instance.PlaySound(_clip);
                }
            });
        }
        button_sound_dic[_button] = _sound;
    }

    /// <summary>
    /// The button of a system that unlocks later: unlocked it runs _action; still locked it is grayed
    /// and tells how to unlock it, or is hidden when _is_hide_lock.
    /// </summary>
    public void IntBtnSystemUnlcok(Button _button, ESystemUnlockType _type, Action _action, bool _is_hide_lock)
    {
        if (_button == null)
        {
            return;
        }
        _button.onClick.AddListener(() =>
        {
            SystemUnlockStatusData _status = Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(_type);
            if (_status.status == ESystemUnlockStatusType.UnLock)
            {
                Utility.DoAction(_action);
                return;
            }
            CSVSystem_unlock _table = CSVSystem_unlock.GetSystem_unlock(Convert.ToInt32(_type));
            if (_table != null)
            {
                Singleton<MessageManager>.Instance.AddTips(_table.unlock_tips);
            }
        });
        RefreshBtnSystemUnlock(_button, _type, _is_hide_lock);
    }

    /// <summary>
    /// Shows the button of a later system as its unlock state is now.
    /// </summary>
    private void RefreshBtnSystemUnlock(Button _button, ESystemUnlockType _type, bool _is_hide_lock)
    {
        bool _unlock = Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(_type).status == ESystemUnlockStatusType.UnLock;
        if (_button.image != null)
        {
            _button.image.material = _unlock ? null : GrayMaterial;
        }
        _button.gameObject.SetActive(_unlock || !_is_hide_lock);
    }

    /// <summary>
    /// Puts an object made outside UIHandler (a guide overlay) on the canvas of the depth, on top.
    /// </summary>
    public void InsertUI(Transform _transform, EUIDepth _depth)
    {
        GameObject _canvas = Singleton<UIHandler>.Instance.GetUIConfigCom().GetCanvas(_depth);
        if (_canvas == null || _transform == null)
        {
            return;
        }
        _canvas.SetActive(true);
        _transform.SetParent(_canvas.transform, false);
        _transform.localPosition = Vector3.zero;
        _transform.localScale = Vector3.one;
        _transform.SetAsLastSibling();
    }
}
