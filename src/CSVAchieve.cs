using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Row of achieve.csv: one achievement, grouped with the others of its task_id (part_id 0 is the
/// group's main entry). Keyed by id; a reload updates existing objects in place and drops rows no
/// longer in the file.
/// </summary>
public class CSVAchieve
{
	/// <summary>
	/// True only for rows seen in the current Load; entries left false are removed when it ends.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public int task_id;

	public int part_id;

	public string name;

	public string describe;

	public string icon;

	public int icon_asset;

	public int sort_index;

	public string reward_item;

	public int task_type;

	public string task_info;

	public static Dictionary<ulong, CSVAchieve> data_list = new Dictionary<ulong, CSVAchieve>();

	public static string Name()
	{
		return "achieve.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVAchieve.Name());
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVAchieve.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVAchieve.Load(bytes);
	}

	/// <summary>
	/// Skips the header, then parses rows by column position. A row with too few cells or a
	/// non-numeric cell ends parsing; then nothing is pruned and false is returned.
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
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVAchieve _object = new CSVAchieve();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				_object.task_id = Convert.ToInt32(array[i++]);
				_object.part_id = Convert.ToInt32(array[i++]);
				_object.name = CSVHelper.GetLanguageValue("achieve", array[i++]);
				_object.describe = CSVHelper.GetLanguageValue("achieve", array[i++]);
				_object.icon = array[i++].Trim().Replace("\\n", "\n");
				_object.icon_asset = Convert.ToInt32(array[i++]);
				_object.sort_index = Convert.ToInt32(array[i++]);
				_object.reward_item = array[i++].Trim().Replace("\\n", "\n");
				_object.task_type = Convert.ToInt32(array[i++]);
				_object.task_info = array[i++].Trim().Replace("\\n", "\n");
				ulong key = CSVHelper.GetKey(_object.id);
				// Updates in place so that references to the old object follow the reload.
				if (!CSVAchieve.data_list.ContainsKey(key))
				{
					CSVAchieve.data_list.Add(key, _object);
				}
				else
				{
					CSVAchieve _oldObject = null;
					CSVAchieve.data_list.TryGetValue(key, out _oldObject);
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
			Debug.LogError("CSVAchieve.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		// Removal is deferred to a second pass because the dictionary cannot be modified while it
		// is enumerated.
		List<ulong> list = new List<ulong>();
		foreach (KeyValuePair<ulong, CSVAchieve> current in CSVAchieve.data_list)
		{
			if (current.Value != null && current.Value._isRefresh)
			{
				current.Value._isRefresh = false;
			}
			else if (success)
			{
				list.Add(current.Key);
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			CSVAchieve.data_list.Remove(list[i]);
		}
		return success;
	}

	private void CloneData(CSVAchieve baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.task_id = baseTable.task_id;
		this.part_id = baseTable.part_id;
		this.name = baseTable.name;
		this.describe = baseTable.describe;
		this.icon = baseTable.icon;
		this.icon_asset = baseTable.icon_asset;
		this.sort_index = baseTable.sort_index;
		this.reward_item = baseTable.reward_item;
		this.task_type = baseTable.task_type;
		this.task_info = baseTable.task_info;
	}
}
