using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum DIFFICULT
{
    Noob,
    Chicken
}

public enum MUSIC_STATE
{
    None,
    Clear
}

[Serializable]
public class StorySave
{
    public int storyLevel;
    public int life;
    public DIFFICULT difficult;
    public List<HaveCard> haveCards = new List<HaveCard>();
    public bool isBeforeFail;
    public MUSIC_STATE musicState;
}

/// <summary>
/// The story's progress, kept as JSON.
/// </summary>
public class StoryBundle
{
    public StorySave save;

    static string SavePath => Path.Combine(Application.persistentDataPath, "StorySave.json");

    public StoryBundle()
    {
        save = File.Exists(SavePath) ? JsonUtility.FromJson<StorySave>(File.ReadAllText(SavePath)) : new StorySave();
    }

    public void Save()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(save));
    }

    public void StoryWin()
    {
        save.storyLevel++;
    }

    public int GetCurrentStage()
    {
        return save.storyLevel;
    }
}
