using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One attribute row of the hangar: its level, its value, the gold the next level costs and the
/// button that asks for it (hidden once the attribute is at its last level).
/// </summary>
public class Lib_Hanger_Attribute : MonoBehaviour
{
    public EHangerAttributeType type;

    public Text text_lv;
    public Text text_value;
    public Text text_cost;
    public Button button_add_lv;
    public GameObject obj_max;

    private Action<EHangerAttributeType> action_add_lv;

    public void Init(Action<EHangerAttributeType> _action_add_lv)
    {
        action_add_lv = _action_add_lv;
        button_add_lv.onClick.AddListener(ClickAddLv);
        RefreshUI();
    }

    public void RefreshUI()
    {
        GameHero _hero = Global.MyPlayer.FightHero;
        int _lv = _hero.GetAttributeLv(type);
        bool _is_max = CSVHero_hanger.GetHero_hanger((int)type, _lv + 1) == null;

        text_lv.text = string.Format("Lv.{0}", _lv);
        text_value.text = FormatValue(type, _hero.GetAttributeValue(type));
        text_cost.text = _hero.GetAttributeHanger(type).cost.ToString();
        text_cost.gameObject.SetActive(!_is_max);
        button_add_lv.gameObject.SetActive(!_is_max);
        obj_max.SetActive(_is_max);
    }

    /// <summary>
    /// The shield's value is kept in milliseconds and shown in seconds.
    /// </summary>
    public static string FormatValue(EHangerAttributeType _type, float _value)
    {
        if (_type == EHangerAttributeType.shield)
        {
            return string.Format("{0}s", _value / 1000.0f);
        }
        return _value.ToString();
    }

    private void ClickAddLv()
    {
        if (action_add_lv != null)
        {
            action_add_lv(type);
        }
    }
}
