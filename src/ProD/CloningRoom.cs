using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace ProD
{
	/// <summary>
	/// Places one clone machine beside a wall, then lets GenericRoom decorate the remaining cells.
	/// </summary>
	public class CloningRoom
	{
		public static void Decorate(Map map, Room room){
			List<Address> invalidAddresses=new List<Address>();
			// place clone machine inside the room
			Address cloneMachineAddress;
			// The scan is deterministic, so after the first failure the remaining loop passes
			// repeat the same failed search before the fallback below.
			for(int i=0; i<200; i++){
				if(TryPlaceCloneMachine(map, room, out cloneMachineAddress)){
					// add the clone machine address to the room address
					invalidAddresses.Add(cloneMachineAddress);
					GenericRoom.Decorate(map, room, invalidAddresses);
					return;
				}
			}
			// Reached only when no cell qualifies; the room still gets generic decoration, with no
			// cells excluded.
			GenericRoom.Decorate(map, room, invalidAddresses);
		}

		/// <summary>
		/// Returns the first floor cell with a wall count other than 0 or 2; on failure the address
		/// is (0,0).
		/// </summary>
		private static bool TryPlaceCloneMachine(Map map, Room room, out Address cloneMachineAddress){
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
						Materializer.Instance.PlacePrefab(map, cell.address, "CloneMachine", "Oryx Theme", "StationEquipment", false);
						cloneMachineAddress=cell.address;
						return true;
					}
				}
			}
			cloneMachineAddress=new Address(0,0);
			return false;
		}
	}

}
