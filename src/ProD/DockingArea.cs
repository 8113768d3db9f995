using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Places one space suit machine, marks, space doors on the outer hull and at most one blaster
	/// rifle, then hands the rest to GenericRoom.
	/// </summary>
	public class DockingArea
	{
		/// <summary>
		/// Static counter, reset on each Decorate call so the one-rifle limit applies per room.
		/// </summary>
		private static int numBlasterRiflesSpawnedInRoom=0;
		public static void Decorate(Map map, Room room){
			List<Address> invalidAddresses=new List<Address>();
			numBlasterRiflesSpawnedInRoom=0;
			// place space suits inside the room
			Address spaceSuitPlacement;
			// Deterministic scan; if no cell qualifies, the room gets no decoration at all, not
			// even the GenericRoom pass.
			for(int i=0; i<200; i++){
				if(TryPlaceSpaceSuitMachine(map, room, out spaceSuitPlacement)){
					// add the space suit address to the room address
					invalidAddresses.Add(spaceSuitPlacement);
					// now iterate through all floor cells except for the suit spawn address
					foreach(Cell cell in room.GetCellsInRoom(map)){
						
						// don't bother with the cell where the suit spawned on
						if(cell.address==spaceSuitPlacement){
							continue;
						}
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
							// if it's in the middle of the room, put empty space
							if(numWalls==2){
								continue;
							}

							if(numWalls>0){ // if it's next to a wall
								// 24% chance of a mark beside a wall.
								if(Random.Range(0,100)>75){ // place something by chance
									PlaceMark(map, cell.address);			
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								}
							} else { // if it's not next to any wall at all
								// try to place a blaster rifle first
								if(Random.Range(0,100)>98){
									PlaceBlasterRifle(map, cell.address);
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								} else
								if(Random.Range(0,100)>94){ // place something by chance
									PlaceMark(map, cell.address);			
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								}
							}
						} else // place space doors next to a wall next to the abyss, from any floor on the room
						if(cell.type=="Wall"){
							List<Cell> neighBourCells=MethodLibrary.FindNeighbourCells(map, cell.x, cell.y, false, false);
							int numWalls=0;
							int numPaths=0;
							int numAbyss=0;
							foreach(Cell neighBourCell in neighBourCells){
								if(neighBourCell.type=="Wall"){
									numWalls++;
								}
								if(neighBourCell.type=="Path"){
									numPaths++;
								}
								if(neighBourCell.type=="Abyss"){
									numAbyss++;
								}
							}
							// A wall with two wall neighbours, one floor and one abyss: a straight
							// wall segment between the room and open space, where a door can
							// connect them.
							if(numWalls==2 && numAbyss==1 && numPaths==1){
								PlaceSpaceDoor(map, cell.address);
								// make this cell unavailable for future decoration
								invalidAddresses.Add(cell.address);								
							}
						}
					}
										
					// decorate room with items
					GenericRoom.Decorate(map, room, invalidAddresses);
					return;
				}
			}
		}

		/// <summary>
		/// Returns the first floor cell with a wall count other than 0 or 2; (0,0) on failure.
		/// </summary>
		private static bool TryPlaceSpaceSuitMachine(Map map, Room room, out Address spaceSuitPlacement){
			// iterate through all cells
			foreach(Cell cell in room.GetCellsInRoom(map)){
				// check if its an empty floor cell
				if(cell.type=="Path"){
					// if it is, count how many walls are around it.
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
					// if it's next to a wall, place the item
					if(numWalls>0){
						Materializer.Instance.PlacePrefab(map, cell.address, "SpaceSuitMachine", "Oryx Theme", "StationEquipment", false);
						spaceSuitPlacement=cell.address;
						return true;
					}
				}
			}
			spaceSuitPlacement=new Address(0,0);
			return false;
		}

		private static void PlaceSpaceDoor(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "SpaceDoor", "Oryx Theme", "DockingArea", true);
		}

		private static void PlaceBlasterRifle(Map map, Address address){
			if(numBlasterRiflesSpawnedInRoom==0 && Materializer.Instance.numBlasterRifles<Materializer.Instance.maxBlasterRifles){
				Materializer.Instance.PlacePrefab(map, address, "BlasterRifle", "Oryx Theme", "Items", false);
				numBlasterRiflesSpawnedInRoom++;
				Materializer.Instance.numBlasterRifles++;
			}
		}

		private static void PlaceMark(Map map, Address address){
			// Gives 1 or 2, for Mark1 and Mark2; the clamp only protects the name if the range is
			// widened.
			int computerModelToSpawn=Random.Range(1,3); // get a random number for clamping into random types of marks
			computerModelToSpawn=Mathf.Clamp(computerModelToSpawn, 1, 2);
			Materializer.Instance.PlacePrefab(map, address, "Mark"+computerModelToSpawn.ToString(), "Oryx Theme", "DockingArea", true);
		}
	}

}
