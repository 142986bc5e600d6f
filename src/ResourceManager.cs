using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite atlases the game names instead of an asset id.
/// </summary>
public enum EAtlasType
{
    BattleCommon,
}

/// <summary>
/// Asset bundles the game names instead of an asset id.
/// </summary>
public enum EAssetBundleType
{
    uguiSpriteRecharge,
    uguiSpriteDialog,
    uiLib_Good,
}

/// <summary>
/// Loads the game's assets by id: prefabs from Resources "Asset/&lt;id&gt;", sprites from
/// "Sprite/&lt;atlas&gt;/&lt;name&gt;", clips from "Audio/&lt;id&gt;". Pooled instances go back to a per-scene
/// pool when destroyed and are handed out again.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    private Dictionary<string, GameObject> prefab_dic = new Dictionary<string, GameObject>();
    private Dictionary<string, Stack<GameObject>> pool_dic = new Dictionary<string, Stack<GameObject>>();
    private Dictionary<GameObject, string> instance_dic = new Dictionary<GameObject, string>();
    private GameObject pool_root;

    private static string AssetPath(int _asset_id)
    {
        return "Asset/" + _asset_id;
    }

    private static string AssetPath(EAssetBundleType _type)
    {
        return "Asset/" + _type;
    }

    private GameObject LoadPrefab(string _path)
    {
        GameObject _prefab;
        if (prefab_dic.TryGetValue(_path, out _prefab) && _prefab != null)
        {
            return _prefab;
        }
        _prefab = Resources.Load<GameObject>(_path);
        if (_prefab == null)
        {
            Debug.LogError("Asset not found: " + _path);
            return null;
        }
        prefab_dic[_path] = _prefab;
        return _prefab;
    }

    public GameObject LoadAsset(int _asset_id)
    {
        return LoadPrefab(AssetPath(_asset_id));
    }

    /// <summary>
    /// A live copy of the asset; a pooled one is taken from the pool when there is one, and goes back
    /// to it through DestroyObject.
    /// </summary>
    public GameObject LoadAssetAndInstantiate(int _asset_id, bool _is_pool = true)
    {
        return Instantiate(AssetPath(_asset_id), _is_pool);
    }

    public GameObject LoadAssetAndInstantiate(EAssetBundleType _type)
    {
        return Instantiate(AssetPath(_type), false);
    }

    private GameObject Instantiate(string _path, bool _is_pool)
    {
        if (_is_pool)
        {
            Stack<GameObject> _stack;
            if (pool_dic.TryGetValue(_path, out _stack))
            {
                while (_stack.Count > 0)
                {
                    GameObject _cached = _stack.Pop();
                    if (_cached == null)
                    {
                        continue;
                    }
                    _cached.transform.SetParent(null);
                    _cached.SetActive(true);
                    return _cached;
                }
            }
        }
        GameObject _prefab = LoadPrefab(_path);
        if (_prefab == null)
        {
            return null;
        }
        GameObject _obj = Object.Instantiate(_prefab);
        if (_is_pool)
        {
            instance_dic[_obj] = _path;
        }
        return _obj;
    }

    /// <summary>
    /// Makes _count idle copies of the asset ready in the pool.
    /// </summary>
    public void CacheObject(int _asset_id, int _count)
    {
        string _path = AssetPath(_asset_id);
        GameObject _prefab = LoadPrefab(_path);
        if (_prefab == null)
        {
            return;
        }
        for (int i = 0; i < _count; i++)
        {
            GameObject _obj = Object.Instantiate(_prefab);
            instance_dic[_obj] = _path;
            PutInPool(_obj, _path);
        }
    }

    /// <summary>
    /// A pooled copy goes back to its pool; anything else is destroyed.
    /// </summary>
    public void DestroyObject(GameObject _obj)
    {
        if (_obj == null)
        {
            return;
        }
        string _path;
        if (instance_dic.TryGetValue(_obj, out _path))
        {
            PutInPool(_obj, _path);
            return;
        }
        Object.Destroy(_obj);
    }

    private void PutInPool(GameObject _obj, string _path)
    {
        if (pool_root == null)
        {
            pool_root = new GameObject("ResourcePool");
        }
        _obj.SetActive(false);
        _obj.transform.SetParent(pool_root.transform);
        Stack<GameObject> _stack;
        if (!pool_dic.TryGetValue(_path, out _stack))
        {
            _stack = new Stack<GameObject>();
            pool_dic[_path] = _stack;
        }
        if (!_stack.Contains(_obj))
        {
            _stack.Push(_obj);
        }
    }

    /// <summary>
    /// The scene's pooled copies are let go.
    /// </summary>
    public void DoOverScene()
    {
        if (pool_root != null)
        {
            Object.Destroy(pool_root);
            pool_root = null;
        }
        pool_dic.Clear();
        List<GameObject> _dead = new List<GameObject>();
        foreach (GameObject _obj in instance_dic.Keys)
        {
            if (_obj == null)
            {
                _dead.Add(_obj);
            }
        }
        foreach (GameObject _obj in _dead)
        {
            instance_dic.Remove(_obj);
        }
    }

    /// <summary>
    /// A new scene loads its prefabs afresh.
    /// </summary>
    public void DoStartScene()
    {
        prefab_dic.Clear();
    }

    public Sprite LoadSprite(int _asset_id)
    {
        return Resources.Load<Sprite>("Sprite/" + _asset_id);
    }

    public Sprite LoadSprite(int _asset_id, string _name)
    {
        return Resources.Load<Sprite>("Sprite/" + _asset_id + "/" + _name);
    }

    public Sprite LoadSprite(string _path, string _name)
    {
        return Resources.Load<Sprite>(_path + "/" + _name);
    }

    public Sprite LoadSprite(EAtlasType _atlas, string _name)
    {
        return Resources.Load<Sprite>("Sprite/" + _atlas + "/" + _name);
    }

    public Sprite LoadSprite(EAssetBundleType _bundle, string _name)
    {
        return Resources.Load<Sprite>("Sprite/" + _bundle + "/" + _name);
    }

    public AudioClip LoadAudio(int _sound_id)
    {
        return Resources.Load<AudioClip>("Audio/" + _sound_id);
    }
}
