/*
 * Holds a Cell reference on a Unity object through a read-write property.
 */
using UnityEngine;

namespace ProD
{
	public class CellManager:MonoBehaviour
	{
		private Cell _Cell;
		
		public Cell cell{
			get{return _Cell;} 
			set{_Cell = value;} 
		}
	}
}
