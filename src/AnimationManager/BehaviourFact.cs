/*
 * Maps each listed enumKeyAnimationObject key to the animation behaviour type used for it. The
 * static constructor fills the map once, before the class is first used, and keys not listed have
 * no entry.
 */
using System;
using System.Collections.Generic;

namespace AnimationManager
{
	public class BehaviourFact
	{
		public static Dictionary<enumKeyAnimationObject, Type> BahaviourMap;

		static BehaviourFact()
		{
			Dictionary<enumKeyAnimationObject, Type> _map = new Dictionary<enumKeyAnimationObject, Type>();
			_map.Add(enumKeyAnimationObject.SHISS_SOLDIER, typeof(CommonAborigine));
			_map.Add(enumKeyAnimationObject.SHISS_TRANSPORT, typeof(ShissTransport));
			_map.Add(enumKeyAnimationObject.SHISS_TURRET, typeof(ShissTurret));
		    _map.Add(enumKeyAnimationObject.HEAVY_BOT, typeof(HeavyBot));
		    _map.Add(enumKeyAnimationObject.HEAVY_BOT_INFECTION, typeof(HeavyBotInfection));

			BahaviourMap = _map;
		}
	}
}
