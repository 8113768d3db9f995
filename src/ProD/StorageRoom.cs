using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Lines walls with barrels and crates, rarely places them in open floor, then runs
	/// GenericRoom.
	/// </summary>
	public class StorageRoom
	{
		public static void Decorate(Map map, Room room){
			List<Address> invalidAddresses=new List<Address>();
			// iterate through all floor cells
			foreach(Cell cell in room.GetCellsInRoom(map)){
				// process only floor cells
				if(cell.type=="Path"){
					// calculate the amount of walls around this specific cell
					List<Cell> neighBourCells=MethodLibrary.FindNeighbourCells(map, cell.x, cell.y, false, false);
					int numWalls=0;
					foreach(Cell neighBourCell in neighBourCells){
						if(neighBourCell.type=="Wall"){
							numWalls++;
						}
					}
					// if it's in the middle of the room, continue
					if(numWalls==2){
						continue;
					}
					// if it's next to a wall, place the item along the wall
					if(numWalls>0){
						// Wall cells: 19% barrel, otherwise 24% crate; open cells: 1% barrel,
						// otherwise 4% crate.
						if(Random.Range(0,100)>80){ // place something by chance
							PlaceBarrel(map, cell.address);			
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						} else
						if(Random.Range(0,100)>75){ // place something else by chance
							PlaceCrate(map, cell.address);
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						}
					} else { // if it's not next to any wall at all
						if(Random.Range(0,100)>98){ // place something by chance
							PlaceBarrel(map, cell.address);			
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						} else
						if(Random.Range(0,100)>95){ // place something else by chance
							PlaceCrate(map, cell.address);
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						}
					}
				}
			}
						
			// decorate room with items
			GenericRoom.Decorate(map, room, invalidAddresses);
		}

		private static void PlaceBarrel(Map map, Address address){
			// Gives 1 to 5, matching Barrel1 to Barrel5; the clamp keeps the name valid if the
			// range is widened.
			int computerModelToSpawn=Random.Range(1,6); // get a random number for clamping into random types of barrels
			computerModelToSpawn=Mathf.Clamp(computerModelToSpawn, 1, 5);
			Materializer.Instance.PlacePrefab(map, address, "Barrel"+computerModelToSpawn.ToString(), "Oryx Theme", "StorageRoom", false);
		}

		private static void PlaceCrate(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "Crate", "Oryx Theme", "StorageRoom", false);
		}
	}
}
