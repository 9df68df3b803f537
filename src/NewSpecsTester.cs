/*
 * Clears a NewSpecs table on start, then fills it with nine sample rows. Every row has value and
 * diff 100, and whether the diff shows alternates from row to row. LW is applied as the line width
 * last.
 */
using UnityEngine;

public class NewSpecsTester : MonoBehaviour
{
    // спецификация 
    public NewSpecs Specs;
    // ширина строки
    public int LW;
	// Use this for initialization
    private void Start()
    {
        Specs.Clear();
        Specs.AddItem("HP", "HP", 100, 100, false);
        Specs.AddItem("SPEED", "СКОРОСТЬ", 100, 100, true);
        Specs.AddItem("DAMAGE MAX", "УРОН MAX", 100, 100, false);
        Specs.AddItem("WEIGHT", "МАССА", 100, 100, true);
        Specs.AddItem("LOADLIMIT", "ГРУЗОПОДЪЕМНОСТЬ", 100, 100, false);
        Specs.AddItem("SHIELD", "ЩИТ", 100, 100, true);
        Specs.AddItem("FIRE RANGE MAX", "ДАЛЬНОСТЬ СТРЕЛЬБЫ MAX", 100, 100, false);
        Specs.AddItem("FIRE RANGE MIN", "ДАЛЬНОСТЬ СТРЕЛЬБЫ MIN", 100, 100, true);        
        Specs.AddItem("VIEW RANGE", "РАДИУС ОБЗОРА", 100, 100, false);
        // Configure comes after the rows are added so that LW reaches each row already created,
        // because Configure skips the per-row loop when the table is empty.
        Specs.Configure(LW);
}
}
