/*
 * Fills and opens a detail panel for one warehouse item, passing its tile, name, description,
 * stats and production cost to child controllers; the close button hides the panel again.
 */
using Net.Galreto.Warbots.ModelExt;
using UnityEngine;

/*
 * Контроллер подробного описания схемы
 */
public class SchemeDetailController : MonoBehaviour {

	public SchemeItemController SchemeItemController;
	public GameObject Close;
	public SchemeSpecsController Specs;
	public UILabel Description;
	public UILabel Title;
	public ResourcesPriceController Price;

	private WarehouseItem _selected;

	public void Show(WarehouseItem item)
    {
		// The handler is assigned rather than added, so opening the panel repeatedly leaves a
		// single close handler.
		UIEventListener.Get(Close).onClick = delegate (GameObject go)
		{
			Hide();
		};

		SchemeItemController.Init(item);
		Title.text = item.Name;
		Description.text = item.Description;
		Specs.Init(item);
		Price.Init(ProductionController.GetProduceCost(item));

        NGUITools.SetActiveSelf(gameObject, true);
    }

	void Hide()
    {
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
