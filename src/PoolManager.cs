using System.Collections.Generic;

/// <summary>
/// Fills ResourceManager's pools for a list of assets at once.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    public void CacheObjectList(List<int> _asset_id_list, int _count)
    {
        if (_asset_id_list == null)
        {
            return;
        }
        foreach (int _asset_id in _asset_id_list)
        {
            Singleton<ResourceManager>.Instance.CacheObject(_asset_id, _count);
        }
    }
}
