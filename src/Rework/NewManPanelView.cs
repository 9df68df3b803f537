/*
 * Panel view for the warbot build steps. Start maps each TargetModule to its panel, routes the
 * install and uninstall buttons to the controller and creates the controller last. The click
 * lambdas read _controller only when clicked, so the later assignment is in time. The controller
 * then calls ShowCurrentPanel, which hides every panel and shows the one for the target.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Rework {
    public class NewManPanelView : MonoBehaviour {
        public GameObject ChasisPanel;
        public GameObject InstallChasisButton;

        public GameObject BodyPanel;
        public GameObject UninstallChasisButton;
        public GameObject InstallBodyButton;

        public GameObject HandsPanel;
        public GameObject UninstallBodyButton;
        public GameObject InstallScannerButton;
        public GameObject UninstallScannerButton;

        public GameObject UninstallButton;
        public GameObject StartSelectGunsButton;

        public GunsInstallationPanelController GunsPanel;
        public GameObject BackFromGunsButton;

        /// <summary>
        /// Built in Start; ShowCurrentPanel needs it, so it must not run earlier.
        /// </summary>
        private Dictionary<TargetModule, GameObject> _panels;
        private NewManPanelController _controller;

        public void Start() {
            _panels = new Dictionary<TargetModule, GameObject> {
                { TargetModule.Chasis, ChasisPanel },
                { TargetModule.Body, BodyPanel },
                { TargetModule.Hands, HandsPanel },
                { TargetModule.Guns, GunsPanel.gameObject },
            };

            UIEventListener.Get(InstallChasisButton).onClick = go => { _controller.SelectModule(TargetModule.Chasis); };
            UIEventListener.Get(InstallBodyButton).onClick = go => { _controller.SelectModule(TargetModule.Body); };

            UIEventListener.Get(UninstallChasisButton).onClick = go => { _controller.UninstallModule(TargetModule.Chasis); };
            UIEventListener.Get(UninstallBodyButton).onClick = go => { _controller.UninstallModule(TargetModule.Body); };

            UIEventListener.Get(InstallScannerButton).onClick = go => { _controller.SelectModule(TargetModule.Scanner); };
            UIEventListener.Get(UninstallScannerButton).onClick = go => { _controller.UninstallModule(TargetModule.Scanner); };

            UIEventListener.Get(UninstallButton).onClick = go => { };
            UIEventListener.Get(StartSelectGunsButton).onClick = go => { };
            UIEventListener.Get(BackFromGunsButton).onClick = go => { };

            // Created after _panels exists, because the controller's subscriptions can call
            // ShowCurrentPanel as soon as a warbot update arrives.
            _controller = new NewManPanelController(this);
        }

        private void HidePanels() {
            foreach (var panel in _panels.Values) {
                NGUITools.SetActiveSelf(panel, false);
            }
        }

        public void ShowCurrentPanel(TargetModule target) {
            HidePanels();

            // Targets without a panel, such as Scanner or LeftHand, throw KeyNotFoundException
            // here, after all panels are already hidden.
            var panel = _panels[target];
            NGUITools.SetActiveSelf(panel, true);
        }
    }
}
