/*
 * Loads the endless reward table into the static dictionary data_list, keyed by the id column, for
 * lookup through GetEndless_reward(id). Load() reads the file bytes via CSVHelper, and
 * Load(byte[]) parses them row by row, flags each parsed row, and inserts it or merges it into the
 * stored entry with CloneData. Unflagged entries are removed at the end, but only when parsing
 * finished without an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVEndless_reward
{
	private bool _isRefresh = false;
	public int id;
	/// <summary>
	/// lv_min and lv_max are stored exactly as read. Nothing in this class orders or checks them,
	/// and lookup never searches by level.
	/// </summary>
	public int lv_min;
	public int lv_max;
	public string reward;

	public static Dictionary<ulong,CSVEndless_reward> data_list = new Dictionary<ulong, CSVEndless_reward>();

	public static string Name()
	{
		return "endless_reward.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVEndless_reward Get(ulong key)
	{
		CSVEndless_reward _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	public static CSVEndless_reward GetEndless_reward(int id)
	{
		ulong key = CSVHelper.GetKey(id);
		return Get(key);
	}

	public static bool Load()
    {
        byte[] data = CSVHelper.GetBytes(Path());
        if (data == null)
        {
            Debug.LogError("Load ERROR, data is null");
            return false;
        }
        else
        {
            return Load(data);
        }
    }

	public static bool Load(byte[] data)
	{
		MemoryStream ms = new MemoryStream(data);
		StreamReader reader = null;
		bool success = true;
		try
		{
			reader = new StreamReader(ms,Encoding.UTF8);

			//Skip Desc
			reader.ReadLine();

			//Read Data
			string line = reader.ReadLine();
			while(line != null)
			{
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVEndless_reward _object = new CSVEndless_reward();
				_object._isRefresh = true;
				// Example: the row "4|10|19|x" gives id 4, lv_min 10, lv_max 19 and reward "x",
				// and it is stored under GetKey(4).
				_object.id = Convert.ToInt32(s[i++]);
				_object.lv_min = Convert.ToInt32(s[i++]);
				_object.lv_max = Convert.ToInt32(s[i++]);
				// Only the fourth field becomes reward, so any '|' inside the reward text splits
				// it and the tail is dropped.
				_object.reward = s[i++].Trim().Replace("\\n","\n");
				
				ulong key = CSVHelper.GetKey(_object.id);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVEndless_reward _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// Reusing the stored object keeps outside references to it current.
						_oldObject.CloneData(_object);
					}
				}
				
				line = reader.ReadLine();
			}
			reader.Close();
            reader.Dispose();
		}
		catch(Exception e)
		{
			Debug.LogError("CSVEndless_reward.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            // Entries already updated by this load keep their new values, so a failure can leave
            // old and new rows mixed.
            success = false;
		}
		
		// Drops every row that this load did not flag, then resets the flags. After a parse failure
		// nothing is dropped and the result is false.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVEndless_reward> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVEndless_reward _object = pair.Value;
			if(_object != null && _object._isRefresh)
			{
				_object._isRefresh = false;
			}
			else if(success)
			{
				removeDatas.Add(key);
			}			
		}
		// Deletion is deferred to this loop because a Dictionary cannot be changed while foreach
		// is enumerating it.
		for(int i = 0 ; i < removeDatas.Count ; ++i)
		{
			ulong key = removeDatas[i];
			if(data_list.ContainsKey(key))
			{
				data_list.Remove(key);
			}
		}
		return success;
	}
	
	private void CloneData(CSVEndless_reward baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		lv_min = baseTable.lv_min;
		lv_max = baseTable.lv_max;
		reward = baseTable.reward;
	}
}
