/*
 * Shows either a prompt to pick a scheme or the picked scheme's name and icon, and opens the
 * picking screen on click. OnClick fires OnBeginSchemeSelect and starts SchemeSelectorController
 * with OnSelectScheme as its callback. That callback stores the result, redraws through ShowModel
 * and forwards it to OnSchemeSelected. A null result, which the picker sends when it is closed,
 * clears the selection and brings the prompt back.
 */
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using UnityEngine;

using Net.Galreto.Warbots.Logger;

/*
 * Контроллер выбора схемы
 */
public class SelectedSchemeController : MonoBehaviour {

	public GameObject SelectSchemeGo;
	public GameObject SelectedSchemeGo;
	public GameObject SelectImage;
	public UILabel SchemeName;
	public Transform Model;
	public SchemeSelectorController SchemeSelector;

	public WarehouseItem _selectedScheme;

	public Action OnBeginSchemeSelect;
	public Action<WarehouseItem> OnSchemeSelected;

	public void Start()
	{
		ShowModel();
	}

	public void OnClick()
	{
		if (OnBeginSchemeSelect != null)
		{
			OnBeginSchemeSelect();
		}

		SchemeSelector.SelectScheme(OnSelectScheme);
	}

	public void OnSelectScheme(WarehouseItem selectedScheme)
	{
		Debug.Log("Return Scheme := " + selectedScheme);
		
		_selectedScheme = selectedScheme;
		ShowModel();

		if (OnSchemeSelected != null)
		{
			OnSchemeSelected(selectedScheme);
		}
	}

	private void ShowModel()
	{
		ClearModel();
		if (_selectedScheme != null)
        {
			Log.Debug("show model");
			NGUITools.SetActiveSelf(SelectSchemeGo, false);
			NGUITools.SetActiveSelf(SelectedSchemeGo, true);

			if (!_selectedScheme.IsImpact)
			{
				// The icon is built under Model at size 150, with the impact variant used for
				// impact items.
				GameObjectFactory.GetIconModule(_selectedScheme.ModuleId, 150.0f, Model);
			}
			else if (_selectedScheme.IsImpact)
			{
				GameObjectFactory.GetIconImpact(_selectedScheme.ModuleId, 150.0f, Model);
			}

			SchemeName.text = _selectedScheme.Name;
		} else
        {
			NGUITools.SetActiveSelf(SelectSchemeGo, true);
			NGUITools.SetActiveSelf(SelectedSchemeGo, false);
		}
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink during
	/// the loop and each existing child is visited.
	/// </summary>
	private void ClearModel()
	{
		for (int i = 0; i < Model.transform.childCount; i++)
		{
			GameObject go = Model.transform.GetChild(i).gameObject;
			Destroy(go);
		}
	}
}
