/*
 * Fills a modal dialog with the stats of one warehouse item. Init shows the dialog and its mask
 * and replaces any earlier ModuleInfo instance under BasePoint with a fresh one from the prefab.
 * It then clears WbPanel and adds stat rows chosen by the module type, or impact rows for impacts.
 * Each Add method keeps a row counter that starts at 0 and grows by one per row added through
 * AddStat. It then hands the counter to AddResist, so the resistance rows continue the same
 * alternating background pattern. The Exit and OK buttons both only hide the dialog and mask.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class DetailDialogController : MonoBehaviour
{
    public GameObject Mask;

    public GameObject ExitButton;
    public GameObject OkButton;

    public GameObject BasePoint;
    public GameObject PrefabModuleInfo;
    /// <summary>
    /// Current ModuleInfo instance. It is destroyed and recreated on every Init, so only one exists
    /// at a time.
    /// </summary>
    private GameObject module;

    public GameObject PrefabModuleStatInfo;

    public WBPanel WbPanel;

    private void Awake()
    {
        // Registered in Awake so both buttons work before Start runs.
        UIEventListener.Get(ExitButton).onClick = OnExit;
        UIEventListener.Get(OkButton).onClick = OnExit;
    }

	void Start () {
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Activates or deactivates the dialog and its mask together.
    /// </summary>
    private void Show(bool isShow)
    {
        NGUITools.SetActive(gameObject, isShow);
        NGUITools.SetActive(Mask, isShow);
    }

    private void OnExit(GameObject go)
    {
        Show(false);
    }

    public void Init(WarehouseItem item)
    {
        // An item without an Instance returns before anything is shown, and this applies to
        // impacts too.
        if (item.Instance == null) return;

        Show(true);

        if (module != null)
        {
            // The old instance is destroyed before the new one is added under BasePoint.
            NGUITools.Destroy(module);
            module = null;
        }

        module = NGUITools.AddChild(BasePoint, PrefabModuleInfo);
        module.GetComponent<ModuleInfo>().Init(item, true);

        // The panel is initialised and emptied before rows are added, so rows from the previous
        // item do not remain.
        WbPanel.Init();
        WbPanel.Clear();

        if (!item.IsImpact)
        {
            // The static properties give the module type that picks the row builder. MINE shares
            // the gun rows, and SHIELD uses the internal-module rows. Any other type adds no rows,
            // which leaves the panel empty.
            StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(item.ModuleId);
            switch (part.ModuleType)
            {
                case ModuleType.BODY:
                    AddBody(item);
                    break;

                case ModuleType.CHASIS:
                    AddShasis(item);
                    break;

                case ModuleType.GUN:
                    AddGun(item);
                    break;

                case ModuleType.HAND:
                    AddHand(item);
                    break;

                case ModuleType.MINE:
                    AddGun(item);
                    break;

                case ModuleType.SCANNER:
                    AddScaner(item);
                    break;

                case ModuleType.SHIELD:
                    AddInternalModule(item);
                    break;

                default:
                    break;
            }

            // Non-impact items stop here, so the block below is reached only when item.IsImpact is
            // true.
            return;
        }
        if (item.IsImpact)
        {
            AddImpact(item);
        }
    }

    /// <summary>
    /// Adds seven rows in a fixed order with indices 0 to 6, taken from the impact's static
    /// properties. It adds no resistance rows.
    /// </summary>
    private void AddImpact(WarehouseItem module)
    {
        int countLineDetails = 0;
        StaticPropertiesItem.ImpactStaticProperty part = StaticPropertiesItem.GetImpact(module.ModuleId);

        AddStat(enumModuleStats.IMPACT_HEALTH, countLineDetails++, part.ChargeShield.ToString());
        AddStat(enumModuleStats.IMPACT_DAMAGE, countLineDetails++, part.NapalmDamag.ToString());
        AddStat(enumModuleStats.IMPACT_COOLDOWN, countLineDetails++, part.CoolDown.ToString());
        AddStat(enumModuleStats.IMPACT_DURATION, countLineDetails++, part.Duration.ToString());
        AddStat(enumModuleStats.ITEM_PER_WAREHOUSE_CELL, countLineDetails++, part.ItemPerWarehouseCell.ToString());
        AddStat(enumModuleStats.IMPACT_RADIUS, countLineDetails++, part.NapalmRadius.ToString());
        AddStat(enumModuleStats.IMPACT_PERIODICAL, countLineDetails++, part.Periodical.ToString());
    }

    private void AddBody(WarehouseItem module)
    {
        int countLineDetails = 0;
        StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(module.ModuleId);
        // The cast expects Instance to be a BodyModuleInstance, which holds because the module
        // type was BODY.
        BodyModuleInstance instnaceModule = (BodyModuleInstance) module.Instance;

        // Zero-valued optional stats add no row and do not advance the counter, so the row
        // backgrounds keep alternating without gaps.
        if (instnaceModule.Weight != 0)
        {
            AddStat(enumModuleStats.WEIGHT, countLineDetails++, instnaceModule.Weight.ToString());
        }
        AddStat(enumModuleStats.HEALTH, countLineDetails++, instnaceModule.HealthPoints.ToString());
        // Rotation speed is converted from radians to degrees before display. For example, 1.5 ×
        // Rad2Deg (about 57.2958) shows about 85.94.
        AddStat(enumModuleStats.ROTATION_BODY, countLineDetails++, (instnaceModule.BodyRotateSpeed * Mathf.Rad2Deg).ToString());

        if (instnaceModule.GeneratePower != 0)
        {
            AddStat(enumModuleStats.MAX_ENERGY, countLineDetails++, instnaceModule.GeneratePower.ToString());
        }

        if (instnaceModule.TeleportPower != 0)
        {
            AddStat(enumModuleStats.TELEPORT_POWER, countLineDetails++, instnaceModule.TeleportPower.ToString());
        }

        if (instnaceModule.MaxInternalModulesCount != 0)
        {
            AddStat(enumModuleStats.MAX_INTERNAL_MODULE, countLineDetails++, instnaceModule.MaxInternalModulesCount.ToString());
        }

        // Resistance rows start at the index after the last body row.
        AddResist(countLineDetails, instnaceModule.AttackResistence);
    }

    private void AddShasis(WarehouseItem module)
    {
        int countLineDetails = 0;
        StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(module.ModuleId);
        // Every chassis stat is optional, so a chassis with all zeros shows only its resistances,
        // starting at index 0.
        ChasisModuleInstance instnaceModule = (ChasisModuleInstance) module.Instance;

        if (instnaceModule.HealthPoints != 0)
        {
            AddStat(enumModuleStats.HEALTH, countLineDetails++, instnaceModule.HealthPoints.ToString());
        }

        if (instnaceModule.RoadSpeed != 0)
        {
            AddStat(enumModuleStats.SPEED, countLineDetails++, instnaceModule.RoadSpeed.ToString());
        }

        if (instnaceModule.LoadLimit != 0)
        {
            AddStat(enumModuleStats.CAPACITY_SHASI, countLineDetails++, instnaceModule.LoadLimit.ToString());
        }

        AddResist(countLineDetails, instnaceModule.AttackResistence);
    }

    private void AddHand(WarehouseItem module)
    {
        int countLineDetails = 0;

        StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(module.ModuleId);
        HandModuleInstance instnaceModule = (HandModuleInstance) module.Instance;
        // The number of hand positions is the length of LeftFixPositions, which must therefore be
        // non-null. The row is added even when the count is 0.
        int countHandPosition = instnaceModule.LeftFixPositions.Length;

        if (instnaceModule.Weight != 0)
        {
            AddStat(enumModuleStats.WEIGHT, countLineDetails++, instnaceModule.Weight.ToString());
        }

        if (instnaceModule.HealthPoints != 0)
        {
            AddStat(enumModuleStats.HEALTH, countLineDetails++, instnaceModule.HealthPoints.ToString());
        }


        AddStat(enumModuleStats.HAND_MAX_FIX_POSITION, countLineDetails++, countHandPosition.ToString());

        AddResist(countLineDetails, instnaceModule.AttackResistence);
    }

    private void AddScaner(WarehouseItem module)
    {
        int countLineDetails = 0;
        StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(module.ModuleId);
        ScannerModuleInstance instnaceModule = (ScannerModuleInstance) module.Instance;

        // Scanner weight, health and view range are always shown, even when zero.
        AddStat(enumModuleStats.WEIGHT, countLineDetails++, instnaceModule.Weight.ToString());
        AddStat(enumModuleStats.HEALTH, countLineDetails++, instnaceModule.HealthPoints.ToString());
        AddStat(enumModuleStats.VIEW_RANGE, countLineDetails++, instnaceModule.ViewRange.ToString());

        AddResist(countLineDetails, instnaceModule.AttackResistence);
    }

    private void AddInternalModule(WarehouseItem module)
    {
        int countLineDetails = 0;
        StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(module.ModuleId);
        ShieldModuleInstance instnaceModule = (ShieldModuleInstance) module.Instance;

        AddStat(enumModuleStats.SHIELD, countLineDetails++, instnaceModule.HealthPoints.ToString());
        // Absorb comes from the static properties, while shield health and power come from the
        // instance. Internal modules get no resistance rows.
        AddStat(enumModuleStats.INTERNAL_MODULE_SHIELD_ABSORB, countLineDetails++, part.Absorb.ToString());
        AddStat(enumModuleStats.INTERNAL_MODULE_ENERGY, countLineDetails++, instnaceModule.Power.ToString());
    }

    private void AddGun(WarehouseItem module)
    {
        int countLineDetails = 0;
        StaticPropertiesItem.ModuleStaticProperty part = StaticPropertiesItem.GetModule(module.ModuleId);
        GunModuleInstance instnaceModule = (GunModuleInstance) module.Instance;


        // Gun and mine rows read the static properties rather than the instance, apart from the
        // Traverse check further down. MaxDamage and RepairSpeed need values above zero, while the
        // other checks only need non-zero values.
        if (part.Weight != 0)
        {
            AddStat(enumModuleStats.WEIGHT, countLineDetails++, part.Weight.ToString());
        }


        if (part.InitHitPoints != 0)
        {
            AddStat(enumModuleStats.HEALTH, countLineDetails++, part.InitHitPoints.ToString());
        }

        if (part.MaxDamage > 0)
        {
            AddStat(enumModuleStats.MAX_DAMAGE, countLineDetails++, part.MaxDamage.ToString());
        }

        if (part.RepairSpeed > 0)
        {
            AddStat(enumModuleStats.REPAIR_SPEED, countLineDetails++, part.RepairSpeed.ToString());
        }

        if (part.Dispersion != 0)
        {
            var stat = part.Dispersion.ToString();
            // With a modifier, the row shows the effective value in green and the signed size of
            // the modifier in yellow, using NGUI colour tags. For example, Dispersion 5 with
            // effectiveDispersion -2 gives "[00FF00]3[FFFFFF] ([FFFF00] - 2[FFFFFF] )".
            if (part.effectiveDispersion != 0)
            {
                var symbol = part.effectiveDispersion < 0 ? "-" : "+";
                stat = string.Format(
                    "[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
                    part.Dispersion + part.effectiveDispersion, symbol, Mathf.Abs(part.effectiveDispersion));
            }

            AddStat(enumModuleStats.DISPERSION, countLineDetails++, stat);
        }

        // The attack distances are shown only when RepairSpeed is 0. They use the same modifier
        // formatting as dispersion.
        if (part.RepairSpeed == 0)
        {
            string stat01 = part.MinAttackDistance.ToString();
            if (part.effectiveMinAttackDistance != 0)
            {
                var symbol = part.effectiveMinAttackDistance < 0 ? "-" : "+";
                stat01 = string.Format(
                    "[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
                    part.MinAttackDistance + part.effectiveMinAttackDistance, symbol,
                    Mathf.Abs(part.effectiveMinAttackDistance));
            }

            string stat02 = part.MaxAttackDistance.ToString();
            if (part.effectiveMaxAttackDistance != 0)
            {
                var symbol = part.effectiveMaxAttackDistance < 0 ? "-" : "+";
                stat02 = string.Format(
                    "[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
                    part.MaxAttackDistance + part.effectiveMaxAttackDistance, symbol,
                    Mathf.Abs(part.effectiveMaxAttackDistance));
            }

            // The maximum distance row is added before the minimum row.
            AddStat(enumModuleStats.MAX_DISTANCE, countLineDetails++, stat02);
            AddStat(enumModuleStats.MIN_DISTANCE, countLineDetails++, stat01);
        }

        if (part.RateOfFire != 0)
        {
            var stat = part.RateOfFire.ToString();
            if (part.effectiveRateOfFire != 0)
            {
                var symbol = part.effectiveRateOfFire < 0 ? "-" : "+";
                stat = string.Format(
                    "[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
                    part.RateOfFire + part.effectiveRateOfFire, symbol, Mathf.Abs(part.effectiveRateOfFire));
            }

            AddStat(enumModuleStats.RATE_OF_FIRE, countLineDetails++, stat);
        }

        // The condition reads Traverse on the instance, while the value shown comes from the
        // static properties.
        if (instnaceModule.Traverse != 0)
        {
            var stat = part.Traverse.ToString();
            if (part.effectiveTraverse != 0)
            {
                var symbol = part.effectiveTraverse < 0 ? "-" : "+";
                stat = string.Format(
                    "[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )", part.Traverse + part.effectiveTraverse,
                    symbol, Mathf.Abs(part.effectiveTraverse));
            }

            AddStat(enumModuleStats.TRAVERSI, countLineDetails++, stat);
        }

        // Gun resistances come from the static properties, not from the instance.
        AddResist(countLineDetails, part.AttackResistence);
    }

    /// <summary>
    /// The index is passed by value and continues from the caller's count. Only resistance values
    /// above zero add a row, in the fixed order Низкотемпературный, Высокотемпературный,
    /// Кинетический, Химический.
    /// </summary>
    private void AddResist(int indexLastDetail, AttackResistence attackResistence)
    {
        if (attackResistence.Низкотемпературный > 0)
        {
            AddStat(enumModuleStats.COLD_RESISTANCE, indexLastDetail++, attackResistence.Низкотемпературный.ToString());
        }

        if (attackResistence.Высокотемпературный > 0)
        {
            AddStat(enumModuleStats.FIRE_RESISTANCE, indexLastDetail++, attackResistence.Высокотемпературный.ToString());
        }

        if (attackResistence.Кинетический > 0)
        {
            AddStat(enumModuleStats.PHYSIC_RESISTANCE, indexLastDetail++, attackResistence.Кинетический.ToString());
        }

        if (attackResistence.Химический > 0)
        {
            AddStat(enumModuleStats.POISON_RESISTANCE, indexLastDetail++, attackResistence.Химический.ToString());
        }
    }

    /// <summary>
    /// Keys passed to StatsIconXML to get each row's icon name and description text.
    /// </summary>
    public enum enumModuleStats
    {
        WEIGHT,
        HEALTH,
        TELEPORT_POWER,
        MAX_ENERGY,
        MAX_INTERNAL_MODULE,
        SHIELD,
        ROTATION_BODY,
        HAND_MAX_FIX_POSITION,
        INTERNAL_MODULE_ENERGY,
        MAX_DISTANCE,
        MIN_DISTANCE,
        SPEED,
        CAPACITY_SHASI,
        MAX_DAMAGE,
        REPAIR_SPEED,
        VIEW_RANGE,
        DISPERSION,
        TRAVERSI,
        RATE_OF_FIRE,
        COLD_RESISTANCE,
        FIRE_RESISTANCE,
        PHYSIC_RESISTANCE,
        POISON_RESISTANCE,
        ITEM_PER_WAREHOUSE_CELL,
        IMPACT_DAMAGE,
        IMPACT_RADIUS,
        IMPACT_PERIODICAL,
        IMPACT_HEALTH,
        IMPACT_DURATION,
        IMPACT_COOLDOWN,
        INTERNAL_MODULE_SHIELD_ABSORB,
    }

    private void AddStat(enumModuleStats enumModule, int index, string stats)
    {
        // Each row is a new prefab instance parented under WbPanel and then registered with it
        // through AddChild.
        GameObject modueInfo = NGUITools.AddChild(WbPanel.gameObject, PrefabModuleStatInfo);
        PrefabModuleStatInfoController prefabModuleStatInfoController =
            modueInfo.GetComponent<PrefabModuleStatInfoController>();
        // The background is shown only on odd indices. Index 0 gets a transparent background,
        // index 1 a visible one, and so on, which gives the alternating stripes.
        prefabModuleStatInfoController.Init(StatsIconXML.GetNameIcon(enumModule), !(index%2 == 0),
            StatsIconXML.GetDescription(enumModule), stats);
        // Every row is sized for a 520-unit width.
        prefabModuleStatInfoController.SetLengthPrefab(520);
        WbPanel.AddChild(modueInfo);
    }
}
