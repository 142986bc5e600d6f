using UnityEngine;

/// <summary>
/// A part of a monster (a monster.csv row with part &gt; 0): the child "part_&lt;part&gt;" of the
/// monster's prefab with its own HP, destroyed at 0 HP or by the AI. Hits on its colliders are its
/// own; while it cannot be hit they do nothing.
/// </summary>
public class BattleMonsterPart
{
    private CSVMonster table;
    private GameObject obj;
    private int hp;
    private bool is_die;
    private bool is_hit = true;

    public BattleMonsterPart(CSVMonster _table, int _hp, GameObject _obj)
    {
        table = _table;
        hp = _hp;
        obj = _obj;
        if (obj != null)
        {
            obj.SetActive(true);
        }
    }

    public int PartID
    {
        get { return table.part; }
    }

    public bool IsDie
    {
        get { return is_die; }
    }

    public bool IsHit
    {
        get { return is_hit && !is_die; }
        set { is_hit = value; }
    }

    /// <summary>
    /// Whether the transform is the part's object or lies under it.
    /// </summary>
    public bool IsOwnerOf(Transform _tr)
    {
        return obj != null && (_tr == obj.transform || _tr.IsChildOf(obj.transform));
    }

    public void TakeDamage(int _damage)
    {
        hp -= _damage;
        if (hp <= 0)
        {
            DestoryPart();
        }
    }

    public void DestoryPart()
    {
        if (is_die)
        {
            return;
        }
        is_die = true;
        if (obj != null)
        {
            GameTool.MakeBoomEffect(obj.transform.position, true, false, table.dead_eff_id);
            obj.SetActive(false);
        }
    }

    public void ViewPartSet(bool _is_view)
    {
        if (obj != null)
        {
            obj.SetActive(_is_view && !is_die);
        }
    }
}
