/*
 * Reads the game center table into the static dictionary data_list, keyed by id, and returns rows
 * through GetGame_center(id). Load() gets the bytes from CSVHelper, and Load(byte[]) skips the
 * first line, splits every later line on '|', and adds or merges each parsed row by key. Each
 * parsed row is flagged _isRefresh so that the final pass can drop entries the file no longer
 * lists and then clear the flags.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVGame_center
{
	private bool _isRefresh = false;
	public int id;
	public string name;
	public string category;

	public static Dictionary<ulong,CSVGame_center> data_list = new Dictionary<ulong, CSVGame_center>();

	public static string Name()
	{
		return "game_center.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVGame_center Get(ulong key)
	{
		CSVGame_center _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	public static CSVGame_center GetGame_center(int id)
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
				// The fields are id, name and category. If a row has fewer than three, an
				// exception ends parsing and Load returns false.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVGame_center _object = new CSVGame_center();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				// Both text fields are trimmed, and each backslash-n in the text becomes a
				// newline.
				_object.name = s[i++].Trim().Replace("\\n","\n");
				_object.category = s[i++].Trim().Replace("\\n","\n");
				
				ulong key = CSVHelper.GetKey(_object.id);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVGame_center _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// An existing entry is overwritten in place. When an id repeats, the last
						// row in the file decides the stored name and category.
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
			Debug.LogError("CSVGame_center.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            success = false;
		}
		
		// Entries not refreshed by this load are removed and the surviving flags reset. If an
		// exception cut parsing short, nothing is removed and the method reports false.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVGame_center> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVGame_center _object = pair.Value;
			// Only entries flagged by this load survive. A null value placed in the public
			// dictionary is treated as stale.
			if(_object != null && _object._isRefresh)
			{
				_object._isRefresh = false;
			}
			else if(success)
			{
				removeDatas.Add(key);
			}			
		}
		for(int i = 0 ; i < removeDatas.Count ; ++i)
		{
			ulong key = removeDatas[i];
			if(data_list.ContainsKey(key))
			{
				// If the file has a header line and nothing else, every previously loaded entry is
				// removed here.
				data_list.Remove(key);
			}
		}
		return success;
	}
	
	private void CloneData(CSVGame_center baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		name = baseTable.name;
		category = baseTable.category;
	}
}
