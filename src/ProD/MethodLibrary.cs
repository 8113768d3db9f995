using System.Collections.Generic;
using UnityEngine;

namespace ProD
{
	/// <summary>
	/// The map operations that Generator and the room scripts are built from.
	/// </summary>
	public static class MethodLibrary
	{
		/// <summary>
		/// Makes a cell of the type; a walkable cell gets the starting oxygen, any other none.
		/// </summary>
		private static void SetCellType(Cell cell, string type){
			cell.type=type;
			cell.oxygen=Map.IsWalkable(cell) ? Map.StartOxygenInCell : 0;
		}

		/// <summary>
		/// Places up to roomCount rooms of random size (wall border included) at random places,
		/// each tried up to retries times. Rooms never overlap and keep a cell of space between
		/// them and from the map's edge. No cell is made a door here: a room's doors are the Door
		/// prefabs that the room scripts place, whatever createDoors says.
		/// </summary>
		public static List<Room> CreateRooms(Map map, string wallType, string pathType, int minSize_X, int maxSize_X, int minSize_Y, int maxSize_Y, int roomCount, int retries, bool createDoors){
			List<Room> rooms=new List<Room>();
			for(int i=0; i<roomCount; i++){
				for(int r=0; r<retries; r++){
					int size_X=Random.Range(minSize_X, maxSize_X+1);
					int size_Y=Random.Range(minSize_Y, maxSize_Y+1);
					if(size_X>map.size_X-2 || size_Y>map.size_Y-2){
						continue;
					}
					int x=Random.Range(1, map.size_X-size_X);
					int y=Random.Range(1, map.size_Y-size_Y);
					if(!IsFree(map, x-1, y-1, size_X+2, size_Y+2)){
						continue;
					}
					for(int cx=x; cx<x+size_X; cx++){
						for(int cy=y; cy<y+size_Y; cy++){
							bool border=cx==x || cy==y || cx==x+size_X-1 || cy==y+size_Y-1;
							SetCellType(map.cellsOnMap[cx, cy], border ? wallType : pathType);
						}
					}
					Room room=new Room(map, x, y, size_X, size_Y);
					map.Rooms.Add(room);
					rooms.Add(room);
					break;
				}
			}
			return rooms;
		}

		private static bool IsFree(Map map, int x, int y, int size_X, int size_Y){
			foreach(Room room in map.Rooms){
				for(int cx=x; cx<x+size_X; cx++){
					for(int cy=y; cy<y+size_Y; cy++){
						if(room.Contains(new Address(cx, cy))){
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Carves straight corridors of corridorWidth cells, each the shortest from one walkable
		/// area to the nearest other, until every walkable cell is reachable from every other. The
		/// one caller passes allowDiagonals and alternativeCorridors false: the corridors run
		/// horizontally, then vertically.
		/// </summary>
		public static void ConnectIsolatedAreas(Map map, string pathType, bool allowDiagonals, int corridorWidth, bool alternativeCorridors){
			while(true){
				int[,] area=MarkAreas(map);
				Cell from, to;
				if(!FindNearestOtherArea(map, area, out from, out to)){
					return;
				}
				int stepX=to.x>from.x ? 1 : -1;
				int stepY=to.y>from.y ? 1 : -1;
				for(int x=from.x; x!=to.x+stepX; x+=stepX){
					CarveCorridor(map, x, from.y, pathType, corridorWidth, false);
				}
				for(int y=from.y; y!=to.y+stepY; y+=stepY){
					CarveCorridor(map, to.x, y, pathType, corridorWidth, true);
				}
			}
		}

		private static void CarveCorridor(Map map, int x, int y, string pathType, int corridorWidth, bool alongY){
			for(int w=0; w<corridorWidth; w++){
				Cell cell=map.GetCell(alongY ? x+w : x, alongY ? y : y+w);
				if(cell!=null && cell.x>0 && cell.y>0 && cell.x<map.size_X-1 && cell.y<map.size_Y-1 && !Map.IsWalkable(cell)){
					SetCellType(cell, pathType);
				}
			}
		}

		/// <summary>
		/// Numbers the walkable areas (straight steps), from 1; 0 for cells that are not walkable.
		/// </summary>
		private static int[,] MarkAreas(Map map){
			int[,] area=new int[map.size_X, map.size_Y];
			int count=0;
			foreach(Cell start in map.cellsOnMap){
				if(!Map.IsWalkable(start) || area[start.x, start.y]!=0){
					continue;
				}
				count++;
				Queue<Cell> open=new Queue<Cell>();
				open.Enqueue(start);
				area[start.x, start.y]=count;
				while(open.Count>0){
					Cell cell=open.Dequeue();
					foreach(Cell next in FindNeighbourCells(map, cell.x, cell.y, false)){
						if(Map.IsWalkable(next) && area[next.x, next.y]==0){
							area[next.x, next.y]=count;
							open.Enqueue(next);
						}
					}
				}
			}
			return area;
		}

		/// <summary>
		/// Searches outwards from area 1, inside the map's edge, for the nearest cell of another
		/// area, and the cell of area 1 the search came from.
		/// </summary>
		private static bool FindNearestOtherArea(Map map, int[,] area, out Cell from, out Cell to){
			from=null;
			to=null;
			Cell[,] origin=new Cell[map.size_X, map.size_Y];
			Queue<Cell> open=new Queue<Cell>();
			foreach(Cell cell in map.cellsOnMap){
				if(area[cell.x, cell.y]==1){
					origin[cell.x, cell.y]=cell;
					open.Enqueue(cell);
				}
			}
			while(open.Count>0){
				Cell cell=open.Dequeue();
				if(area[cell.x, cell.y]>1){
					from=origin[cell.x, cell.y];
					to=cell;
					return true;
				}
				foreach(Cell next in FindNeighbourCells(map, cell.x, cell.y, false)){
					bool inside=next.x>0 && next.y>0 && next.x<map.size_X-1 && next.y<map.size_Y-1;
					if(inside && origin[next.x, next.y]==null){
						origin[next.x, next.y]=origin[cell.x, cell.y];
						open.Enqueue(next);
					}
				}
			}
			return false;
		}

		public static void SetCellsOfTypeAToB(Map map, string typeA, string typeB){
			foreach(Cell cell in map.cellsOnMap){
				if(cell.type==typeA){
					SetCellType(cell, typeB);
				}
			}
		}

		/// <summary>
		/// Walls that touch no walkable cell, diagonals included, become abyss.
		/// </summary>
		public static void ConvertUnreachableCells(Map map, string wallType, string abyssType){
			List<Cell> unreachable=new List<Cell>();
			foreach(Cell cell in map.cellsOnMap){
				if(cell.type==wallType && !FindNeighbourCells(map, cell.x, cell.y, true).Exists(Map.IsWalkable)){
					unreachable.Add(cell);
				}
			}
			foreach(Cell cell in unreachable){
				SetCellType(cell, abyssType);
			}
		}

		/// <summary>
		/// Sets the cells within width of the map's edge to the type.
		/// </summary>
		public static void FrameMap(Map map, string type, int width){
			foreach(Cell cell in map.cellsOnMap){
				if(cell.x<width || cell.y<width || cell.x>=map.size_X-width || cell.y>=map.size_Y-width){
					SetCellType(cell, type);
				}
			}
		}

		public static void SetCellResistance(Map map, string type, float resistance){
			foreach(Cell cell in map.cellsOnMap){
				if(cell.type==type){
					cell.SetResistance(resistance);
				}
			}
		}

		public static List<Cell> GetListOfCellType(string type, Map map){
			List<Cell> cells=new List<Cell>();
			foreach(Cell cell in map.cellsOnMap){
				if(cell.type==type){
					cells.Add(cell);
				}
			}
			return cells;
		}

		public static List<Cell> GetListOfCellType(string type, Map map, Room room){
			return room.GetCellsInRoom(map).FindAll(cell => cell.type==type);
		}

		/// <summary>
		/// The room holding the address, its wall border included, or null in a corridor.
		/// </summary>
		public static Room GetRoomAt(Map map, Address address){
			foreach(Room room in map.Rooms){
				if(room.Contains(address)){
					return room;
				}
			}
			return null;
		}

		/// <summary>
		/// The four straight neighbours, or all eight with diagonals, and the cell itself when
		/// asked; none outside the map.
		/// </summary>
		public static List<Cell> FindNeighbourCells(Map map, int x, int y, bool diagonals, bool includeSelf=false){
			List<Cell> cells=new List<Cell>();
			for(int dy=-1; dy<=1; dy++){
				for(int dx=-1; dx<=1; dx++){
					bool self=dx==0 && dy==0;
					bool diagonal=dx!=0 && dy!=0;
					if((self && !includeSelf) || (diagonal && !diagonals)){
						continue;
					}
					Cell cell=map.GetCell(x+dx, y+dy);
					if(cell!=null){
						cells.Add(cell);
					}
				}
			}
			return cells;
		}
	}
}
