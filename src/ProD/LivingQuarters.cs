using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Lines walls with beds and cabinets, rarely places them in open floor, then runs GenericRoom.
	/// </summary>
	public class LivingQuarters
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
						// Wall cells: 19% bed, otherwise 24% cabinet; open cells: 1% bed,
						// otherwise 4% cabinet.
						if(Random.Range(0,100)>80){ // place something by chance
							PlaceBed(map, cell.address);			
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						} else
						if(Random.Range(0,100)>75){ // place something else by chance
							PlaceCabinet(map, cell.address);
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						}
					} else { // if it's not next to any wall at all
						if(Random.Range(0,100)>98){ // place something by chance
							PlaceBed(map, cell.address);			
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
		}

		private static void PlaceBed(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "Bed", "Oryx Theme", "LivingQuarters", false);
		}

		private static void PlaceCabinet(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "Cabinet", "Oryx Theme", "LivingQuarters", false);
		}
	}

}
