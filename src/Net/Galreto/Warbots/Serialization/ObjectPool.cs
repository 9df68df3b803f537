namespace Net.Galreto.Warbots.Serialization
{
    /// <summary>
    /// Hands out the objects that the transformers fill. Callers keep what they decode (list
    /// entries, states, diffs) and never give it back, so no object can be known to be free:
    /// every Get returns a new instance, and a list never holds one object twice.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        public ObjectPool(int size)
        {
        }

        public T Get()
        {
            return new T();
        }
    }
}
