using System.Collections.Generic;
using UnityEngine;

public enum MODE
{
    Messi,
    Angel,
    Wakgood,
    Minsu
}

public class MusicInfo
{
    public string title;
    public string artist;

    // The song's video page; may be empty.
    public string url;
}

public class Sheet
{
    public MODE mode;
    public List<(float time, int line)> notes = new List<(float time, int line)>();
}

/// <summary>
/// One song with its sheet, art and sound, as the player selects it.
/// </summary>
public class MusicBundle
{
    public MusicInfo info;
    public Sheet sheet;
    public Sprite album;
    public AudioClip music;
    public string videoUrl;
    public string previewUrl;
}
