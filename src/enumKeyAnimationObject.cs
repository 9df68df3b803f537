/*
 * Keys for animated object kinds, with zero meaning none.
 */
using UnityEngine;

public enum enumKeyAnimationObject
{
    NONE = 0,
    SHISS_SOLDIER = 1,
    SHISS_TRANSPORT = 2,
    SHISS_TURRET = 3,
    HEAVY_BOT = 4,
    HEAVY_BOT_INFECTION = 5
}
