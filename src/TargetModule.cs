using UnityEngine;

// Модули на которые можно поставить курсор;
public enum TargetModule
{
	/// <summary>
	/// The numbers in the comments equal the implicit enum values, so keep declaration order.
	/// </summary>
	Chasis,		// 0
	Body,		// 1
	Hands,		// 2
	LeftHand,	// 3
	RightHand,  // 4
	Scanner,	// 5
	Guns,		// 6
    InternalModule // 7
}
