/*
 * Loads task.csv into a static dictionary keyed by task_id and keeps it current across reloads.
 * Each row becomes a CSVTask, and a key that already exists is updated in place through CloneData
 * rather than replaced. After parsing, a sweep uses the per-row refresh flag to find entries this
 * data did not mention and removes them, but only when the whole file parsed. GetTask reads from
 * the dictionary and returns null until Load has filled it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVTask
{
	/// <summary>
	/// True only between a row's parse and the sweep at the end of the same Load.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public int task_id;

	public string name;

	public string describe;

	public int type;

	public string icon;

	public int icon_asset;

	public int pre_id;

	public int sort_index;

	public string reward_item;

	public int task_type;

	public string task_info;

	public string goto_link;

	public string arg1;

	/// <summary>
	/// Lookups go through GetKey(task_id), so two rows with the same task_id keep only the later
	/// one.
	/// </summary>
	public static Dictionary<ulong, CSVTask> data_list = new Dictionary<ulong, CSVTask>();

	public static string Name()
	{
		return "task.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVTask.Name());
	}

	private static CSVTask Get(ulong key)
	{
		CSVTask result = null;
		if (CSVTask.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Takes task_id, not the id column.
	/// </summary>
	public static CSVTask GetTask(int task_id)
	{
		ulong key = CSVHelper.GetKey(task_id);
		return CSVTask.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVTask.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVTask.Load(bytes);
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
			// The header row is read and ignored, so it is never parsed as data.
			streamReader.ReadLine();
			for (string line = streamReader.ReadLine(); line != null; line = streamReader.ReadLine())
			{
				// Cells are taken by position, so any cells past the fourteenth are ignored, while
				// fewer than fourteen throw and end the loop.
				string[] array = line.Trim().Split('|');
				int i = 0;
				CSVTask _object = new CSVTask();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(array[i++]);
				_object.task_id = Convert.ToInt32(array[i++]);
				// The name and describe cells go through CSVHelper.GetLanguageValue with the table
				// name "task", and the returned string is stored.
				_object.name = CSVHelper.GetLanguageValue("task", array[i++]);
				_object.describe = CSVHelper.GetLanguageValue("task", array[i++]);
				_object.type = Convert.ToInt32(array[i++]);
				// The string columns are trimmed and have each literal backslash-n pair turned
				// into a newline.
				_object.icon = array[i++].Trim().Replace("\\n", "\n");
				_object.icon_asset = Convert.ToInt32(array[i++]);
				_object.pre_id = Convert.ToInt32(array[i++]);
				_object.sort_index = Convert.ToInt32(array[i++]);
				_object.reward_item = array[i++].Trim().Replace("\\n", "\n");
				_object.task_type = Convert.ToInt32(array[i++]);
				_object.task_info = array[i++].Trim().Replace("\\n", "\n");
				_object.goto_link = array[i++].Trim().Replace("\\n", "\n");
				_object.arg1 = array[i++].Trim().Replace("\\n", "\n");
				ulong key = CSVHelper.GetKey(_object.task_id);
				if (!CSVTask.data_list.ContainsKey(key))
				{
					CSVTask.data_list.Add(key, _object);
				}
				else
				{
					CSVTask _oldObject = null;
					CSVTask.data_list.TryGetValue(key, out _oldObject);
					if (_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// Updating the old object keeps any reference a caller already holds
						// pointing at current data.
						_oldObject.CloneData(_object);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVTask.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		// Rows merged before an exception stay merged; on failure the sweep still resets flags but
		// collects nothing.
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVTask>.Enumerator enumerator = CSVTask.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVTask> current = enumerator.Current;
				ulong key = current.Key;
				CSVTask value = current.Value;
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
			if (CSVTask.data_list.ContainsKey(key))
			{
				// Keys are collected first and removed here because a Dictionary can't be changed
				// while it is being enumerated.
				CSVTask.data_list.Remove(key);
			}
		}
		return success;
	}

	private void CloneData(CSVTask baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.task_id = baseTable.task_id;
		this.name = baseTable.name;
		this.describe = baseTable.describe;
		this.type = baseTable.type;
		this.icon = baseTable.icon;
		this.icon_asset = baseTable.icon_asset;
		this.pre_id = baseTable.pre_id;
		this.sort_index = baseTable.sort_index;
		this.reward_item = baseTable.reward_item;
		this.task_type = baseTable.task_type;
		this.task_info = baseTable.task_info;
		this.goto_link = baseTable.goto_link;
		this.arg1 = baseTable.arg1;
	}
}
