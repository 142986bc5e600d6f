/*
 * Shared tags, scene names and chapter size, plus physics layer indices looked up by name. Init
 * must run before the layer fields are read, because they stay 0 until then.
 */
using UnityEngine;
using LitJson;

public class UnityDefine
{
    public const string Tag_Hero = "Hero";
    public const string Tag_Enemy = "Enemy";
	public const string Tag_Emitter = "Emitter";		//主堡伤害

    public const string Tag_Item = "Item";
    public const string Tag_Weapon = "Weapon";
    public const string Tag_Trap = "Trap";


    public const string Scene_Name_Test = "Test";
	public const string Scene_Name_Logo = "Logo";
	public const string Scene_Name_Check = "Check";
    public const string Scene_Name_Login = "Login";
	public const string Scene_Name_World = "World";
	public const string Scene_Name_Battle = "Battle";
	public const string Scene_Name_Openning = "Openning";

	/// <summary>
	/// Number of levels in each chapter.
	/// </summary>
	public const int Chapter_Level_Num = 10;

	// layer
	public static int Layer_Player_Attack;
	public static int Layer_Player_Hurt;
	public static int Layer_Enemy_Attack;
	public static int Layer_Enemy_Hurt;


	/// <summary>
	/// NameToLayer returns -1 for a layer name that the project does not define. The log line
	/// reports all four indices so that case can be spotted.
	/// </summary>
	public static void Init()
	{
		// layer
		Layer_Player_Attack	= LayerMask.NameToLayer ("Player_Attack");
		Layer_Player_Hurt	= LayerMask.NameToLayer ("Player_Hurt");
		Layer_Enemy_Attack	= LayerMask.NameToLayer ("Enemy_Attack");
		Layer_Enemy_Hurt	= LayerMask.NameToLayer ("Enemy_Hurt");
		Debug.Log ("Unity定义: Layer_Player_Attack=" + Layer_Player_Attack + " Layer_Player_Hurt=" + Layer_Player_Hurt + " Layer_Enemy_Attack=" + Layer_Enemy_Attack + " Layer_Enemy_Hurt=" + Layer_Enemy_Hurt);
	}

}
