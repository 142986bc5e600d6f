using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the waves of a battle's levels (SwapnMonsterInfo) one after another against the battle's
/// clock; with several levels (an endless round) each level after the first waits for the field
/// to be clear. Spawned monsters and traps join the battle.
/// </summary>
public class BattleMonsterManger
{
    private List<SwapnMonsterInfo> info_list = new List<SwapnMonsterInfo>();
    private List<SwapnWaveInfo> wave_list = new List<SwapnWaveInfo>();
    private int wave_index;
    private int last_spawn_time;
    private int cur_monster_lv = 1;

    public void LoadLevelMonsterData(SwapnMonsterInfo _info)
    {
        List<SwapnMonsterInfo> _list = new List<SwapnMonsterInfo>();
        if (_info != null)
        {
            _list.Add(_info);
        }
        ResetLoadLevelMonsterListData(_list, 0);
    }

    public void ResetLoadLevelMonsterListData(List<SwapnMonsterInfo> _list, int _pass_time)
    {
        info_list = _list;
        wave_list = new List<SwapnWaveInfo>();
        for (int i = 0; i < _list.Count; i++)
        {
            for (int j = 0; j < _list[i].WaveList.Count; j++)
            {
                SwapnWaveInfo _wave = _list[i].WaveList[j];
                if (i > 0 && j == 0 && !_wave.wait_clear)
                {
                    SwapnWaveInfo _first = new SwapnWaveInfo();
                    _first.owner = _wave.owner;
                    _first.delay = _wave.delay;
                    _first.wait_clear = true;
                    _first.obj_list = _wave.obj_list;
                    _wave = _first;
                }
                wave_list.Add(_wave);
            }
        }
        Init(false, _pass_time);
    }

    /// <summary>
    /// Counts the first wave's delay from _pass_time on the battle clock; _is_keep_wave goes on
    /// from the next wave instead of the first.
    /// </summary>
    public void Init(bool _is_keep_wave, int _pass_time)
    {
        if (!_is_keep_wave)
        {
            wave_index = 0;
        }
        last_spawn_time = _pass_time;
    }

    /// <summary>
    /// Spawns the waves that are due at _time (battle clock, ms).
    /// </summary>
    public void DoSpawnMonsterWave(int _time)
    {
        while (wave_index < wave_list.Count)
        {
            SwapnWaveInfo _wave = wave_list[wave_index];
            if (_wave.wait_clear && Global.CurBattle.GetActorsNumber() > 1)
            {
                last_spawn_time = _time;
                return;
            }
            if (_time - last_spawn_time < _wave.delay)
            {
                return;
            }
            wave_index++;
            last_spawn_time = _time;
            SpawnWave(_wave);
        }
    }

    public bool IsSwapnWaveFinish()
    {
        return wave_index >= wave_list.Count;
    }

    private void SpawnWave(SwapnWaveInfo _wave)
    {
        cur_monster_lv = _wave.owner.MonsterLv;
        for (int i = 0; i < _wave.obj_list.Count; i++)
        {
            SwapnObjInfo _obj = _wave.obj_list[i];
            Quaternion _rotation = Quaternion.Euler(0, 0, _obj.angle);
            if (_obj.is_trap)
            {
                SpawnTrap(_obj.id, _obj.pos, _rotation);
                continue;
            }
            CSVLevel_formation _formation = _obj.formation > 0 ? CSVLevel_formation.GetLevel_formation(_obj.formation) : null;
            int _num = _formation == null ? 1 : _formation.num;
            for (int k = 0; k < _num; k++)
            {
                SummonMonster(_obj.id, _obj.pos + GetFormationOffset(_formation, k), _rotation, Vector3.one);
            }
        }
    }

    /// <summary>
    /// Where the k-th monster of a formation stands: type 1 a column, 2 a row going back to the
    /// right, 3 a wedge pointing left; space units apart.
    /// </summary>
    private Vector3 GetFormationOffset(CSVLevel_formation _formation, int _k)
    {
        if (_formation == null)
        {
            return Vector3.zero;
        }
        float _mid = (_formation.num - 1) / 2f;
        switch (_formation.type)
        {
            case 1: return new Vector3(0, (_k - _mid) * _formation.space, 0);
            case 2: return new Vector3(_k * _formation.space, 0, 0);
            case 3: return new Vector3(Mathf.Abs(_k - _mid) * _formation.space, (_k - _mid) * _formation.space, 0);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// A monster (its body row of monster.csv) at the level of the wave last spawned joins the
    /// battle; a boss brings the boss bar and a warning. Null for an unknown monster.
    /// </summary>
    public BattleMonster SummonMonster(int _monster_id, Vector3 _pos, Quaternion _rotation, Vector3 _scale)
    {
        CSVMonster _table = CSVMonster.GetMonster(_monster_id, 0);
        if (_table == null)
        {
            Debug.LogError("monster not found: " + _monster_id);
            return null;
        }
        BattleMonster _monster = new BattleMonster();
        _monster.InitParamMonster(_table, cur_monster_lv, _pos, _rotation, _scale);
        Global.CurBattle.AddActor(_monster);

        if (_monster.IsBoss && SingletonUI<UIBattle>.Instance != null)
        {
            SingletonUI<UIBattle>.Instance.ShowWarning();
            SingletonUI<UIBattle>.Instance.ShowBossHp(_monster);
        }
        Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Battle_SpawnMonster, _table);
        return _monster;
    }

    private void SpawnTrap(int _trap_id, Vector3 _pos, Quaternion _rotation)
    {
        CSVLevel_trap _table = CSVLevel_trap.GetLevel_trap(_trap_id);
        GameObject _go = _table == null ? null : Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(_table.prefab_id);
        BaseTrap _trap = _go == null ? null : _go.GetComponent<BaseTrap>();
        if (_trap == null)
        {
            Debug.LogError("trap not found: " + _trap_id);
            return;
        }
        _go.transform.position = _pos;
        _go.transform.rotation = _rotation;
        _trap.Init(_table);
        _trap.DoStart();
    }

    /// <summary>
    /// Pools the prefabs of the monsters and traps the waves spawn, with the assets of the
    /// monsters' AI.
    /// </summary>
    public Coroutine CacheLevelSpawnObj()
    {
        return Global.StartCoroutine(IE_CacheLevelSpawnObj());
    }

    private IEnumerator IE_CacheLevelSpawnObj()
    {
        Dictionary<int, int> _count_dic = new Dictionary<int, int>();
        List<int> _ai_list = new List<int>();
        foreach (SwapnWaveInfo _wave in wave_list)
        {
            foreach (SwapnObjInfo _obj in _wave.obj_list)
            {
                int _prefab_id = 0;
                if (_obj.is_trap)
                {
                    CSVLevel_trap _trap = CSVLevel_trap.GetLevel_trap(_obj.id);
                    _prefab_id = _trap == null ? 0 : _trap.prefab_id;
                }
                else
                {
                    CSVMonster _monster = CSVMonster.GetMonster(_obj.id, 0);
                    _prefab_id = _monster == null ? 0 : _monster.prefab_id;
                    if (_monster != null && !_ai_list.Contains(_monster.ai))
                    {
                        _ai_list.Add(_monster.ai);
                    }
                }
                if (_prefab_id > 0)
                {
                    Utility.DictionaryAdd(_count_dic, _prefab_id, 1);
                }
            }
        }
        foreach (KeyValuePair<int, int> _pair in _count_dic)
        {
            Singleton<ResourceManager>.Instance.CacheObject(_pair.Key, Mathf.Min(_pair.Value, 10));
            yield return null;
        }
        foreach (int _ai_id in _ai_list)
        {
            DataAI _ai = Singleton<AIManager>.Instance.GetDataAI(_ai_id);
            if (_ai != null)
            {
                Singleton<PoolManager>.Instance.CacheObjectList(_ai.GetAssetsIDList(), 5);
                yield return null;
            }
        }
    }

    public string GetMonsterSpawnInfo()
    {
        List<string> _levels = new List<string>();
        foreach (SwapnMonsterInfo _info in info_list)
        {
            _levels.Add(_info.LevelID + "(data " + _info.DataID + ", lv " + _info.MonsterLv + ")");
        }
        return string.Format("levels {0}; wave {1}/{2}; actors {3}", string.Join(", ", _levels.ToArray()), wave_index, wave_list.Count,
            Global.CurBattle == null ? 0 : Global.CurBattle.GetActorsNumber());
    }
}
