/*
 * Builds and drives the weapon research tree. Init places one ResearchArmorController for each
 * weapon grade id found in a 4-by-7 grid. UpdateInformation feeds the nodes module data, links
 * parents and children, and draws connector lines once. Clicking a node opens the detailed
 * ResearchWeapon view if the weapon is ready, or otherwise only shows its info. Nodes and lines
 * share _mvGameObject so they can be hidden together while that view is open, and SaveClick with
 * isShowWindow lets later updates refresh the open view. Init must run before UpdateInformation,
 * because lines are drawn only while isInitLine is set by Init.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Research;
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchWeaponTree : MonoBehaviour
    {
        public ResearchArmorController PrefabResearchArmorController;
        public GameObject BaseSprite;
        public UISprite spriteLine;
        public DialogInfoResearchController _DialogInfoResearchController;
        public DialogInfoController _DialogInfoController;
        /// <summary>
        /// Raised from UpdateInformation with the first module that has a grade under research,
        /// together with that grade's id.
        /// </summary>
        public Action<ResearchInfoModule, GradeEnum> OnInitModuleResearch;
        private List<ResearchInfoModule> _AllWeapons;
        public ResearchWeapon _ResearchWeapon;

        /// <summary>
        /// Tree nodes in creation order, row by row; searched by module id in UpdateInformation and
        /// CreateLine.
        /// </summary>
        private readonly List<ResearchArmorController> _mvResearchWeapons = new List<ResearchArmorController>();
        /// <summary>
        /// Every node and connector line; HideOrViewAll toggles them together.
        /// </summary>
        private readonly List<GameObject> _mvGameObject = new List<GameObject>();
        /// <summary>
        /// Set by Init and cleared after the first CreateLine, so connector lines are drawn once
        /// per Init.
        /// </summary>
        private bool isInitLine;
        /// <summary>
        /// GameObject last passed to OnClickAction, or null; used to refresh or re-open the
        /// selected module.
        /// </summary>
        private GameObject SaveClick;
        /// <summary>
        /// True while the ResearchWeapon detail view is open over the tree.
        /// </summary>
        private bool isShowWindow;

        public void Init()
        {
            _ResearchWeapon.OnExitResearchWeapon = OnExitResearchWeapon;
            // Row x covers ids x+1.1 to x+1.7; e.g. x = 1, j = 2 gives id "2.3". Ids without grade
            // information leave a gap in the grid.
            for (int x = 0; x < 4; x++)
            {
                for (int j = 0; j < 7; j++)
                {
                    string id = string.Empty + (x + 1) + "." + (j + 1);
                    GradeInformationXml gradeInformationById = WeaponGradeInformation.GetWeaponInformationById(id);
                    if (gradeInformationById == null)
                    {
                        continue;
                    }
                    GameObject item = NGUITools.AddChild(this.BaseSprite, this.PrefabResearchArmorController.gameObject);
                    item.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Columns step 150 to the right from 70, and rows step 140 down from -100;
                    // e.g. x = 1, j = 2 gives (370, -240).
                    Vector3 position = new Vector3((float)(70 + (j * 150)), (float)(-100 - (x * 140)), 0f);
                    _mvGameObject.Add(item);
                    item.transform.localPosition = position;
                    // The node starts with only its ModuleId; UpdateInformation later finds the
                    // full module by this id and hands it to InitWeapon.
                    item.GetComponent<ResearchArmorController>().researchInfoModule = new ResearchInfoModule
                    {
                        ModuleId = gradeInformationById.ModuleId
                    };
                    _mvResearchWeapons.Add(item.GetComponent<ResearchArmorController>());
                    _mvResearchWeapons[_mvResearchWeapons.Count - 1].OnClickAction = OnClickAction;
                    _mvResearchWeapons[_mvResearchWeapons.Count - 1].gameObject.AddComponent<SoundButton>().nameSound = "22";
                }
            }
            // Arms line drawing for the next UpdateInformation, then builds the detail view and
            // hides it completely.
            isInitLine = true;
            _ResearchWeapon.Init();
            _ResearchWeapon.HideAll();
        }

        /// <summary>
        /// Back from the detail view: it is hidden, the tree is shown again, and researching nodes
        /// are re-marked.
        /// </summary>
        private void OnExitResearchWeapon()
        {
            _ResearchWeapon.HideAll();
            HideOrViewAll(true);
            isShowWindow = false;
            UpdateInformationModule();
        }

        private void HideOrViewAll(bool isActive)
        {
            foreach (GameObject variable in _mvGameObject)
            {
                NGUITools.SetActive(variable, isActive);
            }
        }

        /// <summary>
        /// Hiding resets the tree to its plain state: the detail view is closed, the nodes are
        /// shown again, the selection is cleared, and OnClickAction(null) refreshes every node.
        /// </summary>
        public void Hide(bool isHide)
        {
            NGUITools.SetActiveSelf(gameObject, !isHide);
            NGUITools.SetActiveSelf(_ResearchWeapon.gameObject, !isHide);
            isShowWindow = false;
            if (!isHide)
            {
                SaveClick = null;
            }
            else
            {
                _ResearchWeapon.HideAll();
                HideOrViewAll(true);
                SaveClick = null;
                UpdateInformationModule();
                OnClickAction(null);
            }
        }

        /// <summary>
        /// Refreshes every node except the clicked one and remembers the click. It then opens the
        /// detail view if the weapon is ready, or only shows its info otherwise. With null, every
        /// node is refreshed and nothing opens.
        /// </summary>
        private void OnClickAction(GameObject obj)
        {
            ResearchArmorController actionButton = null;
            if (obj != null)
            {
                actionButton = obj.GetComponent<ResearchArmorController>();
            }
            
            foreach (ResearchArmorController grid in this._mvResearchWeapons)
            {
                if (grid == actionButton)
                {
                    continue;
                }
                grid.RefreshButton();
            }
            SaveClick = obj;
            if (actionButton != null)
            {
                if (actionButton.researchInfoModule.WeaponIsReady())
                {
                    isShowWindow = true;
                    _ResearchWeapon.Init(actionButton.researchInfoModule);
                    HideOrViewAll(false);
                }
                else
                {
                    _ResearchWeapon.ShowInfoWeapon(actionButton.researchInfoModule);
                }
            }
        }

        /// <summary>
        /// Copies the list, reports the first module under research, links modules to their parents
        /// and children, binds each node to its module, refreshes the open detail view, and draws
        /// lines if armed.
        /// </summary>
        public void UpdateInformation(List<ResearchInfoModule> weapons)
        {
            if (_AllWeapons == null)
            {
                _AllWeapons = new List<ResearchInfoModule>();
            }
            _AllWeapons.Clear();
            _AllWeapons.AddRange(weapons);
            InfoGrade grade;
            ResearchInfoModule currentModule;
            foreach (var module in _AllWeapons)
            {
                grade = module.GetResearchingGrade();
                if (grade == null)
                {
                    continue;
                }


                if (OnInitModuleResearch != null)
                {
                    OnInitModuleResearch(module, grade.grade.Id.Value);
                }
                // Stops after the first module with a researching grade, so at most one module is
                // reported.
                break;
            }
            // Links are built over the whole list before lines are drawn, because CreateLine walks
            // Parents and Children.
            foreach (var module in weapons)
            {
                module.AddChilds(weapons);
                module.AddParents(weapons);
            }
            foreach (var mvResearchWeapon in this._mvResearchWeapons)
            {
                string moduleId = mvResearchWeapon.researchInfoModule.ModuleId;
                // A node whose module is missing from this update keeps its previous state and is
                // only logged.
                currentModule = weapons.Find(go => go.ModuleId == moduleId);
                if (currentModule == null)
                {
                    Debug.Log("Not Found Module := " + moduleId);
                    continue;
                }
                mvResearchWeapon.InitWeapon(currentModule);
            }
            // Keeps an open detail view in step with the new data for the selected node.
            if (this.SaveClick != null && isShowWindow)
            {
                this._ResearchWeapon.Init(this.SaveClick.GetComponent<ResearchArmorController>().researchInfoModule);
            }
            if (isInitLine)
            {
                CreateLine();
            }
        }

        /// <summary>
        /// Only sets nodes to RESEARCHING; a node that is no longer researching is left as it is
        /// here.
        /// </summary>
        public void UpdateInformationModule()
        {
            foreach (ResearchArmorController mvResearchWeapon in this._mvResearchWeapons)
            {
                if (mvResearchWeapon.researchInfoModule.GetResearchingGrade() != null)
                {
                    mvResearchWeapon.SetStateButton(GradeState.RESEARCHING);
                }
            }
        }

        /// <summary>
        /// Shows the selected node's info in the dialog again and marks it clicked; does nothing
        /// without a selection.
        /// </summary>
        public void RestartInformation()
        {
            if (SaveClick == null)
            {
                return;
            }
            this._DialogInfoController.InitArmor(SaveClick.GetComponent<ResearchArmorController>().researchInfoModule);
            SaveClick.GetComponent<ResearchArmorController>().SetClick();
        }

        public void UpdateInformationModule(ResearchInfoModule currentResearchModuleWeapon)
        {
            Debug.Log("ОБНАВЛЯЕМ ИНФОРМАЦИЮ ПО МОДОЛЮ");
        }

        public void UpdateInformationButton(GradeState researching)
        {
            // Re-initializes the detail view from the selected node when there is one.
            if (SaveClick != null)
            {
                this._ResearchWeapon.Init(this.SaveClick.GetComponent<ResearchArmorController>().researchInfoModule);
            }
            Debug.Log("Обнавляем инфу по кнопкам");
        }

        /// <summary>
        /// Starts from the first node with no parents and walks the tree from there, then clears
        /// isInitLine so later updates add no more lines.
        /// </summary>
        private void CreateLine()
        {
            ResearchArmorController startResearch = this._mvResearchWeapons.Find(go => go.researchInfoModule.Parents.Count <= 0);
            CreateLine(startResearch);
            isInitLine = false;
        }

        /// <summary>
        /// Recursively adds one line sprite per parent-child link, chosen by the child's row
        /// relative to the parent. A child on the same row gets a flat line to the right, a child
        /// with larger y gets a line rotated 40 degrees, and one with smaller y gets a line rotated
        /// 320 degrees. Lines go into _mvGameObject so they hide with the nodes.
        /// </summary>
        private void CreateLine(ResearchArmorController parent)
        {
            Child reserchInfoModule;
            foreach (var variable in parent.researchInfoModule.Children)
            {
                reserchInfoModule = variable;
                ResearchArmorController finder = _mvResearchWeapons.Find(go => go.researchInfoModule.ModuleId == reserchInfoModule.child.ModuleId);
                float yParentModule = parent.transform.localPosition.y;
                float yChildModule = finder.transform.localPosition.y;
                if (yParentModule == yChildModule)
                {
                    GameObject obj = NGUITools.AddChild(this.BaseSprite, this.spriteLine.gameObject);
                    obj.transform.localScale = new Vector3(35f, 4f, 1f);
                    // The offsets place the flat line between neighbouring columns; e.g. a parent
                    // at (70, -100) puts the line at (184, -155).
                    obj.transform.localPosition = new Vector3(parent.transform.localPosition.x + 114, parent.transform.localPosition.y - 55f, 0f);
                    _mvGameObject.Add(obj);
                }
                else if (yParentModule < yChildModule)
                {
                    GameObject obj = NGUITools.AddChild(this.BaseSprite, this.spriteLine.gameObject);
                    obj.transform.localScale = new Vector3(58f, 4f, 1f);
                    obj.transform.localPosition = new Vector3(parent.transform.localPosition.x + 110, parent.transform.localPosition.y - 3, 0f);
                    obj.transform.localEulerAngles = new Vector3(0f, 0f, 40f);
                    _mvGameObject.Add(obj);
                }
                else if (yParentModule > yChildModule)
                {
                    GameObject obj = NGUITools.AddChild(this.BaseSprite, this.spriteLine.gameObject);
                    obj.transform.localScale = new Vector3(58f, 4f, 1f);
                    obj.transform.localPosition = new Vector3(parent.transform.localPosition.x + 110, parent.transform.localPosition.y - 107f, 0f);
                    obj.transform.localEulerAngles = new Vector3(0f, 0f, 320f);
                    _mvGameObject.Add(obj);
                }
                // The walk is depth-first: a child's own links are drawn before the next
                // sibling's.
                CreateLine(finder);
            }
        }
    }
}
