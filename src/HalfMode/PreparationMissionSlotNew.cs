/*
 * Shows one warbot slot in the mission preparation list. Init sets the name, the tech level and
 * either a 3D icon under BasePoint or a 2D image, then builds two hidden columns of eight cells
 * for health and shield. UpdateInfo turns a WarbotInfo into lit cells, a health colour, damage on
 * the 3D icon and one status banner. Setting Active swaps the frame sprite, and setting Banner
 * shows exactly the matching banner object. Init must run before UpdateInfo, because UpdateInfo
 * indexes the cell lists that Init creates.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using NewHangar;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HalfMode
{
    public class PreparationMissionSlotNew : MonoBehaviour
    {
        /// <summary>
        /// Each bar has eight cells, so one cell stands for 12.5 percent, the divisor used in
        /// UpdateInfo.
        /// </summary>
        public const int MAX_COUNT_CELL = 8;

        public UILabel LabelTehLevel;
        public UISprite ImageWarbots;
        public UIAtlas AtlasPreparationMission;

        public List<UISprite> SpritesHP;
        public List<UISprite> SpritesShield;
        public UILabel Name;

        public UISprite Base;
        public Transform BasePoint;

        public GameObject BannerOnMission;
        public GameObject BannerUnderContstruction;
        public GameObject BannerRepair;
        public GameObject BannerOnSelectToMission;
        public GameObject BanerTeleportation;
        public GameObject BanerDestroyed;
        public GameObject BanerPVP;

        public GameObject warbotsIcon;

        bool mIs3D = false;
        private bool _active;
        /// <summary>
        /// The setter redraws the frame at once, so callers only need to assign the flag.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; UpdateActiveSprite(); }
        }

        WarbotSlotBanner _banner;
        public WarbotSlotBanner Banner { get { return _banner; } set { _banner = value; UpdateBanner(); } }

        public Action<GameObject> OnClickAction;

        public Warbot Warbot;
        public WarbotInfo WarbotInfo;

        /// <summary>
        /// The display name is uppercased and cut to 12 characters. In 3D mode the icon loses its
        /// Spin component and is turned 210 degrees about Y. Any exception while building the icon
        /// is logged and swallowed, so the bars are still created.
        /// </summary>
        public void Init(Warbot warbot, bool is3D)
        {
            this.mIs3D = is3D;

            this.Warbot = warbot;

            this.Name.text = this.Warbot.Name.ToUpper();
            if (this.Name.text.Length > 12)
                this.Name.text = this.Name.text.Substring(0, 12);

            CalculateTehLevel(this.Warbot, this.LabelTehLevel);

            NGUITools.SetActive(ImageWarbots.gameObject, false);

            if (mIs3D)
            {
                try
                {
                    warbotsIcon = GameObjectFactory.GetIconWarbot(warbot, 28, BasePoint, false);

                    Spin s = warbotsIcon.GetComponent<Spin>();
                    UnityEngine.Object.Destroy(s);

                    warbotsIcon.transform.Rotate(0, 210, 0);
                }
                catch (Exception ex)
                {
                    Debug.Log("СЛУЧИЛСЯ ЭКСПКЕШЕН := " + ex);
                }
            }
            else
            {
                NGUITools.SetActive(ImageWarbots.gameObject, true);
                NGUITools.SetActive(this.LabelTehLevel.gameObject, false);
            }

            // These new lists replace anything assigned in the inspector. Calling Init twice adds
            // a second set of sprites under BasePoint.
            this.SpritesHP = new List<UISprite>();
            this.SpritesShield = new List<UISprite>();

            ///Cозданяем спрайты ХП
            for (int index = 0; index < MAX_COUNT_CELL; index++)
            {
                this.SpritesHP.Add(NGUITools.AddSprite(this.BasePoint.gameObject, this.AtlasPreparationMission, "HP"));
                this.SpritesHP[index].spriteName = "indicator_health_00";
                this.SpritesHP[index].MakePixelPerfect();
                // Cells stack upward 16.5 units apart from y -60, so index 7 sits at 55.5. Health
                // cells are at x -83 and shield cells at x 83.
                this.SpritesHP[index].transform.localPosition = new Vector3(-83, -60 + (index * 16.5f), 350);
                this.SpritesHP[index].depth = 101;
                NGUITools.SetActive(this.SpritesHP[index].gameObject, false);
            }
            ///Cozданваем спрайты щита
            for (int index = 0; index < MAX_COUNT_CELL; index++)
            {
                this.SpritesShield.Add(NGUITools.AddSprite(this.BasePoint.gameObject, this.AtlasPreparationMission, "SHIELD"));
                this.SpritesShield[index].spriteName = "indicator_shield_00";
                this.SpritesShield[index].MakePixelPerfect();
                this.SpritesShield[index].transform.localPosition = new Vector3(83, -60 + (index * 16.5f), 350);
                this.SpritesShield[index].depth = 101;
                NGUITools.SetActive(this.SpritesShield[index].gameObject, false);
            }
        }

        /// <summary>
        /// Holds the last current HP after the 1-to-0 adjustment, and is -1 until UpdateInfo runs.
        /// </summary>
        int _storeHp = -1;

        public void UpdateInfo(WarbotInfo info)
        {
            this.WarbotInfo = info;

            int curHp = WarbotInfo.CurrentHp;
            int HP = WarbotInfo.Hp;
            int curShield = WarbotInfo.CurrentShield;
            int shield = WarbotInfo.Shield;

            // A maximum of zero is replaced by 1, so the divisions below stay finite.
            if (shield == 0) shield = 1;
            if (HP == 0) HP = 1;

            // A current HP of exactly 1 is displayed as empty.
            if (curHp == 1)
            {
                curHp = 0;
            }

            _storeHp = curHp;

            ///Переменные отображения количества спрайтов здоровья и щита
            float shieldColour = 100f / shield * curShield / 12.5f;
            float hpColour = 100f / HP * curHp / 12.5f;

            for (int indx = 0; indx < MAX_COUNT_CELL; indx++)
            {
                NGUITools.SetActive(
                    this.SpritesShield[indx].gameObject,
                    indx < shieldColour ? true : false);
            }

            for (int indx = 0; indx < MAX_COUNT_CELL; indx++)
            {
                // The whole bar shares one sprite. Above 6 cells it uses _00, above 2 up to 6 it
                // uses _01, and otherwise _02. The 6-cell example above gets _01.
                if (hpColour > 6)
                {
                    this.SpritesHP[indx].spriteName = "indicator_health_00";
                }
                else if (hpColour <= 6 && hpColour > 2)
                {
                    this.SpritesHP[indx].spriteName = "indicator_health_01";
                }
                else
                {
                    SpritesHP[indx].spriteName = "indicator_health_02";
                }

                NGUITools.SetActive(
                    SpritesHP[indx].gameObject,
                    indx < hpColour ? true : false);
            }

            if (curHp > 0)
            {
                NGUITools.SetActive(
                    SpritesHP[0].gameObject,
                    true);
            }

            if (curShield > 0)
            {
                NGUITools.SetActive(
                    SpritesShield[0].gameObject,
                    true);
            }

            // A bar that is not full never shows its top cell. HP 100 with 95 current gives 7.6,
            // which would light all eight cells, so index 7 is switched off here.
            if (curHp != HP)
            {
                NGUITools.SetActive(SpritesHP[7].gameObject, false);
            }

            if (mIs3D && warbotsIcon != null && warbotsIcon.GetComponentInChildren<ControllerDestroySystem>() != null)
            {
                // The damage ratio uses the raw WarbotInfo values, not the adjusted ones above.
                warbotsIcon.GetComponentInChildren<ControllerDestroySystem>().SetDamage((float)WarbotInfo.CurrentHp / (float)WarbotInfo.Hp);
            }

            // A status that matches no case leaves the previous banner in place.
            if (this.WarbotInfo.Status != null)
            {
                switch (this.WarbotInfo.Status)
                {
                    case WarbotStatus.UNDER_CONSTRUCTION:
                        this.Banner = WarbotSlotBanner.UnderConstruction;
                        break;

                    case WarbotStatus.ON_MISSION:
                        this.Banner = WarbotSlotBanner.OnMission;
                        break;

                    case WarbotStatus.REPAIR:
                        this.Banner = WarbotSlotBanner.Repair;
                        break;

                    case WarbotStatus.SELECTED_TO_MISSION:
                        this.Banner = WarbotSlotBanner.SelectOnMission;
                        break;
                    case WarbotStatus.TELEPORTATION:
                        this.Banner = WarbotSlotBanner.Teleportation;
                        break;
                    case WarbotStatus.DESTROYED:
                        this.Banner = WarbotSlotBanner.Destroyed;
                        break;
                    case WarbotStatus.WAIT_FOR_PVP:
                        this.Banner = WarbotSlotBanner.PVP;
                        break;
                }
            }
            else
            {
                this.Banner = WarbotSlotBanner.None;
            }
        }

        public void OnClick()
        {
            if (this.OnClickAction != null)
            {
                this.OnClickAction(this.gameObject);
            }
        }

        void UpdateActiveSprite()
        {
            this.Base.spriteName = this._active ? "frame_for_item_01" : "frame_for_item_00";
        }

        void UpdateBanner()
        {
            // Every banner is hidden first, so at most one stays visible and None shows none.
            NGUITools.SetActiveSelf(this.BannerOnMission, false);
            NGUITools.SetActiveSelf(this.BannerUnderContstruction, false);
            NGUITools.SetActiveSelf(this.BannerRepair, false);
            NGUITools.SetActiveSelf(this.BannerOnSelectToMission, false);
            NGUITools.SetActiveSelf(this.BanerTeleportation, false);
            NGUITools.SetActiveSelf(this.BanerDestroyed, false);
            NGUITools.SetActiveSelf(this.BanerPVP, false);
            switch (this._banner)
            {
                case WarbotSlotBanner.OnMission:
                    NGUITools.SetActiveSelf(BannerOnMission, true);
                    break;
                case WarbotSlotBanner.Repair:
                    NGUITools.SetActiveSelf(BannerRepair, true);
                    break;
                case WarbotSlotBanner.UnderConstruction:
                    NGUITools.SetActiveSelf(BannerUnderContstruction, true);
                    break;
                case WarbotSlotBanner.SelectOnMission:
                    NGUITools.SetActiveSelf(BannerOnSelectToMission, true);
                    break;
				case WarbotSlotBanner.Teleportation:
					NGUITools.SetActiveSelf(BanerTeleportation, true);
					break;
				case WarbotSlotBanner.Destroyed:
					NGUITools.SetActiveSelf(BanerDestroyed, true);
					break;
				case WarbotSlotBanner.PVP:
					NGUITools.SetActiveSelf(BanerPVP, true);
					break;
            }
        }

        public static void CalculateTehLevel(Warbot warbot, UILabel label)
        {
            if (warbot == null)
                return;

            // The value is formatted with at most one decimal place, for example 3.14 becomes
            // "3.1" and 4 becomes "4". A null warbot leaves the label untouched.
            label.text = String.Format("{0:#.#}", StaticPropertiesItem.GetTexLevelWarbot(warbot.Name));
        }
    }
}
