// Stand-in for the Master Audio add-on: no sound is played; the names are kept for the start to
// show and the tests to read.
using System.Collections.Generic;

public static class MasterAudio
{
    public static readonly List<string> SoundsPlayed = new List<string>();

    public static void PlaySound(string soundName)
    {
        SoundsPlayed.Add(soundName);
    }
}
