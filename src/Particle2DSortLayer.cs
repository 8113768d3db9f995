/*
 * Puts this object's particle renderer on the Effects sorting layer, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Particle2DSortLayer : MonoBehaviour {
	void Start () {
		particleSystem.renderer.sortingLayerName="Effects";
	}
}
