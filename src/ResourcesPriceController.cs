/*
 * Shows the ore, gas and gold cost of something on three labels and hides each resource's row when
 * its amount is zero or absent. The ProduceCost overload wraps each amount into a
 * ResourcePriceUnit and passes it to the ResourcePrice overload, so one path formats the labels
 * and sets row visibility. Clear resets only the label text and leaves row visibility unchanged.
 */
using Net.Galreto.Warbots.Events;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.ModelExt;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;
using Utils;
using Net.Galreto.Warbots.GameObjectFactory;

/*
 * Контроллер цен ресурсов
 */
public class ResourcesPriceController : MonoBehaviour
{
	public UILabel OrePrice;

	public UILabel GasPrice;

	public UILabel GoldPrice;

	public GameObject GameObjectOrePrice;

	public GameObject GameObjectGasPrice;

	public GameObject GameObjectGoldPrice;

	/// <summary>
	/// Labels and rows are set separately, so a gas value of 0 gives the text "-" and also
	/// deactivates GameObjectGasPrice.
	/// </summary>
	public void Init(ResourcePrice price)
	{
		PriceUnitToKString(price.Ore, OrePrice);
		PriceUnitToKString(price.Gas, GasPrice);
		PriceUnitToKString(price.Gold, GoldPrice);

		// A unit with no value is treated as zero here, as PriceUnitToKString accepts a
		// missing value.
		if (price.Gas.Value.GetValueOrDefault() <= 0)
		{
			NGUITools.SetActive(GameObjectGasPrice, false);
		} else
		{
			NGUITools.SetActive(GameObjectGasPrice, true);
		}

		if (price.Ore.Value.GetValueOrDefault() <= 0)
		{
			NGUITools.SetActive(GameObjectOrePrice, false);
		} else
		{
			NGUITools.SetActive(GameObjectOrePrice, true);
		}

		if (price.Gold.Value.GetValueOrDefault() <= 0)
		{
			NGUITools.SetActive(GameObjectGoldPrice, false);
		} else
		{
			NGUITools.SetActive(GameObjectGoldPrice, true);
		}
	}

	public void Init(ProduceCost cost)
	{
		ResourcePrice p = new ResourcePrice();
		p.Ore = new ResourcePriceUnit(cost.Ore, false);
		p.Gas = new ResourcePriceUnit(cost.Gas, false);
		p.Gold = new ResourcePriceUnit(cost.Gold, false);

		Init(p);
	}

	public void Clear()
	{
		OrePrice.text = "-";
		GasPrice.text = "-";
		GoldPrice.text = "-";
	}

	/// <summary>
	/// Only a present, positive value is formatted by Utils.Formatter.ToKString, and null, zero or
	/// negative values show "-". When NotEnough is set, the whole text, including a dash, is
	/// wrapped in NGUI colour markup that "[-]" closes.
	/// </summary>
	void PriceUnitToKString(ResourcePriceUnit priceUnit, UILabel label)
	{
		long? val = priceUnit.Value;

		string str = "-";

		if (val.HasValue && val.Value > 0)
		{
			str = Utils.Formatter.ToKString(val.Value);
		}

		if (priceUnit.NotEnough)
		{
			str = "[FF0000]" + str + "[-]";
		} else
		{
			str = string.Empty + str + string.Empty;
		}

		label.text = str;
	}
}
