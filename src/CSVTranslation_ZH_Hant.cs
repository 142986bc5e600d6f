/*
 * Loads translation_ZH_Hant.csv into a static dictionary keyed by id, with the same four columns
 * as the English table. Load reads rows by position, updates matching entries in place through
 * CloneData, and adds new ones. A closing sweep clears the refresh flag on rows seen this time
 * and, if the parse finished, removes every other entry. Rows applied before a failure stay
 * applied, and no entries are removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVTranslation_ZH_Hant
{
	/// <summary>
	/// Marks entries refreshed by the running Load; the sweep reads it and resets it.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public string table;

	public string chinese;

	public string trans;

	/// <summary>
	/// Filled and pruned only by Load; GetTranslation_ZH_Hant reads it.
	/// </summary>
	public static Dictionary<ulong, CSVTranslation_ZH_Hant> data_list = new Dictionary<ulong, CSVTranslation_ZH_Hant>();

	public static string Name()
	{
		return "translation_ZH_Hant.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVTranslation_ZH_Hant.Name());
	}

	private static CSVTranslation_ZH_Hant Get(ulong key)
	{
		CSVTranslation_ZH_Hant result = null;
		if (CSVTranslation_ZH_Hant.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Looks up by the id column through CSVHelper.GetKey.
	/// </summary>
	public static CSVTranslation_ZH_Hant GetTranslation_ZH_Hant(int id)
	{
		ulong key = CSVHelper.GetKey(id);
		return CSVTranslation_ZH_Hant.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVTranslation_ZH_Hant.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVTranslation_ZH_Hant.Load(bytes);
	}

	/// <summary>
	/// The header line is skipped. A failing row ends the loop, and then nothing is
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
			// Skips the header so column names never reach Convert.ToInt32.
			streamReader.ReadLine();
			for (string line = streamReader.ReadLine(); line != null; line = streamReader.ReadLine())
			{
				// A row with fewer than four cells throws on the index, and a non-numeric id
				// throws on the conversion; either one ends the loop.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVTranslation_ZH_Hant _object = new CSVTranslation_ZH_Hant();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				// A literal backslash-n pair in a cell becomes a newline, for example a\nb becomes
				// two lines.
				_object.table = array[i++].Trim().Replace("\\n", "\n");
				_object.chinese = array[i++].Trim().Replace("\\n", "\n");
				_object.trans = array[i++].Trim().Replace("\\n", "\n");
				ulong key = CSVHelper.GetKey(_object.id);
				if (!CSVTranslation_ZH_Hant.data_list.ContainsKey(key))
				{
					CSVTranslation_ZH_Hant.data_list.Add(key, _object);
				}
				else
				{
					CSVTranslation_ZH_Hant _oldObject = null;
					CSVTranslation_ZH_Hant.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// A repeated id later in the same file overwrites the earlier row and
						// still survives the sweep.
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVTranslation_ZH_Hant.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVTranslation_ZH_Hant>.Enumerator enumerator = CSVTranslation_ZH_Hant.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVTranslation_ZH_Hant> current = enumerator.Current;
				ulong key = current.Key;
				CSVTranslation_ZH_Hant value = current.Value;
				// Entries with a null value, or not refreshed this time, go to the else branch.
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
		for (int i = 0; i < list.Count; i++)
		{
			ulong key = list[i];
			// Each collected key is removed here after enumeration has finished.
			if (CSVTranslation_ZH_Hant.data_list.ContainsKey(key))
			{
				CSVTranslation_ZH_Hant.data_list.Remove(key);
			}
		}
		return success;
	}

	private void CloneData(CSVTranslation_ZH_Hant baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.table = baseTable.table;
		this.chinese = baseTable.chinese;
		this.trans = baseTable.trans;
	}
}
