/*
 * Keeps the drop item table in the static dictionary data_list, keyed by the type column rather
 * than id, so GetDrop_item(type) finds at most one row per type. Load() reads the bytes via
 * CSVHelper, and Load(byte[]) skips the first line and turns each later line into a new object
 * flagged _isRefresh. That object is added, or copied over the entry already held for its key.
 * Entries the load did not touch are then removed, so data_list ends up matching the file.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVDrop_item
{
	private bool _isRefresh = false;
	public int id;
	public int type;
	public string name;
	public string info;
	public int prefab_id;
	public int time;
	public int arg1;
	public int arg2;
	public int arg3;
	public int arg4;

	public static Dictionary<ulong,CSVDrop_item> data_list = new Dictionary<ulong, CSVDrop_item>();

	public static string Name()
	{
		return "drop_item.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVDrop_item Get(ulong key)
	{
		CSVDrop_item _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	public static CSVDrop_item GetDrop_item(int type)
	{
		ulong key = CSVHelper.GetKey(type);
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
				// There are ten columns in order: id, type, name, info, prefab_id, time and arg1
				// to arg4. Too few fields throw IndexOutOfRangeException, and a non-numeric
				// integer field throws FormatException; both are caught below.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVDrop_item _object = new CSVDrop_item();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				_object.type = Convert.ToInt32(s[i++]);
				_object.name = s[i++].Trim().Replace("\\n","\n");
				_object.info = s[i++].Trim().Replace("\\n","\n");
				_object.prefab_id = Convert.ToInt32(s[i++]);
				_object.time = Convert.ToInt32(s[i++]);
				_object.arg1 = Convert.ToInt32(s[i++]);
				_object.arg2 = Convert.ToInt32(s[i++]);
				_object.arg3 = Convert.ToInt32(s[i++]);
				_object.arg4 = Convert.ToInt32(s[i++]);
				
				// Because type is the key, rows that share a type collapse into one entry. With
				// "1|5|..." followed by "2|5|...", the entry for type 5 ends up with id 2.
				ulong key = CSVHelper.GetKey(_object.type);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVDrop_item _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// CloneData also copies the true flag, so the reused object survives the
						// cleanup pass.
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
			Debug.LogError("CSVDrop_item.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            // Rows parsed before the failure stay added or updated, and the cleanup below still
            // clears their flags.
            success = false;
		}
		
		// Rows not seen in this load are dropped and the flags of surviving rows are reset. After
		// an exception nothing is dropped, and false is returned.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVDrop_item> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVDrop_item _object = pair.Value;
			if(_object != null && _object._isRefresh)
			{
				_object._isRefresh = false;
			}
			else if(success)
			{
				removeDatas.Add(key);
			}			
		}
		// An empty byte array yields no rows but still counts as success, so this loop empties
		// data_list entirely.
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
	
	private void CloneData(CSVDrop_item baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		type = baseTable.type;
		name = baseTable.name;
		info = baseTable.info;
		prefab_id = baseTable.prefab_id;
		time = baseTable.time;
		arg1 = baseTable.arg1;
		arg2 = baseTable.arg2;
		arg3 = baseTable.arg3;
		arg4 = baseTable.arg4;
	}
}
