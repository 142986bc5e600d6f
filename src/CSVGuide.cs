/*
 * Loads the guide table into the static dictionary data_list, keyed by the guide_id column, and
 * serves rows through GetGuide(guide_id). Load() takes the file bytes from CSVHelper, and
 * Load(byte[]) parses each data line into six integers, flags the new object, and adds it or
 * copies it onto the stored entry for that key. After the loop, entries not flagged by this load
 * are removed, unless an exception interrupted parsing.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVGuide
{
	private bool _isRefresh = false;
	public int id;
	/// <summary>
	/// Every column is a plain integer. This class gives no meaning to group, when, limit_level or
	/// limit_state beyond storing them.
	/// </summary>
	public int guide_id;
	public int group;
	public int when;
	public int limit_level;
	public int limit_state;

	public static Dictionary<ulong,CSVGuide> data_list = new Dictionary<ulong, CSVGuide>();

	public static string Name()
	{
		return "guide.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVGuide Get(ulong key)
	{
		CSVGuide _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	/// <summary>
	/// The lookup uses guide_id, not id, so a caller passing the row id gets the wrong row or null.
	/// </summary>
	public static CSVGuide GetGuide(int guide_id)
	{
		ulong key = CSVHelper.GetKey(guide_id);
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
				// There are six columns in order: id, guide_id, group, when, limit_level and
				// limit_state. Any non-integer value throws FormatException and fails the load.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVGuide _object = new CSVGuide();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				_object.guide_id = Convert.ToInt32(s[i++]);
				_object.group = Convert.ToInt32(s[i++]);
				_object.when = Convert.ToInt32(s[i++]);
				_object.limit_level = Convert.ToInt32(s[i++]);
				_object.limit_state = Convert.ToInt32(s[i++]);
				
				// Rows with the same guide_id merge, and only the later row's values remain.
				ulong key = CSVHelper.GetKey(_object.guide_id);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVGuide _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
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
			Debug.LogError("CSVGuide.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            // The rows read so far keep their updates, and stale entries stay because removal
            // depends on success.
            success = false;
		}
		
		// Removes every entry not flagged in this load and resets the others. After a parse
		// failure nothing is removed, and false is returned.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVGuide> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVGuide _object = pair.Value;
			if(_object != null && _object._isRefresh)
			{
				_object._isRefresh = false;
			}
			else if(success)
			{
				removeDatas.Add(key);
			}			
		}
		// Keys are removed after enumeration ends, because removing them during the foreach above
		// would throw.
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
	
	private void CloneData(CSVGuide baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		guide_id = baseTable.guide_id;
		group = baseTable.group;
		when = baseTable.when;
		limit_level = baseTable.limit_level;
		limit_state = baseTable.limit_state;
	}
}
