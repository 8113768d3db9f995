// Stand-in for the 2D Toolkit add-on: a sprite's colour and an animator that remembers the clip
// it plays. Sprites carry no image.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>The clip that Play set last.</summary>
    public string ClipPlaying { get; private set; }

    public void Play(string clipName)
    {
        ClipPlaying = clipName;
    }
}

namespace tk2dRuntime.TileMap
{
}
