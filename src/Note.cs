/*
 * A note's time on the song clock and its lane, 0 to 3.
 */
using UnityEngine;

public class Note : MonoBehaviour
{
    public float time;
    public int line;
}
