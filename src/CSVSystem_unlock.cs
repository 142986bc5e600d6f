/*
 * Holds the rows of system_unlock.csv in a static dictionary and refreshes it from bytes that
 * CSVHelper supplies. Load splits each row on '|', builds an object and merges it into data_list
 * under a key made from the type column. Entries that already exist are updated in place, so
 * references held elsewhere see the new values. A flag marks the rows seen in the current pass,
 * and a final sweep clears it and, after a clean parse, drops entries the data no longer has.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVSystem_unlock
{
	/// <summary>
	/// Set on every row built in the current Load and cleared again by its sweep, so it is false
	/// between loads; entries still false at the sweep are the ones pruned.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public int type;

	public int group_id;

	public int unlock_condition_type;

	public int lv_condition;

	public int level_chapter_condition;

	public int level_num_condition;

	public int lock_status;

	public int have_unlock_guide;

	public string unlock_tips;

	public string arg1;

	/// <summary>
	/// Shared by all callers. Load edits this same dictionary rather than swapping in a new one.
	/// </summary>
	public static Dictionary<ulong, CSVSystem_unlock> data_list = new Dictionary<ulong, CSVSystem_unlock>();

	public static string Name()
	{
		return "system_unlock.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVSystem_unlock.Name());
	}

	/// <summary>
	/// Returns null when the key is absent, including before any Load.
	/// </summary>
	private static CSVSystem_unlock Get(ulong key)
	{
		CSVSystem_unlock result = null;
		if (CSVSystem_unlock.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// The key comes from the type column, not id, so rows sharing a type collapse into one entry.
	/// </summary>
	public static CSVSystem_unlock GetSystem_unlock(int type)
	{
		ulong key = CSVHelper.GetKey(type);
		return CSVSystem_unlock.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVSystem_unlock.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVSystem_unlock.Load(bytes);
	}

	/// <summary>
	/// Skips the header line, then parses each '|' separated row in column order. Rows already
	/// keyed are overwritten in place, and rows absent from this data are dropped at the end. A bad
	/// row aborts the rest of the file, and then nothing is removed.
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
				// A blank line splits into one empty cell, which Convert.ToInt32 rejects, so it
				// aborts the rest of the file.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVSystem_unlock _object = new CSVSystem_unlock();
				_object._isRefresh = true;
				// Columns are read by position with i, so the field order here must match the
				// file's column order.
				_object.id = Convert.ToInt32(array[i++]);
				_object.type = Convert.ToInt32(array[i++]);
				_object.group_id = Convert.ToInt32(array[i++]);
				_object.unlock_condition_type = Convert.ToInt32(array[i++]);
				_object.lv_condition = Convert.ToInt32(array[i++]);
				_object.level_chapter_condition = Convert.ToInt32(array[i++]);
				_object.level_num_condition = Convert.ToInt32(array[i++]);
				_object.lock_status = Convert.ToInt32(array[i++]);
				_object.have_unlock_guide = Convert.ToInt32(array[i++]);
				_object.unlock_tips = CSVHelper.GetLanguageValue("system_unlock", array[i++]);
				// Turns the two characters backslash and n into a real line break, so a cell a\nb
				// becomes two lines.
				_object.arg1 = array[i++].Trim().Replace("\\n", "\n");
				ulong key = CSVHelper.GetKey(_object.type);
				// A second row with the same type in one file overwrites the first, because the
				// copied flag stays true and the entry survives the sweep.
				if (!CSVSystem_unlock.data_list.ContainsKey(key))
				{
					CSVSystem_unlock.data_list.Add(key, _object);
				}
				else
				{
					CSVSystem_unlock _oldObject = null;
					CSVSystem_unlock.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVSystem_unlock.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVSystem_unlock>.Enumerator enumerator = CSVSystem_unlock.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVSystem_unlock> current = enumerator.Current;
				ulong key = current.Key;
				CSVSystem_unlock value = current.Value;
				// A null value falls through to the else branch and is pruned after a clean parse.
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
		// Removal waits until enumeration ends because changing a Dictionary while enumerating it
		// throws.
		for (int i = 0; i < list.Count; i++)
		{
			ulong key = list[i];
			if (CSVSystem_unlock.data_list.ContainsKey(key))
			{
				CSVSystem_unlock.data_list.Remove(key);
			}
		}
		return success;
	}

	/// <summary>
	/// Copies _isRefresh too, which is true here, so the updated entry counts as seen in the sweep.
	/// </summary>
	private void CloneData(CSVSystem_unlock baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.type = baseTable.type;
		this.group_id = baseTable.group_id;
		this.unlock_condition_type = baseTable.unlock_condition_type;
		this.lv_condition = baseTable.lv_condition;
		this.level_chapter_condition = baseTable.level_chapter_condition;
		this.level_num_condition = baseTable.level_num_condition;
		this.lock_status = baseTable.lock_status;
		this.have_unlock_guide = baseTable.have_unlock_guide;
		this.unlock_tips = baseTable.unlock_tips;
		this.arg1 = baseTable.arg1;
	}
}
