using UnityEngine;

namespace Telvotor.Core
{	
	[UnityEngine.AddComponentMenu("Before/Engine/Globals")]
	/// <summary>Set the globals like the resources to not get destroyed loading a new level.</summary>
	public class Globals : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Keeps this object across scene loads; without it the object would be destroyed on the
		/// next level load.
		/// </summary>
		void Awake()
		{
			// This component uses no OnGUI layout, so the layout pass is turned off.
			useGUILayout = false;
			GameObject.DontDestroyOnLoad( gameObject );      
		}
	}	
}
