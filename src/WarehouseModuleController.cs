/*
 * Lets the player pick a module for one target slot from garage or warehouse stock. Show wires the
 * buttons and list callbacks, then, once the game connection is logged in, asks for garage counts.
 * That callback asks for warehouse counts, and the next one calls UpdateItems, which builds the
 * category tree and shows the panel. Picking a category fetches its modules from the maintenance
 * or warehouse service into Modules, and picking a module shows stat diffs. Install or a
 * double-click passes the chosen item to OnModuleSelected, while close, exit and the warning pass
 * null; each then calls Hide.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using UnityEngine;
using AttackResistence = Net.Galreto.Warbots.Model.AttackResistence;

public class WarehouseModuleController : MonoBehaviour
{
    /// <summary>
    /// Set on every Show and not cleared on Hide, so it points to the last shown panel.
    /// </summary>
    public static WarehouseModuleController Instance;

    // кнопка закрытия складского модуля
    public GameObject CloseButton;

    // список модулей
    public Modules Modules;
    public ConstructorContentItems Items;

    // кнопка просмотра деталей выбранного модуля
    public GameObject DetailsBtn;

    // кнопка установки выбранного модуля
    public GameObject InstallBtn;

    // кнопка выхода
    public GameObject ExitButton;

    // контроллер панели деталей выбранного модуля
    public ConstructorModuleDetailsController Details;

    // контроллер панели с подтверждением действий
    public ConfirmationPanelController Confirmation;

    // контроллер параметросв
    public ConstructorSpecsController Specs;

	/// <summary>
	/// Both services are assigned in Show only after the login check; category fetches rely on that
	/// having happened.
	/// </summary>
	public WarehouseService _warehouseSvc;

	private MaintenanceService _maintenance;

	public ManagementPanelController ManagementPanelController;

	/// <summary>
	/// Index passed to every maintenance request.
	/// </summary>
	private int _currentGarageIndex;

    // ключи к верхн. и нижним категориям и параметры, выбранные в них
	private string _topKey;
	/// <summary>
	/// Last chosen category, for example GARAGE with TRAK. It is kept after Hide so UpdateModules
	/// can fetch it again.
	/// </summary>
	private string _bottomKey;

    // целевой модуль
    private TargetModule _target;

    // счетчики модулей
	private ModulesCount _warehouseModulesCount;
	/// <summary>
	/// UpdateItems needs both counts before it builds anything. It resets them to null afterwards,
	/// so each build needs a fresh pair of requests.
	/// </summary>
	private ModulesCount _garageModulesCount;

	/// <summary>
	/// Колбэк на нажатие кнопки установки выбранного модуля
	/// </summary>
	public System.Action<WarehouseItem> OnModuleSelected;

	#region POSSTIONING PANELS

	private static Dictionary<string,int> py;
	
	private static Dictionary<string,int> px;

	#endregion

	/// <summary>
	/// Assigning onClick with = replaces earlier handlers, so repeated Show calls do not stack
	/// them. The panel itself is only activated later, by UpdateItems.
	/// </summary>
	public void Show(TargetModule target, int currentGarageIndex)
	{
		Instance = this;
		this._target = target;
		this._currentGarageIndex = currentGarageIndex;

        // обработка нажатий кнопок
		UIEventListener.Get(DetailsBtn).onClick = (go)=>{
			ShowSelectedModuleDetails();
		};
		
		UIEventListener.Get(InstallBtn).onClick = (go)=>{
			InstallSelectedModule();
		};

		// Closing reports null so the caller knows nothing was picked.
		UIEventListener.Get (CloseButton).onClick = go => {
			if(OnModuleSelected != null)
				OnModuleSelected(null);
			Hide();
		};

		UIEventListener.Get (ExitButton).onClick = go => {
			if(OnModuleSelected != null)
				OnModuleSelected(null);
			Hide();
		};

        // очистка списка модулей
        Modules.Clear();

        // обработчик клика по любому модулю из списка
		Modules.OnModuleSelect = ShowModuleSpecDiffs;

        // обработчик двойного клика по любому модулю из списка
        Modules.OnModuleDoubleClick = DoubleClickForModule;

        // получаем соединение
        var connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);

        // если нет подключения, то не подключаемся
        if (!connection.IsLogined)
        {
            // Without a login no services are cached and no counts are requested, so the panel is
            // not activated.
            return;
        }

        // сохраняем сервисы
        _warehouseSvc = connection.WarehouseService;
        // Garage counts come first; the warehouse request is made from their callback.
        _maintenance = connection.MaintenanceService;

        // получаем колиество внутренних модулей в гараже
		_maintenance.GetModulesCount(_currentGarageIndex, UpdateGarageItems);
	}

	/// <summary>
	/// Second step of the chain, once both counts are known. The keys passed to FindAndSelect are
	/// the defaults UpdateItems just chose; if nothing matched, they keep their earlier values.
	/// </summary>
	private void UpdateWarehouseItems(ModulesCount count)
	{
        // сохраняем количество модулей
		_warehouseModulesCount = count;

        // uptade categories
		UpdateItems ();

        // и выбираем те, в которых мы либо выбирали ранее либо что-то в них есть
		Items.FindAndSelect (_topKey, _bottomKey);

        Debug.Log("UPDATE WAREHOUSE");
	}

    // после того, как получили количество модулей в гараже, запрашиваем количество модуле на складе
	private void UpdateGarageItems(ModulesCount count)
	{
        // сохраняем количество
		_garageModulesCount = count;

		_warehouseSvc.GetModulesCount (UpdateWarehouseItems);

        Debug.Log("UPDATE GARAGE");
	}

    // при отсутствии необходимых модулей пользователю предлагается уйти в производство
    // или просто закрыть панель
	private void OnWarning(bool submit)
	{
		if (submit)
		{
			Decks.LoadDeckLevel ("PRODUCTION");
		}
	    if (OnModuleSelected != null)
	    {
	        OnModuleSelected(null);
	    }
	    Hide ();
	}

    // обновление категорий
	public void UpdateItems()
	{
        // если о количестве в гараже или на скаде ничего не пришло, то уходим
		if (_garageModulesCount == null || _warehouseModulesCount == null)
			return;


		// Take a chassis target with tracked and wheeled chassis in the garage and antigrav ones
		// in the warehouse. This becomes GARAGE: TRAK, WHEEL and WAREHOUSE: ANTIGRAV, in the order
		// the counts list them, with TRAK selected by default.
		var groups = new Dictionary<string, List<string>>();

        // набираем элементы с нужными типами
		var garageItems = GetAvailableItems(_garageModulesCount);
		var warehouseItems = GetAvailableItems(_warehouseModulesCount);

		// проверяем, а есть ли вообще модули нужно типа
		if(garageItems.Count + warehouseItems.Count == 0)
		{
			HelpBox.Show(Localization.Localize("NO_NECESSARY_MODULES_PRODUCE_IT"), 
			             MsgBoxButtons.OK_CANCEL, OnWarning, HelpBox.EnumWindowSizeHelpBox.SMALL);

			_garageModulesCount = null;
			_warehouseModulesCount = null;
            // и уходим
			return;
		}

        // если в гараже есть модули нужно типа, то набираем категории для них
		if (garageItems.Count > 0) 
		{
			groups.Add("GARAGE", garageItems);
		}

        // если на складе есть модули нужного типа, то набираем категории для них
		if (warehouseItems.Count > 0)
		{
			groups.Add("WAREHOUSE", warehouseItems);
		}

        // выбирем начальные значения
		if (garageItems.Count > 0)
		{
			// Garage stock takes priority as the default selection, and its first subkey is
			// chosen.
			_topKey = "GARAGE";
			_bottomKey = garageItems[0];
	    }
	    else if (garageItems.Count <= 0 && warehouseItems.Count > 0)
	    {
	       _topKey = "WAREHOUSE";
	       _bottomKey = warehouseItems[0];
		}

		_garageModulesCount = null;
		_warehouseModulesCount  = null;

        // обновляем категории
		Items.OnItemSelect = OnItemSelect;
		Items.Init(groups);

        // показываем панель
        NGUITools.SetActiveSelf(gameObject, true);
	}

    // получить категории с нужным типом
	private List<string> GetAvailableItems(ModulesCount modulesCount)
	{
		var items = new List<string>();
		// включаем либо антиграв, либо трак, либо гусенечки
		if (_target == TargetModule.Chasis && modulesCount.ChasisCount > 0)
		{
			foreach(var chasisTypeModuleCount in modulesCount.ChasisTypeModulesCount)
			{
				switch(chasisTypeModuleCount.Type.Value)
				{
				case ChasisType.АНТИГРАВИТАЦИОННЫЕ:
					items.Add("ANTIGRAV");
					break;
				case ChasisType.ГУСЕНИЧНЫЕ:
					items.Add("TRAK");
					break;
				case ChasisType.ШАГОВЫЕ:
					items.Add("STEPPER");
					break;
				case ChasisType.КОЛЕСНЫЕ:
					items.Add("WHEEL");
					break;
				}
			}
		}

        // либо тело
		if (_target == TargetModule.Body && modulesCount.BodiesCount > 0)
		{
			items.Add("BODIES");
		}

        // либо руки
		if (_target == TargetModule.Hands || _target == TargetModule.LeftHand || 
		    _target == TargetModule.RightHand)
		{
			if (modulesCount.HandsCount > 0)
			{
				items.Add("HANDS");
			}
		}

        // либо сканэр
		if (_target == TargetModule.Scanner && modulesCount.ScannersCount > 0)
		{
			items.Add("SCANNERS");
		}
		if (_target == TargetModule.Guns && modulesCount.GunsCount > 0)
		{
			foreach(var gunTypeCount in modulesCount.GunTypeModulesCount)
			{
				switch(gunTypeCount.Type.Value)
				{
				case GunType.ИНЖЕНЕРНЫЙ:
					items.Add("ENGINEERING");
					break;
				case GunType.ЛУЧЕВОЙ:
					items.Add("RAY");
					break;
				case GunType.ПУЛЕМЕТ:
					items.Add("MACHINE_GUNS");
					break;
				case GunType.ПУШКА:
					items.Add("CANNONS");
					break;
				case GunType.РАКЕТНАЯ_УСТАНОВКА:
					items.Add("ROCKET_LAUNCHERS");
					break;
				}
			}
		}
		return items;
	}

    // отображение различий между элементом item и текущим стоящим (если есть)
	public void ShowModuleSpecDiffs (WarehouseItem item)
	{
		Specs.HideDiffs();

		var instance = item.Instance;

		AttackResistence armor = null;
		if (instance is BodyModuleInstance)
		{
			var mod = (BodyModuleInstance) instance;
			Specs.ShowDiff("HP", mod.HealthPoints);
			Specs.ShowDiff("WEIGHT", mod.Weight);
			armor = mod.AttackResistence;
		}
		if (instance is ChasisModuleInstance)
		{
			var mod = (ChasisModuleInstance) instance;
			Specs.ShowDiff("HP", mod.HealthPoints);
			Specs.ShowDiff("WEIGHT", mod.Weight);
			Specs.ShowDiff("SPEED", mod.RoadSpeed );
			Specs.ShowDiff("LOADLIMIT", mod.LoadLimit );
			armor = mod.AttackResistence;
		}
		if (instance is GunModuleInstance)
		{
			var mod = (GunModuleInstance) instance;
			// Engineering guns show repair speed in place of maximum damage.
			if (mod.Type == GunType.ИНЖЕНЕРНЫЙ)
			{
				Specs.ShowDiff("HP", mod.HealthPoints);
				Specs.ShowDiff("WEIGHT", mod.Weight);
				Specs.ShowDiff("СКОРОСТЬ РЕМОНТА", mod.RepairSpeed);
			}
			else
			{
				Specs.ShowDiff("HP", mod.HealthPoints);
				Specs.ShowDiff("WEIGHT", mod.Weight);
				Specs.ShowDiff("DAMAGE MAX", mod.MaxDamage );
			}
			
			armor = mod.AttackResistence;
		}
		if (instance is HandModuleInstance)
		{
			var mod = (HandModuleInstance) instance;
			Specs.ShowDiff("HP", mod.HealthPoints);
			Specs.ShowDiff("WEIGHT", mod.Weight);
			armor = mod.AttackResistence;
		}
		if (instance is ScannerModuleInstance)
		{
			var mod = (ScannerModuleInstance) instance;
			Specs.ShowDiff("HP", mod.HealthPoints);
			Specs.ShowDiff("WEIGHT", mod.Weight);
			Specs.ShowDiff("VIEW RANGE", mod.ViewRange);
			armor = mod.AttackResistence;
		}
	}

    // закрытие панели
	private void Hide()
	{
        // спрятать различия в параметрах
		Specs.HideDiffs();

        // спрятать панель складских модулей
		NGUITools.SetActiveSelf(gameObject, false);

		// спрятать все модули
		Modules.Hide();
		Debug.Log ("HIde");
		// показываем главную панель управления и переключаемся в главную
		if (ManagementPanelController != null && ManagementPanelController.Step == Steps.None)
		{
			ManagementPanelController.ShowStepPanel();
		}
		
		if (ManagementPanelController != null && ManagementPanelController.Step == Steps.Guns)
		{
			ManagementPanelController._constructor.GotoGunsPanel();
		}
	}

    // повторный выбор текущей категории
	public void UpdateModules()
	{
		if (!string.IsNullOrEmpty(_topKey) && !string.IsNullOrEmpty (_bottomKey)) 
		{
			OnItemSelect (_topKey, _bottomKey);
            Debug.Log("topKey := " + _topKey + " bottomKey := " + _bottomKey);
		}
	}

    // выбор элемента из списка
	private void OnItemSelect(string topKey, string bottomKey)
	{
		Log.Debug("topKey = {0}, bottomKey = {1}", topKey, bottomKey);

		this._topKey = topKey;
		this._bottomKey = bottomKey;
		
		if (topKey.Equals("WAREHOUSE"))
		{
			UpdateModulesFromWarehouse(bottomKey);
		}
		else if (topKey.Equals("GARAGE"))
		{
			UpdateModulesFromGarage(_currentGarageIndex, bottomKey);
		}
	}

    // получить модули из гаража
	private void UpdateModulesFromGarage(int garageIndex, string key)
	{
		Log.Debug("update modules from garage");

		Modules.Clear();

		switch (key)
		{
			case "MODULES":
				_maintenance.GetInternalModules(garageIndex, OnGarageItemsReceived);
				break;
			case "BODIES":
				_maintenance.GetBodies(garageIndex, OnGarageItemsReceived);
				break;
			case "TRAK":
				_maintenance.GetChasis(garageIndex, ChasisType.ГУСЕНИЧНЫЕ, OnGarageItemsReceived);
				break;
			case "ANTIGRAV":
				_maintenance.GetChasis(garageIndex, ChasisType.АНТИГРАВИТАЦИОННЫЕ, OnGarageItemsReceived);
				break;
			case "STEPPER":
				_maintenance.GetChasis(garageIndex, ChasisType.ШАГОВЫЕ, OnGarageItemsReceived);
				break;
			case "WHEEL":
				_maintenance.GetChasis(garageIndex, ChasisType.КОЛЕСНЫЕ, OnGarageItemsReceived);
				break;
			case "SCANNERS":
				_maintenance.GetScanners(garageIndex, OnGarageItemsReceived);
				break;
			case "HANDS":
				_maintenance.GetHands(garageIndex, OnGarageItemsReceived);
				break;
            case "ROCKET_LAUNCHERS":
                _maintenance.GetGuns(garageIndex, GunType.РАКЕТНАЯ_УСТАНОВКА, OnGarageItemsReceived);
                break;
            case "MACHINE_GUNS":
                _maintenance.GetGuns(garageIndex, GunType.ПУЛЕМЕТ, OnGarageItemsReceived);
                break;
            case "CANNONS":
                _maintenance.GetGuns(garageIndex, GunType.ПУШКА, OnGarageItemsReceived);
                break;
            case "RAY":
                _maintenance.GetGuns(garageIndex, GunType.ЛУЧЕВОЙ, OnGarageItemsReceived);
                break;
            case "ENGINEERING":
                _maintenance.GetGuns(garageIndex, GunType.ИНЖЕНЕРНЫЙ, OnGarageItemsReceived);
                break;
            }
	}

    // получить модули со склада
	private void UpdateModulesFromWarehouse(string key)
	{
		Log.Debug("update modules from warehouse");

		Modules.Clear();

		switch (key)
		{
		case "MODULES":
			_warehouseSvc.GetInternalModules(OnWarehouseItemsReceived);
			break;
		case "BODIES":
			_warehouseSvc.GetBodies(OnWarehouseItemsReceived);
			break;
		case "TRAK":
			_warehouseSvc.GetChasis(ChasisType.ГУСЕНИЧНЫЕ, OnWarehouseItemsReceived);
			break;
		case "ANTIGRAV":
			_warehouseSvc.GetChasis(ChasisType.АНТИГРАВИТАЦИОННЫЕ, OnWarehouseItemsReceived);
			break;
		case "STEPPER":
			_warehouseSvc.GetChasis(ChasisType.ШАГОВЫЕ, OnWarehouseItemsReceived);
			break;
		case "WHEEL":
			_warehouseSvc.GetChasis(ChasisType.КОЛЕСНЫЕ, OnWarehouseItemsReceived);
			break;
		case "SCANNERS":
			_warehouseSvc.GetScanners(OnWarehouseItemsReceived);
			break;
		case "HANDS":
			_warehouseSvc.GetHands(OnWarehouseItemsReceived);
			break;
        case "ROCKET_LAUNCHERS":
            _warehouseSvc.GetGuns(GunType.РАКЕТНАЯ_УСТАНОВКА, OnWarehouseItemsReceived);
            break;
        case "MACHINE_GUNS":
            _warehouseSvc.GetGuns(GunType.ПУЛЕМЕТ, OnWarehouseItemsReceived);
            break;
        case "CANNONS":
            _warehouseSvc.GetGuns(GunType.ПУШКА, OnWarehouseItemsReceived);
            break;
        case "RAY":
            _warehouseSvc.GetGuns(GunType.ЛУЧЕВОЙ, OnWarehouseItemsReceived);
            break;
        case "ENGINEERING":
            _warehouseSvc.GetGuns(GunType.ИНЖЕНЕРНЫЙ, OnWarehouseItemsReceived);
            break;
		}
	}

	/// <summary>
	/// Fills the list and sets IsConstructor; the warehouse callback does the same.
	/// </summary>
	private void OnGarageItemsReceived(List<WarehouseItem> items)
	{
		Log.Debug("from garage received {0} items", items.Count);

		Modules.Init(items);
		Modules.IsConstructor = true;
	}

	private void OnWarehouseItemsReceived(List<WarehouseItem> items)
	{
		Log.Debug("received {0} items", items.Count);

		Modules.Init(items);
		Modules.IsConstructor = true;
	}

	/// <summary>
	/// Opens the details panel for whatever module the list has selected.
	/// </summary>
	private void ShowSelectedModuleDetails()
	{
		var item = Modules.GetSelectedModule();
		Details.Show(item);
	}

	/// <summary>
	/// Reports the current selection to the listener, if there is one, and always hides the panel.
	/// </summary>
	private void InstallSelectedModule()
	{
		var item = Modules.GetSelectedModule();

		if (OnModuleSelected != null)
		{
		    OnModuleSelected(item);
		}

	    Hide();
	}

	/// <summary>
	/// A double-click installs only when it hits the module that is already selected; otherwise it
	/// is ignored.
	/// </summary>
	private void DoubleClickForModule(WarehouseItem item)
	{
		if (item != Modules.GetSelectedModule ()) return;

		InstallSelectedModule();
	}
}
