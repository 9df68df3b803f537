namespace Net.Galreto.Warbots.Serialization
{
    /// <summary>
    /// A ring of count buffers of arraySize bytes, handed out in turn and not cleared: a buffer
    /// is valid until count more Get calls have been made.
    /// </summary>
    public class ByteArrayPool
    {
        private readonly byte[][] _arrays;
        private readonly int _arraySize;
        private int _next;

        public ByteArrayPool(int arraySize, int count)
        {
            _arraySize = arraySize;
            _arrays = new byte[count][];
        }

        public byte[] Get()
        {
            byte[] array = _arrays[_next] ?? (_arrays[_next] = new byte[_arraySize]);
            _next = (_next + 1) % _arrays.Length;
            return array;
        }
    }
}
