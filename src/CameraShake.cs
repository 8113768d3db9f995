/*
 * Shakes this transform briefly: DoShake saves the current pose and sets intensity and per-frame
 * decay, Update jitters around that pose while intensity stays positive, then restores it once.
 */
using UnityEngine;

public class CameraShake : Singleton<CameraShake>
{	
	public bool Shaking;
	private float ShakeDecay;
	private float ShakeIntensity;
	private Vector3 OriginalPos;
	private Quaternion OriginalRot;
	
	// Use this for initialization
	void Start ()
	{
		Shaking=false;
		OriginalPos = transform.position;
		OriginalRot = transform.rotation;
	}
	
	
	
	// Update is called once per frame
	void Update ()
	{		
		if(ShakeIntensity > 0){
			transform.position = OriginalPos + Random.insideUnitSphere * ShakeIntensity;
			transform.rotation = new Quaternion(
				OriginalRot.x + Random.Range(-ShakeIntensity,ShakeIntensity) * .2f,
				OriginalRot.y + Random.Range(-ShakeIntensity,ShakeIntensity) * .2f,
				OriginalRot.z + Random.Range(-ShakeIntensity,ShakeIntensity) * .2f,
				OriginalRot.w + Random.Range(-ShakeIntensity,ShakeIntensity) * .2f);			
			ShakeIntensity -= ShakeDecay;
		} else 
		if(Shaking){
			Shaking=false;
			transform.position = OriginalPos;
			transform.rotation = OriginalRot;			
		}
	}
	
	public void DoShake(float modifier=1.0f){
		OriginalPos = transform.position;
		OriginalRot = transform.rotation;
		// Both values scale with modifier, so a shake lasts about 15 frames (0.3 / 0.02) whatever
		// the modifier; only its strength changes.
		ShakeIntensity = 0.3f*modifier;
		ShakeDecay = 0.02f*modifier;
		Shaking=true;
	}    
}
