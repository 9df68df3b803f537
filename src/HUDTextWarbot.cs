using UnityEngine;

/// <summary>
/// The robot's HUD: floating damage numbers, name, health and shield bars and side colour, all
/// from HUDText; it exists as a separate component type for the robot prefab.
/// </summary>
public class HUDTextWarbot : HUDText
{
}
