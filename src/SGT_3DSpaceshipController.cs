using UnityEngine;

/// <summary>This component plays up <b>SpaceShip08</b>.</summary>
[AddComponentMenu("Space Graphics Toolkit/Example/3D Spaceship Controller")]
public class SGT_3DSpaceshipController : SGT_MonoBehaviour
{
	[SerializeField]
	private SGT_ThrusterController thrusterController;

	/// <summary>This allows you to set the thruster controller used by this controller.</summary>
	public SGT_ThrusterController ThrusterController
	{
		set
		{
			thrusterController = value;
		}

		get
		{
			return thrusterController;
		}
	}

	public void Update()
	{
		// With no thruster controller assigned, input is ignored.
		if (ThrusterController != null)
		{
			// Resetting first means each frame's burns come only from current input.
			ThrusterController.ResetAllThrusters();
			// Jump drives forward thrust, Horizontal drives yaw and Vertical drives pitch.
			ThrusterController.ThrusterLinearBurn(Vector3.forward, Input.GetAxis("Jump"), Space.Self);
			ThrusterController.ThrusterAngularBurn(Vector3.up, Input.GetAxis("Horizontal"), Space.Self);
			ThrusterController.ThrusterAngularBurn(Vector3.right, Input.GetAxis("Vertical"), Space.Self);
		}
	}
}
