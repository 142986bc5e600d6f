using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Row of translation_ZH_Hant.csv, the same layout as the English table: id, table, chinese, trans,
/// keyed by id.
/// </summary>
public class CSVTranslation_ZH_Hant
{
	/// <summary>
	/// Set for rows read in the current Load; entries still unset afterwards are dropped.
	/// </summary>
	private bool _isRefresh;

	public int id;

	public string table;

	public string chinese;

	public string trans;

	public static Dictionary<ulong, CSVTranslation_ZH_Hant> data_list = new Dictionary<ulong, CSVTranslation_ZH_Hant>();

	public static string Name()
	{
		return "translation_ZH_Hant.csv";
	}

	public static string Path()
	{
		return CSVHelper.Combine(CSVTranslation_ZH_Hant.Name());
	}

	private static CSVTranslation_ZH_Hant Get(ulong key)
	{
		CSVTranslation_ZH_Hant result = null;
		if (CSVTranslation_ZH_Hant.data_list.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	public static CSVTranslation_ZH_Hant GetTranslation_ZH_Hant(int id)
	{
		ulong key = CSVHelper.GetKey(new object[]
		{
			id
		});
		return CSVTranslation_ZH_Hant.Get(key);
	}

	/// <summary>
	/// Returns false when the bytes are null or a row fails to parse.
	/// </summary>
	public static bool Load()
	{
		byte[] bytes = CSVHelper.GetBytes(CSVTranslation_ZH_Hant.Path());
		if (bytes == null)
		{
			Debug.LogError("Load ERROR, data is null");
			return false;
		}
		return CSVTranslation_ZH_Hant.Load(bytes);
	}

	/// <summary>
	/// The header line is skipped. A failing row ends the loop, and then nothing is
	/// removed.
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
			for (string text = streamReader.ReadLine(); text != null; text = streamReader.ReadLine())
			{
				string[] array = text.Trim().Split(new char[]
				{
					'|'
				});
				int num = 0;
				CSVTranslation_ZH_Hant cSVTranslation_ZH_Hant = new CSVTranslation_ZH_Hant();
				cSVTranslation_ZH_Hant._isRefresh = true;
				cSVTranslation_ZH_Hant.id = Convert.ToInt32(array[num++]);
				// Trimmed, and a literal backslash-n is turned into a newline.
				cSVTranslation_ZH_Hant.table = array[num++].Trim().Replace("\\n", "\n");
				cSVTranslation_ZH_Hant.chinese = array[num++].Trim().Replace("\\n", "\n");
				cSVTranslation_ZH_Hant.trans = array[num++].Trim().Replace("\\n", "\n");
				ulong key = CSVHelper.GetKey(new object[]
				{
					cSVTranslation_ZH_Hant.id
				});
				// On a duplicate id the existing object is overwritten, so the last row wins and
				// references stay valid.
				if (!CSVTranslation_ZH_Hant.data_list.ContainsKey(key))
				{
					CSVTranslation_ZH_Hant.data_list.Add(key, cSVTranslation_ZH_Hant);
				}
				else
				{
					CSVTranslation_ZH_Hant cSVTranslation_ZH_Hant2 = null;
					CSVTranslation_ZH_Hant.data_list.TryGetValue(key, out cSVTranslation_ZH_Hant2);
					if (cSVTranslation_ZH_Hant2 == null)
					{
						Debug.LogError("Load error,_oldObject is null, hashKey = " + key);
					}
					else
					{
						cSVTranslation_ZH_Hant2.CloneData(cSVTranslation_ZH_Hant);
					}
				}
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			Debug.LogError("CSVTranslation_ZH_Hant.Load error failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
			success = false;
		}
		// Deletion waits until enumeration ends, since the dictionary cannot change during it.
		List<ulong> list = new List<ulong>();
		using (Dictionary<ulong, CSVTranslation_ZH_Hant>.Enumerator enumerator = CSVTranslation_ZH_Hant.data_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ulong, CSVTranslation_ZH_Hant> current = enumerator.Current;
				ulong key2 = current.Key;
				CSVTranslation_ZH_Hant value = current.Value;
				if (value != null && value._isRefresh)
				{
					value._isRefresh = false;
				}
				else if (success)
				{
					list.Add(key2);
				}
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			ulong key3 = list[i];
			if (CSVTranslation_ZH_Hant.data_list.ContainsKey(key3))
			{
				CSVTranslation_ZH_Hant.data_list.Remove(key3);
			}
		}
		return success;
	}

	private void CloneData(CSVTranslation_ZH_Hant baseTable)
	{
		this._isRefresh = baseTable._isRefresh;
		this.id = baseTable.id;
		this.table = baseTable.table;
		this.chinese = baseTable.chinese;
		this.trans = baseTable.trans;
	}
}
