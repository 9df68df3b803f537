/*
 * Displays one research grade cell. Init builds the grade icon's sprite name from the module id
 * and the grade, then takes the cell's state from the module and draws the matching frame.
 * RefreshButton maps that state to a frame sprite and an icon depth. A click runs the callback
 * and, for button cells, swaps in the selected frame.
 */
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Net.Galreto.Warbots.Research
{
	public class PrefabResearchGrid : MonoBehaviour
	{
		public UISprite Background;
		public UISprite ImageGrade;

		private GradeState _ButtonState;

		public Action<GameObject> OnClickAction;
		private bool _IsButton;
		public ResearchInfoModule Module;
		public GradeEnum _GradeEnum;

		private void Start()
		{

		}


		private void Update()
		{
		}

		public void Init(ResearchInfoModule module, GradeEnum gradeEnum, bool isButton)
		{
			Module = module;
			_GradeEnum = gradeEnum;
			_IsButton = isButton;

			// The module id must end with a suffix of this length, which is cut off; a shorter id
			// makes Substring throw.
			var s = "_level1";
			var name = module.ModuleId.Substring(0, module.ModuleId.Length - s.Length);
			var g = gradeEnum.ToString();
			// Appends the grade enum's name without its first five characters.
			name += g.Substring(5, g.Length - 5);
			ImageGrade.spriteName = "under";
			ImageGrade.MakePixelPerfect();
			ImageGrade.spriteName = name;
			ImageGrade.MakePixelPerfect();

			SetStateButton(Module.GradeStateWeapon(gradeEnum));
		}

		public void RecalcultaionDepth(int depth)
		{
			Background.depth = depth;
			ImageGrade.depth = depth + 1;
		}

		public void SetStateButton(GradeState state)
		{
			_ButtonState = state;
			RefreshButton();
		}

		/// <summary>
		/// The callback runs before the selected frame is applied.
		/// </summary>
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
				SetAvailableImage(true);
			}
		}


		public void RefreshButton()
		{
			switch (_ButtonState)
			{
				case GradeState.RESEARCHING:
					Background.spriteName = "frame_for_grade_01";
					SetAvailableImage(true);
					break;
				case GradeState.RESEARCHED:
					Background.spriteName = "frame_for_grade_00";
					SetAvailableImage(true);
					break;
				case GradeState.AVAILABLE:
					Background.spriteName = "frame_for_grade_00";
					SetAvailableImage(false);
					break;
				case GradeState.UNAVAILABLE:
					Background.spriteName = "frame_for_grade_03";
					SetAvailableImage(false);
					break;
			}

			Background.MakePixelPerfect();
		}

		/// <summary>
		/// Uses depth 22 when active and 0 otherwise, overriding the depth + 1 set by
		/// RecalcultaionDepth.
		/// </summary>
		void SetAvailableImage(bool isactive)
		{
			ImageGrade.depth = isactive ? 22: 0;
		}
	}

}
