using System.Collections.Generic;

/// <summary>
/// A cached window prefab and how often it has been used since it was cached.
/// </summary>
public class CacheInfo
{
    private UnityEngine.Object prefab;
    private int use_count;

    public CacheInfo(UnityEngine.Object _prefab, int _use_count)
    {
        prefab = _prefab;
        use_count = _use_count;
    }

    public UnityEngine.Object Prefab
    {
        get { return prefab; }
    }

    public void Use()
    {
        use_count++;
    }

    /// <summary>
    /// Drops the least used entry (the oldest of equals), keeping the cache at its size.
    /// </summary>
    public static void RemoveFreeCache(List<CacheInfo> _list)
    {
        if (_list == null || _list.Count == 0)
        {
            return;
        }
        int _index = 0;
        for (int i = 1; i < _list.Count; i++)
        {
            if (_list[i].use_count < _list[_index].use_count)
            {
                _index = i;
            }
        }
        _list.RemoveAt(_index);
    }
}
