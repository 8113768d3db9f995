using UnityEngine;
using ProD;

namespace ProD {
/// <summary>
/// Generates a 1x1 world of 61x41 maps, builds the game objects for it and spawns the player.
/// </summary>
public class SpaceStationMap : MonoBehaviour {

	// world information
	WorldMap worldMap;
	string theme="Oryx Theme";

	// set world dimensions
	int world_size_x=1; // the number of maps per row
	int world_size_y=1; // the number of maps per column
	
	// set map dimensions
	int map_size_x=61;
	int map_size_y=41;

	/// <summary>
	/// Unmaterializing first removes objects from any earlier world before the reference is
	/// replaced; on the first call worldMap is still null.
	/// </summary>
	public void PrepareWorld(){
		// unmaterialize world
		Materializer.Instance.UnmaterializeWorldMap(worldMap);
		// create a world
		worldMap=new WorldMap(world_size_x,world_size_y);
	}

	// method that gets called by default
	void Start () {
			// define generation styles for the world map
			Generator.SetSpecificProperties("Abyss", "Path", "Wall", 4, 23, 4, 24, 100, 200, true, 2, false, false);
			// prepare the world map
			PrepareWorld();

			// create all world maps with the same map size
			for(int x=0; x<world_size_x; x++){
				for(int y=0; y<world_size_y; y++){
					// set generation values for maps
					Generator.SetGenericProperties(map_size_x, map_size_y, theme);

					// create a map object to put it in the world map
					Map map=new Map();
					// generate the map and put it in the map object
					map=Generator.Generate();

					map.addressOnWorldMap=new Address(x,y);
					// Each map holds its world position and its world, so later code can move from
					// a map back to its world.
					map.worldMap=worldMap;

					// put the map in the world map at this position
					worldMap.maps[x,y]=map;
				}
			}
			// unmaterialize it to destroy the pre-existing game objects if there are any left
			Materializer.Instance.UnmaterializeWorldMap(worldMap);
			// materialize the world map
			Materializer.Instance.MaterializeWorldMap(worldMap);

			// Spawn the player on the first map of the world
			Manager.Instance.SpawnPlayer(worldMap);
	}
}
}
