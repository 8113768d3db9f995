using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Static decorator for armory rooms: places one combat suit machine by a wall, then tables,
	/// cabinets and at most one blaster rifle, and hands the remaining cells to GenericRoom.
	/// </summary>
	public class Armory
	{
		/// <summary>
		/// Static, so it must be reset at the start of every Decorate call or a rifle placed in one
		/// armory would block rifles in all later ones.
		/// </summary>
		private static int numBlasterRiflesSpawnedInRoom=0;
		public static void Decorate(Map map, Room room){
			List<Address> invalidAddresses=new List<Address>();
			// Resetting here keeps the limit at one rifle per room; the station-wide limit is kept
			// separately on the Materializer.
			numBlasterRiflesSpawnedInRoom=0;
			// place combat suits inside the room
			Address combatSuitPlacement;
			// TryPlaceCombatSuitMachine scans cells in a fixed order, so a retry gives the same
			// result as the first try; if it fails, none of the decoration below runs and
			// GenericRoom is never called.
			for(int i=0; i<200; i++){
				if(TryPlaceCombatSuitMachine(map, room, out combatSuitPlacement)){
					// add the combat suit address to the room address
					invalidAddresses.Add(combatSuitPlacement);
					// now iterate through all floor cells except for the combat suit spawn address
					foreach(Cell cell in room.GetCellsInRoom(map)){
						
						// don't bother with the cell where the suit spawned on
						if(cell.address==combatSuitPlacement){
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
								// Random.Range(0,100) returns 0 to 99, so ">80" is true for 19 of
								// 100 values (19%) and ">75" for 24 of 100, checked only when the
								// first roll fails.
								if(Random.Range(0,100)>80){ // place something by chance
									PlaceTable(map, cell.address);			
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								} else
								if(Random.Range(0,100)>75){ // place something else by chance
									PlaceCabinet(map, cell.address);
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								}
							} else { // if it's not next to any wall at all
								// try to place a blaster rifle first
								if(Random.Range(0,100)>90){
									// A rifle cell gets no furniture; the rifle only appears if
									// both the per-room and station-wide limits allow it.
									PlaceBlasterRifle(map, cell.address);
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								} else
								// ">98" is true only for 99 (1%) and ">95" for 96 to 99 (4%).
								if(Random.Range(0,100)>98){ // place something by chance
									PlaceTable(map, cell.address);			
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								} else
								if(Random.Range(0,100)>95){ // place something else by chance
									PlaceCabinet(map, cell.address);
									// make this cell unavailable for future decoration
									invalidAddresses.Add(cell.address);
								}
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
		/// Places the machine on the first floor cell touching one, three or four straight walls,
		/// and returns that address; on failure the out value is (0,0) and should not be used.
		/// </summary>
		private static bool TryPlaceCombatSuitMachine(Map map, Room room, out Address combatSuitPlacement){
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
						Materializer.Instance.PlacePrefab(map, cell.address, "CombatSuitMachine", "Oryx Theme", "StationEquipment", false);
						combatSuitPlacement=cell.address;
						return true;
					}
				}
			}
			combatSuitPlacement=new Address(0,0);
			return false;
		}

		private static void PlaceBlasterRifle(Map map, Address address){
			// Both counters are increased together, so the global count only grows when a rifle is
			// actually placed.
			if(numBlasterRiflesSpawnedInRoom==0 && Materializer.Instance.numBlasterRifles<Materializer.Instance.maxBlasterRifles){
				Materializer.Instance.PlacePrefab(map, address, "BlasterRifle", "Oryx Theme", "Items", false);
				numBlasterRiflesSpawnedInRoom++;
				Materializer.Instance.numBlasterRifles++;
			}
		}

		private static void PlaceTable(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "Table" , "Oryx Theme", "Armory", false);
		}

		private static void PlaceCabinet(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "WeaponCabinet" , "Oryx Theme", "Armory", false);
		}

	}

}
