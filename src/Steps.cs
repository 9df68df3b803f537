using UnityEngine;

/// <summary>
/// Bot assembly stages in order; None is 0.
/// </summary>
public enum Steps
{         
    None = 0,

    // Этап выбора шасси бота.
    Chasis = 1,
	
	// Этап выбора корпуса бота.
	Body = 2,
	
	// Этап выбора рук бота.
    Hands = 3,
    
    // Этап выбора оружия бота.
    Guns = 4
};
