/*
 * Presses keys in the ship scene and checks that the up arrow moves the 2D ship forward but only
 * tilts the 3D ship, the right arrow turns both, and Space moves the 3D ship.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShipTests
    {
        [Fact]
        public void TheKeysBurnTheThrustersAndTheShipsMoveAndTurn()
        {
            ShipScene scene = ShipScene.Build();
            Transform ship2D = scene.Ship2D.transform, ship3D = scene.Ship3D.transform;

            ShipScene.Key(KeyCode.UpArrow);
            Assert.True(ship2D.position.z > 0f);
            Assert.True(ship3D.rotation.x != 0f);
            Assert.Equal(0f, ship3D.position.z);

            ShipScene.Key(KeyCode.RightArrow);
            Assert.True(ship2D.rotation.y > 0f);
            Assert.True(ship3D.rotation.y > 0f);

            ShipScene.Key(KeyCode.Space);
            Assert.True(ship3D.position.z > 0f);
            float z = ship2D.position.z;
            ShipScene.Key(KeyCode.UpArrow);
            // After the right turn, thrust moves the 2D ship along x as well as further along z.
            Assert.True(ship2D.position.x > 0f && ship2D.position.z > z);
        }
    }
}
