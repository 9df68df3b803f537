/*
 * Builds a scrollable research info panel inside an NGUI UITable for one of three subjects: an
 * armor module, a weapon, or one upgrade grade of a weapon module. Each Init method first clears
 * the table and stores the module, its grade info and its GradeState. It then adds row prefabs
 * through AddTableNewElement in a numbered order and finishes with RepositionContainer.
 * InitInforamation must supply the ResearchModuleInformation list beforehand, because stat rows
 * are looked up in it by module id. InitControll adds a status frame and labels the action button
 * from the state. Update keeps that frame's time current while researching, and OnClickButton
 * turns a click into start, pause or production according to the same state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Research;

namespace Net.Galreto.Warbots.Research
{
    public class DialogInfoController : MonoBehaviour
    {
        /// <summary>
        /// Font used by AddDotsToText to measure text width; stays null until an Init method copies
        /// it from a freshly added OneStringController label, which always happens before the first
        /// dotted line is built.
        /// </summary>
        UIFont _Font;
        /// <summary>
        /// Table that receives every row; Clear destroys its children and AddTableNewElement adds
        /// new ones.
        /// </summary>
        public UITable Container;
        /// <summary>
        /// Assigned to each row's UIDragCamera so that dragging any row scrolls the panel.
        /// </summary>
        public UIDraggableCamera camera;
        public UIDraggableCameraReposition DCameraReposition;

        /// <summary>
        /// Prefabs whose instances become row contents; the armor and grid previews are created
        /// first and then moved into an OneElementAndString row.
        /// </summary>
        public ButtonSpecilizationController _ButtonSpecilizationController;
        public ResearchArmorController _ResearchArmorController;
        public PrefabResearchGrid _PrefabResearchGrid;
        public SpecItemController _SpecItemController;

        /// <summary>
        /// Row prefabs passed to AddTableNewElement; each one must carry a UIDragCamera component.
        /// </summary>
        public OneElementAndStringController OneElementAndString;
        public OneModelController OneModelController;
        public OneStringController OneStringController;
        public StatsControll StatsControll;
        public StringInFrameController StringInFrameController;
        public TimeResearchController TimeResearchController;
        public ButtonResearchController ButtonResearchController;

        /// <summary>
        /// Stat data for all modules, filled by InitInforamation and searched by module id in
        /// GetResearchModuleInformation.
        /// </summary>
        private List<ResearchModuleInformation> mvListResearchModuleInformation;

        /// <summary>
        /// Action button of the panel shown now, or null when none was added; Clear resets it and
        /// InitControll relabels it.
        /// </summary>
        public ButtonResearchController CurentButtonResearchController;
        /// <summary>
        /// Status frame added by InitControll, or null; Update rewrites its text every frame while
        /// researching.
        /// </summary>
        private StringInFrameController CurentStringInFrameController;

        /// <summary>
        /// Module and grade info of the panel shown now; OnClickButton passes them, with IsArmor,
        /// to the start and pause callbacks.
        /// </summary>
        private ResearchInfoModule Module;
        private InfoGrade infoGrade;
        //Специализация
        private Parent ParentGrade;

        /// <summary>
        /// Decides which rows and button appear, what InitControll writes and what a click does.
        /// </summary>
        private GradeState gradeState;
        /// <summary>
        /// True only after InitArmor, false after either weapon Init; tells the callbacks which
        /// kind of module a click is for.
        /// </summary>
        private bool IsArmor = false;

        /// <summary>
        /// Raised by OnClickButton when the state is AVAILABLE (start) or RESEARCHING (pause); each
        /// is invoked only if a handler is attached.
        /// </summary>
        public Action<bool, ResearchInfoModule, InfoGrade> OnClickStartResearch;
        public Action<bool, ResearchInfoModule, InfoGrade> OnClickPauseResearch;

        /// <summary>
        /// Each frame while the grade is RESEARCHING and a status frame exists, re-reads the time
        /// from GetLastTimeResearch and rebuilds the frame text with GetFormatTime, so the shown
        /// time follows the grade's current value; after Clear the frame reference is null and
        /// nothing is touched.
        /// </summary>
        public void Update()
        {
            
            if (gradeState == GradeState.RESEARCHING && CurentStringInFrameController != null)
            {
                long time = infoGrade.GetLastTimeResearch();
                CurentStringInFrameController.Init("[66c8be]" + Localization.Localize("SEARCHES_LABEL") + " :\n [ffffff]" + GetFormatTime(time));
            }
          
        }

        /// <summary>
        /// Only empties the table and lays it out again, so the panel shows no rows.
        /// </summary>
        public void InitWarbot(ResearchInfoWarbot _bot)
        {
            Clear();
            RepositionContainer();
        }

        /// <summary>
        /// Shows an armor module: a preview with its name, hit points and weight, optional stat
        /// lines, cost, research time and, unless the state is UNAVAILABLE, an action button. Grade
        /// info and state come from the module's parent armor entry, not from the module itself.
        /// </summary>
        public void InitArmor(ResearchInfoModule module)
        {

            Clear();
            this.Module = module;
            // ParentGrade names the parent record and the grade whose InfoGrade supplies the cost
            // and time rows below.
            ParentGrade = Module.GetParentArmor();
            infoGrade = ParentGrade.parent.GetInfoGrade(ParentGrade.gradeEnum);
            gradeState = Module.ModuleStateArmor();
            IsArmor = true;

            // Looked up by ModuleId; a null result here fails at the first stat row.
            ResearchModuleInformation resInfo = GetResearchModuleInformation(module);

            // The preview is created under this object, then moved into the first table row by
            // OneElementAndStringController.Init.
            GameObject _0 = NGUITools.AddChild(gameObject, _ResearchArmorController.gameObject);
            _0.GetComponent<ResearchArmorController>().Init(module,false);
            _0.GetComponent<ResearchArmorController>().SetStateButton(GradeState.RESEARCHED);
            
            // Falls back to the raw ModuleId when no description is registered for it.
            string text1 = module.ModuleId;
            ModuleDescription desc = ModuleDescriptions.GetModuleDescriptionById(text1);
            if (desc != null)
            {
                text1 = desc.Name;
            }

            // The index only becomes the zero-padded row name set in AddTableNewElement.
            GameObject _1 = AddTableNewElement(OneElementAndString.gameObject, 1);
            _1.GetComponent<OneElementAndStringController>().Init(text1, _0);

            string _HeaderText2 = "[66c8be]" + Localization.Localize("research_dialog_stat_researching") + ":";
            GameObject _2 = AddTableNewElement(OneStringController.gameObject, 2);
            _2.GetComponent<OneStringController>().Init(_HeaderText2);
            GameObject _3 = AddTableNewElement(StatsControll.gameObject, 3);
            _3.GetComponent<StatsControll>().AddNewStats("char_hitpoint_00", GetStringByStats(resInfo, "hitpoint"));
            _3.GetComponent<StatsControll>().AddNewStats("char_weight_00", GetStringByStats(resInfo, "weight"));
            //--------------Броня-------------

            if (resInfo.ViewRange != 0)
            {
                // Each optional line takes its row label's font into _Font before calling
                // ContstructionWordValue, because AddDotsToText measures with it; the last
                // argument is the target line width for the dot padding.
                GameObject _4 = AddTableNewElement(OneStringController.gameObject, 4);
                this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
                _4.GetComponent<OneStringController>().sizeFont = 25;
                text1 = ContstructionWordValue(Localization.Localize("RESEARCH_DIALOG_H_VIEW_RANGE"), resInfo.ViewRange.ToString(), 13);
                _4.GetComponent<OneStringController>().Init(text1);
            }

            if (resInfo.BodyRotateSpeed != null)
            {
                // Rotation speeds are printed with two decimals, e.g. 1.5 becomes "1.50".
                GameObject _4 = AddTableNewElement(OneStringController.gameObject, 5);
                this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
                _4.GetComponent<OneStringController>().sizeFont = 25;
                text1 = ContstructionWordValue(Localization.Localize("RESEARCH_DIALOG_H_BODY_ROTATION_SPEED"),resInfo.BodyRotateSpeed.Value.ToString( "0.00"), 13);
                _4.GetComponent<OneStringController>().Init(text1);
            }

            if (resInfo.ChasisRotateSpeed != null)
            {
                GameObject _4 = AddTableNewElement(OneStringController.gameObject, 6);
                this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
                _4.GetComponent<OneStringController>().sizeFont = 25;
                text1 = ContstructionWordValue(Localization.Localize("RESEARCH_DIALOG_H_ROTATION_SPEED"), resInfo.ChasisRotateSpeed.Value.ToString("0.00"), 13);
                _4.GetComponent<OneStringController>().Init(text1);
            }                
            if (resInfo.RoadSpeed != null)
            {
                GameObject _4 = AddTableNewElement(OneStringController.gameObject, 7);
                this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
                _4.GetComponent<OneStringController>().sizeFont = 25;
                text1 = ContstructionWordValue(Localization.Localize("RESEARCH_DIALOG_H_ROAD_SPEED"), resInfo.RoadSpeed.ToString(), 14);
                _4.GetComponent<OneStringController>().Init(text1);
            }                
            if (resInfo.LoadLimit != null)
            {
                GameObject _4 = AddTableNewElement(OneStringController.gameObject, 8);
                this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
                _4.GetComponent<OneStringController>().sizeFont = 25;
                text1 = ContstructionWordValue(Localization.Localize("RESEARCH_DIALOG_H_LOADLIMIT"), resInfo.LoadLimit.ToString(), 13);
                _4.GetComponent<OneStringController>().Init(text1);
            }

            if (resInfo.handModuleDto != null)
            {
                // The hand slot count shown is the Level of the static module referenced by the
                // hand module's id.
                int handslots = StaticPropertiesItem.GetModule(resInfo.handModuleDto.Id).Level;
                GameObject _4 = AddTableNewElement(OneStringController.gameObject, 8);
                this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
                _4.GetComponent<OneStringController>().sizeFont = 25;
                text1 = ContstructionWordValue(Localization.Localize("RESEARCH_DIALOG_H_HANDSLOTS"), handslots.ToString(), 13);
                _4.GetComponent<OneStringController>().Init(text1);
            }
            
            // A row with empty text, sized like the stat lines, separates the stats from the cost
            // section.
            GameObject _5 = AddTableNewElement(OneStringController.gameObject, 9);
            this._Font = _5.GetComponent<OneStringController>().uiLabel.font;
            _5.GetComponent<OneStringController>().sizeFont = 25;
            text1 = string.Empty;
            _5.GetComponent<OneStringController>().Init(text1);


            string _HeaderText3 = "[66c8be]" + Localization.Localize("research_dialog_cost_researching") + ":";
            // Cost and time come from the parent grade's InfoGrade; ResearchTime is cast to long
            // milliseconds for the days:hours:minutes:seconds layout of GetFormatTimeToControll.
            GameObject _7 = AddTableNewElement(OneStringController.gameObject, 15);
            _7.GetComponent<OneStringController>().Init(_HeaderText3);
            GameObject _8 = AddTableNewElement(StatsControll.gameObject, 16);
            _8.GetComponent<StatsControll>().AddNewStats("price_ore_00", GetFormatCost(infoGrade.grade.CostOre));
            _8.GetComponent<StatsControll>().AddNewStats("price_gas_00", GetFormatCost(infoGrade.grade.CostGas));
            string _HeaderText4 = "[66c8be]" + Localization.Localize("research_dialog_time_researching") + ":";
            GameObject _9 = AddTableNewElement(OneStringController.gameObject, 17);
            _9.GetComponent<OneStringController>().Init(_HeaderText4);
            GameObject _10 = AddTableNewElement(TimeResearchController.gameObject, 18);
            _10.GetComponent<TimeResearchController>().Init(GetFormatTimeToControll((long)infoGrade.grade.ResearchTime));

            if (gradeState != GradeState.UNAVAILABLE)
            {
                // The literal label set here is always replaced in InitControll, which runs for
                // every state except UNAVAILABLE, the same condition that creates this button; for
                // RESEARCHED the click sound set here is changed there as well.
                GameObject _11 = AddTableNewElement(ButtonResearchController.gameObject, 20);
                CurentButtonResearchController = _11.GetComponent<ButtonResearchController>();
                CurentButtonResearchController.SetButtonText("ИССЛЕДОВАТЬ 2");
                UIEventListener.Get(CurentButtonResearchController.Button.gameObject).onClick = OnClickButton;
                CurentButtonResearchController.Button.gameObject.AddComponent<SoundButton>().nameSound = "999";
            }

            // Must run after the button exists, since InitControll relabels it and, for
            // RESEARCHED, changes its SoundButton.
            InitControll();
            RepositionContainer();
        }

        /// <summary>
        /// Shows a weapon: its name, a rotated 3D icon, weapon and damage type, and six combat
        /// stats. The state is only RESEARCHED or UNAVAILABLE, taken from WeaponIsReady. infoGrade
        /// is not set, so no cost, time or status frame rows are added and InitControll is not
        /// called.
        /// </summary>
        public void InitWeapon(ResearchInfoModule module)
        {

            Clear();
            this.Module = module;
            ResearchModuleInformation resInfo = GetResearchModuleInformation(module);

            this.gradeState = module.WeaponIsReady() ? GradeState.RESEARCHED : GradeState.UNAVAILABLE;
            IsArmor = false;
            Clear();
            String text1 = module.ModuleId;
            ModuleDescription desc = ModuleDescriptions.GetModuleDescriptionById(module.ModuleId);
            if (desc != null)
            {
                text1 = desc.Name;
            }
            GameObject _1 = AddTableNewElement(OneStringController.gameObject, 1);
            _1.GetComponent<OneStringController>().Init(text1);

            // The icon is made at size 350 under this object and tilted to (12, 240, 12) degrees.
            // It is then moved into a model row whose backing sprite is scaled to 400 by 250.
            GameObject _iconmodule = GameObjectFactory.GameObjectFactory.GetIconModule(Module.ModuleId, 350, gameObject.transform, true);
            _iconmodule.transform.eulerAngles = new Vector3(12, 240, 12);
            GameObject _2 = AddTableNewElement(OneModelController.gameObject, 2);
            _2.GetComponent<OneModelController>().Init(_iconmodule, new Vector2(400, 250));

            GameObject _3 = AddTableNewElement(OneStringController.gameObject, 3);
            _3.GetComponent<OneStringController>().sizeFont = 25;
            _3.GetComponent<OneStringController>().Init( GetStringByStats(resInfo, "typeWeapon"));

            GameObject _4 = AddTableNewElement(OneStringController.gameObject, 4);
            _4.GetComponent<OneStringController>().sizeFont = 25;
            _4.GetComponent<OneStringController>().Init(GetStringByStats(resInfo, "typeDamage"));


            string _HeaderText5 = "[66c8be]" + Localization.Localize("research_dialog_stat_researching") + ":";
            GameObject _5 = AddTableNewElement(OneStringController.gameObject, 6);
            _5.GetComponent<OneStringController>().Init(_HeaderText5);

            GameObject _6 = AddTableNewElement(StatsControll.gameObject, 7);
            _6.GetComponent<StatsControll>().AddNewStats("char_maxdamage_00", GetStringByStats(resInfo, "damage"));
            _6.GetComponent<StatsControll>().AddNewStats("char_weight_00", GetStringByStats(resInfo, "weight"));
            _6.GetComponent<StatsControll>().AddNewStats("char_max_attackdistance_00", GetStringByStats(resInfo, "max_distance"));
            _6.GetComponent<StatsControll>().AddNewStats("char_min_attackdistance_00", GetStringByStats(resInfo, "min_distance"));
            _6.GetComponent<StatsControll>().AddNewStats("char_rateoffire_00", GetStringByStats(resInfo, "rateoffire"));
            _6.GetComponent<StatsControll>().AddNewStats("char_dispersion_00",GetStringByStats(resInfo, "dispersion"));


            // A button exists only when the weapon is researched, labelled GOTO_WORKSHOP; clicking
            // it opens production for this module.
            if (gradeState == GradeState.RESEARCHED)
            {
                GameObject _8 = AddTableNewElement(ButtonResearchController.gameObject, 30);
                CurentButtonResearchController = _8.GetComponent<ButtonResearchController>();
                CurentButtonResearchController.SetButtonText(Localization.Localize("GOTO_WORKSHOP"));
                UIEventListener.Get(CurentButtonResearchController.Button.gameObject).onClick = OnClickButton;
                CurentButtonResearchController.Button.gameObject.AddComponent<SoundButton>().nameSound = "999";
            }
            RepositionContainer();
        }

        /// <summary>
        /// Shows one upgrade grade of a weapon module: a grade preview with a title, the list of
        /// stat changes, cost, research time, the status frame and the action button. Grade info
        /// and state both come from the module for the given gradeEnum.
        /// </summary>
        public void InitWeaponModule(ResearchInfoModule module, GradeEnum gradeEnum)
        {

            Clear();
            this.Module = module;
            ResearchModuleInformation resInfo = GetResearchModuleInformation(module);
            this.infoGrade = module.GetInfoGrade(gradeEnum);
            this.gradeState = module.GradeStateWeapon(gradeEnum);
            IsArmor = false;

            GameObject _0 = NGUITools.AddChild(gameObject, _PrefabResearchGrid.gameObject);
            _0.GetComponent<PrefabResearchGrid>().Init(module, gradeEnum, false);
            _0.GetComponent<PrefabResearchGrid>().SetStateButton(GradeState.RESEARCHED);

            // The title id is the concatenated names of the stats the grade changes, a space, and
            // a tier taken from the enum value modulo 3 plus one; e.g. enum value 4 gives 4 % 3 +
            // 1 = 2. A description with that id replaces it with its Name.
            string text2 = GetFormatSpecilization(module, gradeEnum) + " " + ((int)gradeEnum % 3 + 1);
            ModuleDescription desc = ModuleDescriptions.GetModuleDescriptionById(text2);
            if (desc != null)
            {
                text2 = desc.Name;
            }
            GameObject _1 = AddTableNewElement(OneElementAndString.gameObject, 1);
            _1.GetComponent<OneElementAndStringController>().Init(text2, _0);

            text2 = "[66c8be]" + Localization.Localize("research_dialog_stat_researching") + ":";
            GameObject _3 = AddTableNewElement(OneStringController.gameObject, 2);
            _3.GetComponent<OneStringController>().Init(text2);
            GameObject _4 = AddTableNewElement(OneStringController.gameObject, 3);
            // _Font comes from this row's label before GetFormatSpecilizationModule runs, because
            // its dotted lines are measured with that font.
            this._Font = _4.GetComponent<OneStringController>().uiLabel.font;
            _4.GetComponent<OneStringController>().sizeFont = 25;

            text2 = GetFormatSpecilizationModule(module, gradeEnum, 14);
            _4.GetComponent<OneStringController>().Init(text2);



            text2 = "[66c8be]" + Localization.Localize("research_dialog_cost_researching") + ":";
            GameObject _7 = AddTableNewElement(OneStringController.gameObject, 5);
            _7.GetComponent<OneStringController>().Init(text2);
            GameObject _8 = AddTableNewElement(StatsControll.gameObject, 6);
            _8.GetComponent<StatsControll>().AddNewStats("price_ore_00", GetFormatCost(infoGrade.grade.CostOre));
            _8.GetComponent<StatsControll>().AddNewStats("price_gas_00", GetFormatCost(infoGrade.grade.CostGas));
            text2 = "[66c8be]" + Localization.Localize("research_dialog_time_researching") + ":";
            GameObject _9 = AddTableNewElement(OneStringController.gameObject, 7);
            _9.GetComponent<OneStringController>().Init(text2);
            GameObject _10 = AddTableNewElement(TimeResearchController.gameObject, 8);
            _10.GetComponent<TimeResearchController>().Init(GetFormatTimeToControll((long)infoGrade.grade.ResearchTime));


            // As in InitArmor, the literal label is replaced by InitControll below.
            if (gradeState != GradeState.UNAVAILABLE)
            {
                GameObject _11 = AddTableNewElement(ButtonResearchController.gameObject, 30);
                CurentButtonResearchController = _11.GetComponent<ButtonResearchController>();
                CurentButtonResearchController.SetButtonText("ИССЛЕДОВАТЬ 2");
                UIEventListener.Get(CurentButtonResearchController.Button.gameObject).onClick = OnClickButton;
                CurentButtonResearchController.Button.gameObject.AddComponent<SoundButton>().nameSound = "999";
            }

            InitControll();
            RepositionContainer();
        }
       
        /// <summary>
        /// Adds the status frame and sets the button label according to gradeState; it returns at
        /// once for UNAVAILABLE, so no frame is added and the label is not touched.
        /// </summary>
        private void InitControll()
        {
            if (gradeState == GradeState.UNAVAILABLE)
                return;

            string ButtonText = string.Empty;
            string stringFrameText = string.Empty;
            long lastTimeResearch = -1;
            float researchTime= -1f;
           // Without grade info both times stay -1.
           if(infoGrade != null)
           {
               lastTimeResearch = infoGrade.GetLastTimeResearch();
               researchTime = infoGrade.grade.ResearchTime;
           }
            switch (gradeState)
            {
                // RESEARCHED shows an availability message and the workshop label and swaps the
                // click sound, so a button with a SoundButton must already exist.
                case GradeState.RESEARCHED:
                    {
                        stringFrameText = Localization.Localize("RESEARCH_AVAILABLE");
                        ButtonText = Localization.Localize("GOTO_WORKSHOP");
                        CurentButtonResearchController.Button.gameObject.GetComponent<SoundButton>().nameSound = "11";
                        break;
                    }
                // RESEARCHING shows the time from GetLastTimeResearch; Update keeps refreshing it
                // afterwards.
                case GradeState.RESEARCHING:
                    {
                        stringFrameText = "[66c8be]" + Localization.Localize("SEARCHES_LABEL") + " :\n [ffffff]" + GetFormatTime(lastTimeResearch);
                        ButtonText = Localization.Localize("SEARCH_PAUSE");
                        break;
                    }
                // AVAILABLE adds the time frame only when the grade's last time differs from its
                // full ResearchTime; equal values, e.g. 60000 and 60000, leave the frame out.
                case GradeState.AVAILABLE:
                    {
                        ButtonText = Localization.Localize("SEARCH_PLAY");
                        if(lastTimeResearch != researchTime)
                            stringFrameText = "[66c8be]" + Localization.Localize("SEARCHES_LABEL") + " :\n [ffffff]" + GetFormatTime(lastTimeResearch);

                        break;
                    }
            }
            // If the state produced no text, no frame row is added, so
            // CurentStringInFrameController stays null and Update skips it.
            if(stringFrameText != string.Empty)
            {
                GameObject _9 = AddTableNewElement(StringInFrameController.gameObject, 19);
                CurentStringInFrameController = _9.GetComponent<StringInFrameController>();
                CurentStringInFrameController.Init(stringFrameText);   
            }
            // For a state outside the three cases, ButtonText is empty and still overwrites the
            // label.
            if(CurentButtonResearchController != null)
            {
                CurentButtonResearchController.Text.text = ButtonText;    
            }
            

        }

        /// <summary>
        /// Instantiates a prefab as a child of the table, hooks its UIDragCamera to the panel
        /// camera and names it with the index as three zero-padded digits plus a colon. For
        /// example, 7 becomes "007:", so name order matches index order. The prefab must have a
        /// UIDragCamera, or the assignment throws.
        /// </summary>
        private GameObject AddTableNewElement(GameObject prefab, int index)
        {

            GameObject go = NGUITools.AddChild(Container.gameObject, prefab);
            go.GetComponent<UIDragCamera>().draggableCamera = camera;
            go.name = string.Format("{0:D3}:", index);
            return go;
        }

        /// <summary>
        /// Forces the table to lay out its rows now, then lets the draggable camera fit itself to
        /// the new content.
        /// </summary>
        private void RepositionContainer()
        {
            Container.repositionNow = true;
            Container.Reposition();

            DCameraReposition.Reposition();
        }

        /// <summary>
        /// Destroys every row and drops the references to the current button and frame. Destroy is
        /// deferred until after the current update loop, so childCount does not shrink inside the
        /// loop and each child index is visited once.
        /// </summary>
        private void Clear()
        {
            for (int i = 0; i < Container.transform.childCount; i++)
            {
                var go = Container.transform.GetChild(i).gameObject;
                Destroy(go);
            }
            Container.repositionNow = true;
            Container.Reposition();
            CurentButtonResearchController = null;
            CurentStringInFrameController = null;
        }

        /// <summary>
        /// Copies the given entries into a new list, so later changes to the caller's list do not
        /// affect lookups. Must run before any Init method that reads stats; a null argument makes
        /// AddRange throw.
        /// </summary>
        public void InitInforamation(List<ResearchModuleInformation> information)
        {
            mvListResearchModuleInformation = new List<ResearchModuleInformation>();
            mvListResearchModuleInformation.AddRange(information);
        }

        /// <summary>
        /// Returns the first entry whose Id equals the module's ModuleId, or null when none
        /// matches.
        /// </summary>
        public ResearchModuleInformation GetResearchModuleInformation(ResearchInfoModule module)
        {
            return mvListResearchModuleInformation.Find((ResearchModuleInformation go) => { return go.Id == module.ModuleId; });
        }

        /// <summary>
        /// Turns a stat key into display text with localized units; unknown keys give an empty
        /// string. Unset nullable stats show 0, e.g. a missing MaxAttackDistance becomes "0 " plus
        /// the localized metre unit.
        /// </summary>
        public string GetStringByStats(ResearchModuleInformation module,string stats)
        {
            switch (stats)
            {
                case "hitpoint": return module.InitHitPoints + " " + Localization.Localize("hp");
                case "weight": return module.Weight + " " + Localization.Localize("kg");
                case "ore": return GetFormatCost(module.ProduceCost.Ore);
                case "gas": return GetFormatCost(module.ProduceCost.Gas);
                case "typeWeapon": return "[66c8be]" + Localization.Localize("RESEARCH_DIALOG_WEAPON_TYPE_WEAPON") + ": [ffffff]" + Localization.Localize(module.Type.ToString());
                case "typeDamage": return "[66c8be]" + Localization.Localize("RESEARCH_DIALOG_WEAPON_TYPE_DAMAGE") + ": [ffffff]" + Localization.Localize(module.DamageKind.ToString());
                case "damage": return module.MaxDamage.ToString();
                case "max_distance": return module.MaxAttackDistance != null ? module.MaxAttackDistance.Value + " " + Localization.Localize("distance_m") : "0 " + Localization.Localize("distance_m");
                case "min_distance": return module.MinAttackDistance != null ? module.MinAttackDistance.Value + " " + Localization.Localize("distance_m") : "0 " + Localization.Localize("distance_m");
                case "rateoffire": return module.RateOfFire != null ? module.RateOfFire.Value.ToString() : "0";
                case "dispersion": return module.Dispersion != null ? module.Dispersion.Value.ToString() : "0";
                default: break;
            }
            return string.Empty;
        }


        /// <summary>
        /// UNAVAILABLE, or any state not handled below, makes a click do nothing beyond the log
        /// line.
        /// </summary>
        private void OnClickButton(GameObject go)
        {
            Debug.Log("CLICK GradeState := " + gradeState);
            if (gradeState == GradeState.AVAILABLE)
            {
                if (OnClickStartResearch != null)
                    OnClickStartResearch(IsArmor, Module, infoGrade);
            }
            else if (gradeState == GradeState.RESEARCHING)
            {
                if (OnClickPauseResearch != null)
                    OnClickPauseResearch(IsArmor, Module, infoGrade);
            }
            else if (gradeState == GradeState.RESEARCHED)
            {
               Production.ShowProduction(Module.ModuleId);
            }
        }
        /// <summary>
        /// Returns the plain decimal text of the cost, e.g. 1500 becomes "1500".
        /// </summary>
        public static string GetFormatCost(long cost)
        {
            string text2 = string.Empty;
            text2 += cost.ToString();
            return text2;
        }
        /// <summary>
        /// Always yields four colon-separated fields: days, hours, minutes, seconds. A field is
        /// padded to two digits only when a larger field is non-zero; e.g. 3,723,000 ms (1 h 2 min
        /// 3 s) gives "0:1:02:03", and 45,000 ms gives "0:0:0:45". Fields are TimeSpan components,
        /// so hours stay below 24.
        /// </summary>
        public string GetFormatTimeToControll(long msec)
        {
            TimeSpan span= TimeSpan.FromMilliseconds(msec);
            string text = string.Empty;


            text += string.Format("{0:D}:", span.Days);
            if (span.Days > 0)
                text += string.Format("{0:D2}:", span.Hours);
            else
                text += string.Format("{0:D}:", span.Hours);


            if (span.Hours > 0 || span.Days >0 )
                text += string.Format("{0:D2}:", span.Minutes);
            else
                text += string.Format("{0:D}:", span.Minutes);

            
            if (span.Minutes > 0 || span.Hours >0 || span.Days >0)
                text += string.Format("{0:D2}", span.Seconds);
            else
                text += string.Format("{0:D}", span.Seconds);

            return text;
        }

        /// <summary>
        /// Builds a compact time with localized unit suffixes and leaves out zero parts at the
        /// front: days appear only when non-zero, hours when days or hours are, minutes when hours
        /// or minutes are, seconds when minutes or seconds are. For example, 3,723,000 ms gives 1,
        /// the hour suffix, a colon, 02, the minute suffix, :03, the second suffix; 45,000 ms gives
        /// 45 with the second suffix; 0 ms gives an empty string.
        /// </summary>
        public static string GetFormatTime(long msec)
        {
            TimeSpan span = TimeSpan.FromMilliseconds(msec);
            string text = string.Empty;

            if(span.Days > 0)
                text += string.Format("{0:D}", span.Days) + Localization.Localize("time_d") + ":";

            if (span.Days > 0 || span.Hours > 0)
            {
                if (span.Days > 0)
                    text += string.Format("{0:D2}", span.Hours);
                else
                    text += string.Format("{0:D}", span.Hours);

               

                text += Localization.Localize("time_h") + ":";
            }

            if (span.Hours > 0 || span.Minutes > 0)
            {
                if (span.Hours > 0)
                    text += string.Format("{0:D2}", span.Minutes);
                else
                    text += string.Format("{0:D}", span.Minutes);

                text += Localization.Localize("time_m");
            }

            if (span.Minutes > 0 || span.Seconds > 0)
            {
                if (span.Minutes > 0)
                    text += string.Format(":{0:D2}", span.Seconds);
                else
                    text += string.Format("{0:D}", span.Seconds);

                text += Localization.Localize("time_s");
            }
            return text;
        }
        /// <summary>
        /// Pads the key with dots so the line reaches sizeLine in scaled font units. It measures
        /// key plus a space with _Font, scales by this object's x scale, divides the free width by
        /// the scaled dot width, rounds and subtracts 2. For example, key width 5, dot width 0.5
        /// and sizeLine 13 give 16 − 2 = 14 dots; a key wider than the line gives no dots.
        /// </summary>
        public string AddDotsToText(string key, string value, int sizeLine)
        {
            string text = key + " ";

            int maxlenghtstring = sizeLine;
            float usablelenghtstring = _Font.CalculatePrintedSize(text, true, UIFont.SymbolStyle.Colored).x * transform.localScale.x;
            float freelenghtstring = maxlenghtstring - usablelenghtstring;
            float sizsedot = _Font.CalculatePrintedSize(".", true, UIFont.SymbolStyle.Colored).x * transform.localScale.x;
            int dotcount = (int)Mathf.Round(freelenghtstring / sizsedot) - 2;
            for (int i = 0; i < dotcount; i++)
            {
                text += ".";
            }
            text += " " + value;
            return text;

        }

        /// <summary>
        /// Returns "+" only for positive values; negative numbers already carry their own sign and
        /// zero gets none.
        /// </summary>
        public string MinusOrPlus(float value)
        {
            return value > 0 ? "+" : string.Empty;
        }
        /// <summary>
        /// Builds a coloured "name: ... value" line padded by AddDotsToText; a value of exactly "0"
        /// returns an empty string, which leaves the row blank.
        /// </summary>
        public string ContstructionWordValue(string name, string value, int sizeValue)
        {
            if (value == "0")
            {
                return string.Empty;
            }

            string text = "[66c8be]" + name + ":";
            string text2 = " [ffffff]" + value;
            return AddDotsToText(text, text2, sizeValue);
        }
        /// <summary>
        /// Builds one newline-terminated line for a grade modifier, so several calls can be
        /// concatenated; a missing modifier or value returns an empty string. Modes other than
        /// ABSOLUTE get a percent sign, e.g. 10 gives "+10%", while an absolute -3 gives "-3".
        /// </summary>
        public string ConstructionWordNewValue(string name, NewValue value, int sizeValue)
        {
            if (value == null || value.Value == null)
                return string.Empty;

            string text = "[66c8be]" + name + ":";
            string text2 = "[ffffff]" + MinusOrPlus(value.Value.Value) + value.Value;
            text2 += value.Mode == NewValueMode.ABSOLUTE ? string.Empty : "%";
            string text3 = AddDotsToText(text, text2, sizeValue);
            text3 += "\n";
            return text3;
        }

        /// <summary>
        /// Lists every modifier the grade sets, one dotted line each in a fixed order, including
        /// Traverse; unset modifiers add nothing.
        /// </summary>
        public string GetFormatSpecilizationModule(ResearchInfoModule module, GradeEnum gradeEnum, int sizeValue)
        {
            Grade grade = module.GetInfoGrade(gradeEnum).grade;
            string rezult = string.Empty;

            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_ACCURACY"), grade.Dispersion, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_RANGE"), grade.MaxAttackDistance, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_VISIBILITY"), grade.ViewRange, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_RATE_OF_FIRE"), grade.RateOfFire, sizeValue);

            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_MOBILITY"), grade.ChasisRotateSpeed, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_SPEED"), grade.RoadSpeed, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_LOADLIMIT"), grade.LoadLimit, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_ROTATION_SPEED"), grade.BodyRotateSpeed, sizeValue);
            rezult += ConstructionWordNewValue(Localization.Localize("RESEARCH_DIALOG_H_TRAVERSE"), grade.Traverse, sizeValue);
            return rezult;
        }
        /// <summary>
        /// True when the modifier exists and holds a value, the same test ConstructionWordNewValue
        /// uses to skip a line.
        /// </summary>
        private static bool IsValue(NewValue value)
        {
          return  value != null && value.Value != null;
        }
        /// <summary>
        /// Concatenates with no separator the localized names of the modifiers the grade sets,
        /// checking the same stats as GetFormatSpecilizationModule except Traverse;
        /// InitWeaponModule builds its description id from this.
        /// </summary>
        public static string GetFormatSpecilization(ResearchInfoModule module, GradeEnum gradeEnum)
        {
            Grade grade = module.GetInfoGrade(gradeEnum).grade;
            string rezult = string.Empty;

            rezult += IsValue(grade.Dispersion) ? Localization.Localize("RESEARCH_DIALOG_H_ACCURACY") : string.Empty;
            rezult += IsValue(grade.MaxAttackDistance) ? Localization.Localize("RESEARCH_DIALOG_H_RANGE") : string.Empty;
            rezult += IsValue(grade.ViewRange) ? Localization.Localize("RESEARCH_DIALOG_H_VISIBILITY") : string.Empty;
            rezult += IsValue(grade.RateOfFire) ? Localization.Localize("RESEARCH_DIALOG_H_RATE_OF_FIRE") : string.Empty;

            rezult += IsValue(grade.ChasisRotateSpeed) ? Localization.Localize("RESEARCH_DIALOG_H_MOBILITY") : string.Empty;
            rezult += IsValue(grade.RoadSpeed) ? Localization.Localize("RESEARCH_DIALOG_H_SPEED") : string.Empty;
            rezult += IsValue(grade.LoadLimit) ? Localization.Localize("RESEARCH_DIALOG_H_LOADLIMIT") : string.Empty;
            rezult += IsValue(grade.BodyRotateSpeed) ? Localization.Localize("RESEARCH_DIALOG_H_ROTATION_SPEED") : string.Empty;
            return rezult;
        }


    }
}
