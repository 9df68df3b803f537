/*
 * Shows the research details of one weapon module. Init() builds a 3-by-3 grid of grade cells with
 * connector lines and four weapon slots. Init(module) fills these from a module and its children,
 * keeping the earlier selection when the same module is reopened. Clicks on cells and slots update
 * SaveClick, refresh the other buttons and show the clicked item in the info dialog. Init() must
 * run once before Init(module), because Init(module) indexes the nine cells and four slots it
 * creates.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Research;
using UnityEngine;

public class ResearchWeapon : MonoBehaviour
{
    public PrefabResearchGrid PrefabResearchGrid;
    public PrefabResearchWeapon PrefabResearchWeapon;
    public GameObject BaseSprite;
    public UISprite spriteLine;
    public DialogInfoResearchController _DialogInfoResearchController;
    public DialogInfoController _DialogInfoController;
    /// <summary>
    /// Grade cells, short connectors and slot 0, shown and hidden as one group by View and HideAll.
    /// </summary>
    public List<GameObject> mvButtons = new List<GameObject>();
    /// <summary>
    /// The long connector ending each grid row, one per row, indexed by InitModuleWeapon.
    /// </summary>
    public List<GameObject> mvLine = new List<GameObject>();
    /// <summary>
    /// Slot 0 holds the module itself; slots 1 to 3 hold children.
    /// </summary>
    public List<PrefabResearchWeapon> mvWeapon = new List<PrefabResearchWeapon>();
    /// <summary>
    /// Module id from the last Init(module); a different id clears SaveClick.
    /// </summary>
    private string SaveModuleId;
    /// <summary>
    /// Last clicked cell or slot, re-marked by OnClickToButton.
    /// </summary>
    public GameObject SaveClick;
    public WBUIImageButton ButtonBack;
    public GameObject[] StaticLine;
    public Action OnExitResearchWeapon;
    public void Init()
    {
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject item = NGUITools.AddChild(this.BaseSprite, this.PrefabResearchGrid.gameObject);
                this.mvButtons.Add(item);
                item.transform.localScale = new Vector3(1f, 1f, 1f);
                // Cells step 130 right from 450 and 130 down from -255; e.g. j = 1, i = 2 gives
                // (710, -385).
                Vector3 position = new Vector3((float)(450 + (i * 130)), (float)(-255 - (j * 130)), 0f);
                item.transform.localPosition = position;
                this._mvResearchWeapons.Add(item.GetComponent<PrefabResearchGrid>());
                this._mvResearchWeapons[this._mvResearchWeapons.Count - 1].OnClickAction = new Action<GameObject>(this.OnClickAction);
                this._mvResearchWeapons[this._mvResearchWeapons.Count - 1].gameObject.AddComponent<SoundButton>().nameSound = "22";
                GameObject gameObject = NGUITools.AddChild(this.BaseSprite, this.spriteLine.gameObject);
                // Each connector sits 55 to the right of its cell; the first two in a row are
                // short (width 20), and the third is long (width 90).
                int num2 = (i < 2) ? 20 : 90;
                gameObject.transform.localScale = new Vector3((float)num2, 4f, 1f);
                position = new Vector3((float)(505 + (i * 130)), (float)(-255 - (j * 130)), 0f);
                gameObject.transform.localPosition = position;
                if (i >= 2)
                {
                    this.mvLine.Add(gameObject);
                }
                else
                {
                    this.mvButtons.Add(gameObject);
                }
            }
        }
        for (int k = 0; k < 4; k++)
        {
            GameObject obj3 = NGUITools.AddChild(this.BaseSprite, this.PrefabResearchWeapon.gameObject);
            obj3.transform.localScale = new Vector3(1f, 1f, 1f);
            // Slots 1 to 3 sit at x 850 with y -120, -300 and -480, while slot 0 moves left to
            // (40, -300) and joins the grid group.
            Vector3 vector2 = new Vector3(850f, (float)(-120 - ((k - 1) * 180)), 0f);
            if (k == 0)
            {
                vector2 = new Vector3(40f, -300f, 0f);
                this.mvButtons.Add(obj3);
            }
            obj3.transform.localPosition = vector2;
            this.mvWeapon.Add(obj3.GetComponent<PrefabResearchWeapon>());
            this.mvWeapon[this.mvWeapon.Count - 1].OnClickAction = new Action<GameObject>(this.OnClickWeaponAction);
            this.mvWeapon[this.mvWeapon.Count - 1].gameObject.AddComponent<SoundButton>().nameSound = "22";
        }
        this.SaveModuleId = string.Empty;
        UIEventListener.Get(this.ButtonBack.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickBack);
        this.ButtonBack.gameObject.AddComponent<SoundButton>().nameSound = "18";
        this.Hide();
    }

    /// <summary>
    /// The owner is notified first, and then the selection is dropped.
    /// </summary>
    private void OnClickBack(GameObject go)
    {
        if (OnExitResearchWeapon != null)
        {
            OnExitResearchWeapon();
        }
        SaveClick = null;
    }

    /// <summary>
    /// Hides the whole view, including the long connectors, slots 1 to 3, the grid group, the
    /// static lines and the back button, and clears the selection.
    /// </summary>
    public void HideAll()
    {
        this.Hide();
        foreach (GameObject obj2 in this.mvButtons)
        {
            NGUITools.SetActive(obj2, false);
        }
        foreach (GameObject obj3 in this.StaticLine)
        {
            NGUITools.SetActive(obj3, false);
        }
        NGUITools.SetActive(ButtonBack.gameObject, false);
        SaveClick = null;
    }

    /// <summary>
    /// Hides only the long connectors and slots 1 to 3; slot 0 is left as it is.
    /// </summary>
    public void Hide()
    {
        foreach (GameObject obj2 in this.mvLine)
        {
            NGUITools.SetActive(obj2, false);
        }
        for (int i = 1; i < this.mvWeapon.Count; i++)
        {
            NGUITools.SetActive(this.mvWeapon[i].gameObject, false);
        }
    }

    public void View()
    {
        foreach (GameObject obj2 in this.mvButtons)
        {
            NGUITools.SetActive(obj2, true);
        }
        foreach (GameObject obj3 in this.StaticLine)
        {
            NGUITools.SetActive(obj3, true);
        }
        NGUITools.SetActive(this.ButtonBack.gameObject, true);
    }

    /// <summary>
    /// Shows the connector and slot for a child's grade: GRADE_1_3 uses row 0 and slot 1, GRADE_2_3
    /// uses row 1 and slot 2, and any other grade uses row 2 and slot 3, where a later child
    /// overwrites an earlier one.
    /// </summary>
    public void InitModuleWeapon(ResearchInfoModule module, Net.Galreto.Warbots.Model.GradeEnum gradeEnum)
    {
        if (gradeEnum == Net.Galreto.Warbots.Model.GradeEnum.GRADE_1_3)
        {
            NGUITools.SetActive(mvLine[0].gameObject, true);
            NGUITools.SetActive(this.mvWeapon[1].gameObject, true);
            this.mvWeapon[1].Init(module,true,false);
        }
        else if (gradeEnum == Net.Galreto.Warbots.Model.GradeEnum.GRADE_2_3)
        {
            NGUITools.SetActive(mvLine[1].gameObject, true);
            NGUITools.SetActive(this.mvWeapon[2].gameObject, true);
            this.mvWeapon[2].Init(module, true, false);
        }
        else
        {
            NGUITools.SetActive(mvLine[2].gameObject, true);
            NGUITools.SetActive(this.mvWeapon[3].gameObject, true);
            this.mvWeapon[3].Init(module, true, false);
        }
    }

    private List<PrefabResearchGrid> _mvResearchWeapons = new List<PrefabResearchGrid>();
    public void Init(ResearchInfoModule module)
    {
        // Hide then View resets slots 1 to 3, so only the slots that children use come back.
        this.Hide();
        this.View();
        if (SaveModuleId != module.ModuleId)
        {
            Debug.Log("MODULE NEW");
            SaveModuleId = module.ModuleId;
            SaveClick = null;
        }
        else
        {
            Debug.Log("MODULE OLD");
        }

        this.mvWeapon[0].Init(module, true, true);
        // Cells are indexed row by row, and each gets the grade whose enum value equals its index;
        // e.g. row 1, column 2 is index 5 and gets (GradeEnum)5.
        for (int i = 0; i < 9; i++)
        {
            this._mvResearchWeapons[i].Init(module, (Net.Galreto.Warbots.Model.GradeEnum)i, true);
        }
        List<Child> childs = module.Children;
        foreach (Child child in childs)
        {
            this.InitModuleWeapon(child.child, child.gradeEnum);
        }
        // A kept selection from reopening the same module is shown in the dialog; otherwise slot 0
        // is selected and the module itself is shown.
        if (this.SaveClick != null)
        {
            if (SaveClick.GetComponent<PrefabResearchGrid>() != null)
            {
                PrefabResearchGrid grid = SaveClick.GetComponent<PrefabResearchGrid>();
                _DialogInfoController.InitWeaponModule(grid.Module,grid._GradeEnum);
            }
            else
            {
                PrefabResearchWeapon weapon = SaveClick.GetComponent<PrefabResearchWeapon>();
                _DialogInfoController.InitWeapon(weapon.researchInfoModule);
            }
        }
        else
        {
            mvWeapon[0].SetClick();
            _DialogInfoController.InitWeapon(module);
        }

        // Re-applies the clicked look to a kept selection.
        OnClickToButton();
    }

    public void ShowInfoWeapon(ResearchInfoModule module)
    {
        this._DialogInfoController.InitWeapon(module);
    }

    /// <summary>
    /// A cell click first runs OnClickWeaponAction, which finds no PrefabResearchWeapon on the cell
    /// and so refreshes every slot. This handler then refreshes the other cells, keeping one
    /// selection across both groups. The two handlers stop calling each other only because a cell
    /// has no PrefabResearchWeapon and a slot has no PrefabResearchGrid.
    /// </summary>
    private void OnClickAction(GameObject obj)
    {
        PrefabResearchGrid gridController = obj.GetComponent<PrefabResearchGrid>();
        if (gridController != null)
        {
            OnClickWeaponAction(obj);

        }
        foreach (PrefabResearchGrid grid in this._mvResearchWeapons)
        {
            if (grid == gridController)
            {
                continue;
            }
            grid.RefreshButton();
        }
        SaveClick = obj;
        if (gridController != null)
        {
            Debug.Log("NAME := " + gridController.Module.ModuleId);
            this._DialogInfoController.InitWeaponModule(gridController.Module,gridController._GradeEnum);
        }
    }

    /// <summary>
    /// A slot click mirrors OnClickAction: it runs OnClickAction first so every cell is refreshed,
    /// then refreshes the other slots and shows the slot's module.
    /// </summary>
    private void OnClickWeaponAction(GameObject obj)
    {
        PrefabResearchWeapon gridController = obj.GetComponent<PrefabResearchWeapon>();
        if (gridController != null)
        {
            OnClickAction(obj);
        }

        foreach (PrefabResearchWeapon grid in this.mvWeapon)
        {
            if (grid == gridController)
            {
                continue;
            }
            grid.RefreshButton();
        }
        SaveClick = obj;
        if (gridController != null)
        {
            this._DialogInfoController.InitWeapon(gridController.researchInfoModule);
        }
    }
    /// <summary>
    /// Re-marks SaveClick as clicked, treating it as a cell if it has a PrefabResearchGrid and as a
    /// slot otherwise.
    /// </summary>
    private void OnClickToButton()
    {
        if (SaveClick == null)
        {
            return;
        }
        if (SaveClick.GetComponent<PrefabResearchGrid>() != null)
        {
            PrefabResearchGrid grid = SaveClick.GetComponent<PrefabResearchGrid>();
            grid.SetClick();
        }
        else
        {
            PrefabResearchWeapon weapon = SaveClick.GetComponent<PrefabResearchWeapon>();
            weapon.SetClick();
        }
    }
}
