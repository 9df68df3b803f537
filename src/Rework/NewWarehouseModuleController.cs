/*
 * Warehouse picker for one warbot module slot. Show maps the slot to a category, lists its
 * sub-categories under a single top-level tab and activates the panel. Picking a sub-category
 * requests matching items from WarehouseService, whose callback fills Modules, and picking a
 * module shows its stat differences in Specs. The install button reports the chosen item through
 * OnModuleSelected and the close button reports null, both then hiding the panel; the subscriber
 * does any installing. Instance points at the last controller shown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;

namespace Rework {
    public class NewWarehouseModuleController : MonoBehaviour {
        public GameObject CloseButton;

        public Modules Modules;
        public ConstructorContentItems Items;
        public GameObject DetailsBtn;
        public GameObject InstallBtn;

        public ConstructorModuleDetailsController Details;
        public ConfirmationPanelController Confirmation;
        public ConstructorSpecsController Specs;

        /// <summary>
        /// Maps each category key to the sub-category keys listed for it; filled once by InitKeys
        /// together with _targets.
        /// </summary>
        private Dictionary<String, List<String>> _keys;
        /// <summary>
        /// Maps each module slot to a category key; LeftHand and RightHand share one category.
        /// </summary>
        private Dictionary<TargetModule, String> _targets;

        public WarehouseService _warehouseSvc;

        private int _currentGarageIndex;

        public static NewWarehouseModuleController Instance;

        /// <summary>
        /// Handlers are assigned with =, so repeated calls replace them rather than stack them. If
        /// the connection is not logged in, the method returns before the panel is activated, so
        /// the panel stays hidden.
        /// </summary>
        public void Show(TargetModule target, int currentGarageIndex) {
            Instance = this;
            _currentGarageIndex = currentGarageIndex;

            InitKeys();

            UIEventListener.Get(DetailsBtn).onClick = (go) => { ShowSelectedModuleDetails(); };
            UIEventListener.Get(InstallBtn).onClick = (go) => { InstallSelectedModule(); };

            // Reports null so a subscriber can tell a closed picker from a chosen module.
            UIEventListener.Get(CloseButton).onClick = delegate(GameObject go) {
                if (OnModuleSelected != null) {
                    OnModuleSelected(null);
                }
                Hide();
            };

            // Same connection lookup as the constructor context, but a missing login returns
            // quietly instead of throwing.
            var connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);

            if (!connection.IsLogined) {
                return;
            }

            _warehouseSvc = connection.WarehouseService;

            // A target with no entry, such as Hands, throws KeyNotFoundException here.
            Log.Debug("target = '{0}', key = '{1}'", target, _targets[target]);
            var keys = _keys[_targets[target]];
            Items.OnItemSelect = OnItemSelect;
            // OnItemSelect only reacts when the top key equals this same literal, so the two
            // strings must stay identical.
            Items.Init(new Dictionary<string, List<string>> { { "НА СКЛАДЕ", keys } });

            // Empties the previous list; nothing is loaded until a sub-category is picked.
            Modules.Clear();
            Modules.OnModuleSelect = ShowModuleSpecDiffs;

            NGUITools.SetActiveSelf(gameObject, true);
        }

        /// <summary>
        /// Clears the old diffs and then shows the stats for the item's module type. Each type is
        /// tested separately, so an instance of none of these types leaves the diffs empty.
        /// </summary>
        public void ShowModuleSpecDiffs(WarehouseItem item) {
            Specs.HideDiffs();

            var itemInstance = item.Instance;
            AttackResistence ar = null;

            if (itemInstance is BodyModuleInstance) {
                var moduleInstance = (BodyModuleInstance)itemInstance;

                Specs.ShowDiff("HP", moduleInstance.HealthPoints);
                Specs.ShowDiff("WEIGHT", moduleInstance.Weight);

                ar = moduleInstance.AttackResistence;
            }

            if (itemInstance is ChasisModuleInstance) {
                var moduleInstance = (ChasisModuleInstance)itemInstance;

                Specs.ShowDiff("HP", moduleInstance.HealthPoints);
                Specs.ShowDiff("WEIGHT", moduleInstance.Weight);
                Specs.ShowDiff("SPEED", moduleInstance.RoadSpeed);
                Specs.ShowDiff("LOADLIMIT", moduleInstance.LoadLimit);

                ar = moduleInstance.AttackResistence;
            }

            if (itemInstance is GunModuleInstance) {
                var moduleInstance = (GunModuleInstance)itemInstance;

                Specs.ShowDiff("HP", moduleInstance.HealthPoints);
                Specs.ShowDiff("WEIGHT", moduleInstance.Weight);
                Specs.ShowDiff("DAMAGE MAX", moduleInstance.MaxDamage);

                ar = moduleInstance.AttackResistence;
            }

            if (itemInstance is HandModuleInstance) {
                var moduleInstance = (HandModuleInstance)itemInstance;

                Specs.ShowDiff("HP", moduleInstance.HealthPoints);
                Specs.ShowDiff("WEIGHT", moduleInstance.Weight);

                ar = moduleInstance.AttackResistence;
            }

            if (itemInstance is ScannerModuleInstance) {
                var moduleInstance = (ScannerModuleInstance)itemInstance;

                Specs.ShowDiff("HP", moduleInstance.HealthPoints);
                Specs.ShowDiff("WEIGHT", moduleInstance.Weight);
                Specs.ShowDiff("VIEW RANGE", moduleInstance.ViewRange);

                ar = moduleInstance.AttackResistence;
            }
        }

        private void Hide() {
            Specs.HideDiffs();
            NGUITools.SetActiveSelf(gameObject, false);
        }

        /// <summary>
        /// Replays the last sub-category pick to reload the list; before any pick both keys are
        /// null and nothing happens.
        /// </summary>
        public void UpdateModules() {
            if (!String.IsNullOrEmpty(_topKey) && !String.IsNullOrEmpty(_bottomKey)) {
                OnItemSelect(_topKey, _bottomKey);
            }
        }

        private string _topKey;
        private string _bottomKey;

        public Action<WarehouseItem> OnModuleSelected;

        /// <summary>
        /// Runs once per instance. The sub-category keys added here must match the cases in
        /// UpdateModulesFromWarehouse; for example, the chassis category lists four keys, and each
        /// maps there to a ChasisType.
        /// </summary>
        private void InitKeys() {
            if (_keys != null) {
                return;
            }

            _keys = new Dictionary<string, List<string>> {
                { "МОДУЛИ", new List<string>() },
                { "КОРПУСА", new List<string>() },
                { "ШАССИ", new List<string>() },
                { "СКАНЕРЫ", new List<string>() },
                { "РУКИ", new List<string>() },
                { "ОРУЖИЕ", new List<string>() },
            };

            _keys["КОРПУСА"].Add("КОРПУСА");

            _keys["ШАССИ"].Add("ТРАКИ");
            _keys["ШАССИ"].Add("АНТИГРАВ");
            _keys["ШАССИ"].Add("ШАГОВЫЕ");
            _keys["ШАССИ"].Add("КОЛЕСНЫЕ");

            _keys["СКАНЕРЫ"].Add("СКАНЕРЫ");

            _keys["РУКИ"].Add("РУКИ");

            _keys["ОРУЖИЕ"].Add("РАКЕТНЫЕ УСТАНОВКИ");
            _keys["ОРУЖИЕ"].Add("ПУЛЕМЕТЫ");
            _keys["ОРУЖИЕ"].Add("ПУШКИ");
            _keys["ОРУЖИЕ"].Add("ЛУЧЕВОЕ");
            _keys["ОРУЖИЕ"].Add("ИНЖЕНЕРНЫЕ МОДУЛИ");

            _targets = new Dictionary<TargetModule, string> {
                { TargetModule.Chasis, "ШАССИ" },
                { TargetModule.Body, "КОРПУСА" },
                { TargetModule.LeftHand, "РУКИ" },
                { TargetModule.RightHand, "РУКИ" },
                { TargetModule.Guns, "ОРУЖИЕ" },
                { TargetModule.Scanner, "СКАНЕРЫ" },
            };
        }

        /// <summary>
        /// Stores the keys before filtering so UpdateModules can replay them; topKey must not be
        /// null or Equals throws.
        /// </summary>
        private void OnItemSelect(string topKey, string bottomKey) {
            Log.Debug("topKey = {0}, bottomKey = {1}", topKey, bottomKey);

            _topKey = topKey;
            _bottomKey = bottomKey;

            if (topKey.Equals("НА СКЛАДЕ")) {
                UpdateModulesFromWarehouse(bottomKey);
            }
        }

        private void UpdateModulesFromWarehouse(String key) {
            Log.Debug("update modules from warehouse");

            // Cleared before the request so stale items are not shown while waiting. An unmatched
            // key leaves the list empty and sends no request.
            Modules.Clear();

            // Every case passes OnWarehouseItemsReceived, so all results end in Modules.Init.
            switch (key) {
                case "МОДУЛИ": _warehouseSvc.GetInternalModules(OnWarehouseItemsReceived); break;
                case "КОРПУСА": _warehouseSvc.GetBodies(OnWarehouseItemsReceived); break;

                case "ТРАКИ": _warehouseSvc.GetChasis(ChasisType.ГУСЕНИЧНЫЕ, OnWarehouseItemsReceived); break;
                case "АНТИГРАВ": _warehouseSvc.GetChasis(ChasisType.АНТИГРАВИТАЦИОННЫЕ, OnWarehouseItemsReceived); break;
                case "ШАГОВЫЕ": _warehouseSvc.GetChasis(ChasisType.ШАГОВЫЕ, OnWarehouseItemsReceived); break;
                case "КОЛЕСНЫЕ": _warehouseSvc.GetChasis(ChasisType.КОЛЕСНЫЕ, OnWarehouseItemsReceived); break;

                case "СКАНЕРЫ": _warehouseSvc.GetScanners(OnWarehouseItemsReceived); break;
                case "РУКИ": _warehouseSvc.GetHands(OnWarehouseItemsReceived); break;

                case "РАКЕТНЫЕ УСТАНОВКИ": _warehouseSvc.GetGuns(GunType.РАКЕТНАЯ_УСТАНОВКА, OnWarehouseItemsReceived); break;
                case "ПУЛЕМЕТЫ": _warehouseSvc.GetGuns(GunType.ПУЛЕМЕТ, OnWarehouseItemsReceived); break;
                case "ПУШКИ": _warehouseSvc.GetGuns(GunType.ПУШКА, OnWarehouseItemsReceived); break;
                case "ЛУЧЕВОЕ": _warehouseSvc.GetGuns(GunType.ЛУЧЕВОЙ, OnWarehouseItemsReceived); break;
                case "ИНЖЕНЕРНЫЕ МОДУЛИ": _warehouseSvc.GetGuns(GunType.ИНЖЕНЕРНЫЙ, OnWarehouseItemsReceived); break;
            }
        }

        /// <summary>
        /// Logs each item's id and module id, then hands the list to Modules.Init.
        /// </summary>
        private void OnWarehouseItemsReceived(List<WarehouseItem> items) {
            Log.Debug("received {0} items", items.Count);

            foreach (var item in items) {
                Log.Debug("id = {0}, moduleId = {1}", item.Id, item.ModuleId);
            }

            Modules.Init(items);
        }

        private void ShowSelectedModuleDetails() {
            var item = Modules.GetSelectedModule();

            Details.Show(item);
        }

        /// <summary>
        /// Reports whatever Modules returns as selected and hides the panel; the subscriber decides
        /// what to install.
        /// </summary>
        private void InstallSelectedModule() {
            var item = Modules.GetSelectedModule();

            if (OnModuleSelected != null) {
                OnModuleSelected(item);
            }

            Hide();
        }
    }
}
