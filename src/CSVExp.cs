/*
 * Loads the experience table into the static dictionary data_list, keyed by the lv column, so
 * GetExp(level) returns that level's row. Load() pulls the bytes through CSVHelper, and
 * Load(byte[]) parses each line after the first and adds or merges it by key. Rows missing from
 * the file are removed afterward, unless parsing failed.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVExp
{
	private bool _isRefresh = false;
	public int id;
	public int lv;
	public int exp;

	public static Dictionary<ulong,CSVExp> data_list = new Dictionary<ulong, CSVExp>();

	public static string Name()
	{
		return "exp.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVExp Get(ulong key)
	{
		CSVExp _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	/// <summary>
	/// The key is the level, not the id. For example, GetExp(12) finds the row whose lv column is
	/// 12, whatever its id is.
	/// </summary>
	public static CSVExp GetExp(int lv)
	{
		ulong key = CSVHelper.GetKey(lv);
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
				// Example: the line "7|12|3400" gives id 7, lv 12 and exp 3400. A row with fewer
				// than three fields throws and stops the load.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVExp _object = new CSVExp();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				_object.lv = Convert.ToInt32(s[i++]);
				_object.exp = Convert.ToInt32(s[i++]);
				
				// Two rows with the same lv collapse into one, and the later row's exp is kept.
				ulong key = CSVHelper.GetKey(_object.lv);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVExp _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// Merging in place keeps references from earlier GetExp calls pointing at
						// current values.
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
			Debug.LogError("CSVExp.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            // Levels parsed before the exception are kept, and levels absent from the file are not
            // removed.
            success = false;
		}
		
		// Removes levels absent from this load and clears flags on the rest. After a parse
		// exception nothing is removed, and false is returned.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVExp> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVExp _object = pair.Value;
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
				data_list.Remove(key);
			}
		}
		return success;
	}
	
	private void CloneData(CSVExp baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		lv = baseTable.lv;
		exp = baseTable.exp;
	}
}
