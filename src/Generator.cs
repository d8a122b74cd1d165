/*
 * Base of the play scene's notes. Start calls the subclass's StartGenerator, and SetupGenerator
 * loads the bundle into Music and makes one inactive Note per sheet entry, sorted by time. Notes
 * sit at x = lane and y = seconds still to go times speed. UpdateMove slides them down at speed
 * units a second, ShowingNote activates those within 20 units, and ChangeSpeed steps the speed
 * with the arrow keys and re-places every note.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the play scene: sets the song up, makes its notes and moves them down to the judge line.
/// </summary>
public abstract class Generator : MonoBehaviour
{
    [SerializeField]
    protected Music music;

    protected User user;

    protected List<Note> noteList;

    protected bool isPauseGame;

    // Notes show once they are this close above the judge line.
    const float SHOW_DISTANCE = 20F;

    const float MIN_SPEED = 2F;
    const float MAX_SPEED = 20F;
    const float SPEED_STEP = 1F;

    /// <summary>
    /// Units per second. At 8, a note 2 seconds ahead sits 16 units above the line, inside the show
    /// distance.
    /// </summary>
    float speed = 8F;

    protected void Awake()
    {
        user = User.Instance;
    }

    protected void Start()
    {
        StartGenerator();
    }

    protected abstract void StartGenerator();

    protected void SetupGenerator(MusicBundle bundle)
    {
        music.Setup(bundle);

        noteList = new List<Note>();

        foreach (var (time, line) in bundle.sheet.notes.OrderBy(sheetNote => sheetNote.time))
        {
            var note = new GameObject("Note").AddComponent<Note>();
            note.time = time;
            note.line = line;
            note.gameObject.SetActive(false);
            noteList.Add(note);
        }
    }

    protected void SetPositionForce()
    {
        foreach (var note in noteList)
        {
            note.transform.localPosition = new Vector3(note.line, (note.time - music.time) * speed, 0F);
        }
    }

    protected void UpdateMove()
    {
        foreach (var note in noteList)
        {
            var position = note.transform.localPosition;
            position.y -= speed * Time.deltaTime;
            note.transform.localPosition = position;
        }
    }

    protected void ShowingNote()
    {
        foreach (var note in noteList)
        {
            if (note.transform.localPosition.y <= SHOW_DISTANCE)
            {
                note.gameObject.SetActive(true);
            }
        }
    }

    protected void ChangeSpeed()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Steps of 1, clamped to 2 through 20. Re-placing every note keeps its height matched
            // to its time at the new speed.
            speed = Mathf.Clamp(speed + (Input.GetKeyDown(KeyCode.UpArrow) ? SPEED_STEP : -SPEED_STEP), MIN_SPEED, MAX_SPEED);
            SetPositionForce();
        }
    }
}
