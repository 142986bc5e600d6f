/*
 * Static helpers for battle presentation. They add unique positive IDs to int lists, convert
 * positions between cameras, attach weapon prefabs to a model or to wheel slots, spawn drop items
 * (singly, or several that GoodsSpreadOut handles before they get their pickup behaviour), and
 * spawn explosion, score-text and pickup effects. Prefab instances come from
 * ResourceManager.LoadAssetAndInstantiate, and timed effects go back through
 * ResourceManager.DestroyObject from a delay or a tween callback. DropItem also updates
 * Global.CurBattle counters for item boxes while a battle is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorbeVik;

/// <summary>
/// GameObject工具
/// </summary>
public static class GameTool
{

	/// <summary>
	/// Skips duplicates and non-positive values. Adding 5 to [5], or adding 0 or -3 to any list,
	/// leaves it unchanged.
	/// </summary>
	public static void ListAddItem( this List<int> _list, int _item )
	{

		if(_list.Contains(_item))
			return;

		if(_item <= 0)
		{
			return;
		}

		_list.Add (_item);
	}

	/// <summary>
	/// A null or empty second list changes nothing. Every element goes through ListAddItem, so
	/// duplicates inside _list2 collapse as well: [3, 3, -1] added to [] gives [3].
	/// </summary>
	public static void ListAddList( this List<int> _list, List<int> _list2 )
	{
		if(_list2 == null || _list2.Count <= 0)
		{
			return;
		}

		for(int i = 0; i < _list2.Count; ++i )
		{
			ListAddItem( _list, _list2[i] );
		}
	}


	/// <summary>
	/// 相机一坐标系转相机二坐标系
	/// </summary>
	/// <returns>The one position to camera two position.</returns>
	/// <param name="_camera1">_camera1.</param>
	/// <param name="_camera2">_camera2.</param>
	/// <param name="_pos">_pos.</param>
	public static Vector3 CameraOnePosToCameraTwoPos( Camera _camera1, Camera _camera2, Vector3 _pos )
	{
		// Viewport x and y run from 0 to 1 across camera one's view, and z keeps the distance from
		// camera one. The result sits at the same on-screen spot for camera two, at that same
		// distance in front of camera two.
		Vector3 _view_pos = _camera1.WorldToViewportPoint( _pos );
		Vector3 _export_pos = _camera2.ViewportToWorldPoint( _view_pos );
		return _export_pos;
	}
	
	
	/// <summary>
	/// 装备重装入Model
	/// </summary>
	/// <param name="_equip_list">_equip_list.</param>
	public static void EquipReloadModel( List<ItemActor> _equip_list, GameObject _go )
	{
		if( _equip_list == null )
		{
			return;
		}

		// Sorting order is the list index plus one, so later equipment draws over earlier
		// equipment: the third item gets order 3.
		for(int i = 0; i < _equip_list.Count; ++i)
		{
			GameTool.EquipReloadModel( _go, _equip_list[i], i+1 );
		}
	}



	/// <summary>
	/// 装备重装进轮盘槽中
	/// </summary>
	/// <param name="_equip_list">_equip_list.</param>
	/// <param name="_array_slot">_array_slot.</param>
	public static void EquipReloadModelToSlot( List<ItemActor> _equip_list, Transform[] _array_slot )
	{
		if( _equip_list == null )
		{
			return;
		}

		GameObject _slot_go = null;
		int _assetID = 0;
		Quaternion _rotate = Quaternion.identity;
		for(int i = 0; i < _equip_list.Count; ++i)
		{
			ItemActor _item = _equip_list[i];
			// The slot comes from the item's WeaponData.SlotIndex, not from its list position, so
			// SlotIndex must lie within _array_slot. Sorting order still comes from list position.
			_slot_go = _array_slot[ _item.WeaponData.SlotIndex ].gameObject;
			_assetID = _item.WeaponData.PrefabId;
			_rotate = _item.WeaponData.LocalRotation;
			_item.SetGameObject( GameTool.EquipReloadModelToSlot( _slot_go, _assetID, _rotate, i+1 ) );
		}
	}

	public static GameObject EquipReloadModelToSlot( GameObject _go, int _assetID, Quaternion _rotate, int _order )
	{
		GameObject _tmpGo = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( _assetID, false );
		if(_tmpGo == null)
		{
			Debug.LogError( string.Empty );
			return null;
			
		}
		
		// Rotation is set in world space before SetParent. SetParent keeps the world pose by
		// default, so _rotate remains the world rotation.
		_tmpGo.transform.rotation = _rotate;
		// Parents the instance to the slot's parent, not to the slot, and places it at the slot's
		// world position, so it becomes a sibling of the slot.
		_tmpGo.transform.SetParent( _go.transform.parent );
		_tmpGo.transform.position = _go.transform.position;
		_tmpGo.transform.localScale = Vector3.one;
		// The prefab is expected to have a child named "body" with a SpriteRenderer, which
		// receives the sorting order.
		Transform _body_tf = Utility.FindChild( _tmpGo.transform, "body" );
		SpriteRenderer _body_render = _body_tf.GetComponent<SpriteRenderer>();
		_body_render.sortingOrder = _order;
		
		return _tmpGo;
	}

	/// <summary>
	/// 装备重装入Model
	/// </summary>
	/// <param name="_go">_go.</param>
	/// <param name="_assetID">_asset I.</param>
	/// <param name="_pos">_pos.</param>
	/// <param name="_rotate">_rotate.</param>
	public static GameObject EquipReloadModel( GameObject _go, int _assetID, Vector3 _pos, Quaternion _rotate, int _order, bool _preview = false )
	{
		GameObject _tmpGo = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( _assetID, false );
		if(_tmpGo == null)
		{
			Debug.LogError( string.Empty );
			return null;
			
		}
		
		// Outside preview, x and y are divided by 100 and multiplied by 0.3783. For example, (200,
		// -50) becomes the local position (0.7566, -0.18915), and z stays 0. In preview the
		// instance stays at the parent's origin with its rotation unchanged.
		Vector3 _normal_pos = Vector3.zero;
		if(!_preview)
		{
			_normal_pos.x = _pos.x / 100.0f * 0.3783f;
			_normal_pos.y = _pos.y / 100.0f * 0.3783f;
			// Set in the world before parenting, which keeps it, so it becomes _rotate under the parent.
			_tmpGo.transform.rotation = _go.transform.rotation * _rotate;
		}
		
		_tmpGo.transform.SetParent( _go.transform );
		_tmpGo.transform.localPosition = _normal_pos;
		// Uses the same 0.3783 factor as the position, doubled to 0.7566 in preview.
		_tmpGo.transform.localScale = Vector3.one * 0.3783f * (_preview ? 2.0f : 1.0f);
		Transform _body_tf = Utility.FindChild( _tmpGo.transform, "body" );
		SpriteRenderer _body_render = _body_tf.GetComponent<SpriteRenderer>();
		_body_render.sortingOrder = _order;
		
		return _tmpGo;
	}

	/// <summary>
	/// 装备重装入Model
	/// </summary>
	/// <param name="_go">_go.</param>
	/// <param name="_item">_item.</param>
	public static GameObject EquipReloadModel( GameObject _go, ItemActor _item, int _order, bool _preview = false )
	{
		// Passes a zero offset and identity rotation, so in normal mode the result follows the
		// parent's rotation. The instance, or null if loading failed, is stored on the item.
		GameObject _tmpGo = GameTool.EquipReloadModel( _go, _item.WeaponData.PrefabId, 
			Vector3.zero, Quaternion.identity, _order, _preview );

		_item.SetGameObject( _tmpGo );
		
		return _tmpGo;
	}

	
	/// <summary>
	/// 空投掉落
	/// </summary>
	/// <param name="_type">_type.</param>
	public static GameObject CallAerotransport(EDropItemType _type)
	{
		// Wraps the single type in a one-element array and uses the array overload.
		return CallAerotransport( new EDropItemType[]{_type} );
	}
	
	
	/// <summary>
	/// 空投掉落
	/// </summary>
	/// <param name="_array">_array.</param>
	public static GameObject CallAerotransport( EDropItemType[] _array )
	{
		GameObject _tmpGo = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( (int)ComID.prefab_Common_Aerotransport, true );
		Aerotransport _tmpCom = _tmpGo.GetComponent<Aerotransport>();
		// The carrier prefab's Aerotransport component receives the list of drop types to carry.
		_tmpCom.Init( _array );

		return _tmpGo;
	}
	
	/// <summary>
	/// 掉落物
	/// </summary>
	/// <param name="_type">_type.</param>
	/// <param name="_pos">_pos.</param>
	public static GameObject DropItem(EDropItemType _type, Vector3 _pos, bool _isNeedDropCom, CSVDrop_item _drop_item_table = null, 
		DropItemComponent.EMoveType _move_type = DropItemComponent.EMoveType.None, bool _is_may_startGuide = true,
		float _horizontal_speed = 3f, int _item_value = 1 )
	{
		// Gems and item boxes use fixed prefabs. Any other type takes its prefab from the table
		// row, and with no row the method returns null and spawns nothing.
		int _dropItem_assetID = 0;
		switch( _type )
		{
		case EDropItemType.gem:
			_dropItem_assetID = (int)ComID.prefab_Common_ItemGem;
			break;
		case EDropItemType.itemBox:
			_dropItem_assetID = (int)ComID.prefab_Common_ItemBox;
			break;
		default:
			if(_drop_item_table == null)
			{
				return null;
			}
			_dropItem_assetID = _drop_item_table.prefab_id;
			break;
		}
		
		GameObject _dropItem_tmpGo = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( _dropItem_assetID, true );
		if(_dropItem_tmpGo == null)
		{
			return null;
		}

		if(Global.CurBattle != null)
		{
			// 自己战斗计数
			if(_type == EDropItemType.itemBox)
			{
				Global.CurBattle.AddDropCount(1);
				Global.CurBattle.ChangeLiveItemCount( 1 );
			}
		}
		
		_dropItem_tmpGo.transform.position = _pos;
		
		// When this is false the caller must attach the behaviour itself, as SpreadOutItems does
		// once spreading ends.
		if( _isNeedDropCom )
		{
			DropItemComponent _dropCom = _dropItem_tmpGo.AddComponent<DropItemComponent>();
			DropItemComponent.EMoveType default_move_type = DropItemComponent.EMoveType.Horizontal;
			_dropCom.type = _type;
			// None means no choice was made, so the move type falls back to Horizontal.
			_dropCom.move_type = (_move_type == DropItemComponent.EMoveType.None ? default_move_type : _move_type);
			_dropCom.item_value = _item_value;
			_dropCom.horizontal_speed = _horizontal_speed;
			if(_drop_item_table != null)
			{
				_dropCom.buffer_time = _drop_item_table.time;
				_dropCom.arge1 = _drop_item_table.arg1;
				_dropCom.arge2 = _drop_item_table.arg2;
				_dropCom.arge3 = _drop_item_table.arg3;
				_dropCom.arge4 = _drop_item_table.arg4;
			}
			// The second argument is true only for gems, and only when _is_may_startGuide is set.
			_dropCom.OpenControl( true, _is_may_startGuide && _type == EDropItemType.gem );
		}
		
		return _dropItem_tmpGo;
	}


	/// <summary>
	/// 掉落物-散落
	/// </summary>
	/// <param name="_type"></param>
	/// <param name="_pos"></param>
	/// <param name="_count"></param>
	public static void SpreadOutItems(EDropItemType _type, Vector3 _pos, int _count, float _time = 0.8f, int _itemValue = 0)
	{
		// A zero or negative count spawns nothing.
		if(_count <= 0)
		{
			return;
		}

		List<Transform> _item_list = new List<Transform>();
		for(int i = 0; i < _count; ++i)
		{
			Vector3 _startPos = _pos;
			float _offset_val = 1f;
			// Clamping keeps the start point at least 1 unit inside the camera bounds. With bounds
			// from -8 to 8 and _pos.x of 10, the start x becomes 7. Every item in this call starts
			// from that same point.
			_startPos.x = Mathf.Clamp( _startPos.x, Global.Camera_Left_Down.x + _offset_val, Global.Camera_Right_Up.x - _offset_val );
			_startPos.y = Mathf.Clamp( _startPos.y, Global.Camera_Left_Down.y + _offset_val, Global.Camera_Right_Up.y - _offset_val );
			GameObject _go = DropItem( _type, _startPos, false );
			if(_go != null)
			{
				_item_list.Add( _go.transform );
			}
		}
		
		// If no item spawned, no controller object is created.
		if(_item_list.Count == 0)
			return;
			
		GameObject _controlGameObject = new GameObject( "SpreadOutItemsControl" );
		GoodsSpreadOut _spreadScript = _controlGameObject.AddComponent<GoodsSpreadOut>();
		_spreadScript.durTime = _time;
		// The callback attaches DropItemComponent when GoodsSpreadOut invokes it, skipping items
		// that were destroyed or deactivated in the meantime.
		_spreadScript.Open( _item_list.ToArray(), 
		                   () =>
		                   {
			foreach(Transform _item in _item_list)
			{
				if(_item == null || !_item.gameObject.activeSelf)
					continue;
					
				DropItemComponent _dropCom = _item.gameObject.AddComponent<DropItemComponent>();
				_dropCom.type = _type;
				_dropCom.item_value = _itemValue;
				// The second argument is true for gems, or for any type while the level type is
				// Endless, unlike DropItem's rule.
				_dropCom.OpenControl( true, _type == EDropItemType.gem || Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Endless );
			}
		});
		
	}

	public static void SpreadOutItems( CSVDrop_item _drop_item_table, Vector3 _pos, int _count, float _time = 0.8f, int _itemValue = 0 )
	{
		if(_count <= 0 || _drop_item_table == null)
		{
			return;
		}

		// The drop type comes from the table's type value. Passing the table to DropItem lets
		// types other than gem and box find their prefab.
		EDropItemType _type = (EDropItemType)_drop_item_table.type;
		List<Transform> _item_list = new List<Transform>();
		for(int i = 0; i < _count; ++i)
		{
			Vector3 _startPos = _pos;
			float _offset_val = 1f;
			_startPos.x = Mathf.Clamp( _startPos.x, Global.Camera_Left_Down.x + _offset_val, Global.Camera_Right_Up.x - _offset_val );
			_startPos.y = Mathf.Clamp( _startPos.y, Global.Camera_Left_Down.y + _offset_val, Global.Camera_Right_Up.y - _offset_val );
			GameObject _go = DropItem( _type, _startPos, false, _drop_item_table );
			if(_go != null)
			{
				_item_list.Add( _go.transform );
			}
		}
		
		if(_item_list.Count == 0)
			return;
			
		GameObject _controlGameObject = new GameObject( "SpreadOutItemsControl" );
		GoodsSpreadOut _spreadScript = _controlGameObject.AddComponent<GoodsSpreadOut>();
		_spreadScript.durTime = _time;
		_spreadScript.Open( _item_list.ToArray(), 
		                   () =>
		                   {
			foreach(Transform _item in _item_list)
			{
				if(_item == null || !_item.gameObject.activeSelf)
					continue;
					
				DropItemComponent _dropCom = _item.gameObject.AddComponent<DropItemComponent>();
				_dropCom.type = _type;
				_dropCom.buffer_time = _drop_item_table.time;
				_dropCom.arge1 = _drop_item_table.arg1;
				_dropCom.arge2 = _drop_item_table.arg2;
				_dropCom.arge3 = _drop_item_table.arg3;
				_dropCom.arge4 = _drop_item_table.arg4;
				_dropCom.item_value = _itemValue;
				// The table values are copied to each item as in DropItem, but the second argument
				// is always false here.
				_dropCom.OpenControl( true, false );
			}
		});
		
	}
	
	/// <summary>
	/// 爆炸特效
	/// </summary>
	/// <param name="_pos">_pos.</param>
	/// <param name="_isNeed_baseEffect">_is need base effect.</param>
	/// <param name="_isNeed_circle">_is need circle.</param>
	/// <param name="_extra_id">_extra id.</param>
	public static void MakeBoomEffect( Vector3 _pos, bool _isNeed_baseEffect = true, bool _isNeed_circle = false, 
		int _extra_id = 0 )
	{
		// The base explosion and the extra effect are independent, so either, both or neither may
		// spawn.
		if(_isNeed_baseEffect)
		{
			GameObject _baseEffect_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( (int)ComID.prefab_Base_Explosion );
			if(_baseEffect_obj != null)
			{
				_baseEffect_obj.transform.position = _pos;
				_baseEffect_obj.transform.rotation = Quaternion.identity;
				_baseEffect_obj.transform.localScale = Vector3.one;
				ThrowOff _throwoff = _baseEffect_obj.GetComponent<ThrowOff>();
				if(_throwoff != null)
				{
					_throwoff.OpenThrowControl( _isNeed_circle );
				}
			}
		}
		if(_extra_id > 0)
		{
			GameObject _extraEffect_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( _extra_id );
			if(_extraEffect_obj != null)
			{
				_extraEffect_obj.transform.position = _pos;
				_extraEffect_obj.transform.rotation = Quaternion.identity;
				_extraEffect_obj.transform.localScale = Vector3.one * 1.5f;
				
				// Extra effects without AutoDestoryByTime are destroyed 1 second later through
				// DelayToDo. Otherwise removal is left to that component.
				if(_extraEffect_obj.GetComponent<AutoDestoryByTime>() == null)
				{
					Global.DelayToDo( 1.0f, () => 
						{
							Singleton<ResourceManager>.Instance.DestroyObject( _extraEffect_obj );
						});
				}
			}
		}
	}
	
	/// <summary>
	/// 积分特效
	/// </summary>
	/// <param name="_effect_pos">_effect_pos.</param>
	/// <param name="_value">_value.</param>
	public static void MakeAddScoreEffect(Vector3 _effect_pos, int _value)
	{
		GameObject _txt_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( (int)ComID.UI_Battle_Text_Normal );
		Transform	_text_tf = _txt_obj.transform;

		// Parents the text under UIBattle's effect transform before setting its world position, so
		// it appears at _effect_pos. A UIBattle instance must exist.
		_text_tf.SetParent(SingletonUI<UIBattle>.Instance.Mono.transform_effect);
		_text_tf.localScale = Vector3.one;
		_text_tf.position = _effect_pos;
		// The value is written only if a "text_num" child exists.
		Transform _num_tf = Utility.FindChild( _text_tf, "text_num" );
		if(_num_tf != null)
		{
			Text _text_num = _num_tf.GetComponent<Text>();
			_text_num.text = _value.ToString();
		}
		
	}


	/// <summary>
	/// 使用道具特效
	/// </summary>
	/// <param name="_pos"></param>
	public static void MakeGetDropItemEffect( EDropItemType _type, Vector3 _pos, bool _is_follow_hero, float _effect_time = 1 )
	{
		int _effect_id = 0;
		// Only hp and nuclear_warhead have an effect. Fire, invincible and every other type keep
		// id 0 and return early.
		switch (_type) 
		{
		case EDropItemType.hp:
			_effect_id = (int)ComID.VFX_Battle_JF4B;
			break;
		case EDropItemType.fire:
			break;
		case EDropItemType.invincible:
			break;
		case EDropItemType.nuclear_warhead:
			_effect_id = (int)ComID.VFX_dp_01;
			break;
		}

		if(_effect_id <= 0)
			return;

		GameObject _effect_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate( _effect_id );
		if(_effect_obj == null)
			return;

		_effect_obj.transform.position = _pos;
		_effect_obj.transform.rotation = Quaternion.identity;
		_effect_obj.transform.localScale = Vector3.one;

		// Following needs the battle, the hero actor and its controller all present. Otherwise a
		// fixed effect is shown that lasts _effect_time.
		if(_is_follow_hero && (Global.CurBattle != null && Global.CurBattle.SelfActor != null && 
			Global.CurBattle.SelfActor.Controller != null))
		{
			Transform _target = Global.CurBattle.SelfActor.Controller.transform;
			Vector3 _start_target_pos = _target.position;
			Vector3 _start_pos = _pos;
			ValueTweener _tweener = Singleton<TweenManager>.Instance.CreateValueTweener( _effect_obj.transform,
			                                                                             _effect_time,
				delegate(float x) 
				{
					if(_target == null || !_target.gameObject.activeSelf )
					{
						Singleton<ResourceManager>.Instance.DestroyObject( _effect_obj );
					}
					else
					{
						// Keeps the starting offset from the hero, so the effect moves by the
						// hero's displacement. An effect starting at (1,0) with the hero at (0,0)
						// is at (3,1) when the hero reaches (2,1).
						Vector3 _newPos = _start_pos + _target.position - _start_target_pos;
						_effect_obj.transform.position = _newPos;
					}
				});
			_tweener.SetOverCallBack(
				delegate 
				{
					Singleton<ResourceManager>.Instance.DestroyObject( _effect_obj );
				});
			_tweener.Open();
		}
		else
		{
			// A tweener with no update delegate serves as a timer: the effect is destroyed when it
			// ends after _effect_time.
			ValueTweener _tweener = Singleton<TweenManager>.Instance.CreateValueTweener( _effect_obj.transform,
			                                                                            _effect_time,
			     null);
			_tweener.SetOverCallBack(
				delegate 
			{
				Singleton<ResourceManager>.Instance.DestroyObject( _effect_obj );
			});
			_tweener.Open();
		}

	}

}
