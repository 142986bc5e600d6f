/*
 * MonoBehaviour holding the BattleHero that UIUtility.SetUIWidgetDataObject attaches to a UI
 * object; OnDestroy clears it and logs.
 */
using UnityEngine;

/// <summary>
/// @class UIWidgetData.cs
/// 
/// 简单记录传入到widget 的数据
/// </summary>
public class UIWidgetData : MonoBehaviour
{

    BattleHero battle_hero;


    public void SetBattleHero(BattleHero _obj)
    {
        battle_hero = _obj;
    }

    public BattleHero Obj_BattleHero
    {
        get { return battle_hero;}
    }





    void OnDestroy()
    {
        battle_hero = null;
        Debug.Log(name + " UIWidgetData destroy!");
    }


}
