// Stand-in for the SmartFox 2X client library: ISFSArray/SFSArray, a list of typed values.
using System.Collections.Generic;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The library's ISFSArray also has members such as Contains, GetElementAt and RemoveElementAt,
    /// and typed array getters and adders such as GetIntArray and AddIntArray, which this stub
    /// lacks.
    /// </summary>
    public interface ISFSArray
    {
        int Size();
        int Count { get; }
        bool IsNull(int index);
        SFSDataWrapper GetWrappedElementAt(int index);
        void Add(SFSDataWrapper value);
        ByteArray ToBinary();

        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        string[] GetUtfStringArray(int index);
        ByteArray GetByteArray(int index);
        ISFSArray GetSFSArray(int index);
        ISFSObject GetSFSObject(int index);

        void AddNull();
        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddUtfStringArray(string[] val);
        void AddByteArray(ByteArray val);
        void AddSFSArray(ISFSArray val);
        void AddSFSObject(ISFSObject val);
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        public static ISFSArray NewFromBinaryData(ByteArray ba)
        {
            return (ISFSArray)SFSBinary.FromBytes(ba.Bytes).Data;
        }

        public ByteArray ToBinary()
        {
            return new ByteArray(SFSBinary.ToBytes(new SFSDataWrapper(SFSDataType.SFS_ARRAY, this)));
        }

        public int Size()
        {
            return data.Count;
        }

        public int Count
        {
            get { return data.Count; }
        }

        public bool IsNull(int index)
        {
            return data[index].Type == SFSDataType.NULL;
        }

        public SFSDataWrapper GetWrappedElementAt(int index)
        {
            return data[index];
        }

        public void Add(SFSDataWrapper value)
        {
            data.Add(value);
        }

        public bool GetBool(int index) { return data[index].As<bool>(); }
        public byte GetByte(int index) { return data[index].As<byte>(); }
        public short GetShort(int index) { return data[index].As<short>(); }
        public int GetInt(int index) { return data[index].As<int>(); }
        public long GetLong(int index) { return data[index].As<long>(); }
        public float GetFloat(int index) { return data[index].As<float>(); }
        public double GetDouble(int index) { return data[index].As<double>(); }
        public string GetUtfString(int index) { return data[index].As<string>(); }
        public string[] GetUtfStringArray(int index) { return data[index].As<string[]>(); }
        public ByteArray GetByteArray(int index) { return data[index].As<ByteArray>(); }
        public ISFSArray GetSFSArray(int index) { return data[index].As<ISFSArray>(); }
        public ISFSObject GetSFSObject(int index) { return data[index].As<ISFSObject>(); }

        public void AddNull() { Add(new SFSDataWrapper(SFSDataType.NULL, null)); }
        public void AddBool(bool val) { Add(new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void AddByte(byte val) { Add(new SFSDataWrapper(SFSDataType.BYTE, val)); }
        public void AddShort(short val) { Add(new SFSDataWrapper(SFSDataType.SHORT, val)); }
        public void AddInt(int val) { Add(new SFSDataWrapper(SFSDataType.INT, val)); }
        public void AddLong(long val) { Add(new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void AddFloat(float val) { Add(new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void AddDouble(double val) { Add(new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void AddUtfString(string val) { Add(new SFSDataWrapper(SFSDataType.UTF_STRING, val)); }
        public void AddUtfStringArray(string[] val) { Add(new SFSDataWrapper(SFSDataType.UTF_STRING_ARRAY, val)); }
        public void AddByteArray(ByteArray val) { Add(new SFSDataWrapper(SFSDataType.BYTE_ARRAY, val)); }
        public void AddSFSArray(ISFSArray val) { Add(new SFSDataWrapper(SFSDataType.SFS_ARRAY, val)); }
        public void AddSFSObject(ISFSObject val) { Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val)); }
    }
}
