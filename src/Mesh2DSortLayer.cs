/*
 * Puts this object's renderer on the Shadows sorting layer, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Mesh2DSortLayer : MonoBehaviour {
	void Start () {
		renderer.sortingLayerName="Shadows";
	}
}
