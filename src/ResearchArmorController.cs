/*
 * Displays a research button for an armor or weapon module as a blueprint texture inside a frame.
 * Init takes the state from the module's armor state, while InitWeapon derives it from readiness
 * and any grade in progress. Both pass through SetStateButton, which resets the pulse animation
 * only when the state changes and then redraws the frame. RefreshButton maps each state to a frame
 * sprite and a texture alpha, and Update pulses BackgroundResearch while researching. A click
 * shows the selected frame, a fully opaque texture and a reset pulse before the callback runs.
 */
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Research;
using UnityEngine;

public class ResearchArmorController : MonoBehaviour
{
	public UISprite Background;
	public UISprite BackgroundResearch;

	public UITexture BaseTexture;

	public Action<GameObject> OnClickAction;

	private GameObject _Model;

	private string _NameModel;

	public GradeState _ButtonState;

	private bool _IsButton = true;

	public ResearchInfoModule researchInfoModule;

	public float timeForResearch;
	public float alpha;


	private void Start()
	{
	}

	public void Init(ResearchInfoModule research, bool isButton)
	{
		researchInfoModule = research;
		_IsButton = isButton;
		_NameModel = researchInfoModule.ModuleId;
		SetIconTexture(researchInfoModule.ModuleId);
		
		GradeState state = researchInfoModule.ModuleStateArmor();
		SetStateButton(state);
	}

	
	public void InitWeapon(ResearchInfoModule research)
	{
		researchInfoModule =  research;
		_IsButton = true;
		_NameModel = researchInfoModule.ModuleId;
		if (_Model != null)
		{
			Destroy(_Model);
		}

		SetIconTexture( researchInfoModule.ModuleId);
		// Later checks win: a grade in progress overrides a ready weapon, which overrides
		// unavailable.
		GradeState state = GradeState.UNAVAILABLE;
		if (researchInfoModule.WeaponIsReady())
		{
			state = GradeState.RESEARCHED;
		}
		if(researchInfoModule.GetResearchingGrade() != null)
		{
			state = GradeState.RESEARCHING;
		}

		SetStateButton(state);
	}


	public void SetIconTexture(string moduleId)
	{
		var renemapSprite = "blueprint_" + StaticPropertiesItem.GetModule(moduleId).ModelInfo.Name;
		var texture = Resources.Load("UI/Atlass/BlueprintResearch/" + renemapSprite) as Texture;
		// A missing texture is logged and still assigned, which leaves the widget without a
		// texture.
		if (texture == null)
		{
			Debug.LogError("NameSptite := " + renemapSprite);
		}
		BaseTexture.mainTexture = texture;
		BaseTexture.MakePixelPerfect();
	}


	public void RecalcultaionDepth(int depth)
	{
		Background.depth = depth;
		BaseTexture.depth = depth + 1;
	}

	public void SetStateButton(GradeState state)
	{
		if (_ButtonState != state)
		{
			RefreshAlpha();
		}
		_ButtonState = state;
		RefreshButton();
	}

	public void RefreshAlpha()
	{
		alpha = 0.0f;
		timeForResearch = 0.0f;
		BackgroundResearch.alpha = alpha;
	}

	public void RefreshButton()
	{
		switch (_ButtonState)
		{
			case GradeState.RESEARCHING:
				Background.spriteName = "frame_for_grade_00";
				SetResearchModel(true);
				SetAvailableModel(true);
				break;
			case GradeState.RESEARCHED:
				Background.spriteName = "frame_for_grade_00";
				SetResearchModel(false);
				SetAvailableModel(true);
				break;
			case GradeState.AVAILABLE:
				Background.spriteName = "frame_for_grade_00";
				SetResearchModel(false);
				SetAvailableModel(false);
				break;
			case GradeState.UNAVAILABLE:
				Background.spriteName = "frame_for_grade_03";
				SetResearchModel(false);
				SetAvailableModel(false);
				break;
		}
		Background.MakePixelPerfect();
	}

	public void OnClick()
	{
		SetClick();
		if (OnClickAction != null)
			OnClickAction(gameObject);
	}

	public void SetClick()
	{
		if (_IsButton)
		{
			Background.spriteName = "frame_for_grade_02";
			Background.MakePixelPerfect();
			SetAvailableModel(true);
			RefreshAlpha();
		}
	}

	private void SetResearchModel(bool isResearch)
	{
		// Returns at once when there is no model; otherwise it adds a Spin component at most once,
		// or removes it and resets the rotation.
		if (_Model == null) return;
		if (isResearch)
		{
			if (_Model.GetComponent<Spin>() == null)
			{
				_Model.AddComponent<Spin>();
			}
		}
		else
		{
			if (_Model.GetComponent<Spin>() != null)
			{
				Destroy(_Model.GetComponent<Spin>());
			}
			_Model.transform.eulerAngles = new Vector3(0, 300, 0);
		}
	}

	public void SetAvailableModel(bool isAvailable)
	{
		// Available-but-unresearched and unavailable modules are dimmed to 10% opacity.
		BaseTexture.alpha = isAvailable ? 1 : 0.1f;
	}

	private void Update()
	{
		// The pulse pauses while the selected frame is shown.
		if (Background.spriteName == "frame_for_grade_02") return;
		if (_ButtonState == GradeState.RESEARCHING)
		{
			// Produces a 2-second triangle wave: at 0.5s alpha is 0.5, at 1.0s it is 1, and at
			// 1.5s it is 0.5. Subtracting 2 keeps the overshoot, so the phase stays continuous.
			timeForResearch += Time.deltaTime;
			if (timeForResearch >= 2.0f)
			{
				timeForResearch -= 2.0f;
			}
			alpha = timeForResearch < 1.0f ? timeForResearch : 2.0f - timeForResearch;
			BackgroundResearch.alpha = alpha;
		}
	}
}
