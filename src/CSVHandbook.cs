/*
 * Loads the handbook table into the static dictionary data_list, keyed by id, and answers
 * GetHandbook(id). Load() obtains the bytes through CSVHelper, and Load(byte[]) parses each line
 * after the first into sixteen fields. Nine of these are raw numbers or icon strings, and seven
 * are passed through CSVHelper.GetLanguageValue under the table name "handbook". Each parsed
 * object is flagged and then added, or copied onto the existing entry. A final pass removes
 * unflagged entries when parsing succeeded and clears every flag.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSVHandbook
{
	private bool _isRefresh = false;
	public int id;
	public int weapon_id;
	public string icon_1;
	public string icon_2;
	public int damage;
	public int aoe;
	public int range;
	public int fire_rate;
	public int targeting;
	public string feature;
	public string damage_dec;
	public string fire_rate_dec;
	public string projectiles_dec;
	public string range_dec;
	public string special_dec;
	/// <summary>
	/// The field name is used as it stands; the loader fills it from the sixteenth column.
	/// </summary>
	public string pensonal_dec;

	public static Dictionary<ulong,CSVHandbook> data_list = new Dictionary<ulong, CSVHandbook>();

	public static string Name()
	{
		return "handbook.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(Name());
	}
	
	private static CSVHandbook Get(ulong key)
	{
		CSVHandbook _object;
		if(data_list.TryGetValue(key,out _object))
		{
			return _object;
		}
		return null;
	}

	public static CSVHandbook GetHandbook(int id)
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
				// A row needs at least sixteen '|'-separated fields, and five of its first nine
				// fields must be integers. Any shortfall throws and fails the whole load.
				string[] s = line.Trim().Split('|');
				int i = 0;
				CSVHandbook _object = new CSVHandbook();
				_object._isRefresh = true;
				_object.id = Convert.ToInt32(s[i++]);
				_object.weapon_id = Convert.ToInt32(s[i++]);
				// The icon names are trimmed and have backslash-n turned into newlines, unlike the
				// language-resolved text below.
				_object.icon_1 = s[i++].Trim().Replace("\\n","\n");
				_object.icon_2 = s[i++].Trim().Replace("\\n","\n");
				_object.damage = Convert.ToInt32(s[i++]);
				_object.aoe = Convert.ToInt32(s[i++]);
				_object.range = Convert.ToInt32(s[i++]);
				_object.fire_rate = Convert.ToInt32(s[i++]);
				_object.targeting = Convert.ToInt32(s[i++]);
				// Each text field from here on is passed untrimmed to GetLanguageValue along with
				// "handbook", and whatever it returns is stored.
				_object.feature = CSVHelper.GetLanguageValue("handbook",s[i++]);
				_object.damage_dec = CSVHelper.GetLanguageValue("handbook",s[i++]);
				_object.fire_rate_dec = CSVHelper.GetLanguageValue("handbook",s[i++]);
				_object.projectiles_dec = CSVHelper.GetLanguageValue("handbook",s[i++]);
				_object.range_dec = CSVHelper.GetLanguageValue("handbook",s[i++]);
				_object.special_dec = CSVHelper.GetLanguageValue("handbook",s[i++]);
				_object.pensonal_dec = CSVHelper.GetLanguageValue("handbook",s[i++]);
				
				// Keyed by id. weapon_id is stored only and plays no part in lookup.
				ulong key = CSVHelper.GetKey(_object.id);
				
				if(!data_list.ContainsKey(key))
				{
					data_list.Add(key, _object);
				}
				else
				{
					CSVHandbook _oldObject = null;
					data_list.TryGetValue(key,out _oldObject);
					if(_oldObject == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						// In-place copying keeps existing references valid, and a repeated id
						// leaves the later row's values.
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
			Debug.LogError("CSVHandbook.Load error failed");
			Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
            // Entries parsed before the failure remain updated, and none are removed on this path.
            success = false;
		}
		
		// Rows absent from this load are removed and surviving flags reset. After an exception
		// nothing is removed, and the method returns false.
		List<ulong> removeDatas = new List<ulong>();
		foreach (KeyValuePair<ulong,CSVHandbook> pair in data_list)
		{
			ulong key  = pair.Key;
			CSVHandbook _object = pair.Value;
			if(_object != null && _object._isRefresh)
			{
				_object._isRefresh = false;
			}
			else if(success)
			{
				removeDatas.Add(key);
			}			
		}
		// Removal runs after the foreach because changing the dictionary during enumeration
		// throws.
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
	/// Copies all sixteen data fields and the refresh flag from the freshly parsed row, so the
	/// stored object survives the cleanup pass.
	/// </summary>
	private void CloneData(CSVHandbook baseTable)
	{
		_isRefresh = baseTable._isRefresh;
		id = baseTable.id;
		weapon_id = baseTable.weapon_id;
		icon_1 = baseTable.icon_1;
		icon_2 = baseTable.icon_2;
		damage = baseTable.damage;
		aoe = baseTable.aoe;
		range = baseTable.range;
		fire_rate = baseTable.fire_rate;
		targeting = baseTable.targeting;
		feature = baseTable.feature;
		damage_dec = baseTable.damage_dec;
		fire_rate_dec = baseTable.fire_rate_dec;
		projectiles_dec = baseTable.projectiles_dec;
		range_dec = baseTable.range_dec;
		special_dec = baseTable.special_dec;
		pensonal_dec = baseTable.pensonal_dec;
	}
}
