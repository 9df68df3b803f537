/*
 * Maps a monster's race and kind to the key of its animation group, and returns NONE for any
 * combination not listed.
 */
using Net.Galreto.Warbots.Model;

/// <summary>
/// Реализует проверку параметроов монстра на основании которых определется к какой группе относится монстр
/// </summary>
public class GetKeyAnimationObject
{
    public static enumKeyAnimationObject Get(AborigineRace aborigineRace, AborigineKind aborigineKind)
    {
        if (aborigineRace == AborigineRace.ШИСС)
        {
            // Only SOLDIER, TRANSPORT and TURRET have ШИСС keys; any other ШИСС kind falls through
            // to NONE.
            if (aborigineKind == AborigineKind.SOLDIER)
                return enumKeyAnimationObject.SHISS_SOLDIER;
            else if (aborigineKind == AborigineKind.TRANSPORT)
                return enumKeyAnimationObject.SHISS_TRANSPORT;
            else if (aborigineKind == AborigineKind.TURRET)
                return enumKeyAnimationObject.SHISS_TURRET;
           
        }else if (aborigineRace == AborigineRace.ГУМАНОИД)
        {
            // Pirate heavy bots share the plain heavy bot key, while the infection kind gets its
            // own key.
            if (aborigineKind == AborigineKind.HEAVY_BOT || aborigineKind == AborigineKind.PIRATE_HEAVY_BOT)
            {
                return enumKeyAnimationObject.HEAVY_BOT;
            }
            else if(aborigineKind == AborigineKind.HEAVY_BOT_INFECTION)
            {
                return enumKeyAnimationObject.HEAVY_BOT_INFECTION;
            }
        }
        return enumKeyAnimationObject.NONE;
    }
}
