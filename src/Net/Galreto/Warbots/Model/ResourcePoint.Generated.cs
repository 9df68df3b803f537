using SmartFoxClientAPI.Data;
using Net.Galreto.Warbots.Serialization;
using System;

namespace Net.Galreto.Warbots.Model {
    public class ResourcePointObject {
        public FloatCoord Position;
        public ResourceType? Type;
        public int Capacity;
        /// <summary>
        /// LocalId is a byte, so it ranges from 0 to 255.
        /// </summary>
        public byte LocalId;
    }
}
