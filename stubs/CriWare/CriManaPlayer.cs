// Stand-in for CRI Mana's CriManaPlayer (the CriWare movie player can't be had here): no movie is decoded; a started player plays at once, and one that doesn't loop ends on its next Update.
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
    public enum Status { Stop, Playing, PlayEnd }

    public string moviePath;
    public bool loop;
    public Material movieMaterial;

    public Status status { get; private set; }

    bool _paused;

    public void Play()
    {
        status = Status.Playing;
    }

    public void Stop()
    {
        status = Status.Stop;
    }

    // Pausing keeps the status, as the plug-in does; a paused movie doesn't end.
    public void Pause(bool sw)
    {
        _paused = sw;
    }

    void Update()
    {
        if (status == Status.Playing && !loop && !_paused)
        {
            status = Status.PlayEnd;
        }
    }
}
