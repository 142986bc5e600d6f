/*
 * Loads the pipe-separated combo table into the shared static dictionary data_list, keyed by
 * CSVHelper.GetKey of the id column, and answers lookups from it. Load() fetches the file bytes
 * through CSVHelper and passes them to Load(byte[]), which turns each row into a fresh object and
 * either adds it or copies it onto the object already stored under the same key. A per-row
 * _isRefresh flag marks what the current load touched, so a final pass can drop rows that have
 * left the file.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVCombo
{
	/// <summary>
	/// True only from the moment Load(byte[]) parses a row until its cleanup pass; stored entries
	/// are false at all other times.
	/// </summary>
	private bool _isRefresh = false;
	public int id;
	public string reward;

	public static Dictionary<ulong,CSVCombo> data_list = new Dictionary<ulong, CSVCombo>();

	public static string Name()
	{
		return "combo.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVCombo Get(ulong key)
	{
		CSVCombo _object;
		// An absent key gives null, as does every key before any load has run.
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	public static CSVCombo GetCombo(int id)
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
				// The row is split on '|' and read in fixed order, id then reward. A blank line or
				// a row with fewer than two fields throws, which ends the whole load with false;
				// extra fields are ignored.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVCombo _object = new CSVCombo();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				// A backslash followed by n in the file text becomes a real newline character.
				_object.reward = s[i++].Trim().Replace("\\n","\n");
				
				ulong key = CSVHelper.GetKey(_object.id);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVCombo _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// Copying into the stored object keeps references that callers already
						// hold valid. If a key repeats within one file, the later row wins.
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
			Debug.LogError("CSVCombo.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            success = false;
		}
		
		// Every row not flagged in this load is removed, and the flags of the rest are cleared for
		// the next load. If parsing threw, nothing is
		// removed and false is returned.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVCombo> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVCombo _object = pair.Value;
			if(_object != null && _object._isRefresh)
			{
				_object._isRefresh = false;
			}
			else if(success)
			{
				removeDatas.Add(key);
			}			
		}
		// Keys are gathered first and removed in this second loop because changing a Dictionary
		// while foreach walks it throws.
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
	
	private void CloneData(CSVCombo baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		reward = baseTable.reward;
	}
}
