/*
 * Panel logic for building a warbot step by step, driven by the context's warbot, target and
 * module events. On each warbot update it picks the first slot group still empty and asks the view
 * to show that panel. The other two events only record the latest target and module id. It
 * unsubscribes itself once its view has been destroyed.
 */
using System;

using UnityEngine;

using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;

namespace Rework {
    public class NewManPanelController {
        private NewManPanelView _view;
        private TargetModule _target;
        private string _selectedModule;

        public NewManPanelController(NewManPanelView view) {
            _view = view;

            // Subscribes until the view is destroyed; the context never removes these
            // handlers, so the controller removes them itself.
            NewConstructorContext.WarbotUpdated += WarbotUpdated;
            NewConstructorContext.TargetChangedEventHandlers += TargetChanged;
            NewConstructorContext.ModuleSelectedEventHandlers += ModuleSelected;
        }

        public void WarbotUpdated(Warbot warbot) {
            Log.Debug("warbot updated");

            // Unity's == reports a destroyed object as null while ReferenceEquals still sees the
            // reference, so this catches a destroyed view rather than one never set.
            if (!ReferenceEquals(_view, null) && _view == null) {
                NewConstructorContext.WarbotUpdated -= WarbotUpdated;
                NewConstructorContext.TargetChangedEventHandlers -= TargetChanged;
                NewConstructorContext.ModuleSelectedEventHandlers -= ModuleSelected;
                return;
            }

            // Falls back to Chasis. For example, with chassis and body installed but no scanner
            // the result is Hands, and with every part installed it stays Chasis.
            _target = TargetModule.Chasis;

            if (warbot.ChasisModuleInstance == null) {
                _target = TargetModule.Chasis;
            } else if (warbot.BodyModuleInstance == null) {
                _target = TargetModule.Body;
            } else if (warbot.LeftHandModuleInstance == null || warbot.RightHandModuleInstance == null || warbot.ScannerModuleInstance == null) {
                _target = TargetModule.Hands;
            }

            _view.ShowCurrentPanel(_target);
        }

        public void TargetChanged(TargetModule target) {
            _target = target;
        }

        public void ModuleSelected(String selectedModule) {
            _selectedModule = selectedModule;
        }

        public void InstallModule(TargetModule target) {
        }

        public void UninstallModule(TargetModule target) {
        }

        public void SelectModule(TargetModule target) {
        }

        public static void UninstallSelected() {
        }
    }
}
