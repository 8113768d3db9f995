using UnityEngine;

namespace ProD
{
	/// <summary>
	/// Moves the camera over a point, keeping its height; with AutomaticalTracking on it follows
	/// Target every frame.
	/// </summary>
	public class CameraObjectTracker : MonoBehaviour
	{
		public bool AutomaticalTracking=false;
		public Transform Target;

		public void SetCameraToPosition(Vector3 position){
			transform.position=new Vector3(position.x, transform.position.y, position.z);
		}

		void Update(){
			if(AutomaticalTracking && Target!=null){
				SetCameraToPosition(Target.position);
			}
		}
	}
}
