/*
 * Callback that delivers a mission map with its region, id, starting constructions and water
 * level.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionMapListener
	{
		void OnGetMap(EnvMap map, MapRegionType region, string mapId, List<ConstructionStartState> constructions, int waterLevel);
	}
}
