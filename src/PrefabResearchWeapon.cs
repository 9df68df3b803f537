/*
 * Displays a weapon research button with a 3D icon model placed under basePoint. Either Init
 * stores the module, optionally resizes the background, rebuilds the model and draws the frame.
 * RefreshButton picks the frame from IsMainButton and moves basePoint forward or back depending on
 * whether the weapon is ready. A click invokes the callback, then, for button instances, shows the
 * selected frame and forces the forward position.
 */
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Research;
using UnityEngine;

public class PrefabResearchWeapon : MonoBehaviour
{
	public UISprite Background;

	public Transform basePoint;

	private GameObject _Model;

	private string _NameModel;

	public Action<GameObject> OnClickAction;

	private bool _IsButton = true;
	private bool IsMainButton;
	public ResearchInfoModule researchInfoModule;

	private void Start()
	{
		
	}

	public void Init(ResearchInfoModule research, bool isButton, bool isMainButton)
	{
		researchInfoModule = research;
		_IsButton = isButton;
		_NameModel = researchInfoModule.ModuleId;
		// This overload keeps the background size and uses a model size of 170.
		CreateModel(research, 170);
		IsMainButton = isMainButton;
		RefreshButton();
	}
	public void Init(ResearchInfoModule research, bool isButton, bool isMainButton, int width, int height, int sizeModel)
	{
		researchInfoModule = research;
		_IsButton = isButton;
		_NameModel = researchInfoModule.ModuleId;
		SetSizeWidget(width, height);
		// The background is resized before the model is created; IsMainButton is set afterwards
		// but is only read by RefreshButton.
		CreateModel(researchInfoModule, sizeModel);
		IsMainButton = isMainButton;
		RefreshButton();
	}

	public void CreateModel(ResearchInfoModule research, int modelSize)
	{
		if (_Model != null)
		{
			Destroy(_Model);
		}
		// Reads the stored field rather than the argument, so researchInfoModule must be assigned
		// first.
		_NameModel = researchInfoModule.ModuleId;
		var isReseach = research.WeaponIsReady();
		_Model = GameObjectFactory.GetIconModule(_NameModel, modelSize, basePoint, true);
		_Model.transform.eulerAngles = new Vector3(12, 240, 12);
	}

	public void SetSizeWidget(int width, int height)
	{
		Background.transform.localScale = new Vector3(width, height, 1);
	}

	public void RecalcultaionDepth(int depth)
	{
		Background.depth = depth;
	}

	public void RefreshButton()
	{
		if (researchInfoModule == null) return;
		
		Background.spriteName = IsMainButton ? "frame_for_grade_00" : "frame_for_grade_03";
		RefreshModel(researchInfoModule.WeaponIsReady());

		Background.MakePixelPerfect();
	}

	public void OnClick()
	{
		if (OnClickAction != null)
			OnClickAction(gameObject);
		SetClick();
	}

	public void SetClick()
	{
		if (_IsButton)
		{
			Background.spriteName = "frame_for_grade_02";
			Background.MakePixelPerfect();
			RefreshModel(true);
		}
	}

	public void RefreshModel(bool isResearch)
	{
		var pos = basePoint.localPosition;
		// Only z changes: -300 when ready or clicked, 300 otherwise; x and y are kept.
		pos = isResearch? new Vector3(pos.x, pos.y, -300) : new Vector3(pos.x, pos.y, 300);
		basePoint.localPosition = pos;
	}

}
