/*
 * Builds the stat rows of a module's detail panel. Init empties the panel, stops early for
 * impacts, looks up the module's static properties by ModuleId and picks an Add method by module
 * type. Each Add method writes its own set of stats through AddStat and then passes its running
 * row index to AddResist for the resistance rows. The index is threaded through these calls so
 * that row styling alternates across the whole list, resistances included. Mines use the gun
 * layout, shields use the internal-module layout, and other module types get no rows.
 */
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.ModelExt;
using UnityEngine;

/*
 * Контроллер описания характеристик схемы
 */
public class SchemeSpecsController : MonoBehaviour {

	public GameObject Background;
	public WBPanel WbPanel;
	public GameObject PrefabModuleStatInfo;

	public void Clear()
    {
		WbPanel.Clear();
	}

	public void Init(WarehouseItem item)
    {
		// The panel is emptied before anything else, so an impact or an unhandled type leaves it
		// blank instead of showing the previous item's rows.
		Clear();
		WbPanel.Init();
		WbPanel.Clear();

		if (item.IsImpact)
		{
			return;
		}

		var module = StaticPropertiesItem.GetModule(item.ModuleId);

		switch (module.ModuleType)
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
		}
	}

	/// <summary>
	/// Health and rotation are always listed, while weight, generator power, teleport power and
	/// internal-module slots appear only when non-zero. For example, with zero weight and zero
	/// teleport power, the rows are health 0, rotation 1, energy 2 and slots 3, and the resistances
	/// start at 4.
	/// </summary>
	private void AddBody(WarehouseItem module)
	{
		int index = 0;

		var moduleInfo = StaticPropertiesItem.GetModule(module.ModuleId);

		if (moduleInfo.Weight != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.WEIGHT, index++, moduleInfo.Weight.ToString());
		}

		AddStat(DetailDialogController.enumModuleStats.HEALTH, index++, moduleInfo.InitHitPoints.ToString());
		// Rotation speed is stored in radians and shown in degrees: Mathf.Rad2Deg is 180/π, so 0.5
		// becomes about 28.6.
		AddStat(DetailDialogController.enumModuleStats.ROTATION_BODY, index++, (moduleInfo.BodyRotateSpeed * Mathf.Rad2Deg).ToString());

		if (moduleInfo.GeneratorPower != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.MAX_ENERGY, index++, moduleInfo.GeneratorPower.ToString());
		}

		if (moduleInfo.TeleportPower != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.TELEPORT_POWER, index++, moduleInfo.TeleportPower.ToString());
		}

		if (moduleInfo.MaxInternalModulesCount != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.MAX_INTERNAL_MODULE, index++, moduleInfo.MaxInternalModulesCount.ToString());
		}

		AddResist(index, moduleInfo.AttackResistence);
	}

	/// <summary>
	/// Each chassis stat appears only when non-zero, so a chassis with all three at zero shows only
	/// its resistances, starting at row 0.
	/// </summary>
	private void AddShasis(WarehouseItem module)
    {
		int index = 0;

		var moduleInfo = StaticPropertiesItem.GetModule(module.ModuleId);

		if (moduleInfo.InitHitPoints != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.HEALTH, index++, moduleInfo.InitHitPoints.ToString());
		}

		if (moduleInfo.RoadSpeed != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.SPEED, index++, moduleInfo.RoadSpeed.ToString());
		}

		if (moduleInfo.LoadLimit != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.CAPACITY_SHASI, index++, moduleInfo.LoadLimit.ToString());
		}

		AddResist(index, moduleInfo.AttackResistence);
	}

	private void AddHand(WarehouseItem module)
    {
		int index = 0;

		var moduleInfo = StaticPropertiesItem.GetModule(module.ModuleId);
		// Fix positions are listed even when zero, unlike weight and health above.
		int fixPositions = moduleInfo.FixPositions;

		if (moduleInfo.Weight != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.WEIGHT, index++, moduleInfo.Weight.ToString());
		}

		if (moduleInfo.InitHitPoints != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.HEALTH, index++, moduleInfo.InitHitPoints.ToString());
		}

		AddStat(DetailDialogController.enumModuleStats.HAND_MAX_FIX_POSITION, index++, fixPositions.ToString());

		AddResist(index, moduleInfo.AttackResistence);
	}

	/// <summary>
	/// Weight, health and view range are listed unconditionally as rows 0 to 2, and the resistances
	/// begin at 3.
	/// </summary>
	private void AddScaner(WarehouseItem module)
    {
		int index = 0;

		var moduleInfo = StaticPropertiesItem.GetModule(module.ModuleId);

		AddStat(DetailDialogController.enumModuleStats.WEIGHT, index++, moduleInfo.Weight.ToString());
		AddStat(DetailDialogController.enumModuleStats.HEALTH, index++, moduleInfo.InitHitPoints.ToString());
		AddStat(DetailDialogController.enumModuleStats.VIEW_RANGE, index++, moduleInfo.ViewRange.ToString());

		AddResist(index, moduleInfo.AttackResistence);
	}

	/// <summary>
	/// Internal modules get exactly three rows and no resistance rows.
	/// </summary>
	private void AddInternalModule(WarehouseItem module)
    {
		int index = 0;

		var moduleInfo = StaticPropertiesItem.GetModule(module.ModuleId);

		AddStat(DetailDialogController.enumModuleStats.SHIELD, index++, moduleInfo.Absorb.ToString());
		AddStat(DetailDialogController.enumModuleStats.INTERNAL_MODULE_SHIELD_ABSORB, index++, moduleInfo.Absorb.ToString());
		AddStat(DetailDialogController.enumModuleStats.INTERNAL_MODULE_ENERGY, index++, moduleInfo.PowerConsumption.ToString());
	}

	/// <summary>
	/// Guns and mines share this layout. A stat with an effective modifier shows the combined value
	/// in colour markup, followed in brackets by the sign and size of the modifier. For example, a
	/// dispersion of 5 with a modifier of -2 shows the total 3 followed by "- 2".
	/// </summary>
	private void AddGun(WarehouseItem module)
    {
		int index = 0;

		var moduleInfo = StaticPropertiesItem.GetModule(module.ModuleId);

		if (moduleInfo.Weight != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.WEIGHT, index++, moduleInfo.Weight.ToString());
		}

		if (moduleInfo.InitHitPoints != 0)
		{
			AddStat(DetailDialogController.enumModuleStats.HEALTH, index++, moduleInfo.InitHitPoints.ToString());
		}

		// Damage and repair speed require a strictly positive value, so both zero and negative
		// values are left out.
		if (moduleInfo.MaxDamage > 0)
		{
			AddStat(DetailDialogController.enumModuleStats.MAX_DAMAGE, index++, moduleInfo.MaxDamage.ToString());
		}

		if (moduleInfo.RepairSpeed > 0.0f)
        {
			AddStat(DetailDialogController.enumModuleStats.REPAIR_SPEED, index++, moduleInfo.RepairSpeed.ToString());
        }

		if (moduleInfo.Dispersion != 0)
		{
			string dispersion = moduleInfo.Dispersion.ToString();
			if (moduleInfo.effectiveDispersion != 0)
			{
				var sign = moduleInfo.effectiveDispersion < 0 ? "-" : "+";
				dispersion = string.Format("[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
											moduleInfo.Dispersion + moduleInfo.effectiveDispersion,
											sign, Mathf.Abs(moduleInfo.effectiveDispersion));
			}
			AddStat(DetailDialogController.enumModuleStats.DISPERSION, index++, dispersion);
		}

		// Distance rows appear only when repair speed is exactly zero, so a gun with any repair
		// speed shows no distances. Max distance is placed above min distance.
		if (moduleInfo.RepairSpeed == 0.0f)
        {
			string minDistance = moduleInfo.MinAttackDistance.ToString();
			if (moduleInfo.effectiveMinAttackDistance != 0)
			{
				var sign = moduleInfo.effectiveMinAttackDistance < 0 ? "-" : "+";
				minDistance = string.Format("[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
											moduleInfo.MinAttackDistance + moduleInfo.effectiveMinAttackDistance,
											sign, Mathf.Abs(moduleInfo.effectiveMinAttackDistance));
			}

			string maxDistance = moduleInfo.MaxAttackDistance.ToString();
			if (moduleInfo.effectiveMaxAttackDistance != 0)
			{
				var sign = moduleInfo.effectiveMaxAttackDistance < 0 ? "-" : "+";
				maxDistance = string.Format("[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
											moduleInfo.MaxAttackDistance + moduleInfo.effectiveMaxAttackDistance,
											sign, Mathf.Abs(moduleInfo.effectiveMaxAttackDistance));
			}

			AddStat(DetailDialogController.enumModuleStats.MAX_DISTANCE, index++, maxDistance);
			AddStat(DetailDialogController.enumModuleStats.MIN_DISTANCE, index++, minDistance);
		}

		if (moduleInfo.RateOfFire != 0)
		{
			string rateOfFire = moduleInfo.RateOfFire.ToString();
			if (moduleInfo.effectiveRateOfFire != 0)
			{
				var sign = moduleInfo.effectiveRateOfFire < 0 ? "-" : "+";
				rateOfFire = string.Format("[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
											moduleInfo.RateOfFire + moduleInfo.effectiveRateOfFire,
											sign, Mathf.Abs(moduleInfo.effectiveRateOfFire));
			}
			
			AddStat(DetailDialogController.enumModuleStats.RATE_OF_FIRE, index++, rateOfFire);
		}

		if (moduleInfo.Traverse != 0)
		{
			string traverse = moduleInfo.Traverse.ToString();
			if (moduleInfo.effectiveTraverse != 0)
			{
				var sign = moduleInfo.effectiveTraverse < 0 ? "-" : "+";
				traverse = string.Format("[00FF00]{0}[FFFFFF] ([FFFF00] {1} {2}[FFFFFF] )",
											moduleInfo.Traverse + moduleInfo.effectiveTraverse,
											sign, Mathf.Abs(moduleInfo.effectiveTraverse));
			}

			AddStat(DetailDialogController.enumModuleStats.TRAVERSI, index++, traverse);
		}

		AddResist(index, moduleInfo.AttackResistence);
	}

	/// <summary>
	/// Adds one row for each positive resistance in a fixed order (cold, fire, physical, poison),
	/// numbering on from the index the caller reached. The incremented index stays local, so any
	/// row added after this call would restart from the caller's value.
	/// </summary>
	private void AddResist(int indexLastDetail, AttackResistence attackResistence)
	{
		if (attackResistence.Низкотемпературный > 0)
		{
			AddStat(DetailDialogController.enumModuleStats.COLD_RESISTANCE, indexLastDetail++, attackResistence.Низкотемпературный.ToString());
		}

		if (attackResistence.Высокотемпературный > 0)
		{
			AddStat(DetailDialogController.enumModuleStats.FIRE_RESISTANCE, indexLastDetail++, attackResistence.Высокотемпературный.ToString());
		}

		if (attackResistence.Кинетический > 0)
		{
			AddStat(DetailDialogController.enumModuleStats.PHYSIC_RESISTANCE, indexLastDetail++, attackResistence.Кинетический.ToString());
		}

		if (attackResistence.Химический > 0)
		{
			AddStat(DetailDialogController.enumModuleStats.POISON_RESISTANCE, indexLastDetail++, attackResistence.Химический.ToString());
		}
	}

	/// <summary>
	/// Creates one stat row under the panel. The second Init argument is true only for odd indices,
	/// and the row width follows Background's x scale.
	/// </summary>
	private void AddStat(DetailDialogController.enumModuleStats enumModule, int index, string stats)
	{
		GameObject prefab = NGUITools.AddChild(WbPanel.gameObject, PrefabModuleStatInfo);
		prefab.GetComponent<PrefabModuleStatInfoController>().Init(StatsIconXML.GetNameIcon(enumModule), index % 2 == 0 ? false : true, StatsIconXML.GetDescription(enumModule), stats);
		prefab.GetComponent<PrefabModuleStatInfoController>().SetLengthPrefab(Background.transform.localScale.x);
        prefab.GetComponent<PrefabModuleStatInfoController>().SetDepth(50);
        prefab.GetComponent<PrefabModuleStatInfoController>().SetFontSize(18);

        WbPanel.AddChild(prefab);
	}
}
