// Stand-in for the SmartFox 2X client library: the value kinds of SFSObject/SFSArray and their binary form.
//
// Binary form (own design, shared by the client and the server stand-in), all numbers big-endian:
//   value  = kind byte, then its payload
//   NULL: none; BOOL: 1 byte (0/1); BYTE: 1 byte; SHORT: 2; INT: 4; LONG: 8; FLOAT: 4 (IEEE); DOUBLE: 8 (IEEE)
//   UTF_STRING: string; BYTE_ARRAY: int32 length + bytes; UTF_STRING_ARRAY: int32 count + strings
//   SFS_ARRAY: int32 count + values; SFS_OBJECT: int32 count + (string key, value) pairs
//   string = int32 byte length + UTF-8 bytes
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The library's SFSDataType also has bool, short, int, long, float and double array kinds, so
    /// its numbering from BYTE_ARRAY on differs from this one, and values of those kinds cannot be
    /// built with this stub.
    /// </summary>
    public enum SFSDataType : byte
    {
        NULL = 0,
        BOOL = 1,
        BYTE = 2,
        SHORT = 3,
        INT = 4,
        LONG = 5,
        FLOAT = 6,
        DOUBLE = 7,
        UTF_STRING = 8,
        BYTE_ARRAY = 9,
        UTF_STRING_ARRAY = 10,
        SFS_ARRAY = 11,
        SFS_OBJECT = 12
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = data == null ? SFSDataType.NULL : type;
            Data = data;
        }

        public SFSDataType Type { get; private set; }

        public object Data { get; private set; }

        // Numbers are converted between the numeric kinds; any other mismatch gives the default.
        public T As<T>()
        {
            if (Data is T)
                return (T)Data;
            if (Data is IConvertible && Data is not string && typeof(IConvertible).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(string))
                return (T)Convert.ChangeType(Data, typeof(T));
            return default(T);
        }
    }

    internal static class SFSBinary
    {
        public static byte[] ToBytes(SFSDataWrapper value)
        {
            var ms = new MemoryStream();
            Write(ms, value);
            return ms.ToArray();
        }

        public static SFSDataWrapper FromBytes(byte[] data)
        {
            int pos = 0;
            return Read(data, ref pos);
        }

        private static void WriteInt(Stream s, int v)
        {
            Span<byte> b = stackalloc byte[4];
            BinaryPrimitives.WriteInt32BigEndian(b, v);
            s.Write(b);
        }

        private static void WriteString(Stream s, string v)
        {
            byte[] b = Encoding.UTF8.GetBytes(v);
            WriteInt(s, b.Length);
            s.Write(b, 0, b.Length);
        }

        /// <summary>
        /// The library's serializer writes object and array counts, object keys and UTF strings
        /// with 16-bit lengths, where this stub writes 32-bit ones, so these bytes do not match
        /// what a SmartFox server or the library's client sends.
        /// </summary>
        private static void Write(Stream s, SFSDataWrapper w)
        {
            s.WriteByte((byte)w.Type);
            Span<byte> b = stackalloc byte[8];
            switch (w.Type)
            {
                case SFSDataType.NULL:
                    break;
                case SFSDataType.BOOL:
                    s.WriteByte((bool)w.Data ? (byte)1 : (byte)0);
                    break;
                case SFSDataType.BYTE:
                    s.WriteByte((byte)w.Data);
                    break;
                case SFSDataType.SHORT:
                    BinaryPrimitives.WriteInt16BigEndian(b, (short)w.Data);
                    s.Write(b.Slice(0, 2));
                    break;
                case SFSDataType.INT:
                    WriteInt(s, (int)w.Data);
                    break;
                case SFSDataType.LONG:
                    BinaryPrimitives.WriteInt64BigEndian(b, (long)w.Data);
                    s.Write(b);
                    break;
                case SFSDataType.FLOAT:
                    BinaryPrimitives.WriteSingleBigEndian(b, (float)w.Data);
                    s.Write(b.Slice(0, 4));
                    break;
                case SFSDataType.DOUBLE:
                    BinaryPrimitives.WriteDoubleBigEndian(b, (double)w.Data);
                    s.Write(b);
                    break;
                case SFSDataType.UTF_STRING:
                    WriteString(s, (string)w.Data);
                    break;
                case SFSDataType.BYTE_ARRAY:
                    byte[] bytes = ((ByteArray)w.Data).Bytes;
                    WriteInt(s, bytes.Length);
                    s.Write(bytes, 0, bytes.Length);
                    break;
                case SFSDataType.UTF_STRING_ARRAY:
                    string[] strings = (string[])w.Data;
                    WriteInt(s, strings.Length);
                    foreach (string str in strings)
                        WriteString(s, str ?? string.Empty);
                    break;
                case SFSDataType.SFS_ARRAY:
                    var arr = (ISFSArray)w.Data;
                    WriteInt(s, arr.Size());
                    for (int i = 0; i < arr.Size(); i++)
                        Write(s, arr.GetWrappedElementAt(i));
                    break;
                case SFSDataType.SFS_OBJECT:
                    var obj = (ISFSObject)w.Data;
                    string[] keys = obj.GetKeys();
                    WriteInt(s, keys.Length);
                    foreach (string key in keys)
                    {
                        WriteString(s, key);
                        Write(s, obj.GetData(key));
                    }
                    break;
            }
        }

        private static int ReadInt(byte[] d, ref int pos)
        {
            int v = BinaryPrimitives.ReadInt32BigEndian(d.AsSpan(pos, 4));
            pos += 4;
            return v;
        }

        private static string ReadString(byte[] d, ref int pos)
        {
            int len = ReadInt(d, ref pos);
            string v = Encoding.UTF8.GetString(d, pos, len);
            pos += len;
            return v;
        }

        private static SFSDataWrapper Read(byte[] d, ref int pos)
        {
            var type = (SFSDataType)d[pos++];
            object v;
            switch (type)
            {
                case SFSDataType.NULL:
                    v = null;
                    break;
                case SFSDataType.BOOL:
                    v = d[pos++] != 0;
                    break;
                case SFSDataType.BYTE:
                    v = d[pos++];
                    break;
                case SFSDataType.SHORT:
                    v = BinaryPrimitives.ReadInt16BigEndian(d.AsSpan(pos, 2));
                    pos += 2;
                    break;
                case SFSDataType.INT:
                    v = ReadInt(d, ref pos);
                    break;
                case SFSDataType.LONG:
                    v = BinaryPrimitives.ReadInt64BigEndian(d.AsSpan(pos, 8));
                    pos += 8;
                    break;
                case SFSDataType.FLOAT:
                    v = BinaryPrimitives.ReadSingleBigEndian(d.AsSpan(pos, 4));
                    pos += 4;
                    break;
                case SFSDataType.DOUBLE:
                    v = BinaryPrimitives.ReadDoubleBigEndian(d.AsSpan(pos, 8));
                    pos += 8;
                    break;
                case SFSDataType.UTF_STRING:
                    v = ReadString(d, ref pos);
                    break;
                case SFSDataType.BYTE_ARRAY:
                    int len = ReadInt(d, ref pos);
                    v = new ByteArray(d.AsSpan(pos, len).ToArray());
                    pos += len;
                    break;
                case SFSDataType.UTF_STRING_ARRAY:
                    var strings = new string[ReadInt(d, ref pos)];
                    for (int i = 0; i < strings.Length; i++)
                        strings[i] = ReadString(d, ref pos);
                    v = strings;
                    break;
                case SFSDataType.SFS_ARRAY:
                    var arr = new SFSArray();
                    int count = ReadInt(d, ref pos);
                    for (int i = 0; i < count; i++)
                        arr.Add(Read(d, ref pos));
                    v = arr;
                    break;
                case SFSDataType.SFS_OBJECT:
                    var obj = new SFSObject();
                    int n = ReadInt(d, ref pos);
                    for (int i = 0; i < n; i++)
                    {
                        string key = ReadString(d, ref pos);
                        obj.Put(key, Read(d, ref pos));
                    }
                    v = obj;
                    break;
                default:
                    throw new InvalidDataException("Unknown SFS data type " + (byte)type);
            }
            return new SFSDataWrapper(type, v);
        }
    }
}
