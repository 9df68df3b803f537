/*
 * Shows a dialog while one grade is researching, with a preview of the module, its name and a
 * countdown. InitWeapon and InitArmor fill the same fields and differ only in how they find the
 * grade and which preview prefab they use. Both exit buttons report true and the reject button
 * reports false through OnExitButton, passing the stored modules and grade. Update closes the
 * dialog the same way when the grade stops researching or its time runs out.
 */
using System;
using UnityEngine;
using Net.Galreto.Warbots.Model;


namespace Net.Galreto.Warbots.Research
{
    public class ResearchWarningDialog : MonoBehaviour
    {
        public ResearchArmorController _ResearchArmorController;
        public PrefabResearchGrid _PrefabResearchGrid;
        /// <summary>
        /// Preview object made by the last Init call; it is destroyed before each new one so
        /// previews do not pile up.
        /// </summary>
        private GameObject _ResearchModule;

        public GameObject Base;
        public WBUIImageButton ExitButton1;
        public WBUIImageButton ExitButton2;
        public WBUIImageButton RejectButton;
        public UILabel TextDescription;
        public UILabel TextTime;
        /// <summary>
        /// The module passed in as curentResearchGrade; the grade being watched is kept in
        /// _CurentResearchGrade.
        /// </summary>
        public ResearchInfoModule _CurentResearchModule;

        /// <summary>
        /// The grade that Update watches; Exit sets it to null, which Update treats as closed.
        /// </summary>
        public InfoGrade _CurentResearchGrade;

        public ResearchInfoModule _ResearchInfoModule;
        public InfoGrade _InfoGrade;
        /// <summary>
        /// Called with the exit flag, then the watched module, then the other module and the grade
        /// handed to Init.
        /// </summary>
        public Action<bool, ResearchInfoModule, ResearchInfoModule, InfoGrade> OnExitButton;
        public bool IsArmor;

        /// <summary>
        /// The label adds the grade number as Id % 3 + 1, so Id 4 shows 2 and Id 5 shows 3. The
        /// grade Id must have a value, since .Value on an empty nullable throws.
        /// </summary>
        public void InitWeapon(bool isArmor, ResearchInfoModule curentResearchGrade,
            ResearchInfoModule researchInfoModule, InfoGrade researchInfoGrade)
        {
            IsArmor = isArmor;
            NGUITools.SetActiveSelf(gameObject, true);
            _CurentResearchModule = curentResearchGrade;
            _CurentResearchGrade = curentResearchGrade.GetResearchingGrade();
            _InfoGrade = researchInfoGrade;
            _ResearchInfoModule = researchInfoModule;
            string name = curentResearchGrade.ModuleId;
            ModuleDescription _moduleDescription = ModuleDescriptions.GetModuleDescriptionById(name);
            // Falls back to the raw ModuleId when no description exists.
            if (_moduleDescription != null) name = _moduleDescription.Name;
            TextDescription.text = name + "\n[66c8be]" + DialogInfoController.GetFormatSpecilization(curentResearchGrade, _CurentResearchGrade.grade.Id.Value) + " " + (((int) _CurentResearchGrade.grade.Id.Value)%3 + 1);

            if (_ResearchModule != null) Destroy(_ResearchModule);

            _ResearchModule = NGUITools.AddChild(Base, _PrefabResearchGrid.gameObject);
            _ResearchModule.transform.localPosition = new Vector3(53, -62, 0);
            _ResearchModule.GetComponent<PrefabResearchGrid>()
                .Init(_CurentResearchModule, _CurentResearchGrade.grade.Id.Value, false);
            _ResearchModule.GetComponent<PrefabResearchGrid>().SetStateButton(GradeState.RESEARCHED);
            _ResearchModule.GetComponent<PrefabResearchGrid>().RecalcultaionDepth(60);

            // Assigning onClick replaces any earlier handler, so calling Init again does not add
            // duplicate clicks.
            UIEventListener.Get(ExitButton1.gameObject).onClick = OnClickExit1;
            UIEventListener.Get(ExitButton2.gameObject).onClick = OnClickExit2;
            UIEventListener.Get(RejectButton.gameObject).onClick = OnClickReject;
        }

        /// <summary>
        /// Works like InitWeapon, except that the grade is the parent armor's grade entry for this
        /// module's grade and the preview is a slot controller placed at the origin.
        /// </summary>
        public void InitArmor(bool isArmor, ResearchInfoModule curentResearchGrade,
            ResearchInfoModule researchInfoModule, InfoGrade researchInfoGrade)
        {
            IsArmor = isArmor;
            NGUITools.SetActiveSelf(gameObject, true);
            _CurentResearchModule = curentResearchGrade;
            _CurentResearchGrade =
                curentResearchGrade.GetParentArmor().parent.GetInfoGrade(curentResearchGrade.GetParentArmor().gradeEnum);
            _InfoGrade = researchInfoGrade;
            _ResearchInfoModule = researchInfoModule;
            string name = curentResearchGrade.ModuleId;
            ModuleDescription _moduleDescription = ModuleDescriptions.GetModuleDescriptionById(name);
            if (_moduleDescription != null) name = _moduleDescription.Name;
            TextDescription.text = name;

            if (_ResearchModule != null) Destroy(_ResearchModule);

            _ResearchModule = NGUITools.AddChild(Base, _ResearchArmorController.gameObject);
            _ResearchModule.transform.localPosition = new Vector3(0, 0, 0);
            _ResearchModule.GetComponent<ResearchArmorController>().Init(curentResearchGrade, false);
            _ResearchModule.GetComponent<ResearchArmorController>().SetStateButton(GradeState.RESEARCHED);
            _ResearchModule.GetComponent<ResearchArmorController>().RecalcultaionDepth(60);

            UIEventListener.Get(ExitButton1.gameObject).onClick = OnClickExit1;
            UIEventListener.Get(ExitButton2.gameObject).onClick = OnClickExit2;
            UIEventListener.Get(RejectButton.gameObject).onClick = OnClickReject;
        }

        private void OnClickReject(GameObject go)
        {
            Exit(false);
        }

        private void OnClickExit1(GameObject go)
        {
            Exit(true);
        }

        private void OnClickExit2(GameObject go)
        {
            Exit(true);
        }

        /// <summary>
        /// Always invokes the callback, including automatic closes from Update, then clears the
        /// grade and hides the object, which also stops Update.
        /// </summary>
        private void Exit(bool _exit)
        {
            if (OnExitButton != null)
            {
                OnExitButton(_exit, _CurentResearchModule, _ResearchInfoModule, _InfoGrade);
            }

            _CurentResearchGrade = null;
            NGUITools.SetActiveSelf(gameObject, false);
        }

        public void Update()
        {
            // A null grade always means the dialog has already closed or was never set up, so
            // Update closes it again. A grade that has left RESEARCHING has ended too.
            if (_CurentResearchGrade == null || _CurentResearchGrade.gradeState != GradeState.RESEARCHING)
            {
                Exit(true);
            }

            // Checked again because the Exit in the first branch clears the grade, so a dialog
            // that has just closed skips the timer.
            if (_CurentResearchGrade != null && _CurentResearchGrade.gradeState == GradeState.RESEARCHING)
            {
                // The remaining time as an integer, passed to DialogInfoController.GetFormatTime
                // for the label.
                int lastTime = (int)_CurentResearchGrade.GetLastTimeResearch();

                TextTime.text = Localization.Localize("RESEARCH_DIALOG_TIME_TEXT") + " " + DialogInfoController.GetFormatTime(lastTime);
                // Closes at zero remaining seconds.
                if (lastTime <= 0)
                {
                    Exit(true);
                }
            }
        }
    }
}
