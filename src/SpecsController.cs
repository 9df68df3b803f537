/*
 * Rebuilds a list of stat rows for a warehouse item. Init clears the table, and FillSpecs turns
 * the item's Instance into key/value pairs chosen by its runtime type. Each pair becomes a
 * SpecItemController row, and the table is then flagged to reposition. Keys are stat identifiers
 * that the rows localize, and values are formatted with Formatter.ToKString or ToString.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using System;
using System.Collections.Generic;
using Utils;

public class SpecsController : MonoBehaviour {
    public UITable Container;
    public GameObject SpecItemPrefab;

    public void Init(WarehouseItem item)
    {
        this.Clear();
        Dictionary<string, string> dict = FillSpecs(item);

        Log.Debug("specs for id = '{0}' count = {1}", item.Id, dict.Count);
        
        foreach (KeyValuePair<string, string> arg in dict)
	    {
            GameObject go = NGUITools.AddChild(Container.gameObject, SpecItemPrefab);
            SpecItemController specItem = go.GetComponent<SpecItemController>();
            specItem.Init(arg.Key, arg.Value);
	    }

        Container.repositionNow = true;
    }

    private Dictionary<string, string> FillSpecs(WarehouseItem item)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        object instance = item.Instance;

        // Impacts
        if (item.IsImpact)
        {
            // Among impacts only Napalm produces rows, and any other impact returns an empty list.
            // Duration and Period appear only when they have values.
            if (instance is Napalm)
            {
                Napalm napalm = (Napalm)instance;
                dict.Add("COOLDOWN", Formatter.ToKString(napalm.Cooldown));
                if (napalm.Duration.HasValue)
                {
                    dict.Add("DURATION", Formatter.ToKString(napalm.Duration.Value));
                }
                if (napalm.Period.HasValue)
                {
                    dict.Add("PERIOD", Formatter.ToKString(napalm.Period.Value));
                }
                dict.Add("DAMAGE_KIND", napalm.DamageKind.ToString());
                dict.Add("DAMAGE_MAX", Formatter.ToKString(napalm.Damage));
                dict.Add("RADIUS", Formatter.ToKString(napalm.Radius));
            }

            return dict;
        }

        AttackResistence res = null;

        // Body
        if (instance is BodyModuleInstance)
        {
            BodyModuleInstance body = (BodyModuleInstance)instance;
            // Each module type adds HP and WEIGHT, then its own extra stats.
            dict.Add("HP", Formatter.ToKString(body.HealthPoints));
            dict.Add("WEIGHT", Formatter.ToKString(body.Weight));
            res = body.AttackResistence;
        }

        // Chasis
        if (instance is ChasisModuleInstance)
        {
            ChasisModuleInstance chasis = (ChasisModuleInstance)instance;
            dict.Add("HP", Formatter.ToKString(chasis.HealthPoints));
            dict.Add("WEIGHT", Formatter.ToKString(chasis.Weight));
            dict.Add("CAPACITY", Formatter.ToKString(chasis.LoadLimit));
            res = chasis.AttackResistence;
        }

        // Gun
        if (instance is GunModuleInstance)
        {
            GunModuleInstance gun = (GunModuleInstance)instance;
            // The ИНЖЕНЕРНЫЙ gun type lists repair speed instead of combat stats. Type is read
            // with .Value, as are Dispersion and DamageKind for other guns, so each must be set or
            // the call throws.
            if (gun.Type.Value == GunType.ИНЖЕНЕРНЫЙ)
            {
                dict.Add("HP", Formatter.ToKString(gun.HealthPoints));
                dict.Add("WEIGHT", Formatter.ToKString(gun.Weight));
                dict.Add("REPAIR_SPEED", Formatter.ToKString(gun.RepairSpeed));
            }
            else
            {
                dict.Add("HP", Formatter.ToKString(gun.HealthPoints));
                dict.Add("WEIGHT", Formatter.ToKString(gun.Weight));
                dict.Add("DAMAGE_MAX", Formatter.ToKString(gun.MaxDamage));
                dict.Add("DISPERSION", Formatter.ToKString(gun.Dispersion.Value));
                dict.Add("DAMAGE_KIND", gun.DamageKind.Value.ToString());
                dict.Add("RATE_OF_FIRE", gun.RateOfFire.ToString());
                dict.Add("TRAVERSE", gun.Traverse.ToString());
            }
            res = gun.AttackResistence;
        }

        // Hand
        if (instance is HandModuleInstance)
        {
            HandModuleInstance hand = (HandModuleInstance)instance;
            dict.Add("HP", Formatter.ToKString(hand.HealthPoints));
            dict.Add("WEIGHT", Formatter.ToKString(hand.Weight));
            res = hand.AttackResistence;
        }

        // Scanner
        if (instance is ScannerModuleInstance)
        {
            ScannerModuleInstance scanner = (ScannerModuleInstance)instance;
            dict.Add("HP", Formatter.ToKString(scanner.HealthPoints));
            dict.Add("WEIGHT", Formatter.ToKString(scanner.Weight));
            dict.Add("VIEW_RANGE", scanner.ViewRange.ToString());
            res = scanner.AttackResistence;
        }

        return dict;
    }

    private void Clear()
    {
        for (int i = 0; i < Container.transform.childCount; i++)
        {
            Transform childObject = Container.transform.GetChild(i);
 
            // Destroy takes effect at the end of the frame, so the child count stays fixed through
            // the loop.
            Destroy(childObject.gameObject);
        }
        Container.repositionNow = true;
    }
}
