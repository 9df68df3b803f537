/*
 * Shows a robot's stat panel: Start registers nine stat rows in the NewSpecs widget, and Init
 * fills them from a WarbotInfo by the same string keys. Per-key differences can be overlaid with
 * ShowDiff and removed with HideDiffs.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class ConstructorSpecsController : MonoBehaviour {


    public UILabel Title;

    public NewSpecs Specs;
    public UILabel Cryo;
    public UILabel ArmorPiercing;
    public UILabel HighTemperature;
    public UILabel HighExplosive;
    public UILabel Chemical;
    public UILabel Laser;

    public void Start()
    {
        this.InitSpecs();
    }

    public void Init(WarbotInfo info)
    {
        this.Title.text = info.Name;

        // Keys must match the first argument given to AddItem in InitSpecs, e.g. "DAMAGE MAX", not
        // the second argument "DAMGE_MAX".
        Specs.SetValue("HP", info.Hp);
        Specs.SetValue("SPEED", info.RoadSpeed);
        Specs.SetValue("DAMAGE MAX", info.MaxDamage);
        Specs.SetValue("WEIGHT", info.Weight);
        Specs.SetValue("LOADLIMIT", info.LoadLimit);
        Specs.SetValue("SHIELD", info.Shield);
        Specs.SetValue("FIRE RANGE MAX", info.MaxAttackDistance);
        Specs.SetValue("FIRE RANGE MIN", info.MinAttackDistance);
        Specs.SetValue("VIEW RANGE", info.ViewRange);
    }

    public void HideDiffs()
    {
        this.Specs.HideDiffs();
    }

    public void ShowDiff(string key, long diff)
    {
        this.Specs.SetDiff(key, diff);
    }

    private void InitSpecs()
    {
        Specs.Clear();

        // Every row is created with the same 100, 100 and false arguments; only the two string
        // arguments differ between rows.
        Specs.AddItem("HP", "HP", 100, 100, false);
        Specs.AddItem("SPEED", "SPEED", 100, 100, false);
        Specs.AddItem("DAMAGE MAX", "DAMGE_MAX", 100, 100, false);
        Specs.AddItem("WEIGHT", "WEIGHT", 100, 100, false);
        Specs.AddItem("LOADLIMIT", "CAPACITY", 100, 100, false);
        Specs.AddItem("SHIELD", "SHIELD", 100, 100, false);
        Specs.AddItem("FIRE RANGE MAX", "FIRING_RANGE_MAX", 100, 100, false);
        Specs.AddItem("FIRE RANGE MIN", "FIRING_RANGE_MIN", 100, 100, false);
        Specs.AddItem("VIEW RANGE", "VIEW_RANGE", 100, 100, false);
        Specs.Configure(462);
    }
}
