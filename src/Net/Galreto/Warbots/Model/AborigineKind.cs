/*
 * Lists 37 aborigine kinds, SOLDIER at 0 through the last at 36; several bases also have _MID and
 * _BIG variants.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum AborigineKind
	{
		SOLDIER,
		SCOUT,
		SUPPORT,
		TUN,
		BRAHUS,
		MENOS,
		KHENAD,
		SINER,
		COMMANDER,
		TRANSPORT,
		TURRET,
		TANK,
		PROTOSHISS,
		GEKTOSHISS,
		WOUNDED_SOLDIER,
		ETUN,
		EKZOSKELET_1,
		WOUNDED_EKZOSKELET_1,
		MENOS_MID,
		MENOS_BIG,
		TUN_MID,
		TUN_BIG,
		BRAHUS_MID,
		BRAHUS_BIG,
		KHENAD_MID,
		KHENAD_BIG,
		HEAVY_BOT,
		HEAVY_BOT_INFECTION,
		PIRATE_EKZOSKELET,
		PIRATE_HEAVY_BOT,
		MOLE,
		MOLE_BIG,
		DRAGONFLY,
		DRAGONFLY_MID,
		DRAGONFLY_BIG,
		GORG,
		/// <summary>
		/// Last member, value 36; new kinds added after it leave every existing value unchanged.
		/// </summary>
		Альпинист
	}
}
