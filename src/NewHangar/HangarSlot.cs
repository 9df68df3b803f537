/*
 * Displays one warbot in the hangar list. Init builds the name, tech level label, a spinning 3D
 * icon and two columns of eight hidden indicator sprites. UpdateInfo later turns a WarbotInfo into
 * a status banner, a damage value for the icon, and the number and colour of visible HP and shield
 * cells. The Active and Banner setters redraw the frame sprite and banners at once, and OnClick
 * and OnDoubleClick pass the slot to the owner's callbacks. UpdateInfo depends on Init having
 * filled the sprite lists.
 */
using System;
using System.Collections.Generic;

using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.GameObjectFactory;
using UnityEngine;

namespace NewHangar
{
    public class HangarSlot : MonoBehaviour
    {
        public UILabel LabelTehLevel;
        public UILabel Name;
        public UISprite Base;

        public GameObject BannerOnMission;
        public GameObject BannerUnderContstruction;
        public GameObject BannerRepair;
        public GameObject BannerPVP;

        public UIAtlas AtlasPreparationMission;

        /// <summary>
        /// Rebuilt by every Init; index 0 is the bottom cell and index 7 the top one.
        /// </summary>
        public List<UISprite> SpritesHP;
        public List<UISprite> SpritesShield;


        /// <summary>
        /// Null before Init or when icon creation failed; SetDamage then does nothing.
        /// </summary>
        private GameObject WarbotsIcon;
        private bool _active = false;

        private WarbotSlotBanner _banner;

        public Action<HangarSlot> OnClickAction;
        public Action<HangarSlot> OnDoubleClickAction;

        /// <summary>
        /// Cells per column; UpdateInfo maps a full bar to all eight.
        /// </summary>
        private const int MAX_COUNT_CELL = 8;

        //warbot data
        public Warbot Warbot;
        public WarbotInfo WarbotInfo;


        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                UpdateActiveSprite();
            }
        }

        public WarbotSlotBanner Banner
        {
            get { return _banner; }
            set
            {
                _banner = value;
                UpdateBanner();
            }
        }

        public void Init(Warbot warbot)
        {
            // Clear comes first so a reused slot drops the previous warbot's icon and indicator
            // sprites before new ones are added.
            Clear();

            Warbot = warbot;
            Name.text = Warbot.Name;


            HalfMode.PreparationMissionSlotNew.CalculateTehLevel(Warbot, LabelTehLevel);


            // Names longer than 12 characters are cut to their first 12.
            if (Name.text.Length > 12)
                Name.text = Name.text.Substring(0, 12);

            try
            {
                // Any exception while building the icon is discarded, and the slot is shown
                // without a model.
                WarbotsIcon = GameObjectFactory.GetIconWarbot(warbot, 32, this.transform, false);
                WarbotsIcon.AddComponent<Spin>().rotationsPerSecond = new Vector3(0, 0.2f, 0);
            }
            catch (Exception)
            {
                
            }


            SpritesHP = new List<UISprite>();
            SpritesShield = new List<UISprite>();


            for (int i=0;i<MAX_COUNT_CELL;i++)
            {
                SpritesHP.Add(  NGUITools.AddSprite(this.gameObject, AtlasPreparationMission, "HP"));
                SpritesHP[i].spriteName = "indicator_health_00";
                SpritesHP[i].MakePixelPerfect();
                SpritesHP[i].transform.localScale = new Vector3(16, 16, 1);
                // HP cells sit in a column at x -104 and shield cells at x 103, rising from y -74
                // in steps of 20.5, so the eighth cell is at y 69.5. All start hidden until
                // UpdateInfo.
                SpritesHP[i].transform.localPosition = new Vector3(-104, (-74 + i * 20.5f), 0);
                SpritesHP[i].depth = 20;
                NGUITools.SetActive(SpritesHP[i].gameObject, false);
            }

            for (int i = 0; i < MAX_COUNT_CELL; i++)
            {
                SpritesShield.Add(NGUITools.AddSprite(this.gameObject, AtlasPreparationMission, "SHIELD"));
                SpritesShield[i].spriteName = "indicator_shield_00";
                SpritesShield[i].MakePixelPerfect();
                SpritesShield[i].transform.localScale = new Vector3(16, 16, 1);
                SpritesShield[i].transform.localPosition = new Vector3(103, (-74 + i * 20.5f), 0);
                SpritesShield[i].depth = 20;
                NGUITools.SetActive(SpritesShield[i].gameObject, false);
            }
        
        }


        void Clear()
        {
            if (WarbotsIcon != null)
                GameObject.Destroy(WarbotsIcon);
            foreach (UISprite obj in SpritesHP)
            {
                GameObject.Destroy(obj);
            }
            SpritesHP.Clear();

            foreach (UISprite obj in SpritesShield)
            {
                GameObject.Destroy(obj);
            }
            SpritesShield.Clear();

            
        }

        /// <param name="info"> - информация о варботе, не обходимо расчитывать шкалы</param>
        public void UpdateInfo( WarbotInfo info)
        {

            // A null info leaves the slot showing whatever it showed before.
            if (info == null)
                return;
            WarbotInfo = info;


            // Each listed status picks one banner; a non-null status not listed here leaves the
            // current banner unchanged.
            if (WarbotInfo.Status != null ) 
            {
                if (WarbotInfo.Status == WarbotStatus.UNDER_CONSTRUCTION)
                {
                    Banner = WarbotSlotBanner.UnderConstruction;
                }
                else if (WarbotInfo.Status == WarbotStatus.ON_MISSION)
                {
                    Banner = WarbotSlotBanner.OnMission;
                }
                else if (WarbotInfo.Status == WarbotStatus.REPAIR)
                {
                    Banner = WarbotSlotBanner.Repair;
                }
                else if (WarbotInfo.Status == WarbotStatus.WAIT_FOR_PVP)
                {
                    Banner = WarbotSlotBanner.PVP;
                }
                else if (WarbotInfo.Status == WarbotStatus.READY)
                {
                    Banner = WarbotSlotBanner.None;
                }
            }
            else
            {
                Debug.Log("INFO BANNER");
                Banner = WarbotSlotBanner.None;
            }

            float dam = 0;

            // The damage value is the current/maximum HP ratio, for example 300 of 400 gives 0.75.
            // It is 0 when either number is zero.
            if (info.CurrentHp == 0 || WarbotInfo.Hp == 0)
                dam = 0;
            else
                dam = (float)WarbotInfo.CurrentHp / (float)WarbotInfo.Hp;
            SetDamage(dam);

            // Despite the names, maxHp and maxShield hold the current values, and MaxMaxHp and
            // maxMaxShield hold the maximums.
            float maxHp =      WarbotInfo.CurrentHp;
            float MaxMaxHp =   WarbotInfo.Hp;


            float maxShield = WarbotInfo.CurrentShield;
            float maxMaxShield = WarbotInfo.Shield;

            // Zero maximums become 1 so the divisions below cannot divide by zero; an HP value of
            // exactly 1 is shown as empty.
            if (maxMaxShield == 0)
                maxMaxShield = 1;
            if (MaxMaxHp == 0)
                MaxMaxHp = 1;

            if (maxHp == 1)
                maxHp = 0;

            // Both scales reduce to 8 * current / maximum: 300 of 400 HP gives 6, so cells 0 to 5
            // are shown.
            float shieldDam = (100 / (float)maxMaxShield) * maxShield / 12.5f;
            float hpDam =     (100 / (float)MaxMaxHp)     * maxHp / 12.5f;


            for (int i = 0; i < MAX_COUNT_CELL; i++)
            {
                NGUITools.SetActive(SpritesShield[i].gameObject, i < shieldDam);
            }

            for (int i = 0; i < MAX_COUNT_CELL; i++)
            {
                // Colour depends on the whole bar, not the cell: above 6 uses the first sprite,
                // above 2 up to 6 the second, and 2 or less the third. 300 of 400 HP (6) gets the
                // second.
                if (hpDam > 6)
                {
                    SpritesHP[i].spriteName = "indicator_health_00";
                }
                else
                    if (hpDam <= 6 && hpDam > 2)
                    {
                        SpritesHP[i].spriteName = "indicator_health_01";
                    }
                    else
                    {
                        SpritesHP[i].spriteName = "indicator_health_02";
                    }
                NGUITools.SetActive(SpritesHP[i].gameObject, i < hpDam);
            }

            // Any positive current value keeps at least the bottom cell visible.
            if(maxHp > 0)
            NGUITools.SetActive(SpritesHP[0].gameObject, true );
            if (maxShield > 0)
            NGUITools.SetActive(SpritesShield[0].gameObject, true);

            // The top cell shows only at exactly full HP: 390 of 400 gives 7.8, which lights all
            // eight in the loop, but the top one is hidden here, leaving seven.
            if(maxHp != MaxMaxHp)
            NGUITools.SetActive(SpritesHP[7].gameObject, false);
        }

        public void SetDamage(float hp)
        {
            // The damage ratio goes to a ControllerDestroySystem in the icon's children, if one is
            // found.
            if (WarbotsIcon != null && WarbotsIcon.GetComponentInChildren<ControllerDestroySystem>() != null)
                WarbotsIcon.GetComponentInChildren<ControllerDestroySystem>().SetDamage(hp);
        }

        // events
        public void OnClick()
        {
            // Forwards this slot to the owner's click callback, if one is set.
            if (OnClickAction != null)
            {
                OnClickAction.Invoke(this);
            }
        }

        // events
        public void OnDoubleClick()
        {
            if (OnDoubleClickAction != null)
            {
                OnDoubleClickAction.Invoke(this);
            }
        }

        // helpers
        private void UpdateActiveSprite()
        {
            // Setting Active swaps the frame between the selected and unselected sprite.
            Base.spriteName = _active ? "frame_for_item_01" : "frame_for_item_00";
        }

        private void UpdateBanner()
        {
            // None hides all four banners; every other value shows its own banner and hides the
            // other three.
            if (_banner == WarbotSlotBanner.None)
            {
                NGUITools.SetActiveSelf(BannerOnMission, false);
                NGUITools.SetActiveSelf(BannerUnderContstruction, false);
                NGUITools.SetActiveSelf(BannerRepair, false);
                NGUITools.SetActiveSelf(BannerPVP, false);

            }
            else if (_banner == WarbotSlotBanner.OnMission)
            {
                NGUITools.SetActiveSelf(BannerOnMission, true);
                NGUITools.SetActiveSelf(BannerUnderContstruction, false);
                NGUITools.SetActiveSelf(BannerRepair, false);
                NGUITools.SetActiveSelf(BannerPVP, false);
            }
            else if (_banner == WarbotSlotBanner.UnderConstruction)
            {

                NGUITools.SetActiveSelf(BannerOnMission, false);
                NGUITools.SetActiveSelf(BannerUnderContstruction, true);
                NGUITools.SetActiveSelf(BannerRepair, false);
                NGUITools.SetActiveSelf(BannerPVP, false);
            }
            else if (_banner == WarbotSlotBanner.Repair)
            {
                NGUITools.SetActiveSelf(BannerOnMission, false);
                NGUITools.SetActiveSelf(BannerUnderContstruction, false);
                NGUITools.SetActiveSelf(BannerRepair, true);
                NGUITools.SetActiveSelf(BannerPVP, false);

            }

            else if (_banner == WarbotSlotBanner.PVP)
            {
                NGUITools.SetActiveSelf(BannerOnMission, false);
                NGUITools.SetActiveSelf(BannerUnderContstruction, false);
                NGUITools.SetActiveSelf(BannerRepair, false);
                NGUITools.SetActiveSelf(BannerPVP, true);
            }
        }
    }
}
