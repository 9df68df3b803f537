/*
 * Holds a triangle as a list of points; its transformer writes at most three of them.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class Triangle
	{
		public List<Point> Points;
		
		public Triangle ()
		{}
	}
}
