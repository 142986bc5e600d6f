/*
 * Loads weapon_formula.csv into a static dictionary keyed by the pair of type and lv, with five
 * float factors per row. Load reads rows by position, divides each factor cell by 100, and merges
 * the result into data_list, updating existing objects in place. A closing sweep drops pairs
 * absent from the new data, but only when the parse finished. GetWeapon_formula builds the same
 * compound key to look a row up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVWeapon_formula
{
	/// <summary>
	/// True only for rows parsed in the current Load, until the sweep resets it.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public int type;

	public int lv;

	public float fire_rate;

	public float projectiles;

	public float range;

	public float special;

	public float personal;

	/// <summary>
	/// Keyed by CSVHelper.GetKey(type, lv); id is stored but takes no part in the key.
	/// </summary>
	public static Dictionary<ulong, CSVWeapon_formula> data_list = new Dictionary<ulong, CSVWeapon_formula>();

	public static string Name()
	{
		return "weapon_formula.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVWeapon_formula.Name());
	}

	private static CSVWeapon_formula Get(ulong key)
	{
		CSVWeapon_formula result = null;
		if (CSVWeapon_formula.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Both arguments go into the key, so a type with no row at this lv returns null.
	/// </summary>
	public static CSVWeapon_formula GetWeapon_formula(int type, int lv)
	{
		ulong key = CSVHelper.GetKey(type, lv);
		return CSVWeapon_formula.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVWeapon_formula.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVWeapon_formula.Load(bytes);
	}

	/// <summary>
	/// Skips the header. A failing row stops parsing, and then no (type, lv) entry is
	/// removed.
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
			// A non-numeric cell or a row with fewer than eight cells throws and ends the loop.
			for (string line = streamReader.ReadLine(); line != null; line = streamReader.ReadLine())
			{
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVWeapon_formula _object = new CSVWeapon_formula();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				_object.type = Convert.ToInt32(array[i++]);
				_object.lv = Convert.ToInt32(array[i++]);
				// Cells hold hundredths: 150 becomes 1.5f and 5 becomes 0.05f. Convert.ToSingle
				// follows the current culture, so the decimal separator in a cell such as 12.5
				// depends on it.
				_object.fire_rate = Convert.ToSingle(array[i++]) / 100f;
				_object.projectiles = Convert.ToSingle(array[i++]) / 100f;
				_object.range = Convert.ToSingle(array[i++]) / 100f;
				_object.special = Convert.ToSingle(array[i++]) / 100f;
				_object.personal = Convert.ToSingle(array[i++]) / 100f;
				// Rows with the same type and lv overwrite each other, and the last one in the
				// file is kept.
				ulong key = CSVHelper.GetKey(_object.type, _object.lv);
				if (!CSVWeapon_formula.data_list.ContainsKey(key))
				{
					CSVWeapon_formula.data_list.Add(key, _object);
				}
				else
				{
					CSVWeapon_formula _oldObject = null;
					CSVWeapon_formula.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// The update keeps the old object, with _isRefresh now true.
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVWeapon_formula.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVWeapon_formula>.Enumerator enumerator = CSVWeapon_formula.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVWeapon_formula> current = enumerator.Current;
				ulong key = current.Key;
				CSVWeapon_formula value = current.Value;
				// The sweep clears the flag on rows seen this time; the rest are queued only if
				// parsing succeeded.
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
		// Queued keys are removed once enumeration is over.
		for (int i = 0; i < list.Count; i++)
		{
			ulong key = list[i];
			if (CSVWeapon_formula.data_list.ContainsKey(key))
			{
				CSVWeapon_formula.data_list.Remove(key);
			}
		}
		return success;
	}

	/// <summary>
	/// The copied floats have already been divided by 100, so nothing is scaled here.
	/// </summary>
	private void CloneData(CSVWeapon_formula baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.type = baseTable.type;
		this.lv = baseTable.lv;
		this.fire_rate = baseTable.fire_rate;
		this.projectiles = baseTable.projectiles;
		this.range = baseTable.range;
		this.special = baseTable.special;
		this.personal = baseTable.personal;
	}
}
