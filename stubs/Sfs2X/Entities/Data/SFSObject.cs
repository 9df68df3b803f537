// Stand-in for the SmartFox 2X client library: ISFSObject/SFSObject, a map of typed values.
// A missing key reads as the kind's default (0, false, null).
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The library's ISFSObject also has typed array members such as GetIntArray, PutIntArray,
    /// GetBoolArray and PutBoolArray, and GetDump, which this stub lacks.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        string[] GetKeys();
        int Size();
        void RemoveElement(string key);
        SFSDataWrapper GetData(string key);
        void Put(string key, SFSDataWrapper value);
        ByteArray ToBinary();

        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        string[] GetUtfStringArray(string key);
        ByteArray GetByteArray(string key);
        ISFSArray GetSFSArray(string key);
        ISFSObject GetSFSObject(string key);

        void PutNull(string key);
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutShort(string key, short val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutUtfStringArray(string key, string[] val);
        void PutByteArray(string key, ByteArray val);
        void PutSFSArray(string key, ISFSArray val);
        void PutSFSObject(string key, ISFSObject val);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public static ISFSObject NewFromBinaryData(ByteArray ba)
        {
            return (ISFSObject)SFSBinary.FromBytes(ba.Bytes).Data;
        }

        public ByteArray ToBinary()
        {
            return new ByteArray(SFSBinary.ToBytes(new SFSDataWrapper(SFSDataType.SFS_OBJECT, this)));
        }

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        public bool IsNull(string key)
        {
            SFSDataWrapper w;
            return !data.TryGetValue(key, out w) || w.Type == SFSDataType.NULL;
        }

        public string[] GetKeys()
        {
            return data.Keys.ToArray();
        }

        public int Size()
        {
            return data.Count;
        }

        public void RemoveElement(string key)
        {
            data.Remove(key);
        }

        public SFSDataWrapper GetData(string key)
        {
            SFSDataWrapper w;
            return data.TryGetValue(key, out w) ? w : null;
        }

        public void Put(string key, SFSDataWrapper value)
        {
            data[key] = value;
        }

        private T Get<T>(string key)
        {
            SFSDataWrapper w;
            return data.TryGetValue(key, out w) ? w.As<T>() : default(T);
        }

        public bool GetBool(string key) { return Get<bool>(key); }
        public byte GetByte(string key) { return Get<byte>(key); }
        public short GetShort(string key) { return Get<short>(key); }
        public int GetInt(string key) { return Get<int>(key); }
        public long GetLong(string key) { return Get<long>(key); }
        public float GetFloat(string key) { return Get<float>(key); }
        public double GetDouble(string key) { return Get<double>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }
        public ByteArray GetByteArray(string key) { return Get<ByteArray>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }

        public void PutNull(string key) { Put(key, new SFSDataWrapper(SFSDataType.NULL, null)); }
        public void PutBool(string key, bool val) { Put(key, new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void PutByte(string key, byte val) { Put(key, new SFSDataWrapper(SFSDataType.BYTE, val)); }
        public void PutShort(string key, short val) { Put(key, new SFSDataWrapper(SFSDataType.SHORT, val)); }
        public void PutInt(string key, int val) { Put(key, new SFSDataWrapper(SFSDataType.INT, val)); }
        public void PutLong(string key, long val) { Put(key, new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void PutFloat(string key, float val) { Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void PutDouble(string key, double val) { Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void PutUtfString(string key, string val) { Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING, val)); }
        public void PutUtfStringArray(string key, string[] val) { Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING_ARRAY, val)); }
        public void PutByteArray(string key, ByteArray val) { Put(key, new SFSDataWrapper(SFSDataType.BYTE_ARRAY, val)); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, new SFSDataWrapper(SFSDataType.SFS_ARRAY, val)); }
        public void PutSFSObject(string key, ISFSObject val) { Put(key, new SFSDataWrapper(SFSDataType.SFS_OBJECT, val)); }
    }
}
