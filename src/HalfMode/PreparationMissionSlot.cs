/*
 * Shows one robot in a list, with its name, an icon and two bars of eight cells each for health
 * and shield, plus a status banner. Init sets the name, cut to 12 characters. It then either
 * spawns a 3D icon through the factory or shows the flat sprite, and creates the hidden cells
 * under Panel. UpdateInfo must come after Init, because it indexes the cell lists that Init fills.
 * It turns current and maximum values into lit cells and a health sprite, passes a damage ratio to
 * the 3D icon, and maps the status to Banner. The Active and Banner setters repaint at once, and
 * clicks go out through OnClickAction.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace HalfMode
{
    // ReSharper disable once CheckNamespace
    public class PreparationMissionSlot : MonoBehaviour
    {
        public UISprite ImageWarbots;
        public UIPanel Panel;
        public UIAtlas AtlasPreparationMission;
        /// <summary>
        /// Cells per bar; in UpdateInfo each cell stands for 12.5% of the maximum, since 100 / 8 =
        /// 12.5.
        /// </summary>
        public const int MAX_COUNT_CELL = 8;
        public List<UISprite> SpritesHP;
        public List<UISprite> SpritesShield;
        public UILabel Name;
        public UISprite Base;
        public GameObject BannerOnMission;
        public GameObject BannerUnderContstruction;
        public GameObject BannerRepair;
        public GameObject BannerOnSelectToMission;
        public GameObject BanerTeleportation;
        public GameObject BanerDestroyed;
        public GameObject BanerPVP;
        private GameObject warbotsIcon;
        private Transform _trans;
        private bool mIs3D;

        public UILabel UiLabelNumberWarbot;
        public int NumberWarbot;
        public GameObject BasePointNumberWarbot;

        /// <summary>
        /// Last HP seen by UpdateInfo, stored after a value of 1 has been turned into 0.
        /// </summary>
        private int _storeHp = -1;

        private bool _active;

        

        /// <summary>
        /// Setting this swaps the Base frame sprite between the selected and unselected frames.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                UpdateActiveSprite();
            }
        }

        private NewHangar.WarbotSlotBanner _banner;
        /// <summary>
        /// Setting this hides every banner object and then shows only the one that matches the
        /// value.
        /// </summary>
        public NewHangar.WarbotSlotBanner Banner
        {
            get { return _banner; }
            set
            {
                _banner = value;
                UpdateBanner();
            }
        }

        public Action<GameObject> OnClickAction;
        public Warbot Warbot;
        public WarbotInfo WarbotInfo;

        void Awake()
        {
            _trans = transform;
        }

        public void Init(Warbot warbot, bool is3D)
        {
            mIs3D = is3D;
            _trans = transform;
            Warbot = warbot;
            Name.text = Warbot.Name;
            if (Name.text.Length > 12)
                Name.text = Name.text.Substring(0, 12);


            NGUITools.SetActive(ImageWarbots.gameObject, false);
            // In 3D mode the flat ImageWarbots sprite stays hidden and the factory icon, parented
            // to this slot, takes its place.
            if (mIs3D)
            {
                // A failure here is only logged and Init goes on; in that case warbotsIcon may be
                // unset, and UpdateInfo checks it for null before use.
                try
                {
                    warbotsIcon = GameObjectFactory.GetIconWarbot(warbot, 120, _trans);
                    warbotsIcon.transform.Rotate(0f, 210f, 0f);
                }
                catch (Exception e)
                {
                    Debug.Log("СЛУЧИЛСЯ ЭКСПКЕШЕН" + e);
                }
            }
            else
            {
                NGUITools.SetActive(ImageWarbots.gameObject, true);
            }

            // инициализация HP 
            SpritesHP = new List<UISprite>();
            // Both lists are created fresh on each call, and every cell sprite is added as a child
            // of Panel.
            SpritesShield = new List<UISprite>();
                for (int i = 0; i < MAX_COUNT_CELL; ++i)
                {
                    SpritesHP.Add(NGUITools.AddSprite(Panel.gameObject, AtlasPreparationMission, "HP"));
                    SpritesHP[i].spriteName = "indicator_health_00";
                    SpritesHP[i].MakePixelPerfect();
                    // Cell i sits at y = -60 + 16.5·i, so cell 0 is the bottom one at -60 and cell
                    // 7 is the top one at 55.5. Health cells are at x = -83 and shield cells at x
                    // = 83.
                    SpritesHP[i].transform.localPosition = new Vector3(-83, -60 + i * 16.5f, 350);
                    SpritesHP[i].depth = 20;
                    // Cells start hidden; UpdateInfo decides which ones show.
                    NGUITools.SetActive(SpritesHP[i].gameObject, false);
                }
            // инициализация Shield
                for (int i = 0; i < MAX_COUNT_CELL; ++i)
                {
                    SpritesShield.Add(NGUITools.AddSprite(Panel.gameObject, AtlasPreparationMission, "SHIELD"));
                    SpritesShield[i].spriteName = "indicator_shield_00";
                    SpritesShield[i].MakePixelPerfect();
                    SpritesShield[i].transform.localPosition = new Vector3(83, -60 + i * (16.5f), 350);
                    SpritesShield[i].depth = 20;
                    NGUITools.SetActive(SpritesShield[i].gameObject, false);
                }
        }


        public void UpdateInfo(WarbotInfo info)
        {
            WarbotInfo = info;
            int HP = WarbotInfo.CurrentHp;
            int HP_MAX = WarbotInfo.Hp;
            int SHIELD = WarbotInfo.CurrentShield;
            int SHIELD_MAX = WarbotInfo.Shield;

            // A maximum of 0 is replaced by 1, so the float divisions below stay finite.
            if (SHIELD_MAX==0)
                SHIELD_MAX = 1;
            if (HP_MAX == 0)
                HP_MAX = 1;
            // A current HP of exactly 1 is handled as 0, which leaves every health cell dark.
            if (HP == 1) HP = 0;
            _storeHp = HP;
            // This is the current value expressed in cells, kept as a float. For example, shield
            // 30 of 100 gives 100/100·30/12.5 = 2.4, so cells 0, 1 and 2 light up, because i < 2.4
            // rounds a partial cell up.
            float numShield = 100f / SHIELD_MAX * SHIELD / 12.5f;
            float numHP = 100f / HP_MAX * HP / 12.5f;
            for (int i = 0; i < MAX_COUNT_CELL; ++i)
            {
                NGUITools.SetActive(SpritesShield[i].gameObject, i < numShield ? true : false);
            }
            // One sprite is chosen for all health cells from the filled count: above 6 cells (over
            // 75%) uses 00, above 2 up to 6 uses 01, and 2 or less uses 02.
            var hpColor = numHP;
            for (int i = 0; i < MAX_COUNT_CELL; ++i)
            {
                if (hpColor >6)
                {
                    SpritesHP[i].spriteName = "indicator_health_00";
                }
                else if (hpColor <= 6 && hpColor > 2)
                {
                    SpritesHP[i].spriteName = "indicator_health_01";
                }
                else
                {
                    SpritesHP[i].spriteName = "indicator_health_02";
                }
                NGUITools.SetActive(SpritesHP[i].gameObject, i < numHP ? true : false);
            }

            if (HP > 0)
                NGUITools.SetActive(SpritesHP[0].gameObject, true);
            if (SHIELD > 0)
                NGUITools.SetActive(SpritesShield[0].gameObject, true);
            // The top cell shows only at exactly full HP. For example, 95 of 100 gives numHP 7.6,
            // which would light cell 7, but this step hides it.
            if (HP!=HP_MAX)
            NGUITools.SetActive(SpritesHP[7].gameObject, false);

            if (mIs3D)
            {
                if (warbotsIcon != null && warbotsIcon.GetComponentInChildren<ControllerDestroySystem>() != null)
                {
                    // The ratio uses the raw CurrentHp and Hp values, not the adjusted ones above.
                    warbotsIcon.GetComponentInChildren<ControllerDestroySystem>().SetDamage((float) (WarbotInfo.CurrentHp)/(float) (WarbotInfo.Hp));
                }
            }


            // обновляем статус
            if (WarbotInfo.Status != null)
            {
                // A status with no case here leaves the current Banner unchanged; only a null
                // status sets None.
                switch (WarbotInfo.Status)
                {
                    case WarbotStatus.UNDER_CONSTRUCTION:
                       Banner = NewHangar.WarbotSlotBanner.UnderConstruction;
                        break;
                    case WarbotStatus.ON_MISSION:
                       Banner = NewHangar.WarbotSlotBanner.OnMission;
                        break;
                    case WarbotStatus.REPAIR:
                       Banner = NewHangar.WarbotSlotBanner.Repair;
                        break;
                    case WarbotStatus.SELECTED_TO_MISSION:
                        Banner = NewHangar.WarbotSlotBanner.SelectOnMission;
                        break;
                    case WarbotStatus.TELEPORTATION:
                        Banner = NewHangar.WarbotSlotBanner.Teleportation;
                        break;
                    case WarbotStatus.DESTROYED:
                        Banner = NewHangar.WarbotSlotBanner.Destroyed;
                        break;
                    case WarbotStatus.WAIT_FOR_PVP:
                        Banner = NewHangar.WarbotSlotBanner.PVP;
                        break;
                }
            }
            else
            {
                Banner = NewHangar.WarbotSlotBanner.None;
            }
        }

        public void OnClick()
        {
            // With no handler assigned, a click does nothing.
            if (OnClickAction != null)
            {
                OnClickAction(gameObject);
            }
        }

        private void UpdateActiveSprite()
        {
            Base.spriteName = _active ? "frame_for_item_01" : "frame_for_item_00";
        }

        public void ShowNumber()
        {
            // The label reads NumberWarbot at call time, so set NumberWarbot before calling.
            UiLabelNumberWarbot.text = NumberWarbot.ToString();
            BasePointNumberWarbot.SetActive( true );
        }

        public void HideNumber()
        {
            BasePointNumberWarbot.SetActive(false);
        }

        private void UpdateBanner()
        {
            NGUITools.SetActiveSelf(BannerOnMission, false);
            NGUITools.SetActiveSelf(BannerUnderContstruction, false);
            NGUITools.SetActiveSelf(BannerRepair, false);
            NGUITools.SetActiveSelf(BannerOnSelectToMission, false);
            NGUITools.SetActiveSelf(BanerTeleportation, false);
            NGUITools.SetActiveSelf(BanerDestroyed, false);
            NGUITools.SetActiveSelf(BanerPVP, false);
            // None, or any value without a case, leaves every banner hidden after the resets
            // above.
            switch (_banner)
            {
                case NewHangar.WarbotSlotBanner.OnMission:
                   
                    NGUITools.SetActiveSelf(BannerOnMission, true);
                    break;
                case NewHangar.WarbotSlotBanner.Repair:
                    NGUITools.SetActiveSelf(BannerRepair, true);
                    break;
                case NewHangar.WarbotSlotBanner.UnderConstruction:
                    NGUITools.SetActiveSelf(BannerUnderContstruction, true);
                    break;
                case NewHangar.WarbotSlotBanner.SelectOnMission:
                    NGUITools.SetActiveSelf(BannerOnSelectToMission, true);
                    break;
                case NewHangar.WarbotSlotBanner.Teleportation:
                    NGUITools.SetActiveSelf(BanerTeleportation, true);
                    break;
                case NewHangar.WarbotSlotBanner.Destroyed:
                    NGUITools.SetActiveSelf(BanerDestroyed, true);
                    break;
                case NewHangar.WarbotSlotBanner.PVP:
                    NGUITools.SetActiveSelf(BanerPVP, true);
                    break;
                
            }
        }
    }
}
