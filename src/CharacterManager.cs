/*
 * Keeps a per-scene registry of spawned objects. Registered controls sit in id-keyed dictionaries
 * grouped by DynamicObjectType, and resource points, bonus boxes, zones, power-ups and birds sit
 * in plain lists. The Add methods get an object from GameObjectFactory or Resources, attach it to
 * a CreateScene container, set up its control component and then register it. Lookups and removals
 * go back through the same dictionaries and lists by id. Many methods read CreateScene.Instance
 * (containers, cameras, marker map), so the scene must exist before they run. Picking up a bonus
 * box only plays feedback and shows a HUD label, while removing it is a separate call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Information;
using NewSoundManager;
/// <summary>
/// игровые объекты и их управление
/// </summary>
public class CharacterManager
{
    #region ///служебные переменные
    /// <summary>
    /// Outer key is the object category and inner key is the object id. Only the four categories
    /// created in Init exist, so indexing any other DynamicObjectType throws KeyNotFoundException
    /// in every accessor below.
    /// </summary>
    private Dictionary<DynamicObjectType, Dictionary<int, BaseControl>> _characters;
    #endregion

    #region ///конструктор и служебные методы
    /// <summary>
    /// Init is public and guarded, so a later call to it keeps whatever is already registered.
    /// </summary>
    public CharacterManager()
    {
        if (_characters == null)
            Init();
    }

    /// <summary>
    /// Creates the four empty category dictionaries once. Repeat calls do nothing because of the
    /// null guard, so this never clears registered objects.
    /// </summary>
    public void Init()
    {
        if (_characters == null)
        {
            _characters = new Dictionary<DynamicObjectType, Dictionary<int, BaseControl>>();
            _characters.Add(DynamicObjectType.ABORIGINE, new Dictionary<int, BaseControl>());
            _characters.Add(DynamicObjectType.WARBOT, new Dictionary<int, BaseControl>());
            _characters.Add(DynamicObjectType.RIG, new Dictionary<int, BaseControl>());
            _characters.Add(DynamicObjectType.BUILDING, new Dictionary<int, BaseControl>());
        }
    }
    #endregion

    #region  ///Character Create
    /// <summary>
    /// The rig is parented under the transform the caller passes, not a CreateScene container.
    /// RigID is set before SetStart, and the control is registered under RIG with the same id, so
    /// GetRig(rig.Id) returns it. A repeated id makes AddCharacter throw.
    /// </summary>
    public void AddRig(RigStartState rig, Transform pAbos)
    {
        GameObject go = GameObjectFactory.GetRig(rig.RigType);
        go.transform.parent = pAbos;
        RigControl ctrl = go.GetComponent<RigControl>();
        ctrl.RigID = rig.Id;
        ctrl.SetStart(rig);
        AddCharacter(DynamicObjectType.RIG, rig.Id, ctrl);
    }

    public void AddAborigine(AborigineStartState aborigine)
    {
        // The prefab is chosen from race, kind, danger and life phase. When the factory returns
        // null, nothing is created or registered.
        GameObject go = GameObjectFactory.GetAborigine(aborigine.Race, aborigine.Kind, aborigine.Danger, aborigine.LifePhase);
        if (go != null)
        {
            AborigineControl ctrl = go.GetComponent<AborigineControl>();
            // Places the object at the local origin of the aborigine container. It is registered
            // before its ids and start state are applied.
            ctrl.CashTrans.parent = CreateScene.Instance.pAbos;
            ctrl.CashTrans.localPosition = Vector3.zero;
            AddCharacter(DynamicObjectType.ABORIGINE, aborigine.Id, ctrl);
            ctrl.AborigineID = aborigine.Id;
            ctrl.TypeId = aborigine.TypeId;
            ctrl.SetStart(aborigine);
        }
    }

    /// <summary>
    /// Uses the AborigineID already stored on the loaded component as the registry key, so that id
    /// must be set beforehand. It then has CreateScene apply saved data for that same id.
    /// </summary>
    private void OnCompletedLoadingAborigine(GameObject ABO)
    {
        AborigineControl ctrl = ABO.GetComponent<AborigineControl>();
        ctrl.CashTrans.parent = CreateScene.Instance.pAbos;
        ctrl.CashTrans.localPosition = Vector3.zero;
        AddCharacter(DynamicObjectType.ABORIGINE, ctrl.AborigineID, ctrl);
        CreateScene.Instance.SetSaveAborigineDifftoAborigine(ctrl.AborigineID);
    }

    /// <summary>
    /// Warbots go under the CreateScene bot container and are registered before BotID and SetStart
    /// are applied.
    /// </summary>
    public void AddWarbot(WarbotStartState warbot, bool teleport)
    {
        GameObject go = GameObjectFactory.GetWarbot(warbot.Structure);
        if (go != null)
        {
            go.transform.parent = CreateScene.Instance.pBots;
            WarbotControl ctrl = go.GetComponent<WarbotControl>();
            AddCharacter(DynamicObjectType.WARBOT, warbot.Id, ctrl);
            ctrl.BotID = warbot.Id;

            // Ownership decides two things. Only the local account's bots get the scene
            // IconControl, and only their map marker gets the extra true argument. All others get
            // a null IconControl.
            if (warbot.AccountId == PlayerContext.Account.Id)
            {
                ctrl.IconControl = CreateScene.Instance.IconControl;
                CreateScene.Instance.MarkersControl.AddWarbotPoint(50f, go.transform, warbot.Id, true);
            }
            else
            {
                ctrl.IconControl = null;
                CreateScene.Instance.MarkersControl.AddWarbotPoint(50f, go.transform, warbot.Id);
            }
            ctrl.AccountId = warbot.AccountId;
            ctrl.SetStart(warbot);

            // Teleport only adds a visual effect, after the start state has been applied.
            if (teleport)
                ctrl.SetTeleportEffect();
        }
    }

    /// <summary>
    /// Attaches a new ConstructionControl to an object that already exists rather than creating
    /// one. It expects a DesigneObjectRenderControl somewhere in the children, and turret parts
    /// found by the child names head_root and gun_root.
    /// </summary>
    public void AddConstruction(int xmlIndex, GameObject gameObject, ConstructionStartState construction)
    {
        if (gameObject != null)
        {
            var designComponent = gameObject.AddComponent<ConstructionControl>();
            designComponent.SetStart(construction);
            designComponent.XmlID = xmlIndex;
            // Unlike the other Add methods, the key is not passed in: it is whatever
            // ConstructionID holds after SetStart has run on the line above.
            AddCharacter(DynamicObjectType.BUILDING, designComponent.ConstructionID, designComponent);
            var information = DesignObjectInformation.GetObject(xmlIndex);
            // Russian clients get RuName and every other language gets EnName.
            designComponent.Name = Context.Language == SupportLanguage.Russian ? information.RuName : information.EnName;
            designComponent.gameObject.GetComponentInChildren<DesigneObjectRenderControl>().ConstructionControl = designComponent;
            designComponent.GameCamera = CreateScene.Instance.GameCamera.camera;
            designComponent.UiCamera = CreateScene.Instance.UiCamera.camera;
            designComponent.Head = GameObjectFactory.FindChildLowercase(designComponent.CashTrans, "head_root");
            designComponent.Gun = GameObjectFactory.FindChildLowercase(designComponent.CashTrans, "gun_root");
        }
    }
    #endregion

    #region ///Character operations
    //Добавить персонажа
    public void AddCharacter(DynamicObjectType type, int id, BaseControl ctrl)
    {
        // Dictionary.Add throws ArgumentException on a repeated id within one type. The same id
        // may exist under different types.
        _characters[type].Add(id, ctrl);
    }

    //Удалить персонажа
    public void RemoveCharacter(DynamicObjectType type, int id)
    {
        // The Exist check makes removing an absent id a no-op. There is no RIG branch, so rigs are
        // never removed through this method.
        if (type == DynamicObjectType.ABORIGINE)
            if (Exist(DynamicObjectType.ABORIGINE, id))
                RemoveAborigine(id);

        if (type == DynamicObjectType.WARBOT)
            if (Exist(DynamicObjectType.WARBOT, id))
                RemoveWarbot(id);

        if(type == DynamicObjectType.BUILDING)
            if (Exist(DynamicObjectType.BUILDING, id))
                RemoveConstruction(id);
    }

    /// <summary>
    /// Removes the minimap marker and the registry entry but leaves the GameObject alive. A direct
    /// call skips the Exist check that RemoveCharacter does.
    /// </summary>
    public void RemoveAborigine(int id)
    {
        CreateScene.Instance.MarkersControl.RemoveAboriginePoint(id);
        _characters[DynamicObjectType.ABORIGINE].Remove(id);
    }

    public void RemoveWarbot(int id)
    {
        CreateScene.Instance.MarkersControl.RemoveWarbotPoint(id);
        _characters[DynamicObjectType.WARBOT].Remove(id);
    }

    /// <summary>
    /// Buildings have no marker here, so only the registry entry is dropped.
    /// </summary>
    public void RemoveConstruction(int id)
    {
        _characters[DynamicObjectType.BUILDING].Remove(id);
    }

    public bool Exist(DynamicObjectType type, int id)
    {
        return _characters[type].ContainsKey(id);
    }

    /// <summary>
    /// Returns the live inner dictionary, not a copy. Changes made through it affect the registry,
    /// and an Add or Remove during enumeration breaks the enumerator.
    /// </summary>
    public Dictionary<int, BaseControl> GetCharactersByType(DynamicObjectType type)
    {
        return _characters[type];
    }

    /// <summary>
    /// Returns null for an unknown id. The typed getters below cast this result, so null passes
    /// through, but a control of another class stored under that type throws InvalidCastException.
    /// </summary>
    public BaseControl GetCharacter(DynamicObjectType type, int id)
    {
        BaseControl ctrl;
        if (_characters[type].TryGetValue(id, out ctrl))
            return ctrl;
        return null;
    }

    public AborigineControl GetAborigine(int id)
    {
        return (AborigineControl)GetCharacter(DynamicObjectType.ABORIGINE, id);
    }

    public WarbotControl GetWarbot(int id)
    {
        return (WarbotControl)GetCharacter(DynamicObjectType.WARBOT, id);
    }

    public RigControl GetRig(int id)
    {
        return (RigControl)GetCharacter(DynamicObjectType.RIG, id);
    }

    public ConstructionControl GetConstruction(int id)
    {
        return (ConstructionControl)GetCharacter(DynamicObjectType.BUILDING, id);
    }
    #endregion

    #region ///ресурсные точки
    /// <summary>
    /// Filled from outside this class. The lookup is a linear search returning the first matching
    /// PointId, or null.
    /// </summary>
    public List<ResourcePointControl> ResourcePoints = new List<ResourcePointControl>();

    public ResourcePointControl GetResourcePoint(byte id)
    {
        return ResourcePoints.Find(control => { return control.PointId == id; });
    }
    #endregion

    #region ///бонусные коробки
    public List<DropBoxControl> BonusBoxes = new List<DropBoxControl>();

    //Бонусная коробка для передачи параметров в объект полученный из пулла
    public struct MyBox
    {
        /// <summary>
        /// The whole struct is stored on DropBoxControl.InfoBox so the pickup code can later list
        /// the contents. A null list means none of that kind.
        /// </summary>
        public BonusBox Box;
        public List<string> Modules;
        public List<string> Impacts;
        public List<string> Premiums;
        public List<string> QuestItems;
    }

    //Добавить бонусную коробку
    public DropBoxControl AddBonusBox(MyBox dropBox)
    {
        // The count passed to the factory covers modules, impacts and premiums only, not quest
        // items. With 2 modules, null impacts and 1 premium, countBonus is 3.
        int countBonus = 0;
        if (dropBox.Modules != null)
            countBonus += dropBox.Modules.Count;
        if (dropBox.Impacts != null)
            countBonus += dropBox.Impacts.Count;
        if (dropBox.Premiums != null)
            countBonus += dropBox.Premiums.Count;

        DropBoxControl newBox = null;
        // A box id that is already registered is ignored and null is returned, so callers must
        // handle null.
        if (GetBonusBox(dropBox.Box.Id) == null)
        {
            //получаем и инициализируем игровой объект
            newBox = GameObjectFactory.GetDropBox(dropBox.Box, countBonus);
            newBox.InfoBox = dropBox;
            BonusBoxes.Add(newBox);
        }
        return newBox;
    }

    public DropBoxControl GetBonusBox(int id)
    {
        return BonusBoxes.Find(box => { return box.Id == id; });
    }

    //Подбор коробки
    public void PikcUpBonusBox(int idBox, int idWarbot)
    {
        // Feedback is shown only for the local player's warbots: an unknown warbot or another
        // account's warbot returns early. The box stays in BonusBoxes either way; RemoveBonusBox
        // takes it out.
        WarbotControl warbot = GetWarbot(idWarbot);
        if (warbot == null || warbot.AccountId != PlayerContext.Account.Id)
            return;

        DropBoxControl drop = GetBonusBox(idBox);

        // Boxes spawned at mission start always use the chest effect. Other resource boxes use the
        // ball effect only when Gas is strictly greater than Ore, so Gas 5 and Ore 5 gives the ore
        // effect. Non-resource boxes get the box effect.
        switch (drop.InfoBox.Box.CreateType)
        {
            case BonusBoxCreateType.MISSION_START_SPAWN:
                NewEffectManager.EffectManager.Instance.AddEffect(drop.gameObject, "drop_teleport_chest");
                SoundsManager.Instance.AddSound(gameObject: drop.gameObject, clipName: "PICK_UP_1");
                break;
            default:
                if (drop.InfoBox.Box.Type == BonusBoxType.RESOURCES)
                {
                    if (drop.InfoBox.Box.Gas > drop.InfoBox.Box.Ore)
                        NewEffectManager.EffectManager.Instance.AddEffect(drop.gameObject, "drop_teleport_ball");
                    else
                        NewEffectManager.EffectManager.Instance.AddEffect(drop.gameObject, "drop_teleport_ore");
                    SoundsManager.Instance.AddSound(gameObject: drop.gameObject, clipName: "PICK_UP_2");
                }
                else
                {
                    NewEffectManager.EffectManager.Instance.AddEffect(drop.gameObject, "drop_teleport_box");
                    SoundsManager.Instance.AddSound(gameObject: drop.gameObject, clipName: "PICK_UP_1");
                }
                break;
        }

        // The label comes from the HUDDrop resource under the HUD root. It follows the box's world
        // position read at pickup time, projected through both cameras.
        GameObject lable = NGUITools.AddChild(HUDRoot.go, Resources.Load("HUDDrop") as GameObject);
        var hudTextDrop = lable.GetComponent<HUDTextDrop>();
        var followPosition = lable.GetComponent<UIFollowPosition>();
        followPosition.target = drop.CashTransform.position;
        followPosition.gameCamera = CreateScene.Instance.GameCamera.camera;
        followPosition.uiCamera = CreateScene.Instance.UiCamera.camera;

        #region ---Подобрали приз ore, gas, модуль, импакт, премиум
        Debug.Log("remove box ore=" + drop.InfoBox.Box.Ore + " gas=" + drop.InfoBox.Box.Gas);
        // Only positive amounts add a line. A box with Gas 0 and Ore 30 shows a single ore entry.
        if (drop.InfoBox.Box.Gas > 0)
            hudTextDrop.Add(drop.InfoBox.Box.Gas, new Color32(255, 69, 255, 255));

        if (drop.InfoBox.Box.Ore > 0)
            hudTextDrop.Add(drop.InfoBox.Box.Ore, new Color32(94, 255, 183, 255));

        // Each item id shows its looked-up name, or the raw id when no name is found. Module and
        // premium colours come from item quality, while impacts and quest items use one fixed
        // colour each.
        if (drop.InfoBox.Modules != null)
        {
            foreach (var id in drop.InfoBox.Modules)
            {
                string name = GetModuleName(id);
                if (!String.IsNullOrEmpty(name))
                    hudTextDrop.Add(name, GetModuleColor(id));
                else
                    hudTextDrop.Add(id, GetModuleColor(id));
            }

        }
        if (drop.InfoBox.Impacts != null)
        {
            foreach (var id in drop.InfoBox.Impacts)
            {
                string name = GetImpactName(id);
                if (!String.IsNullOrEmpty(name))
                    hudTextDrop.Add(name, GetImpactColor(id));
                else
                    hudTextDrop.Add(id, GetImpactColor(id));
            }

        }
        if (drop.InfoBox.Premiums != null)
        {
            foreach (var id in drop.InfoBox.Premiums)
            {
                string name = GetPremiumName(id);
                if (!String.IsNullOrEmpty(name))
                    hudTextDrop.Add(name, GetPremiumColor(id));
                else
                    hudTextDrop.Add(id, GetPremiumColor(id));
            }
        }
        if (drop.InfoBox.QuestItems != null)
        {
            foreach (var id in drop.InfoBox.QuestItems)
            {
                string name = GetQuestItemName(id);
                if (!String.IsNullOrEmpty(name))
                    hudTextDrop.Add(name, new Color32(204, 51, 0, 255));
                else
                    hudTextDrop.Add(id, new Color32(204, 51, 0, 255));
            }
        }
        #endregion
    }

    //Удаление бонусной коробки
    public void RemoveBonusBox(int id)
    {
        // The box leaves the list at once, but its GameObject is destroyed after one second.
        // During that second GetBonusBox no longer finds it, and a box with the same id can be
        // added again.
        DropBoxControl drop = GetBonusBox(id);
        BonusBoxes.Remove(drop);
        GameObject.Destroy(drop.gameObject, 1f);
    }

    /// <summary>
    /// Maps each quality to a fixed colour. Any value not listed falls back to the same colour as
    /// SIMPLE.
    /// </summary>
    private Color GetColorByQuality(ItemQuality quality)
    {
        switch (quality)
        {
            case ItemQuality.SIMPLE:
                return new Color32(204, 204, 204, 255);
            case ItemQuality.COMMON:
                return new Color32(164, 194, 244, 255);
            case ItemQuality.UNCOMMON:
                return new Color32(53, 116, 182, 255);
            case ItemQuality.RARE:
                return new Color32(138, 110, 224, 255);
            case ItemQuality.LEGENDARY:
                return new Color32(230, 177, 28, 255);
            default:
                return new Color32(204, 204, 204, 255);
        }
    }

    /// <summary>
    /// A module id unknown to the static properties gets the SIMPLE colour.
    /// </summary>
    private Color GetModuleColor(string id)
    {
        StaticPropertiesItem.ModuleStaticProperty module = StaticPropertiesItem.GetModule(id);
        if (module != null)
        {
            return GetColorByQuality(module.Quality);
        }
        return GetColorByQuality(ItemQuality.SIMPLE);
    }

    /// <summary>
    /// Looks in the regular module descriptions first, then in the internal modules. Returns null
    /// when neither knows the id, and the caller then shows the raw id.
    /// </summary>
    private string GetModuleName(string id)
    {
        var moduleDescription = ModuleDescriptions.GetModuleDescriptionById(id);
        if (moduleDescription != null)
        {
            return moduleDescription.Name;
        }
        var internalModuleDescription = InternalModules.GetInternalModuleDescriptionById(id);
        if (internalModuleDescription != null)
        {
            return internalModuleDescription.Name;
        }
        return null;
    }

    /// <summary>
    /// The id is ignored, so every impact gets the same colour.
    /// </summary>
    private Color GetImpactColor(string id)
    {
        return new Color32(250, 219, 2, 255);
    }

    private string GetImpactName(string id)
    {
        var impactDescription = Impacts.GetImpactDescriptionById(id);
        if (impactDescription != null)
        {
            return impactDescription.Name;
        }
        return null;
    }

    private Color GetPremiumColor(string id)
    {
        StaticPropertiesItem.PremiumStaticProperty premium = StaticPropertiesItem.GetPremium(id);
        if (premium != null)
            return GetColorByQuality(premium.Quality);
        return GetColorByQuality(ItemQuality.SIMPLE);
    }

    private string GetPremiumName(string id)
    {
        var premiumDescription = PremiumDescriptions.GetPremiumDescriptionById(id);
        if (premiumDescription != null)
        {
            return premiumDescription.Name;
        }
        return null;
    }

    private string GetQuestItemName(string id)
    {
        var questItemDescription = QuestItem.GetQuestItemDescriptionById(id);
        if (questItemDescription != null)
        {
            return questItemDescription.Name;
        }
        return null;
    }
    #endregion

    #region ///зоны действия ресурсных точек
    /// <summary>
    /// Base record with a string id and a planar X/Y position. The circle and rectangle subclasses
    /// add their size fields; this class stores zones without interpreting them.
    /// </summary>
    public class Zone
    {
        public string Id;
        public float X;
        public float Y;
    }

    public class CircleZone : Zone
    {
        public float Radius;
    }

    public class RectangleZone : Zone
    {
        public float Angle;
        public int Width;
        public int Height;
    }

    public List<Zone> Zones = new List<Zone>();
    public void AddZone(Zone zone)
    {
        // Ids are compared by string equality. A second zone with an existing id is dropped and
        // the first is kept.
        if (GetZone(zone.Id) == null)
            Zones.Add(zone);
    }

    public Zone GetZone(string id)
    {
        return Zones.Find(zone => zone.Id == id);
    }
    #endregion

    #region ///power up
    public enum PowerUpEnum
    {
        Berserk, Regen, Speed, Immortal
    }

    public struct PowerUpInfo
    {
        public string Id;
        public short LocalId;
        public float X;
        public float Y;
    }

    //Add power up
    public void AddPowerUp(PowerUpInfo info)
    {
        // Duplicates are detected by LocalId, not by the static Id, so two power-ups of the same
        // kind with different LocalIds both appear.
        var icon = _powerUps.Find(control => control.PowerUpInfo.LocalId == info.LocalId);
        if (icon == null)
        {
            // The map Y becomes world Z, the icon sits at a fixed height of 4 and is scaled four
            // times.
            GameObject newIcon = (GameObject)GameObject.Instantiate(Resources.Load("Objects/Models/PowerUp/Icon"), new Vector3(info.X, 4, info.Y), Quaternion.identity);
            newIcon.transform.localScale = Vector3.one * 4;

            PowerUpControl iconPowerUp = newIcon.GetComponent<PowerUpControl>();
            iconPowerUp.Id = info.LocalId;
            iconPowerUp.GameCamera = CreateScene.Instance.GameCamera.transform;
            iconPowerUp.PowerUpInfo = info;

            StaticPropertiesItem.PowerUpStaticProperty t = StaticPropertiesItem.GetPowerUp(info.Id);
            // The texture is replaced only when static properties exist for info.Id. Otherwise the
            // prefab's own texture stays.
            if (t != null)
            {
                string icoPath = PowerUpInformation.GetPowerUpIcon(t.Immortality, t.Damage, t.Hp, t.Shp, t.RoadSpeed);
                newIcon.renderer.material.mainTexture = Resources.Load(icoPath) as Texture;
            }

            _powerUps.Add(iconPowerUp);
        }
    }

    //Remove
    public void RemovePowerUp(short id)
    {
        // An unknown LocalId is ignored. Otherwise the sound is started on the object, which is
        // then removed from the list and destroyed at once.
        PowerUpControl powerUp = _powerUps.Find(control => control.PowerUpInfo.LocalId == id);

        if (powerUp != null)
        {
            SoundsManager.Instance.AddSound(gameObject: powerUp.gameObject, clipName: "PICK_UP_3");
            _powerUps.Remove(powerUp);
            GameObject.Destroy(powerUp.gameObject);
        }
    }
    #endregion

    #region ///Птицы
    /// <summary>
    /// The power-up list is read and written by AddPowerUp and RemovePowerUp.
    /// </summary>
    private List<PowerUpControl> _powerUps = new List<PowerUpControl>();
    private List<BirdControl> _Birds = new List<BirdControl>();
    /// <summary>
    /// Only ever incremented, so each bird this manager creates gets a new id.
    /// </summary>
    private int _idBird;

    public void AddBirds()
    {
        // Tops the list up to the configured fauna count and adds nothing when it is already there
        // or above. With a count of 5 and 3 birds, two are created with the next two ids.
        while (_Birds.Count < FaunaInformation.InformationXml.CountFauna)
        {
            GameObject newBird = GameObjectFactory.GetFauna();
            BirdControl bird = newBird.AddComponent<BirdControl>();
            bird.GameCamera = CreateScene.Instance.GameCamera.transform;
            bird.IdBird = _idBird++;
            _Birds.Add(bird);
        }
    }

    public void RemoveBird(int id)
    {
        BirdControl bird = _Birds.Find(control => control.IdBird == id);
        if (bird != null)
        {
            _Birds.Remove(bird);
            GameObject.Destroy(bird.gameObject);
            // A removed bird is replaced right away with a new one under a fresh id, which keeps
            // the list at the configured count.
            AddBirds();
        }
    }
    #endregion
}
