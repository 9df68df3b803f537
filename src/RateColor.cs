using UnityEngine;

// Цвета для указания рейтинга.
// WHITE - белый (цвет по-умолчанию), GREEN - зеленый, RED - красный, YELLOW - желтый.
public enum RateColor
{
    WHITE,
    GREEN,
    RED,
    YELLOW
}
