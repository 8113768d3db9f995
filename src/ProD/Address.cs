namespace ProD
{
	/// <summary>
	/// A position on a map. Two addresses are equal when x and y are; either may be null.
	/// </summary>
	public class Address
	{
		public int x;
		public int y;

		public Address(int x, int y){
			this.x=x;
			this.y=y;
		}

		public static bool operator ==(Address a, Address b){
			if(ReferenceEquals(a, b)){
				return true;
			}
			if(ReferenceEquals(a, null) || ReferenceEquals(b, null)){
				return false;
			}
			return a.x==b.x && a.y==b.y;
		}

		public static bool operator !=(Address a, Address b){
			return !(a==b);
		}

		public override bool Equals(object obj){
			return this==(obj as Address);
		}

		public override int GetHashCode(){
			return x*397^y;
		}

		public override string ToString(){
			return "("+x+", "+y+")";
		}
	}
}
