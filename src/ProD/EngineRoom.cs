using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Places a power generator and an air generator on different cells beside walls, then grills
	/// and pipes, then GenericRoom.
	/// </summary>
	public class EngineRoom
	{
		public static void Decorate(Map map, Room room){
			List<Address> invalidAddresses=new List<Address>();
			// place power generator inside the room
			Address powerGeneratorPlacement;
			// Both scans are deterministic, so neither retry loop can succeed after its first
			// failure.
			for(int i=0; i<200; i++){
				if(TryPlacePowerGenerator(map, room, out powerGeneratorPlacement)){
					// add the power generator address to the room address
					invalidAddresses.Add(powerGeneratorPlacement);
					// now place air generator inside the room
					Address airGeneratorPlacement;
					for(int j=0; j<200; j++){
						// The power generator address is passed in so the air generator never
						// lands on the same cell.
						if(TryPlaceAirGenerator(map, room, powerGeneratorPlacement, out airGeneratorPlacement)){
							// add the air generator address to the room address
							invalidAddresses.Add(airGeneratorPlacement);
							// now iterate through all floor cells except for the two generator addresses
							foreach(Cell cell in room.GetCellsInRoom(map)){
								
								// don't bother with the addresses of the generators since they're already spawned
								if(cell.address==powerGeneratorPlacement || cell.address==airGeneratorPlacement){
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
									// if it's in the middle of the room, make sure it's empty space
									if(numWalls==2){
										continue;
									}

									if(numWalls>0){ // if it's next to a wall
										// Wall cells: 19% grill, otherwise 24% pipe; open cells
										// below: 1% grill, otherwise 4% pipe.
										if(Random.Range(0,100)>80){ // place something by chance
											PlaceGrill(map, cell.address);			
											// make this cell unavailable for future decoration
											invalidAddresses.Add(cell.address);
										} else
										if(Random.Range(0,100)>75){ // place something else by chance
											PlacePipe(map, cell.address);
											// make this cell unavailable for future decoration
											invalidAddresses.Add(cell.address);
										}
									} else { // if it's not next to any wall at all
										if(Random.Range(0,100)>98){ // place something by chance
											PlaceGrill(map, cell.address);			
											// make this cell unavailable for future decoration
											invalidAddresses.Add(cell.address);
										} else
										if(Random.Range(0,100)>95){ // place something else by chance
											PlacePipe(map, cell.address);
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
					// The power generator stands; with no cell for the air generator, placing it
					// again would only repeat the same scan.
					break;
				}
			}
			// Reached when either generator has no valid cell; any placed power generator is
			// already in invalidAddresses.
			GenericRoom.Decorate(map, room, invalidAddresses);
		}

		/// <summary>
		/// First floor cell with a wall count other than 0 or 2; (0,0) on failure.
		/// </summary>
		private static bool TryPlacePowerGenerator(Map map, Room room, out Address powerGeneratorPlacement){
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
					// if it's next to a wall
					if(numWalls>0){
						// place the station
						Materializer.Instance.PlacePrefab(map, cell.address, "PowerGenerator", "Oryx Theme", "StationEquipment", true);
						powerGeneratorPlacement=cell.address;
						return true;
					}
				}
			}
			powerGeneratorPlacement=new Address(0,0);
			return false;
		}

		/// <summary>
		/// Same rule as for the power generator, but skips its cell, so a room needs two qualifying
		/// cells.
		/// </summary>
		private static bool TryPlaceAirGenerator(Map map, Room room, Address powerGeneratorPlacement, out Address airGeneratorPlacement){
			// iterate through all cells
			foreach(Cell cell in room.GetCellsInRoom(map)){
				// don't process the address of the power generator, we don't want to spawn an air generator on top of a power generator
				if(cell.address==powerGeneratorPlacement){
					continue;
				}
				// obviously there's no point in spawning a station in a wall, we check if it's an empty floor cell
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
					// if it's next to a wall
					if(numWalls>0){
						// place the station
						Materializer.Instance.PlacePrefab(map, cell.address, "AirGenerator", "Oryx Theme", "StationEquipment", true);
						airGeneratorPlacement=cell.address;
						return true;
					}
				}
			}
			airGeneratorPlacement=new Address(0,0);
			return false;
		}

		private static void PlaceGrill(Map map, Address address){
			// Random.Range(1,4) gives 1 to 3, the same values as the three Pipe and Grill prefab
			// names; the clamp guards the names only if the range is changed.
			int computerModelToSpawn=Random.Range(1,4); // get a random number for clamping into random types of grills
			computerModelToSpawn=Mathf.Clamp(computerModelToSpawn, 1, 3);
			Materializer.Instance.PlacePrefab(map, address, "Grill"+computerModelToSpawn.ToString(), "Oryx Theme", "EngineRoom", false);
		}

		private static void PlacePipe(Map map, Address address){
			int computerModelToSpawn=Random.Range(1,4); // get a random number for clamping into random types of pipes
			computerModelToSpawn=Mathf.Clamp(computerModelToSpawn, 1, 3);
			Materializer.Instance.PlacePrefab(map, address, "Pipe"+computerModelToSpawn.ToString(), "Oryx Theme", "EngineRoom", false);
		}
	}

}
