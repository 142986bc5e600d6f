/*
 * Holds the endless-mode shop table in the static dictionary data_list, keyed by the type column,
 * and returns entries through GetEndless_buy(type). Load() gets the bytes from CSVHelper, and
 * Load(byte[]) parses every line after the first into a new object. Each object is either inserted
 * or copied onto the existing entry with the same key. The name and info text go through
 * CSVHelper.GetLanguageValue, while the other text is used as written. A closing pass removes
 * entries not refreshed by this load and resets the flags of the rest.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVEndless_buy
{
	private bool _isRefresh = false;
	public int id;
	public int type;
	public string name;
	public string info;
	public string icon;
	public int price_type;
	public int price;
	public int overlap;
	public int arg1;
	public int arg2;
	public int arg3;
	public int arg4;

	public static Dictionary<ulong,CSVEndless_buy> data_list = new Dictionary<ulong, CSVEndless_buy>();

	public static string Name()
	{
		return "endless_buy.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVEndless_buy Get(ulong key)
	{
		CSVEndless_buy _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	public static CSVEndless_buy GetEndless_buy(int type)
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
				// There are twelve columns: id, type, name, info, icon, price_type, price, overlap
				// and arg1 to arg4. A row must have at least twelve fields or the load fails.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVEndless_buy _object = new CSVEndless_buy();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				_object.type = Convert.ToInt32(s[i++]);
				// The raw field is handed to GetLanguageValue together with the table name
				// "endless_buy". Unlike icon, it is not trimmed or newline-converted here.
				_object.name = CSVHelper.GetLanguageValue("endless_buy",s[i++]);
				_object.info = CSVHelper.GetLanguageValue("endless_buy",s[i++]);
				_object.icon = s[i++].Trim().Replace("\\n","\n");
				_object.price_type = Convert.ToInt32(s[i++]);
				_object.price = Convert.ToInt32(s[i++]);
				_object.overlap = Convert.ToInt32(s[i++]);
				_object.arg1 = Convert.ToInt32(s[i++]);
				_object.arg2 = Convert.ToInt32(s[i++]);
				_object.arg3 = Convert.ToInt32(s[i++]);
				_object.arg4 = Convert.ToInt32(s[i++]);
				
				// Lookup is by type, so two rows with the same type keep only the values of the
				// later one.
				ulong key = CSVHelper.GetKey(_object.type);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVEndless_buy _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// The existing object is updated in place rather than replaced, so
						// references held elsewhere see the new price and overlap.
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
			Debug.LogError("CSVEndless_buy.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            // The flag stays false on the failure path, which makes the pass below keep every
            // entry, including ones this file no longer contains.
            success = false;
		}
		
		// Keys not refreshed by this load are removed. If parsing stopped on an exception,
		// nothing is removed and false is returned.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVEndless_buy> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVEndless_buy _object = pair.Value;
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
	
	/// <summary>
	/// Overwrites every field, including the refresh flag, with the freshly parsed row's values.
	/// </summary>
	private void CloneData(CSVEndless_buy baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		type = baseTable.type;
		name = baseTable.name;
		info = baseTable.info;
		icon = baseTable.icon;
		price_type = baseTable.price_type;
		price = baseTable.price;
		overlap = baseTable.overlap;
		arg1 = baseTable.arg1;
		arg2 = baseTable.arg2;
		arg3 = baseTable.arg3;
		arg4 = baseTable.arg4;
	}
}
