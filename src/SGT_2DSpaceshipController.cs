using UnityEngine;

/// <summary>This component plays up <b>SpaceShip08</b>.</summary>
[AddComponentMenu("Space Graphics Toolkit/Example/2D Spaceship Controller")]
public class SGT_2DSpaceshipController : SGT_MonoBehaviour
{
	/// <summary>
	/// TopDown and Up both turn the ship around Vector3.up.
	/// </summary>
	public enum RotationAxis
	{
		TopDown,
		Right,
		Up,
		Front
	}

	[SerializeField]
	private SGT_ThrusterController thrusterController;

	[SerializeField]
	private RotationAxis axis;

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

	/// <summary>This allows you to set the axis this ship rotates around.</summary>
	public RotationAxis Axis
	{
		set
		{
			axis = value;
		}

		get
		{
			return axis;
		}
	}

	public void Update()
	{
		// With no thruster controller assigned the ship gets no input at all.
		if (ThrusterController != null)
		{
			var angularAxis = Vector3.zero;

			switch (Axis)
			{
				case RotationAxis.TopDown: angularAxis = Vector3.up;      break;
				case RotationAxis.Right:   angularAxis = Vector3.right;   break;
				case RotationAxis.Up:      angularAxis = Vector3.up;      break;
				case RotationAxis.Front:   angularAxis = Vector3.forward; break;
			}

			// Thrusters are reset every frame before the new burns, so thrust stops as soon as
			// input stops.
			ThrusterController.ResetAllThrusters();
			// Vertical input drives forward and back thrust in the ship's own space; Horizontal
			// drives turning around the chosen axis.
			ThrusterController.ThrusterLinearBurn(Vector3.forward, Input.GetAxis("Vertical"), Space.Self);
			ThrusterController.ThrusterAngularBurn(angularAxis, Input.GetAxis("Horizontal"), Space.Self);
		}
	}
}
