/*
 * Plain record for one tile: a file name, a rotation and an optional reflection direction.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class Tile
	{
		public String FileName;
		public Int16 Rotate;
		public TileReflectDirection? ReflectDirection;
		
		public Tile ()
		{}
	}
}
