using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class Record
{
    // Song title, mode and plus, as UserRecord.GetKey makes it.
    public string key;
    public float rate;
    public int score;
}

[Serializable]
public class RecordSave
{
    public List<Record> records = new List<Record>();
    public List<string> equipClears = new List<string>();
}

/// <summary>
/// The best rate and score of each song, mode and plus, and the ones cleared in equip mode, kept as
/// JSON.
/// </summary>
public class UserRecord
{
    RecordSave save;

    static string SavePath => Path.Combine(Application.persistentDataPath, "UserRecord.json");

    public UserRecord()
    {
        save = File.Exists(SavePath) ? JsonUtility.FromJson<RecordSave>(File.ReadAllText(SavePath)) : new RecordSave();
    }

    static string GetKey(bool isPlus)
    {
        var bundle = User.Instance.selectedBundle;
        return bundle.info.title + "/" + bundle.sheet.mode + (isPlus ? "/Plus" : string.Empty);
    }

    /// <summary>
    /// Sets the result's change against the best kept and keeps the better; true when either is new.
    /// </summary>
    public bool OnRecord(ResultData result, bool isPlus)
    {
        string key = GetKey(isPlus);
        var record = save.records.Find(savedRecord => savedRecord.key == key);

        if (record == null)
        {
            record = new Record { key = key };
            save.records.Add(record);
        }

        result.increaseRate = result.rate - record.rate;
        result.increaseScore = result.score - record.score;
        result.isNewRate = result.increaseRate > 0F;
        result.isNewScore = result.increaseScore > 0;

        if (result.isNewRate)
        {
            record.rate = result.rate;
        }

        if (result.isNewScore)
        {
            record.score = result.score;
        }

        Save();

        return result.isNewRate || result.isNewScore;
    }

    public void OnRecordEquip(bool isPlus)
    {
        string key = GetKey(isPlus);

        if (!save.equipClears.Contains(key))
        {
            save.equipClears.Add(key);
        }

        Save();
    }

    void Save()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(save));
    }
}
