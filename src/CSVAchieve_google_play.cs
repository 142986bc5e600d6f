/*
 * Loads the platform achievement table from its pipe-separated file into a static map keyed by
 * CSVHelper.GetKey(id). A reload overwrites existing objects in place, so references held
 * elsewhere see the new values. After a load that succeeds, rows missing from the file are
 * removed. After a failure the rows not yet read keep their old data. For example, with ids 1, 2
 * and 3 loaded and a new file whose row 2 is bad, row 1 is updated and rows 2 and 3 are kept
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Row of achieve_google_play.csv: the target (arg1) of one platform achievement, keyed by id =
/// (int)EGameAchievementType.
/// </summary>
public class CSVAchieve_google_play
{
	/// <summary>
	/// Set on each row read in the current load; the pruning pass clears it again.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public string name;

	public int arg1;

	public static Dictionary<ulong, CSVAchieve_google_play> data_list = new Dictionary<ulong, CSVAchieve_google_play>();

	public static string Name()
	{
		return "achieve_google_play.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVAchieve_google_play.Name());
	}

	private static CSVAchieve_google_play Get(ulong key)
	{
		CSVAchieve_google_play result = null;
		// A missing key gives null; callers must check for it.
		if (CSVAchieve_google_play.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	public static CSVAchieve_google_play GetAchieve_google_play(int id)
	{
		ulong key = CSVHelper.GetKey(id);
		return CSVAchieve_google_play.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVAchieve_google_play.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVAchieve_google_play.Load(bytes);
	}

	/// <summary>
	/// Skips the header and reads id|name|arg1 rows. A failing row stops parsing; then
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
				// Columns are matched by position: id, name, arg1. A short row throws and ends the
				// load.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVAchieve_google_play _object = new CSVAchieve_google_play();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				// The two-character sequence \n in the file becomes a real newline.
				_object.name = array[i++].Trim().Replace("\\n", "\n");
				_object.arg1 = Convert.ToInt32(array[i++]);
				ulong key = CSVHelper.GetKey(_object.id);
				// A new key adds the fresh object. A known key copies the fresh values into the
				// stored object, so the stored object stays the same one.
				if (!CSVAchieve_google_play.data_list.ContainsKey(key))
				{
					CSVAchieve_google_play.data_list.Add(key, _object);
				}
				else
				{
					CSVAchieve_google_play _oldObject = null;
					CSVAchieve_google_play.data_list.TryGetValue(key, out _oldObject);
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
			Debug.LogError("CSVAchieve_google_play.Load error failed");
			Debug.LogError(ex.Message);
			// Any parse error lands here with success false, and the rows read before it stay
			// updated.
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		List<ulong> list = new List<ulong>();
		foreach (KeyValuePair<ulong, CSVAchieve_google_play> current in CSVAchieve_google_play.data_list)
		{
			// A row seen in this load has its flag reset, ready for the next load.
			if (current.Value != null && current.Value._isRefresh)
			{
				current.Value._isRefresh = false;
			}
			else if (success)
			{
				// An unseen row is removed only when the whole file parsed.
				list.Add(current.Key);
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			CSVAchieve_google_play.data_list.Remove(list[i]);
		}
		return success;
	}

	private void CloneData(CSVAchieve_google_play baseTable)
	{
		// Copying the true flag marks the old object as seen, so the pruning pass keeps it.
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.name = baseTable.name;
		this.arg1 = baseTable.arg1;
	}
}
