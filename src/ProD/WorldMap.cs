namespace ProD
{
	/// <summary>
	/// A grid of maps; the game builds a world of one.
	/// </summary>
	public class WorldMap
	{
		public int size_X;
		public int size_Y;
		public Map[,] maps;

		public WorldMap(int size_X, int size_Y){
			this.size_X=size_X;
			this.size_Y=size_Y;
			maps=new Map[size_X, size_Y];
		}

		/// <summary>
		/// The address offset by the sizes of the maps that come before this map in the world.
		/// </summary>
		public Address GetAddressWorldPosition(Map map, Address address){
			int x=address.x;
			int y=address.y;
			for(int i=0; i<map.addressOnWorldMap.x; i++){
				x+=maps[i, map.addressOnWorldMap.y].size_X;
			}
			for(int j=0; j<map.addressOnWorldMap.y; j++){
				y+=maps[map.addressOnWorldMap.x, j].size_Y;
			}
			return new Address(x, y);
		}
	}
}
