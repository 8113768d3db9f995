using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ProD
{
	/// <summary>
	/// The cells of one map, its rooms, and the station's air: each walkable cell holds oxygen that
	/// flows from richer to poorer neighbours.
	/// </summary>
	public class Map
	{
		public enum SweepDataType { Oxygen }

		/// <summary>
		/// The oxygen a walkable cell gets when it is made: some, but well below the maximum.
		/// </summary>
		public const int StartOxygenInCell=20;

		public int size_X;
		public int size_Y;
		public string theme;
		public Address addressOnWorldMap;
		public WorldMap worldMap;
		public List<Room> Rooms=new List<Room>();
		public Cell[,] cellsOnMap;
		public int MaxOxygenInCell=100;

		public Map() : this(0, 0){
		}

		/// <summary>
		/// Every cell starts as abyss.
		/// </summary>
		public Map(int size_X, int size_Y){
			this.size_X=size_X;
			this.size_Y=size_Y;
			cellsOnMap=new Cell[size_X, size_Y];
			for(int x=0; x<size_X; x++){
				for(int y=0; y<size_Y; y++){
					cellsOnMap[x, y]=new Cell(x, y, "Abyss");
				}
			}
		}

		/// <summary>
		/// Null outside the map.
		/// </summary>
		public Cell GetCell(int x, int y){
			if(x<0 || y<0 || x>=size_X || y>=size_Y){
				return null;
			}
			return cellsOnMap[x, y];
		}

		/// <summary>
		/// Each cell's resistance as it is now.
		/// </summary>
		public float[,] cellsOnMapAsResistance{
			get{
				float[,] resistance=new float[size_X, size_Y];
				foreach(Cell cell in cellsOnMap){
					resistance[cell.x, cell.y]=cell.resistance;
				}
				return resistance;
			}
		}

		/// <summary>
		/// A cell whose light is above the threshold is in sight this turn and memorized.
		/// </summary>
		public void illuminate(float[,] fov, float threshold){
			foreach(Cell cell in cellsOnMap){
				cell.inSight=fov[cell.x, cell.y]>threshold;
				if(cell.inSight){
					cell.memorized=true;
				}
			}
		}

		public static bool IsWalkable(Cell cell){
			return cell.type=="Path" || cell.type=="Door";
		}

		/// <summary>
		/// Moves oxygen between walkable straight neighbours, a fifth of the difference from the
		/// richer to the poorer, pair by pair: no oxygen is made or lost, and no cell is filled past
		/// MaxOxygenInCell.
		/// </summary>
		public void PropagateCellValues(){
			foreach(Cell cell in cellsOnMap){
				if(!IsWalkable(cell)){
					continue;
				}
				Flow(cell, GetCell(cell.x+1, cell.y));
				Flow(cell, GetCell(cell.x, cell.y+1));
			}
		}

		private void Flow(Cell a, Cell b){
			if(b==null || !IsWalkable(b)){
				return;
			}
			Cell richer=a.oxygen>=b.oxygen ? a : b;
			Cell poorer=richer==a ? b : a;
			int amount=Mathf.Clamp((richer.oxygen-poorer.oxygen)/5, 0, Mathf.Clamp(MaxOxygenInCell-poorer.oxygen, 0, int.MaxValue));
			richer.oxygen-=amount;
			poorer.oxygen+=amount;
		}

		/// <summary>
		/// Goes on evening the oxygen out over the next few frames.
		/// </summary>
		public IEnumerator EvenOutPropagation(){
			for(int i=0; i<3; i++){
				yield return null;
				PropagateCellValues();
			}
		}

		/// <summary>
		/// Shows each walkable cell's sweep overlay in the colour, as strong as its oxygen is against
		/// MaxOxygenInCell.
		/// </summary>
		public void VisualizeSweepData(SweepDataType type, Color color){
			foreach(Cell cell in cellsOnMap){
				Sweep sweep=IsWalkable(cell) ? SweepAt(cell) : null;
				if(sweep==null){
					continue;
				}
				sweep.gameObject.SetActive(true);
				sweep.Color=new Color(color.r, color.g, color.b, Mathf.Clamp((float)cell.oxygen/MaxOxygenInCell, 0f, 1f));
			}
		}

		public void HideSweepData(){
			foreach(Cell cell in cellsOnMap){
				Sweep sweep=SweepAt(cell);
				if(sweep!=null){
					sweep.gameObject.SetActive(false);
				}
			}
		}

		private Sweep SweepAt(Cell cell){
			GameObject tile=Materializer.prefabsMap==null ? null : Materializer.prefabsMap[cell.x, cell.y];
			return tile==null ? null : tile.GetComponentInChildren<Sweep>(true);
		}
	}
}
