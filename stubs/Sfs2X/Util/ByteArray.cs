// Stand-in for the SmartFox 2X client library: Sfs2X.Util.ByteArray, a holder of raw bytes.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public ByteArray()
        {
            Bytes = new byte[0];
        }

        public ByteArray(byte[] buf)
        {
            Bytes = buf ?? new byte[0];
        }

        public byte[] Bytes { get; set; }

        public int Length
        {
            get { return Bytes.Length; }
        }
    }
}
