/*
 * Plain record for a tree: an integer type, a center point, and a height and a radius as floats.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class Tree
	{
		public Int32 Type;
		public Point Center;
		public Single Height;
		public Single Radius;
		
		public Tree ()
		{}
	}
}
