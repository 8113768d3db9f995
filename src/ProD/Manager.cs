using UnityEngine;

namespace ProD
{
	/// <summary>
	/// Holds the player and the theme that the map layer builds with, and spawns the player.
	/// </summary>
	public class Manager : Singleton<Manager>
	{
		public Player player;
		public PlayerController playerController;
		public string theme="Oryx Theme";
		public int prefab_Size_X=1; // the width of one tile in world units

		public void SpawnPlayer(WorldMap world){
			playerController.SetupPlayer(world);
		}
	}
}
