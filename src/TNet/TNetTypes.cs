/*
 * Shared networking types: a cached reflected method with its target and parameters, a buffer
 * paired with an IP endpoint, binary and data-node serialization contracts, and the set of message
 * targets.
 */
namespace TNet
{
	public struct CachedFunc
	{
		public byte id;
		public object obj;
		public System.Reflection.MethodInfo func;
		public System.Reflection.ParameterInfo[] parameters;
	}

	public struct Datagram
	{
		public Buffer buffer;
		public System.Net.IPEndPoint ip;
	}

	public interface IBinarySerializable
	{
		void Serialize(System.IO.BinaryWriter writer);
		void Deserialize(System.IO.BinaryReader reader);
	}

	public interface IDataNodeSerializable
	{
		void Serialize(DataNode node);
		void Deserialize(DataNode node);
	}

	public enum Target
	{
		All = 0,
		AllSaved = 1,
		Others = 2,
		OthersSaved = 3,
		Host = 4,
		Broadcast = 5,
		Admin = 6,
	}
}
