/*
 * A mission restriction: an optional restriction type and one free-form string parameter.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionRestriction
	{
		public MissionRestrictionType? Type;
		public string Param;
	}
}
