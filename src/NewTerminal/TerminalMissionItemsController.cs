/*
 * Builds and manages the selectable mission list. Init sorts the mission types by rate, splits
 * them into white, green, yellow and red groups, and creates one item per mission id in that group
 * order. Each item's tint comes from comparing its rate with the player's account rate, and
 * FindYellowMission may then mark the nearest lower-rated missions of a group yellow. Clicks and
 * double clicks move the single highlighted item and pass its mission type to OnItemSelected or
 * OnItemDoubleSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;

using UnityEngine;



namespace NewTerminal {

	public class TerminalMissionItemsController : MonoBehaviour {

		public UITable Container;
		public UpdateAnchorBySignal UpdateAnchor;
		public GameObject ItemPrefab;

		public Action<MissionTypeDTO> OnItemSelected;

		public Action<MissionTypeDTO> OnItemDoubleSelected;

		/// <summary>
		/// The one highlighted item, or null; Init and ClearSelectItem reset it.
		/// </summary>
		private MissionItem _selectedItem;

	    /// <summary>
	    /// Items built by the latest Init, searched by mission Id. Init creates this list, so
	    /// AddElementForContainer and FindYellowMission need Init to have run first.
	    /// </summary>
	    private List<MissionItem> mvMissions; 

		public int SortForJack(MissionTypeDTO mission1, MissionTypeDTO mission2)
		{
			var str_mission1 = MissionDesctiptions.GetMissionDescription(mission1).Title;
			var str_mission2 = MissionDesctiptions.GetMissionDescription(mission2).Title;
			return mission1.Rate.CompareTo(mission2.Rate);
		}

		// пользуем для выделния цветом миссий.  
		public RateColor GetColorMission(MissionTypeDTO missionTypeDto) {
            // Tints by distance from the account rate, within a band of ±5% of it. With account
            // rate 200 the band is 190 to 210: rate 0 is white, 150 green, 200 or 210 yellow, and
            // 211 red.
            RateColor missionRateColorValue = RateColor.WHITE;
			var minLevelRateForCalc = 5f;
			var minVariantion = PlayerContext.Account.Rate / 100f * minLevelRateForCalc;

			float minValueForCalc = PlayerContext.Account.Rate - minVariantion;
			float maxValueForCalc = PlayerContext.Account.Rate + minVariantion;

			if (missionTypeDto.Rate == 0) {
                missionRateColorValue = RateColor.WHITE;
			} else if (missionTypeDto.Rate < minValueForCalc) {
                missionRateColorValue = RateColor.GREEN;
			} else if (missionTypeDto.Rate >= minValueForCalc && missionTypeDto.Rate <= maxValueForCalc) {
                missionRateColorValue = RateColor.YELLOW;
			} else if (missionTypeDto.Rate > maxValueForCalc) {
                missionRateColorValue = RateColor.RED;
            }

            return missionRateColorValue;
        }

	    /// <summary>
	    /// Computes the tint and skips a mission whose Id already has an item. It creates nothing
	    /// while Container is null. The new item starts unselected and is added to mvMissions so
	    /// later lookups find it.
	    /// </summary>
	    public void AddElementForContainer(string name_mission, MissionTypeDTO mi) {

            // проверяем цвет.
	        RateColor color = GetColorMission(mi);


            // проверяем на наличие. Если есть - то выходим
	        MissionItem m1 = mvMissions.Find(g => g.MissionTypeDto.Id == mi.Id);
            if (m1 != null)
            {
                return;
            }

            if (Container == null) {
				return;
			}
			var go3 = NGUITools.AddChild(Container.gameObject, ItemPrefab);
            UIEventListener.Get(go3).onClick = ItemClicked;
            UIEventListener.Get(go3).onDoubleClick = OnDoubleClick;
            go3.AddComponent<SoundButton>().nameSound = "23";

            go3.name = name_mission;
            MissionItem mItem = go3.GetComponent<MissionItem>();
            mItem.Init(mi);
            mItem.Selected = false;

	        mItem.SetRateColor(color);

            mvMissions.Add(mItem);
        }

	    public void FindYellowMission(List<MissionTypeDTO> missions) {
	        // если есть хоть 1 желтый - то ничего не делаем
            bool findyellow = false;
            foreach (var mission in missions) {

	            MissionItem m1 = mvMissions.Find(g => g.MissionTypeDto.Id == mission.Id);
                // Scanning stops at the first mission with no item, so missions after it are not
                // checked for yellow.
                if (m1 == null) { break;}

	            if (m1.missionRateColor == RateColor.YELLOW) {
                    findyellow = true;
                    break;
                }
            }

            if (findyellow) { 
                return;
            }

            // ищем ближайшую ниже и выделяем ее.
	        var rateForcalc = PlayerContext.Account.Rate;
	        bool findVerge = false;  // нашли ближнюю

	        // Walks from the end, which in an ascending-rate list means from the highest rate.
	        // With account rate 200 and rates 100, 150, 150, 230: 230 is passed over, the first
	        // 150 fixes rateForcalc, both 150s turn yellow, and 100 stays as it was.
	        for (var z = missions.Count - 1; z >= 0; z--)
            {
                MissionItem m1 = mvMissions.Find(g => g.MissionTypeDto.Id == missions[z].Id);

                if (m1 == null)
                {
                    break;
                }

                if (m1.MissionTypeDto.Rate < rateForcalc && !findVerge) {
                    rateForcalc = m1.MissionTypeDto.Rate;
                    findVerge = true;
                }

                if (m1.MissionTypeDto.Rate == rateForcalc) {
                    m1.SetRateColor(RateColor.YELLOW);
                }
            }
	    }

		public void Init(List<MissionTypeDTO> missions) {

	        // A fresh list per call, so ids from an earlier Init don't block items being created
	        // again.
	        mvMissions = new List<MissionItem>();

            Clear();
			// Both sorts reorder the caller's list in place, ascending by rate, and the groups
			// below keep that order.
			missions.Sort(new MissionTypeDTORateComparer());

            missions.Sort(SortForJack);

            var minLevelRateForCalc = 5f;
            var minVariantion = PlayerContext.Account.Rate / 100f * minLevelRateForCalc;

            float minValueForCalc = PlayerContext.Account.Rate - minVariantion;
            float maxValueForCalc = PlayerContext.Account.Rate + minVariantion;

            var green = new List<MissionTypeDTO>();
            var yellow = new List<MissionTypeDTO>();
            var red = new List<MissionTypeDTO>();
            var white = new List<MissionTypeDTO>();

            foreach (var mi in missions) {

                if (mi.Rate == 0) {
                    white.Add(mi);
                } else if (mi.Kind != null && mi.Kind == MissionTypeKind.TUTORIAL) {
                    green.Add(mi);
                } else {
                    // A mission goes in once per objective: into yellow for a scripted objective
                    // and into red otherwise. It lands in no group if it has no objectives.
                    // Because items are deduplicated by Id and yellow is built before red, a
                    // mission with any scripted objective appears only under yellow.
                    foreach (var obj in mi.Objectives) {
                        if (obj.Type != null && obj.Type == MissionObjectiveType.СКРИПТОВОЙ) {
                            yellow.Add(mi);
                        } else {
                            red.Add(mi);
                        }
                    }
                }
            }

            for (var z = 0; z < white.Count; z++) {
		        // The group prefix and a three-digit index give names such as "_0_A_  007" for z =
		        // 7, so name order follows group order and then list order.
		        this.AddElementForContainer("_0_A_" + string.Format("{0,5:000}", z), white[z]);
            }
            for (var z = 0; z < green.Count; z++) {
                this.AddElementForContainer("_1_B_" + string.Format("{0,5:000}", z), green[z]);
            }
            // Each group's recolouring runs after its items exist, since FindYellowMission looks
            // them up in mvMissions. The group decides position, while the tints come from
            // GetColorMission.
            FindYellowMission(green);
            for (var z = 0; z < yellow.Count; z++) {
                this.AddElementForContainer("_2_C_" + string.Format("{0,5:000}", z), yellow[z]);
            }
            FindYellowMission(yellow);
            for (var z = 0; z < red.Count; z++) {
                this.AddElementForContainer("_3_D_" + string.Format("{0,5:000}", z), red[z]);
            }
            FindYellowMission(red);

			Container.repositionNow = true;
			Container.Reposition();

			if (UpdateAnchor != null) {
				UpdateAnchor.Reposition();
			}

			// The old selection belonged to the replaced items.
			_selectedItem = null;
		}

		/// <summary>
		/// Метод определения цвета плашки задания.
		/// Определяет базовый цвет плашек задания - красный, желтый, зеленый.
		/// Отдает мапу плашка-цвет.
		/// </summary>
		private Dictionary<MissionTypeDTO, RateColor> DetermineRateColors(List<MissionTypeDTO> missions) {
			// Ranks the distinct non-zero rates: missions at the lowest get green, the second
			// yellow, the third red, and any others get no entry. Rates 0, 10, 10, 20, 30, 40 give
			// two greens, one yellow and one red, and nothing for 0 or 40.
			Dictionary<MissionTypeDTO, RateColor> rateColors = new Dictionary<MissionTypeDTO, RateColor>();
			List<int> rates = new List<int>();
			foreach (var mission in missions) {
				var rate = mission.Rate;
				if (rate == 0) {
				}
				else if (!rates.Contains(rate)) {
					rates.Add(rate);
				}
			}
			rates.Sort();
			Net.Galreto.Warbots.Logger.Log.Info("rates = " + rates.Count);
			if (rates.Count >= 1) {
				SetColor(rates[0], RateColor.GREEN, missions, rateColors);
			}
			if (rates.Count >= 2) {
				SetColor(rates[1], RateColor.YELLOW, missions, rateColors);
			}
			if (rates.Count >= 3) {
				SetColor(rates[2], RateColor.RED, missions, rateColors);
			}
			return rateColors;
		}
		
		private void SetColor(int rate, RateColor rateColor, List<MissionTypeDTO> missions, Dictionary<MissionTypeDTO, RateColor> rc) {
			var found = FindByRate(missions, rate);
			Net.Galreto.Warbots.Logger.Log.Info("for rate {0} found {1} missions", rate, found.Count);
			foreach (var mission in found) {
				// Dictionary.Add throws if the same mission object occurs twice in the list.
				rc.Add(mission, rateColor);
			}
		}

		private List<MissionTypeDTO> FindByRate(List<MissionTypeDTO> missions, int rate) {
			var found = new List<MissionTypeDTO>();
			foreach (var mission in missions) {
				if (mission.Rate == rate) {
					found.Add(mission);
				}
			}
			return found;
		}

		private void Clear() {
			if (Container == null) {
				return;
			}
			var t = Container.transform;
			for (var i = 0; i < t.childCount; i++) {
				var child = t.GetChild(i);
				Destroy(child.gameObject);
			}
			Container.Reposition();
		}

		public void ClearSelectItem() {
		    if (_selectedItem != null) {
                _selectedItem.Selected = false;
                _selectedItem = null;
            }
        }

		public void ItemClicked(GameObject go) {
			var item = go.GetComponent<MissionItem>();
			// Clicking the already highlighted item returns early, so OnItemSelected isn't raised
			// again.
			if (_selectedItem == item) {
				return;
			}

			if (_selectedItem != null) {
				_selectedItem.Selected = false;
			}
			_selectedItem = item;
			_selectedItem.Selected = true;

			if (OnItemSelected != null) {
				OnItemSelected(item.MissionTypeDto);
			}
		}

		void OnDoubleClick(GameObject go) {
			var item = go.GetComponent<MissionItem>();
			// Unlike a single click, a double click always raises its callback, even on the
			// highlighted item.
			if (_selectedItem != null) {
				_selectedItem.Selected = false;
			}
			_selectedItem = item;
			_selectedItem.Selected = true;

			if (OnItemDoubleSelected != null) {
				OnItemDoubleSelected(item.MissionTypeDto);
			}
		}

		private class MissionTypeDTORateComparer : IComparer<MissionTypeDTO> {

			public int Compare(MissionTypeDTO x, MissionTypeDTO y) {
				return x.Rate.CompareTo(y.Rate);
			}
		}
	}
}
