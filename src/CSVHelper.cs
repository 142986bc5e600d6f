using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers of the CSV tables: where a table lives, its bytes, the keys of its rows, the
/// language of its cells, and the lookups of texts, settings and recharge products.
/// </summary>
public static class CSVHelper
{
    private const string TableFolder = "Table/";

    /// <summary>
    /// Resources path of a table file: "text.csv" gives "Table/text" (Resources paths carry no
    /// extension).
    /// </summary>
    public static string Combine(string _file_name)
    {
        return TableFolder + System.IO.Path.GetFileNameWithoutExtension(_file_name);
    }

    /// <summary>
    /// The table's bytes, or null when it is not there.
    /// </summary>
    public static byte[] GetBytes(string _path)
    {
        TextAsset _asset = Resources.Load<TextAsset>(_path);
        if (_asset == null)
        {
            return null;
        }
        return _asset.bytes;
    }

    /// <summary>
    /// Key of a row: one key is the id itself; several are packed 32 bits each, so two ints (or
    /// bytes) never collide.
    /// </summary>
    public static ulong GetKey(params object[] _keys)
    {
        if (_keys.Length == 1)
        {
            return (ulong)Convert.ToInt64(_keys[0]);
        }
        ulong _key = 0;
        for (int i = 0; i < _keys.Length; i++)
        {
            _key = (_key << 32) | (uint)Convert.ToInt64(_keys[i]);
        }
        return _key;
    }

    /// <summary>
    /// A language cell of a table in the current language: the trimmed cell (with "\n" written
    /// out as a line break) for ZH_Hans, else the translation row of that table and cell, or the
    /// cell itself when no row translates it.
    /// </summary>
    public static string GetLanguageValue(string _table, string _cell)
    {
        string _value = _cell.Trim().Replace("\\n", "\n");
        switch (Singleton<LanguageManager>.Instance.Language)
        {
            case ELanguageType.ZH_Hant:
                foreach (CSVTranslation_ZH_Hant _row in CSVTranslation_ZH_Hant.data_list.Values)
                {
                    if (_row.table == _table && _row.chinese == _value)
                    {
                        return _row.trans;
                    }
                }
                break;
            case ELanguageType.English:
                foreach (CSVTranslation_English _row in CSVTranslation_English.data_list.Values)
                {
                    if (_row.table == _table && _row.chinese == _value)
                    {
                        return _row.trans;
                    }
                }
                break;
        }
        return _value;
    }

    /// <summary>
    /// The text of text.csv row (int)_type, formatted with _args when there are any.
    /// </summary>
    public static string GetText(ETextType _type, params object[] _args)
    {
        CSVText _row = CSVText.GetText((int)_type);
        if (_row == null)
        {
            Debug.LogError("text.csv has no row " + (int)_type + " (" + _type + ")");
            return string.Empty;
        }
        if (_args != null && _args.Length > 0)
        {
            return string.Format(_row.text, _args);
        }
        return _row.text;
    }

    /// <summary>
    /// The value of setting.csv row (int)_type as a string; empty when the row is missing.
    /// </summary>
    public static string GetSettingStrValue(ESettingType _type)
    {
        CSVSetting _row = CSVSetting.GetSetting((int)_type);
        if (_row == null)
        {
            Debug.LogError("setting.csv has no row " + (int)_type + " (" + _type + ")");
            return string.Empty;
        }
        return _row.value;
    }

    /// <summary>
    /// The value of setting.csv row (int)_type as an int; 0 when it is missing or not a number.
    /// </summary>
    public static int GetSettingIntValue(ESettingType _type)
    {
        int _value;
        if (!int.TryParse(GetSettingStrValue(_type), out _value))
        {
            return 0;
        }
        return _value;
    }

    /// <summary>
    /// The recharge_info.csv row of an app store product id, or null.
    /// </summary>
    public static CSVRecharge_info GetRechargeInfoByAppstoreID(string _product_id)
    {
        foreach (CSVRecharge_info _row in CSVRecharge_info.data_list.Values)
        {
            if (_row.appstore_product_id == _product_id)
            {
                return _row;
            }
        }
        return null;
    }
}
