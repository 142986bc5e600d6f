using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one level spawns: the waves of its wave file, Resources "Level/&lt;data_id&gt;"
/// (src/Resources/Level/&lt;data_id&gt;.xml, data_id from level.csv), and the level of its monsters
/// (level.csv lv). The file holds "wave" elements in order:
/// &lt;wave delay="2000" wait_clear="true"&gt; spawns delay ms after the wave before it (with
/// wait_clear: after the field was last seen with no monster), and holds
/// &lt;monster id="10101" x="14" y="5" angle="0" formation="1"/&gt; (monster.csv monster_id at world
/// x, y; a formation of level_formation.csv places num of them) and
/// &lt;trap id="1" x="14" y="5" angle="0"/&gt; (level_trap.csv id).
/// </summary>
public class SwapnMonsterInfo
{
    private int data_id;
    private int monster_lv;
    private int level_id;
    private List<SwapnWaveInfo> wave_list = new List<SwapnWaveInfo>();

    public SwapnMonsterInfo(int _data_id, int _monster_lv, int _level_id)
    {
        data_id = _data_id;
        monster_lv = _monster_lv;
        level_id = _level_id;
        Load();
    }

    public int DataID
    {
        get { return data_id; }
    }

    public int MonsterLv
    {
        get { return monster_lv; }
    }

    public int LevelID
    {
        get { return level_id; }
    }

    public List<SwapnWaveInfo> WaveList
    {
        get { return wave_list; }
    }

    /// <summary>
    /// Null without a level.
    /// </summary>
    public static SwapnMonsterInfo GetSwapnMonsterInfoByLevel(Level _level)
    {
        if (_level == null || _level.Table == null)
        {
            return null;
        }
        return new SwapnMonsterInfo(_level.Table.data_id, _level.Table.lv, _level.LevelID);
    }

    private void Load()
    {
        TextAsset _text = Resources.Load<TextAsset>("Level/" + data_id);
        if (_text == null)
        {
            Debug.LogError("Level wave file not found: " + data_id);
            return;
        }
        XMLNode _root = XMLNode.Parse(_text.text);
        foreach (XMLNode _wave_node in _root.GetNodeList("wave"))
        {
            SwapnWaveInfo _wave = new SwapnWaveInfo();
            _wave.owner = this;
            _wave.delay = Utility.StrToInt(Utility.Attribute(_wave_node, "delay", "0"), 0);
            _wave.wait_clear = Utility.Attribute(_wave_node, "wait_clear", "false") == "true";
            foreach (XMLNode _node in _wave_node.GetNodeList("monster"))
            {
                _wave.obj_list.Add(new SwapnObjInfo(false, _node));
            }
            foreach (XMLNode _node in _wave_node.GetNodeList("trap"))
            {
                _wave.obj_list.Add(new SwapnObjInfo(true, _node));
            }
            wave_list.Add(_wave);
        }
    }
}

public class SwapnWaveInfo
{
    public SwapnMonsterInfo owner;
    public int delay;
    public bool wait_clear;
    public List<SwapnObjInfo> obj_list = new List<SwapnObjInfo>();
}

public class SwapnObjInfo
{
    public bool is_trap;
    public int id;
    public Vector3 pos;
    public float angle;
    public int formation;

    public SwapnObjInfo(bool _is_trap, XMLNode _node)
    {
        is_trap = _is_trap;
        id = Utility.StrToInt(Utility.Attribute(_node, "id", "0"), 0);
        pos = new Vector3(Utility.StrToFloat(Utility.Attribute(_node, "x", "0"), 0), Utility.StrToFloat(Utility.Attribute(_node, "y", "0"), 0), 0);
        angle = Utility.StrToFloat(Utility.Attribute(_node, "angle", "0"), 0);
        formation = Utility.StrToInt(Utility.Attribute(_node, "formation", "0"), 0);
    }
}
