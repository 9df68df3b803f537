/*
 * Shows a robot's stats panel. The parameterless Init creates fourteen property rows from one
 * prefab and lays them out in two columns. Init(warbot, warbotInfo) fills those rows, the weight
 * and energy bars and the title. It also shows either the repair or the constructor button, and
 * requests a repair cost when the robot is damaged. SetCheck, GetCheckValue and GetValue route
 * each PropertiesEnum either to one of the two EnergyPrefabController bars or to a row. The
 * parameterless Init must run first because it creates the row dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

public class WarbotInfoController : MonoBehaviour {

    /// <summary>
    /// The first fourteen values have rows in mvProperties. MAX_WEIGHT, CURRENT_WEIGHT, MAX_ENERGY
    /// and CURRENT_ENERGY are served by WeightController and EnergyController instead.
    /// </summary>
    public enum PropertiesEnum
    {
        BODY = 0,
        SHIELD,
        SPEED,
        WEIGHT,
        MAX_DAMAGE,
        RADIUS,
        MIN_DISTANCE,
        MAX_DISTANCE,
        SPEED_ROTATION_BODY,
        MAX_TARGET,
        FIRE_RESIST,
        COLD_RESIST,
        POISON_RESIST,
        PHYSIC_RESIST,
        MAX_WEIGHT,
        CURRENT_WEIGHT,
        MAX_ENERGY,
        CURRENT_ENERGY
    }

    /// <summary>
    /// One row object for each of the fourteen row properties; it has no entries for the four bar
    /// properties.
    /// </summary>
    private Dictionary<PropertiesEnum,GameObject> mvProperties;
    public GameObject PropertiesBase;
    public PropertiesPrefabController PropertiesPrefabController;
    public EnergyPrefabController EnergyController;
    public EnergyPrefabController WeightController;
    public GameObject Background;
    public GameObject RepairButton;
    public GameObject ConstructorButton;
    public GameObject CompleteButton;
    public GameObject RotationButton;
    public UILabel Title;

    /// <summary>
    /// Raised from Init(warbot, warbotInfo) only when Hp differs from CurrentHp; SetRepairCost
    /// passes a cost on to the repair button.
    /// </summary>
    public System.Action<Net.Galreto.Warbots.Model.WarbotInfo> OnGetRepairCost;

    public void Init()
    {

        Debug.Log("START :+====== ");
        mvProperties = new Dictionary<PropertiesEnum,GameObject>();
        // The layout loop positions rows by their enumeration index, so the order of these entries
        // decides where each row lands; COLD_RESIST is added before FIRE_RESIST.
        mvProperties.Add(PropertiesEnum.BODY, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.SHIELD, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.SPEED, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.WEIGHT, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.MAX_DAMAGE, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.RADIUS, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.MIN_DISTANCE, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.MAX_DISTANCE, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.SPEED_ROTATION_BODY, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.MAX_TARGET, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.COLD_RESIST, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.FIRE_RESIST, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.POISON_RESIST, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));
        mvProperties.Add(PropertiesEnum.PHYSIC_RESIST, NGUITools.AddChild(PropertiesBase, PropertiesPrefabController.gameObject));

        int index = 0;
        foreach (KeyValuePair<PropertiesEnum, GameObject> item in mvProperties)
        {
            item.Value.GetComponent<PropertiesPrefabController>().Init(item.Key, 0);

            // Even indices go to x = -300 and odd indices to x = -160, with y = -31 - 64 * (index
            // / 2) using integer division. From index 10 on, rows drop one extra 64-unit gap. For
            // example, index 3 lands at (-160, -95), and index 10 at (-300, -31 - 320 - 64 =
            // -415).
            float x = index % 2 == 0 ? -300 : -160;
            float y = -31 + (((index / 2))) * -64;
            if (index >= 10)
                y += -64;

            item.Value.transform.localPosition = new Vector3(x, y, 0);

            index++;
        }

        // All three action buttons stay hidden until a robot's data fills the panel.
        WARTools.SetActive(RepairButton, false);
        WARTools.SetActive(ConstructorButton, false);
        WARTools.SetActive(CompleteButton, false);

    }

	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(Net.Galreto.Warbots.Model.Warbot warbot, WarbotInfo warbotInfo)
    {

        // The weight shown against LoadLimit excludes the chassis, which counts as 0 when absent.
        // For example, a Weight of 500 with a 120 chassis shows 380.
        int chasisWeight = (warbot.ChasisModuleInstance != null) ? warbot.ChasisModuleInstance.Weight : 0;

       
        int totalWeight = warbotInfo.Weight;
        int currentWeight = totalWeight - chasisWeight;

        // A MinAttackDistance equal to int.MaxValue is displayed as 0.
        int minAttackDistance = warbotInfo.MinAttackDistance == int.MaxValue ? 0 : warbotInfo.MinAttackDistance;

        mvProperties[PropertiesEnum.BODY].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.Hp);
        mvProperties[PropertiesEnum.SHIELD].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.Shield);
        mvProperties[PropertiesEnum.SPEED].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.RoadSpeed);
        mvProperties[PropertiesEnum.WEIGHT].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.LoadLimit);
        mvProperties[PropertiesEnum.MAX_DAMAGE].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.MaxDamage);
        mvProperties[PropertiesEnum.RADIUS].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.ViewRange);
        mvProperties[PropertiesEnum.MIN_DISTANCE].GetComponent<PropertiesPrefabController>().SetValue(minAttackDistance);
        mvProperties[PropertiesEnum.MAX_DISTANCE].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.MaxAttackDistance);
        // Multiplies by 360 / (2π), converting radians to degrees; for example, π/2 displays as
        // 90.
        mvProperties[PropertiesEnum.SPEED_ROTATION_BODY].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.BodyRotateSpeed * 360.0f / (2.0f*Mathf.PI));
        mvProperties[PropertiesEnum.MAX_TARGET].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.MaxTargetsCount);
        mvProperties[PropertiesEnum.COLD_RESIST].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.TotalAttackResistence.Низкотемпературный);
        mvProperties[PropertiesEnum.FIRE_RESIST].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.TotalAttackResistence.Высокотемпературный);
        mvProperties[PropertiesEnum.PHYSIC_RESIST].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.TotalAttackResistence.Кинетический);
        mvProperties[PropertiesEnum.POISON_RESIST].GetComponent<PropertiesPrefabController>().SetValue(warbotInfo.TotalAttackResistence.Химический);



        // The weight bar takes LoadLimit as its maximum and the chassis-free weight as its current
        // value. The energy bar compares GeneratorPower with UsedPower. Teleport energy comes from
        // the body module and is 0 when there is no body.
        WeightController.Init(PropertiesEnum.MAX_WEIGHT, warbotInfo.LoadLimit, currentWeight);
        EnergyController.Init(PropertiesEnum.MAX_ENERGY, warbotInfo.GeneratorPower, warbotInfo.UsedPower);
        EnergyController.SetTeleportEnergy(warbot.BodyModuleInstance != null ? warbot.BodyModuleInstance.TeleportPower : 0);

        Title.text = warbot.Name;



        // A damaged robot shows Repair instead of Constructor and triggers the cost request;
        // CompleteButton is not changed in either branch.
        if (warbotInfo.Hp != warbotInfo.CurrentHp)
        {
            WARTools.SetActive(RepairButton, true);
            WARTools.SetActive(ConstructorButton, false);
            if (OnGetRepairCost != null)
            {
                OnGetRepairCost(warbotInfo);
            }
        }
        else
        {
            WARTools.SetActive(RepairButton, false);
            WARTools.SetActive(ConstructorButton, true);
        }
    }

    /// <summary>
    /// Resets every row and both bars, but leaves the title and buttons as they are.
    /// </summary>
    public void ResetAllValue()
    {

        foreach (KeyValuePair<PropertiesEnum, GameObject> item in mvProperties)
        {
            item.Value.GetComponent<PropertiesPrefabController>().Reset();
        }

        WeightController.Reset();
        EnergyController.Reset();
    }

    /// <summary>
    /// The four bar properties go to the bars with the value truncated by an int cast, so 12.7
    /// becomes 12. Every other property is passed to its row as a float.
    /// </summary>
    public void SetCheck(PropertiesEnum ePropertiesEnum, float value)
    {
        if (ePropertiesEnum == PropertiesEnum.CURRENT_ENERGY)
            EnergyController.SetCheck((int)value);
        else if (ePropertiesEnum == PropertiesEnum.CURRENT_WEIGHT)
            WeightController.SetCheck((int)value);
        else if (ePropertiesEnum == PropertiesEnum.MAX_ENERGY)
            EnergyController.SetCheckMaxEnergy((int)value);
        else if (ePropertiesEnum == PropertiesEnum.MAX_WEIGHT)
            WeightController.SetCheckMaxEnergy((int)value);
        else
            mvProperties[ePropertiesEnum].GetComponent<PropertiesPrefabController>().SetValueToCheck(value);
    }

    /// <summary>
    /// Uses the same routing as SetCheck, so each value is read from wherever SetCheck stored it.
    /// </summary>
    public float GetCheckValue(PropertiesEnum ePropertiesEnum)
    {
        float value = 0;
        if (ePropertiesEnum == PropertiesEnum.CURRENT_ENERGY)
            value = EnergyController.GetCheckValue();
        else if (ePropertiesEnum == PropertiesEnum.CURRENT_WEIGHT)
            value = WeightController.GetCheckValue();
        else if (ePropertiesEnum == PropertiesEnum.MAX_ENERGY)
            value = EnergyController.GetCheckMaxEnergy();
        else if (ePropertiesEnum == PropertiesEnum.MAX_WEIGHT)
            value = WeightController.GetCheckMaxEnergy();
        else
            value = (float)mvProperties[ePropertiesEnum].GetComponent<PropertiesPrefabController>().GetCheckValue();

        return value;
    }

    /// <summary>
    /// Only the two CURRENT_ entries go to the bars here; every other key is looked up among the
    /// rows.
    /// </summary>
    public float GetValue(PropertiesEnum ePropertiesEnum)
    {
        float value = 1;
        if (ePropertiesEnum == PropertiesEnum.CURRENT_ENERGY)
            value = EnergyController.GetValue();
        else if (ePropertiesEnum == PropertiesEnum.CURRENT_WEIGHT)
            value = WeightController.GetValue();
        else
            value = (float)mvProperties[ePropertiesEnum].GetComponent<PropertiesPrefabController>().GetValue();
        return value;
    }

    public void Show(bool show)
    {
    
        // Toggles only Background; the row and button objects are not touched here.
        WARTools.SetActive(Background, show);
    }

    /// <summary>
    /// Passes the cost to the repair button's MainRepairButtonController.
    /// </summary>
    public void SetRepairCost(long cost)
    {
        RepairButton.GetComponent<MainRepairButtonController>().Init(cost);
    }

    /// <summary>
    /// The constructor and complete buttons are always set to opposite visibility.
    /// </summary>
    public void ShowConstructorButton(bool show)
    {
        WARTools.SetActive(ConstructorButton, show);
        WARTools.SetActive(CompleteButton, !show);

    }

    /// <summary>
    /// Swaps the same pair as ShowConstructorButton, but also shows RotationButton even when show
    /// is false.
    /// </summary>
    public void ShowCompleteButton(bool show)
    {
        WARTools.SetActive(ConstructorButton, !show);
        WARTools.SetActive(CompleteButton, show);
        WARTools.SetActive (RotationButton, true);
    }

    /// <summary>
    /// Hides the constructor, complete and rotation buttons; RepairButton keeps its current state.
    /// </summary>
    public void HideAllButton()
    {
        WARTools.SetActive(ConstructorButton, false);
        WARTools.SetActive(CompleteButton, false);
        WARTools.SetActive (RotationButton, false);
    }
}
