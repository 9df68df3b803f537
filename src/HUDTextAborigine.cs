/*
 * HUDText subclass that declares no members of its own.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class HUDTextAborigine : HUDText
{
}
