namespace ProD
{
	/// <summary>
	/// One square of a map: its type ("Path", "Wall", "Abyss", "Door"), how much it blocks light,
	/// what the player has seen of it and the oxygen it holds.
	/// </summary>
	public class Cell
	{
		public int x;
		public int y;
		public Address address;
		public string type;
		public bool memorized; // seen at least once
		public bool inSight; // lit by the player's field of view this turn
		public bool illuminated; // lit by a game event
		public int oxygen;

		public Cell(int x, int y, string type){
			this.x=x;
			this.y=y;
			this.type=type;
			address=new Address(x, y);
		}

		/// <summary>
		/// 1 blocks the field of view, 0 lets it through.
		/// </summary>
		public float resistance { get; private set; }

		public void SetResistance(float value){
			resistance=value;
		}
	}
}
