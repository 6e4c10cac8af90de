using System.IO;
using System.Collections.Generic;
using TNet;

/// <summary>
/// Additions to objects that allow for easy data communication.
/// </summary>

static public class BinaryExtensions
{
	/// <summary>
	/// One cached array per length from 0 to 255, shared by every caller of every method below.
	/// </summary>
	static Dictionary<byte, object[]> mTemp = new Dictionary<byte, object[]>();

	/// <summary>
	/// Get a temporary reusable buffer of the specified size. NOT thread-safe.
	/// </summary>

	static object[] GetTempBuffer (int count)
	{
		// Sizes outside the cache get a fresh array. A negative size throws OverflowException.
		if (count < 0 || count > byte.MaxValue) return new object[count];

		object[] buffer;

		if (!mTemp.TryGetValue((byte)count, out buffer))
		{
			buffer = new object[count];
			mTemp[(byte)count] = buffer;
		}
		return buffer;
	}

	/// <summary>
	/// Read an array length from the reader, making sure it is not negative and not larger than the remaining data.
	/// </summary>

	static int ReadCount (BinaryReader reader)
	{
		int count = Serialization.ReadInt(reader);
		if (count < 0) throw new InvalidDataException("Invalid array length: " + count);
		Stream stream = reader.BaseStream;
		// Each element takes at least one byte, so a count larger than the remaining bytes can't
		// be valid. Non-seekable streams skip this check.
		if (stream != null && stream.CanSeek && count > stream.Length - stream.Position)
			throw new InvalidDataException("Invalid array length: " + count);
		return count;
	}
	
	/// <summary>
	/// Write the specified array of objects, writing the length of the array followed by all the array's contents.
	/// </summary>

	static public void WriteArray (this BinaryWriter bw, params object[] objs)
	{
		Serialization.WriteInt(bw, objs.Length);
		
		if (objs.Length == 0) return;
		
		for (int i = 0, imax = objs.Length; i < imax; ++i)
			Serialization.WriteObject(bw, objs[i]);
	}
	
	/// <summary>
	/// Read an array of objects from the reader.
	/// NOTE: This function uses a reference buffer that gets reused on multiple calls, so be sure to store the objects in this array before calling this function again.
	/// </summary>

	static public object[] ReadArray (this BinaryReader reader)
	{
		int count = ReadCount(reader);
		// An empty array is read back as null, not as a zero-length array.
		if (count == 0) return null;
		object[] parameters = GetTempBuffer(count);

		for (int i = 0; i < count; ++i)
			parameters[i] = Serialization.ReadObject(reader);
		return parameters;
	}

	/// <summary>
	/// NOTE: This function uses a reference buffer that gets reused on multiple calls, so be sure to store the objects in this array before calling this function again.
	/// </summary>

	static public object[] ReadArray (this BinaryReader reader, object obj)
	{
		// One extra slot for obj. A stored count of 3 gives a 4-slot buffer.
		int count = ReadCount(reader) + 1;
		object[] parameters = GetTempBuffer(count);
		parameters[0] = obj;
		for (int i = 1; i < count; ++i) parameters[i] = Serialization.ReadObject(reader);
		return parameters;
	}

	/// <summary>
	/// NOTE: This function uses a reference buffer that gets reused on multiple calls, so be sure to store the objects in this array before calling this function again.
	/// </summary>

	static public object[] CombineArrays (object obj, params object[] objs)
	{
		int imax = objs.Length;
		// The same buffer ReadArray returns for this length, so the next call of either method
		// overwrites it.
		object[] parameters = GetTempBuffer(imax + 1);
		parameters[0] = obj;
		for (int i = 0; i < imax; ++i) parameters[i + 1] = objs[i];
		return parameters;
	}
}
