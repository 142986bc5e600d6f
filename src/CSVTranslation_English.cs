/*
 * Loads translation_English.csv into a static dictionary keyed by id, one object per row holding a
 * table name, a source string and a translated string. Load parses rows by position, merges them
 * into data_list so existing objects are updated rather than replaced, then sweeps stale entries
 * using the per-row refresh flag. Pruning happens only when every row parsed, so a bad file leaves
 * older entries in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVTranslation_English
{
	/// <summary>
	/// True for rows parsed during the current Load; the sweep resets it to false.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public string table;

	public string chinese;

	public string trans;

	/// <summary>
	/// Static and public, so the same entries are visible to every caller and can be changed by
	/// them.
	/// </summary>
	public static Dictionary<ulong, CSVTranslation_English> data_list = new Dictionary<ulong, CSVTranslation_English>();

	public static string Name()
	{
		return "translation_English.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVTranslation_English.Name());
	}

	private static CSVTranslation_English Get(ulong key)
	{
		CSVTranslation_English result = null;
		if (CSVTranslation_English.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Returns null when no row had this id or Load has not run.
	/// </summary>
	public static CSVTranslation_English GetTranslation_English(int id)
	{
		ulong key = CSVHelper.GetKey(id);
		return CSVTranslation_English.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVTranslation_English.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVTranslation_English.Load(bytes);
	}

	/// <summary>
	/// Skips the header; columns must be id|table|chinese|trans in that order. An exception stops
	/// parsing, and then nothing is pruned.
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
				// Trim runs before the split, so spaces at the ends of the line are removed, but
				// spaces inside cells are left for each cell's own Trim.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVTranslation_English _object = new CSVTranslation_English();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				// The three text cells are kept as raw strings, not passed through
				// GetLanguageValue; only a literal backslash-n pair is turned into a newline.
				_object.table = array[i++].Trim().Replace("\\n", "\n");
				_object.chinese = array[i++].Trim().Replace("\\n", "\n");
				_object.trans = array[i++].Trim().Replace("\\n", "\n");
				// Only id forms the key; table does not, so equal ids from different tables
				// collide and the later row wins.
				ulong key = CSVHelper.GetKey(_object.id);
				if (!CSVTranslation_English.data_list.ContainsKey(key))
				{
					CSVTranslation_English.data_list.Add(key, _object);
				}
				else
				{
					CSVTranslation_English _oldObject = null;
					CSVTranslation_English.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// The in-place copy also sets _isRefresh to true, which keeps this entry
						// through the sweep.
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVTranslation_English.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVTranslation_English>.Enumerator enumerator = CSVTranslation_English.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVTranslation_English> current = enumerator.Current;
				ulong key = current.Key;
				CSVTranslation_English value = current.Value;
				// Flags are reset even when parsing failed, so the next Load starts from a clean
				// state.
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
		// Collected keys are removed after enumeration because removing during it would throw.
		for (int i = 0; i < list.Count; i++)
		{
			ulong key = list[i];
			if (CSVTranslation_English.data_list.ContainsKey(key))
			{
				CSVTranslation_English.data_list.Remove(key);
			}
		}
		return success;
	}

	/// <summary>
	/// Copies every field, including the flag.
	/// </summary>
	private void CloneData(CSVTranslation_English baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.table = baseTable.table;
		this.chinese = baseTable.chinese;
		this.trans = baseTable.trans;
	}
}
