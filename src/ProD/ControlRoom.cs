using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Lines the walls with computers and bookshelves, rarely places them in open floor, then hands
	/// the rest to GenericRoom.
	/// </summary>
	public class ControlRoom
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
					// if it's in the middle of the room, make sure it's empty space
					if(numWalls==2){
						continue;
					}
					// if it's next to a wall, place the item along the wall
					if(numWalls>0){
						// 19% chance of a computer beside a wall; otherwise 24% chance of a
						// bookshelf.
						if(Random.Range(0,100)>80){ // place something by chance
							PlaceComputer(map, cell.address);			
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						} else
						if(Random.Range(0,100)>75){ // place something else by chance
							PlaceBookshelf(map, cell.address);
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						}
					} else { // if it's not next to any wall at all
						// Open floor gets a computer 1% of the time, otherwise a bookshelf 4% of
						// the time.
						if(Random.Range(0,100)>98){ // place something by chance
							PlaceComputer(map, cell.address);			
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						} else
						if(Random.Range(0,100)>95){ // place something else by chance
							PlaceBookshelf(map, cell.address);
							// make this cell unavailable for future decoration
							invalidAddresses.Add(cell.address);
						}
					}
				}
			}
			
			// decorate room with items
			GenericRoom.Decorate(map, room, invalidAddresses);
		}

		private static void PlaceComputer(Map map, Address address){
			// The upper bound is exclusive, so this already yields 1, 2 or 3; the clamp keeps the
			// prefab name in Computer1 to Computer3 if the range is changed.
			int computerModelToSpawn=Random.Range(1,4); // get a random number for clamping into random types of computers
			computerModelToSpawn=Mathf.Clamp(computerModelToSpawn, 1, 3);
			Materializer.Instance.PlacePrefab(map, address, "Computer"+computerModelToSpawn.ToString(), "Oryx Theme", "ControlRoom", false);
		}

		private static void PlaceBookshelf(Map map, Address address){
			Materializer.Instance.PlacePrefab(map, address, "Bookshelf", "Oryx Theme", "ControlRoom", false);
		}
	}

}
