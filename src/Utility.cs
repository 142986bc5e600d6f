/*
 * Static helpers that return a usable value instead of failing where input is missing or
 * malformed. The JSON getters extend LitJson's JsonData: each one finds the child through
 * FixJsonData and returns the caller's default when the child is absent. The number getters check
 * the stored kind first and fall back to parsing its text, often through StrToInt or StrToFloat,
 * which parse with the invariant culture. The remaining helpers stand alone and keep no shared
 * state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game: save-data reads that fall back to a default, string parsing,
/// bit flags, XML attributes and transform lookups.
/// </summary>
public static class Utility
{
    #region Action
    public static void DoAction(Action _action)
    {
        if (_action != null)
        {
            _action();
        }
    }
    #endregion

    #region Json
    /// <summary>
    /// The child under the key, or the default when the data is null, not an object or has no such key.
    /// </summary>
    public static JsonData FixJsonData(this JsonData _data, string _key, JsonData _default = null)
    {
        // IsObject is tested first, so ContainsKey and the indexer only ever run on an object.
        if (_data == null || !_data.IsObject || !_data.ContainsKey(_key))
        {
            return _default;
        }
        return _data[_key];
    }

    public static int FixJsonDataToInt(this JsonData _data, string _key, int _default = 0)
    {
        JsonData _value = FixJsonData(_data, _key);
        if (_value == null)
        {
            return _default;
        }
        // The stored kind is tried before any text, so only a value held as a string reaches
        // StrToInt.
        if (_value.IsInt)
        {
            return (int)_value;
        }
        if (_value.IsLong)
        {
            return (int)(long)_value;
        }
        // The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
        if (_value.IsDouble)
        {
            return (int)(double)_value;
        }
        // A string such as " 12 " gives 12, while "1.5" or "abc" gives _default.
        return StrToInt(_value.ToString(), _default);
    }

    public static long FixJsonDataToLong(this JsonData _data, string _key, long _default = 0)
    {
        JsonData _value = FixJsonData(_data, _key);
        if (_value == null)
        {
            return _default;
        }
        if (_value.IsLong)
        {
            return (long)_value;
        }
        // Int values widen to long without loss. Any other kind is parsed from its text, and
        // failure gives _default.
        if (_value.IsInt)
        {
            return (int)_value;
        }
        long _result;
        return long.TryParse(_value.ToString(), out _result) ? _result : _default;
    }

    public static float FixJsonDataToFloat(this JsonData _data, string _key, float _default = 0f)
    {
        JsonData _value = FixJsonData(_data, _key);
        if (_value == null)
        {
            return _default;
        }
        if (_value.IsDouble)
        {
            return (float)(double)_value;
        }
        if (_value.IsInt)
        {
            return (int)_value;
        }
        if (_value.IsLong)
        {
            return (long)_value;
        }
        return StrToFloat(_value.ToString(), _default);
    }

    public static bool FixJsonDataToBool(this JsonData _data, string _key, bool _default = false)
    {
        JsonData _value = FixJsonData(_data, _key);
        if (_value == null)
        {
            return _default;
        }
        if (_value.IsBoolean)
        {
            return (bool)_value;
        }
        bool _result;
        // bool.TryParse accepts "true" or "False" in any case; "1" or "yes" gives _default.
        return bool.TryParse(_value.ToString(), out _result) ? _result : _default;
    }

    public static string FixJsonDataToString(this JsonData _data, string _key, string _default = "")
    {
        JsonData _value = FixJsonData(_data, _key);
        if (_value == null)
        {
            return _default;
        }
        // A value that is not a string is turned into text, so a stored number 5 gives "5".
        return _value.IsString ? (string)_value : _value.ToString();
    }
    #endregion

    #region String
    public static bool IsValidStr(string _str)
    {
        // The Trim check makes a string of only spaces invalid, like null and "".
        return !string.IsNullOrEmpty(_str) && _str.Trim() != string.Empty;
    }

    public static int StrToInt(string _str, int _default)
    {
        int _result;
        // NumberStyles.Integer allows a sign and surrounding spaces, so "-3" gives -3, but "3.0"
        // gives _default.
        if (_str != null && int.TryParse(_str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out _result))
        {
            return _result;
        }
        return _default;
    }

    public static float StrToFloat(string _str, float _default)
    {
        float _result;
        // With the invariant culture, '.' is the decimal mark on any device, so "1.5" gives 1.5;
        // "1,5" fails and gives _default.
        if (_str != null && float.TryParse(_str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _result))
        {
            return _result;
        }
        return _default;
    }

    /// <summary>
    /// The entries of a ';'-separated list of a table cell; "0" or an empty cell is none.
    /// </summary>
    public static List<T> ParseList<T>(string _str, Func<string, T> _parse)
    {
        List<T> _list = new List<T>();
        // The cell is trimmed before the test, so " 0 " also gives an empty list.
        if (string.IsNullOrEmpty(_str) || _str.Trim() == "0")
        {
            return _list;
        }
        foreach (string _entry in _str.Split(';'))
        {
            // Blank entries are skipped, so "1;;2;" gives two entries. The entry is passed
            // untrimmed, so _parse receives " 2" with its space.
            if (!string.IsNullOrEmpty(_entry.Trim()))
            {
                _list.Add(_parse(_entry));
            }
        }
        return _list;
    }

    /// <summary>
    /// "x,y,z" (missing parts are 0); an empty string gives zero.
    /// </summary>
    public static Vector3 StrToVector3(string _str)
    {
        Vector3 _result = Vector3.zero;
        if (!IsValidStr(_str))
        {
            return _result;
        }
        // "1,2" gives (1,2,0), a fourth part is ignored, and a part that fails to parse becomes 0.
        string[] _parts = _str.Split(',');
        for (int i = 0; i < _parts.Length && i < 3; i++)
        {
            _result[i] = StrToFloat(_parts[i], 0f);
        }
        return _result;
    }

    public static Vector3 ParseVector3(string _str)
    {
        return StrToVector3(_str);
    }
    #endregion

    #region Number
    public static int Max(int _a, int _b)
    {
        return _a > _b ? _a : _b;
    }

    public static int Min(int _a, int _b)
    {
        return _a < _b ? _a : _b;
    }

    /// <summary>
    /// A random int from _min up to, not including, _max.
    /// </summary>
    public static int Random(int _min, int _max)
    {
        // The int overload excludes _max; when _min equals _max it returns _min.
        return UnityEngine.Random.Range(_min, _max);
    }

    public static bool IsBit(int _value, int _bit)
    {
        // _bit is a mask, and any shared bit counts: IsBit(5, 6) is true because both have the 4
        // bit.
        return (_value & _bit) != 0;
    }

    public static void SetBit(ref int _value, int _bit, bool _is_set)
    {
        if (_is_set)
        {
            _value |= _bit;
        }
        else
        {
            // Only the mask's bits are cleared: value 7 with bit 2 becomes 5.
            _value &= ~_bit;
        }
    }

    public static void DictionaryAdd<K>(Dictionary<K, int> _dic, K _key, int _add)
    {
        int _value;
        // A missing key leaves _value at 0, so the first add stores _add itself.
        _dic.TryGetValue(_key, out _value);
        _dic[_key] = _value + _add;
    }

    public static bool IsTwoAreaIntersect(Rect _a, Rect _b)
    {
        // The comparisons are inclusive, so rects that only share an edge count as intersecting.
        return _a.xMin <= _b.xMax && _b.xMin <= _a.xMax && _a.yMin <= _b.yMax && _b.yMin <= _a.yMax;
    }
    #endregion

    #region Xml
    /// <summary>
    /// The attribute's value; it throws when the node has no such attribute (the loaders catch it).
    /// </summary>
    public static string Attribute(XMLNode _node, string _name)
    {
        string _value = _node.Attribute(_name);
        if (_value == null)
        {
            // The exception message is the attribute name, which tells the catching loader which
            // attribute was missing.
            throw new KeyNotFoundException(_name);
        }
        return _value;
    }

    public static string Attribute(XMLNode _node, string _name, string _default)
    {
        string _value = _node.Attribute(_name);
        return _value == null ? _default : _value;
    }

    public static bool HasAttribute(XMLNode _node, string _name)
    {
        return _node.Attribute(_name) != null;
    }
    #endregion

    #region Unity
    public static T AddComponent<T>(GameObject _go) where T : Component
    {
        // An existing component is reused, so repeated calls never add a second one.
        T _com = _go.GetComponent<T>();
        if (_com == null)
        {
            _com = _go.AddComponent<T>();
        }
        return _com;
    }

    /// <summary>
    /// The first descendant with the name, searched depth first.
    /// </summary>
    public static Transform FindChild(Transform _root, string _name)
    {
        if (_root == null)
        {
            return null;
        }
        // The search goes depth first: the whole subtree of child 0 is searched before child 1, so
        // a deep match under an earlier child beats a direct child that comes later. The root
        // itself is never compared.
        for (int i = 0; i < _root.childCount; i++)
        {
            Transform _child = _root.GetChild(i);
            if (_child.name == _name)
            {
                return _child;
            }
            Transform _found = FindChild(_child, _name);
            if (_found != null)
            {
                return _found;
            }
        }
        return null;
    }

    /// <summary>
    /// Puts the rect under the parent with no offset and its own scale.
    /// </summary>
    public static void SetRectTransformToParent(RectTransform _rect, Transform _parent)
    {
        // The parent is set without keeping world position, and the following lines reset any
        // offset, scale or rotation the rect had.
        _rect.SetParent(_parent, false);
        _rect.localPosition = Vector3.zero;
        _rect.localScale = Vector3.one;
        _rect.localRotation = Quaternion.identity;
    }
    #endregion
}
