using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Final pass shared by all facilities: places doors in corridor-like gaps and rare random
	/// items, skipping cells the caller already used.
	/// </summary>
	public class GenericRoom
	{
		public static void Decorate(Map map, Room room, List<Address> invalidAddresses){
			foreach(Cell cell in room.GetCellsInRoom(map)){
				// skip if this cell shouldn't be processed.
				bool skipCell=false;
				// Linear search per cell, so the cost grows with room size times the number of
				// excluded cells.
				foreach(Address invalidAddress in invalidAddresses){
					if(cell.address==invalidAddress){
						skipCell=true;
						break;
					}
				}
				if(skipCell){
					continue;
				}
				// process the cell
				if(cell.type=="Path"){
					// get walls around the cell, but only the four straight sides
					List<Cell> neighBourCells=MethodLibrary.FindNeighbourCells(map, cell.x, cell.y, false, false);
					// count the amount of walls
					int numWalls=0;
					foreach(Cell neighBourCell in neighBourCells){
						if(neighBourCell.type=="Wall"){
							numWalls++;
						}
					}
					// get paths around the cell for doors
					neighBourCells=MethodLibrary.FindNeighbourCells(map, cell.x, cell.y, true, false);
					// count the number of paths
					int numPaths=0;
					int numWallsIntersec=0;
					foreach(Cell neighBourCell in neighBourCells){
						if(neighBourCell.type=="Path"){
							numPaths++;
						}
						if(neighBourCell.type=="Wall"){
							numWallsIntersec++;
						}
					}
					// separate the walls from the doorslots of the intersec
					numWallsIntersec-=numWalls;					
					// put a door, if it's a slot
					if(numWalls==2 && numPaths>2 && numWallsIntersec!=3){
						// place a door by chance
						if(Random.Range(0,100)>50){
							PlaceDoor(map, cell.address);
						}
					}
					// put an item once in a while, otherwise
					else {
						// Only value 0 passes: 1% of the remaining floor cells get a random item.
						if(Random.Range(0,100)==0){
							PlaceRandomItem(map, cell.address);
						}
					}
				}
			}			
		}




		private static void PlaceDoor(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "Door", "Oryx Theme", "Door", true);
		}

		private static void PlaceRandomItem(Map map, Address address){
			// Thresholds are cumulative: 0-4 power generator (5%), 5-19 air generator (15%), 20-24
			// space suit, 25-29 combat suit, 30-49 repair kit if the limit allows, 50-99 nothing.
			int randomChance=Random.Range(0,100);
			// spawn a power station by chance
			if(randomChance<5){
				Materializer.Instance.PlacePrefab(map, address, "PowerGenerator", "Oryx Theme", "StationEquipment", true);
			} else
			// spawn an air station by chance
			if(randomChance<20){
				Materializer.Instance.PlacePrefab(map, address, "AirGenerator", "Oryx Theme", "StationEquipment", true);
			} else
			// spawn a space suit by chance
			if(randomChance<25){
				Materializer.Instance.PlacePrefab(map, address, "SpaceSuitMachine", "Oryx Theme", "StationEquipment", false);
			} else
			// spawn a combat suit by chance
			if(randomChance<30){
				Materializer.Instance.PlacePrefab(map, address, "CombatSuitMachine", "Oryx Theme", "StationEquipment", false);
			} else
			// spawn a repair kit by chance (capped)
			if(randomChance<50 && Materializer.Instance.numRepairKits<Materializer.Instance.maxRepairKits){
				Materializer.Instance.numRepairKits++;
				Materializer.Instance.PlacePrefab(map, address, "RepairKit", "Oryx Theme", "Items", true);
			}
		}
	}

}
