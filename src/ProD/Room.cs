using System.Collections.Generic;

namespace ProD
{
	/// <summary>
	/// A rectangle of the map, its wall border included, with the category that Generator gives it.
	/// </summary>
	public class Room
	{
		public enum RoomCategory { CloningRoom = 0, LivingQuarters = 1, ControlRoom = 2, EngineRoom = 3, StorageRoom = 4, Kitchen = 5, Armory = 6, EmergencyCenter = 7, DockingArea = 8, NONE }

		public RoomCategory Category=RoomCategory.NONE;
		public List<Cell> cellsInRoom;

		private int x;
		private int y;
		private int size_X;
		private int size_Y;

		public Room(Map map, int x, int y, int size_X, int size_Y){
			this.x=x;
			this.y=y;
			this.size_X=size_X;
			this.size_Y=size_Y;
			cellsInRoom=GetCellsInRoom(map);
		}

		public string CategoryAsString{
			get{
				switch(Category){
					case RoomCategory.CloningRoom: return "Cloning Room";
					case RoomCategory.LivingQuarters: return "Living Quarters";
					case RoomCategory.ControlRoom: return "Control Room";
					case RoomCategory.EngineRoom: return "Engine Room";
					case RoomCategory.StorageRoom: return "Storage Room";
					case RoomCategory.Kitchen: return "Kitchen";
					case RoomCategory.Armory: return "Armory";
					case RoomCategory.EmergencyCenter: return "Emergency Center";
					case RoomCategory.DockingArea: return "Docking Area";
				}
				return "Room";
			}
		}

		/// <summary>
		/// Whether the address lies inside the rectangle or on its wall border.
		/// </summary>
		public bool Contains(Address address){
			return address.x>=x && address.x<x+size_X && address.y>=y && address.y<y+size_Y;
		}

		/// <summary>
		/// The rectangle's cells as the map holds them now, row by row, the wall border included.
		/// </summary>
		public List<Cell> GetCellsInRoom(Map map){
			List<Cell> cells=new List<Cell>();
			for(int j=y; j<y+size_Y; j++){
				for(int i=x; i<x+size_X; i++){
					cells.Add(map.cellsOnMap[i, j]);
				}
			}
			return cells;
		}
	}
}
