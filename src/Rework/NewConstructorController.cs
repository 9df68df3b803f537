/*
 * Drives the constructor view, and ViewReady must run first. It takes the hangar service from the
 * logged-in connection, reads the garage index and warbot from TempStorage, enables model rotation
 * and subscribes UpdateWarbot to the context's refresh event. A refresh requests the warbot and
 * its info by name. The received warbot replaces the local one, is published through the context
 * and is redrawn by the view.
 */
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;

namespace Rework {
    public class NewConstructorController {
        private NewConstructorView _view;
        private HangarService _hangar;
        private Warbot _warbot;
        private WarbotInfo _warbotInfo;
        private static NewConstructorController _subscribedController;

        public NewConstructorController(NewConstructorView view) {
            _view = view;
        }

        public void ViewReady() {
            _hangar = NewConstructorContext.GetConnection().HangarService;
            // Unboxing cast: throws if the stored value is missing or not an int.
            NewConstructorContext.GarageIndex = (int)TempStorage.Get("garageIndex");
            _warbot = TempStorage.Get_Warbot();

            _view.AllowModelRotate = true;

            // Replaces the handler of the previously started controller, so only one stays subscribed.
            if (_subscribedController != null) {
                NewConstructorContext.NeedToUpdateWarbotEventHandlers -= _subscribedController.UpdateWarbot;
            }
            _subscribedController = this;
            NewConstructorContext.NeedToUpdateWarbotEventHandlers += UpdateWarbot;
        }

        public void UpdateWarbot() {
            var warbotName = _warbot.Name;

            // Two independent requests; nothing here depends on which callback arrives first.
            _hangar.GetWarbot(warbotName, WarbotReceived);
            _hangar.GetWarbotInfo(warbotName, WarbotInfoReceived);
        }

        public void WarbotReceived(Warbot warbot) {
            _warbot = warbot;

            NewConstructorContext.UpdateWarbot(warbot);

            _view.ShowModel(_warbot, false, false);
        }

        public void WarbotInfoReceived(WarbotInfo warbotInfo) {
            _warbotInfo = warbotInfo;
        }

        public void TargetModuleSelected(TargetModule target) {
            // Invoked without a null check, so a TargetChangedEventHandlers subscriber must exist
            // when a target is picked.
            NewConstructorContext.TargetChangedEventHandlers(target);
        }

        public void TargetArrowSelected(TargetModule target) {
            NewConstructorContext.TargetChangedEventHandlers(target);
        }
    }
}
