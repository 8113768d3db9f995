using UnityEngine;

namespace Example
{
    /// <summary>
    /// Two ships for the Space Graphics Toolkit's controllers, each with its thruster controller.
    /// </summary>
    public class ShipScene
    {
        public SGT_2DSpaceshipController Ship2D;
        public SGT_3DSpaceshipController Ship3D;

        public static ShipScene Build()
        {
            EngineHost.Clear();
            var scene = new ShipScene();
            var ship2D = new GameObject("Ship2D");
            scene.Ship2D = ship2D.AddComponent<SGT_2DSpaceshipController>();
            scene.Ship2D.ThrusterController = ship2D.AddComponent<SGT_ThrusterController>();
            var ship3D = new GameObject("Ship3D");
            scene.Ship3D = ship3D.AddComponent<SGT_3DSpaceshipController>();
            scene.Ship3D.ThrusterController = ship3D.AddComponent<SGT_ThrusterController>();
            EngineHost.Step();
            return scene;
        }

        /// <summary>Holds the keys for one frame; the thrusters burn on the next.</summary>
        public static void Key(params KeyCode[] keys)
        {
            EngineHost.Press(keys);
            EngineHost.Step();
            EngineHost.Release(keys);
            EngineHost.Step();
        }
    }
}
