/*
 * Colour accessor for the attached tk2dSprite. Before Start caches the sprite, reading returns
 * white and setting is ignored.
 */
using UnityEngine;
using ProD;

[RequireComponent(typeof(tk2dSprite))]
public class Sweep : MonoBehaviour
{
    private tk2dSprite sprite;

    public Color Color
    {
        get
        {
            if (sprite == null)
                return Color.white;
            return sprite.color;
        }
        set
        {
            if (sprite != null)
                sprite.color = value;
        }
    }

    private void Start()
    {
        sprite = GetComponent<tk2dSprite>();
    }
}
