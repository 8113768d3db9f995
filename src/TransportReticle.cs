/*
 * Shows whether the reticle's target is valid through its color tween and sprite color. It starts
 * invalid; setValid and setInvalid swap the tween endpoints, reset the sprite to the start color
 * and update the read-only Valid flag.
 */
using UnityEngine;

public class TransportReticle : MonoBehaviour {

	public tk2dSprite reticleSprite;

	public TweenColor tweenColor;

	public Color validFromColor = Color.green;

	public Color validToColor = Color.green;

	public Color invalidFromColor = Color.red;

	public Color invalidToColor = Color.red;

    bool valid;

    public bool Valid
    {
        get
        {
            return valid;
        }
    }

    private void Start()
    {
        setInvalid();
    }

    public void setValid()
    {
        tweenColor.from = validFromColor;
        tweenColor.to = validToColor;
        reticleSprite.color = validFromColor; 

        valid = true;
    }

    public void setInvalid()
    { 
        tweenColor.from = invalidFromColor;
        tweenColor.to = invalidToColor;
        reticleSprite.color = invalidFromColor; 
 
        valid = false;
    }
}
