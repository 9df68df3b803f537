/*
 * MonoBehaviour holding the big 3D model. Start creates the controller and lets it load data, and
 * ShowModel is the controller's redraw call. Update turns the model about the vertical axis while
 * the left mouse button is dragged. Module and arrow picks go back through the controller. Any
 * exception in ShowModel is logged rather than thrown.
 */
using System;

using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;

using UnityEngine;

namespace Rework {
    public class NewConstructorView : MonoBehaviour {
        public Transform Model;
        private NewConstructorController _controller;
        private Vector3 _mousePos;
        private float _rotateY;
        public bool AllowModelRotate;

        public void Start() {
            _controller = new NewConstructorController(this);
            _controller.ViewReady();
        }

        public void ShowModel(Warbot warbot, Boolean ModuleSelection, Boolean ShowArrow) {
            try {
                if (Model.childCount > 0) {
                    // Only the first child is removed, and Destroy takes effect at the end of the
                    // frame.
                    Destroy(Model.GetChild(0).gameObject);
                }

                var manualHeight = NGUITools.GetRoot(Model.gameObject).GetComponent<UIRoot>().manualHeight;
                var viewport = manualHeight * 0.8f;

                Action<TargetModule> onTargetSelect = null;
                if (ShowArrow) {
                    onTargetSelect = OnArrowSelect;
                }

                Action<TargetModule> onModuleSelect = null;
                if (ModuleSelection) {
                    onModuleSelect = OnInstalledModuleSelect;
                }

                SetRotate();
            } catch (Exception ex) {
                Log.Error("can'create big 3d model. cause = '{0}'", ex.Message);
            }
        }

        public void OnArrowSelect(TargetModule target) {
            _controller.TargetArrowSelected(target);
        }

        public void OnInstalledModuleSelect(TargetModule target) {
            _controller.TargetModuleSelected(target);
        }

        public void Update() {
            if (AllowModelRotate) {
                if (Input.GetMouseButton(0) && _mousePos != Vector3.zero) {
                    // A horizontal drag of dx pixels turns the model by -dx degrees: at 30° with
                    // the mouse moving from x=100 to x=110, _rotateY becomes 20.
                    _rotateY = Model.eulerAngles.y - (Input.mousePosition.x - _mousePos.x);
                    SetRotate();
                    _mousePos = Input.mousePosition;
                } else {
                    // Tracking the position while the button is up keeps the first held frame from
                    // jumping.
                    _mousePos = Input.mousePosition;
                }
            }
        }

        private void SetRotate() {
            Model.eulerAngles = new Vector3(0, _rotateY, 0);
        }
    }
}
