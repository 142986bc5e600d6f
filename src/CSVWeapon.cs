/*
 * Loads weapon.csv into a static dictionary keyed by item_id, one CSVWeapon per row with upgrade
 * costs, evolution links, damage and rate figures, and two text cells. Load reads 23 cells per row
 * by position, merges each row into data_list through CloneData when the key exists, and adds it
 * otherwise. A sweep driven by the per-row refresh flag then removes weapons the file no longer
 * lists, but only after a parse with no exception. GetWeapon is the lookup path and returns null
 * for unknown items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVWeapon
{
	/// <summary>
	/// Set when a row is parsed in the current Load and cleared in its sweep; an entry still false
	/// at the sweep is stale.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public int item_id;

	public int innovation_weapon;

	public int upgrade_gold;

	public int upgrade_gold_grow;

	public string evolution_item;

	public int evolution_weapon;

	public int gem_count;

	public int attribute;

	public int feature;

	public string name;

	public int addition_num;

	public int addition_value;

	public int damage;

	public int damage_grow;

	public int max_damage;

	public int fire_rate;

	public int projectiles;

	public int range;

	public int special;

	public int pensonal;

	public int emitter_id;

	public string decompose;

	/// <summary>
	/// Kept across reloads; objects are reused so outside references stay current.
	/// </summary>
	public static Dictionary<ulong, CSVWeapon> data_list = new Dictionary<ulong, CSVWeapon>();

	public static string Name()
	{
		return "weapon.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVWeapon.Name());
	}

	private static CSVWeapon Get(ulong key)
	{
		CSVWeapon result = null;
		if (CSVWeapon.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Keyed by item_id, not by the id column, so pass the item id here.
	/// </summary>
	public static CSVWeapon GetWeapon(int item_id)
	{
		ulong key = CSVHelper.GetKey(item_id);
		return CSVWeapon.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVWeapon.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVWeapon.Load(bytes);
	}

	/// <summary>
	/// Skips the header, then reads 23 '|' separated cells per row by position. Inserting a column
	/// shifts every later field, and a short or non-numeric row stops parsing, after which no
	/// weapon is pruned.
	/// </summary>
	public static bool Load(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		StreamReader streamReader = null;
		bool success = true;
		try
		{
			streamReader = new StreamReader(stream, Encoding.UTF8);
			streamReader.ReadLine();
			for (string line = streamReader.ReadLine(); line != null; line = streamReader.ReadLine())
			{
				// Extra cells past the 23rd are ignored; a missing one throws
				// IndexOutOfRangeException and ends the loop.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVWeapon _object = new CSVWeapon();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				_object.item_id = Convert.ToInt32(array[i++]);
				_object.innovation_weapon = Convert.ToInt32(array[i++]);
				_object.upgrade_gold = Convert.ToInt32(array[i++]);
				_object.upgrade_gold_grow = Convert.ToInt32(array[i++]);
				// evolution_item and decompose are kept as raw strings, apart from trimming and
				// the backslash-n to newline swap; nothing here parses them further.
				_object.evolution_item = array[i++].Trim().Replace("\\n", "\n");
				_object.evolution_weapon = Convert.ToInt32(array[i++]);
				_object.gem_count = Convert.ToInt32(array[i++]);
				_object.attribute = Convert.ToInt32(array[i++]);
				_object.feature = Convert.ToInt32(array[i++]);
				// Only the name cell goes through CSVHelper.GetLanguageValue, with the table name
				// "weapon".
				_object.name = CSVHelper.GetLanguageValue("weapon", array[i++]);
				_object.addition_num = Convert.ToInt32(array[i++]);
				_object.addition_value = Convert.ToInt32(array[i++]);
				_object.damage = Convert.ToInt32(array[i++]);
				_object.damage_grow = Convert.ToInt32(array[i++]);
				_object.max_damage = Convert.ToInt32(array[i++]);
				_object.fire_rate = Convert.ToInt32(array[i++]);
				_object.projectiles = Convert.ToInt32(array[i++]);
				_object.range = Convert.ToInt32(array[i++]);
				_object.special = Convert.ToInt32(array[i++]);
				_object.pensonal = Convert.ToInt32(array[i++]);
				_object.emitter_id = Convert.ToInt32(array[i++]);
				_object.decompose = array[i++].Trim().Replace("\\n", "\n");
				// Two rows with the same item_id share one entry, and the later row's values win.
				ulong key = CSVHelper.GetKey(_object.item_id);
				if (!CSVWeapon.data_list.ContainsKey(key))
				{
					CSVWeapon.data_list.Add(key, _object);
				}
				else
				{
					CSVWeapon _oldObject = null;
					CSVWeapon.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// The existing object is updated rather than replaced, so a reference to a
						// weapon taken before a reload sees the new stats.
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVWeapon.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		// On failure the flags are still reset but no key is collected, so weapons loaded earlier
		// are kept.
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVWeapon>.Enumerator enumerator = CSVWeapon.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVWeapon> current = enumerator.Current;
				ulong key = current.Key;
				CSVWeapon value = current.Value;
				if (value != null && value._isRefresh)
				{
					value._isRefresh = false;
				}
				else if (success)
				{
					list.Add(key);
				}
			}
		}
		// Removal is kept out of the enumeration loop, since changing a Dictionary during
		// enumeration throws.
		for (int i = 0; i < list.Count; i++)
		{
			ulong key = list[i];
			if (CSVWeapon.data_list.ContainsKey(key))
			{
				CSVWeapon.data_list.Remove(key);
			}
		}
		return success;
	}

	/// <summary>
	/// Copies all 23 fields plus _isRefresh; a new column has to be added here as well as in Load,
	/// or reloads will leave it stale.
	/// </summary>
	private void CloneData(CSVWeapon baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.item_id = baseTable.item_id;
		this.innovation_weapon = baseTable.innovation_weapon;
		this.upgrade_gold = baseTable.upgrade_gold;
		this.upgrade_gold_grow = baseTable.upgrade_gold_grow;
		this.evolution_item = baseTable.evolution_item;
		this.evolution_weapon = baseTable.evolution_weapon;
		this.gem_count = baseTable.gem_count;
		this.attribute = baseTable.attribute;
		this.feature = baseTable.feature;
		this.name = baseTable.name;
		this.addition_num = baseTable.addition_num;
		this.addition_value = baseTable.addition_value;
		this.damage = baseTable.damage;
		this.damage_grow = baseTable.damage_grow;
		this.max_damage = baseTable.max_damage;
		this.fire_rate = baseTable.fire_rate;
		this.projectiles = baseTable.projectiles;
		this.range = baseTable.range;
		this.special = baseTable.special;
		this.pensonal = baseTable.pensonal;
		this.emitter_id = baseTable.emitter_id;
		this.decompose = baseTable.decompose;
	}
}
