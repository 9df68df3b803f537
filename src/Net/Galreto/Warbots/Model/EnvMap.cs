/*
 * Describes a map: its size, lighting id, rotation, placed objects, warbot checkpoints, and a tile
 * grid with its own dimensions.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class EnvMap
    {
        public int XSize;
        public int YSize; 
        public string LightsId;

        public float Rotate;
        public List<DesignedObject> DesignedObjects;
        public List<CheckPoint> WarbotsCheckPoints;

        public int TilesMapSizeX; 
        public int TilesMapSizeY;
        public List<Tile> Tiles;
    }
}
