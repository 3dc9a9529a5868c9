/*
 * Holds a user's id, name and seconds since last seen; only the constructor sets them, and
 * findUsers returns arrays of them.
 */
namespace daldavel.XMLRouteClient{
	public class User{
		private string id=null;
		private string name=null;
		private long secondsSinceLastSeen=0;

		public User(string idin,string namein, long secin){
			id=idin;
			name = namein;
			secondsSinceLastSeen = secin;
		}
		public string getUserID(){
			return id;
		}
		public string getName(){
			return name;
		}
		public long getSecondsSinceLastSeen(){
			return this.secondsSinceLastSeen;
		}
	}
}
