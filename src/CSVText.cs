/*
 * Loads text.csv, a two-column id|text table, into a static dictionary keyed by id. Load merges
 * each row into data_list, updating existing objects in place, and then prunes ids that are
 * absent, but only if parsing finished. GetText returns the entry for an id, or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVText
{
	/// <summary>
	/// Marks rows touched by the running Load so the sweep can tell them from stale ones.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public string text;

	/// <summary>
	/// Mutated in place by every Load, never replaced.
	/// </summary>
	public static Dictionary<ulong, CSVText> data_list = new Dictionary<ulong, CSVText>();

	public static string Name()
	{
		return "text.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVText.Name());
	}

	private static CSVText Get(ulong key)
	{
		CSVText result = null;
		if (CSVText.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	public static CSVText GetText(int id)
	{
		ulong key = CSVHelper.GetKey(id);
		return CSVText.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVText.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVText.Load(bytes);
	}

	/// <summary>
	/// Skips the header and reads id|text rows. A failing row stops parsing; then
	/// nothing is pruned and false is returned.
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
				// Only the first two cells are read, so a text containing '|' keeps just the part
				// before it and the rest is dropped.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVText _object = new CSVText();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				// The stored text is whatever CSVHelper.GetLanguageValue returns for the "text"
				// table and this cell.
				_object.text = CSVHelper.GetLanguageValue("text", array[i++]);
				ulong key = CSVHelper.GetKey(_object.id);
				if (!CSVText.data_list.ContainsKey(key))
				{
					CSVText.data_list.Add(key, _object);
				}
				else
				{
					CSVText _oldObject = null;
					CSVText.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// The copied flag is true, so this entry survives the sweep below.
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVText.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVText>.Enumerator enumerator = CSVText.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVText> current = enumerator.Current;
				ulong key = current.Key;
				CSVText value = current.Value;
				if (value != null && value._isRefresh)
				{
					// Resetting here leaves every flag false for the next Load to set again.
					value._isRefresh = false;
				}
				else if (success)
				{
					list.Add(key);
				}
			}
		}
		// Runs only with keys collected on a successful parse; after a failure the list is empty.
		for (int i = 0; i < list.Count; i++)
		{
			ulong key = list[i];
			if (CSVText.data_list.ContainsKey(key))
			{
				CSVText.data_list.Remove(key);
			}
		}
		return success;
	}

	private void CloneData(CSVText baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.text = baseTable.text;
	}
}
