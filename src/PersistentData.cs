using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Local;
using UnityEngine;

/// <summary>
/// The save: one JSON document in the save folder, built from every part that keeps state, in a fixed
/// order, and read back the same way. The language is kept in it too.
/// </summary>
public class PersistentData : Singleton<PersistentData>
{
    private const string SAVE_FILE_NAME = "save.json";

    public string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); }
    }

    /// <summary>
    /// The parts in their save order: the tasks come first, since the player's items report to them
    /// while they load; the guides load after the levels they read.
    /// </summary>
    private List<IPersistentData> GetDataList()
    {
        return new List<IPersistentData>()
        {
            Singleton<TaskManager>.Instance,
            Global.MyPlayer,
            Singleton<DataCenter>.Instance,
            Singleton<LevelDataManager>.Instance,
            Singleton<ChapterRewardDataManager>.Instance,
            Singleton<ShopDataManager>.Instance,
            Singleton<NewItemIntroDataManager>.Instance,
            Singleton<GuideManager>.Instance,
            SingletonMono<AudioManager>.Instance,
        };
    }

    private JsonData ReadFile()
    {
        if (!File.Exists(SavePath))
        {
            return null;
        }
        try
        {
            JsonData _data = JsonMapper.ToObject(File.ReadAllText(SavePath));
            return _data != null && _data.IsObject ? _data : null;
        }
        catch (Exception _e)
        {
            Debug.LogError("Save unreadable: " + _e.Message);
            return null;
        }
    }

    public bool LoadLanguage()
    {
        JsonData _language = Utility.FixJsonData(ReadFile(), "LanguageData");
        if (_language == null)
        {
            return false;
        }
        Singleton<LanguageManager>.Instance.Language = (ELanguageType)Utility.FixJsonDataToInt(_language, "language", (int)ELanguageType.ZH_Hans);
        return true;
    }

    public void InitLoginLanguageData()
    {
        Singleton<LanguageManager>.Instance.Language = ELanguageType.ZH_Hans;
    }

    public bool LoadGame()
    {
        JsonData _data = ReadFile();
        if (_data == null || Utility.FixJsonData(_data, "PlayerData") == null)
        {
            return false;
        }
        foreach (IPersistentData _part in GetDataList())
        {
            _part.Load_Data(_data);
        }
        return true;
    }

    public void InitLoginData()
    {
        foreach (IPersistentData _part in GetDataList())
        {
            _part.InitLogin_Data();
        }
        Save();
    }

    /// <summary>
    /// Writes the whole save; nothing is written before the player exists, nor while saving is off
    /// (DataCenter.IsSaveData, switched off while a tutorial or the opening runs).
    /// </summary>
    public void Save()
    {
        if (Global.MyPlayer == null || !Singleton<DataCenter>.Instance.IsSaveData)
        {
            return;
        }
        JsonData _data = new JsonData();
        _data.SetJsonType(JsonType.Object);
        JsonData _language = new JsonData();
        _language["language"] = (int)Singleton<LanguageManager>.Instance.Language;
        _data["LanguageData"] = _language;
        foreach (IPersistentData _part in GetDataList())
        {
            _part.Save_Data(_data);
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        string _temp = SavePath + ".tmp";
        File.WriteAllText(_temp, _data.ToJson());
        File.Move(_temp, SavePath, true);
    }
}
