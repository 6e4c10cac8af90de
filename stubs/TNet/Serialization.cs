// Stands in for TNet's Serialization: the compact int and the tagged object forms that
// BinaryExtensions writes and reads (the value types the game's RFCs carry).
using System.IO;
using UnityEngine;

namespace TNet
{
    public static class Serialization
    {
        public static void WriteInt(this BinaryWriter bw, int val) { bw.Write7BitEncodedInt(val); }

        public static int ReadInt(this BinaryReader reader) { return reader.Read7BitEncodedInt(); }

        public static void WriteObject(this BinaryWriter bw, object obj)
        {
            switch (obj)
            {
                case null: bw.Write((byte)0); break;
                case bool v: bw.Write((byte)1); bw.Write(v); break;
                case byte v: bw.Write((byte)2); bw.Write(v); break;
                case int v: bw.Write((byte)3); bw.Write(v); break;
                case long v: bw.Write((byte)4); bw.Write(v); break;
                case float v: bw.Write((byte)5); bw.Write(v); break;
                case double v: bw.Write((byte)6); bw.Write(v); break;
                case string v: bw.Write((byte)7); bw.Write(v); break;
                case Vector2 v: bw.Write((byte)8); bw.Write(v.x); bw.Write(v.y); break;
                case Vector3 v: bw.Write((byte)9); bw.Write(v.x); bw.Write(v.y); bw.Write(v.z); break;
                case Quaternion v: bw.Write((byte)10); bw.Write(v.x); bw.Write(v.y); bw.Write(v.z); bw.Write(v.w); break;
                case Color v: bw.Write((byte)11); bw.Write(v.r); bw.Write(v.g); bw.Write(v.b); bw.Write(v.a); break;
                case byte[] v: bw.Write((byte)12); bw.WriteInt(v.Length); bw.Write(v); break;
                case IBinarySerializable v:
                    bw.Write((byte)13);
                    bw.Write(v.GetType().AssemblyQualifiedName);
                    v.Serialize(bw);
                    break;
                // Other types throw in this stub; TNet itself writes further kinds of object
                // instead of failing.
                default: throw new System.NotSupportedException("Serialization: can't write a " + obj.GetType());
            }
        }

        public static object ReadObject(this BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0: return null;
                case 1: return reader.ReadBoolean();
                case 2: return reader.ReadByte();
                case 3: return reader.ReadInt32();
                case 4: return reader.ReadInt64();
                case 5: return reader.ReadSingle();
                case 6: return reader.ReadDouble();
                case 7: return reader.ReadString();
                case 8: return new Vector2(reader.ReadSingle(), reader.ReadSingle());
                case 9: return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                case 10: return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                case 11: return new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                case 12: return reader.ReadBytes(reader.ReadInt());
                case 13:
                    IBinarySerializable obj = (IBinarySerializable)System.Activator.CreateInstance(System.Type.GetType(reader.ReadString(), true));
                    obj.Deserialize(reader);
                    return obj;
                default: throw new InvalidDataException("Serialization: unknown type " + type);
            }
        }
    }
}
