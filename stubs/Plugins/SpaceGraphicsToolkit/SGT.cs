// Stand-in for the Space Graphics Toolkit add-on: the base behaviour and a thruster controller that
// moves and turns its object each physics step by the throttles burned since the last reset.
using UnityEngine;

public class SGT_MonoBehaviour : MonoBehaviour
{
}

public class SGT_ThrusterController : SGT_MonoBehaviour
{
    private const float unitsPerSecond = 10f;
    private const float degreesPerSecond = 90f;

    private Vector3 linear;
    private Vector3 angular;

    public void ResetAllThrusters()
    {
        linear = Vector3.zero;
        angular = Vector3.zero;
    }

    public void ThrusterLinearBurn(Vector3 direction, float throttle, Space space)
    {
        linear = linear + (space == Space.Self ? transform.rotation * direction : direction) * throttle;
    }

    public void ThrusterAngularBurn(Vector3 axis, float throttle, Space space)
    {
        angular = angular + (space == Space.Self ? transform.rotation * axis : axis) * throttle;
    }

    private void FixedUpdate()
    {
        transform.position = transform.position + linear * (unitsPerSecond * Time.deltaTime);
        if (angular.magnitude > 0f)
            transform.Rotate(angular, angular.magnitude * degreesPerSecond * Time.deltaTime, Space.World);
    }
}
