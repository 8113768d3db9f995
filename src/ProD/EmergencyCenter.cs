using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Places one rescue beacon beside a wall, then lets GenericRoom decorate the rest.
	/// </summary>
	public class EmergencyCenter
	{
		public static void Decorate(Map map, Room room){
			List<Address> invalidAddresses=new List<Address>();
			// place a beacon inside the room
			Address beaconAddress;
			// The same deterministic scan repeats on each pass, so retries never find a different
			// cell.
			for(int i=0; i<200; i++){
				if(TryPlaceBeacon(map, room, out beaconAddress)){
					// add the beacon address to the room address
					invalidAddresses.Add(beaconAddress);
					GenericRoom.Decorate(map, room, invalidAddresses);
					return;
				}
			}
			// Fallback when no beacon cell exists, so the room is still decorated.
			GenericRoom.Decorate(map, room, invalidAddresses);
		}

		/// <summary>
		/// Picks the first floor cell with a wall count other than 0 or 2; (0,0) on failure.
		/// </summary>
		private static bool TryPlaceBeacon(Map map, Room room, out Address beaconAddress){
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
						// place the beacon
						Materializer.Instance.PlacePrefab(map, cell.address, "RescueBeacon", "Oryx Theme", "StationEquipment", true);
						beaconAddress=cell.address;
						return true;
					}
				}
			}
			beaconAddress=new Address(0,0);
			return false;
		}
	}

}
