/*
 * Lists animation states with fixed numeric values, zero meaning none.
 */
using UnityEngine;

namespace AnimationManager
{
	public enum AnimationTypes
	{
		None = 0,
		Idle = 1,
		Move = 2,
		Base_attack = 3,
		Alt_attack = 4,
		Death = 5,
		Hit = 6,
		Hit2 =7,
		Appear = 8,
		Corpse = 9,
		Arrive = 10
			
	}
}
