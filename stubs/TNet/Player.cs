// Stands in for TNet's Player: a connected player's ID, name and data.
namespace TNet
{
    public class Player
    {
        public int id;
        public string name = "Guest";
        public object data;

        public Player() { }
        public Player(int id, string name) { this.id = id; this.name = name; }
    }
}
