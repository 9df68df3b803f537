/*
 * Sends maintenance-garage requests over the Connection and routes each reply to the callbacks
 * waiting under its request name. Three static tables map reply names to request names, so
 * HandleResponse can treat most replies generically. Robot replies decode a Warbot and a
 * WarbotInfo, error replies log and pass a type string, and item replies become WarehouseItem
 * lists. Any remaining replies go through a switch. Most parameter objects start from Garage,
 * which puts in the garage index that StartMaintenance's reply supplies. Internal modules are
 * decoded by reflection, choosing the transformer from a class name carried in the reply.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Changes a robot standing in a maintenance garage (modules, guns, internal modules, teleport,
/// repair) and lists the warehouse items that fit the garage's robot. Each request's callbacks
/// wait in order for its reply; a changed robot comes back as (Warbot, WarbotInfo).
/// </summary>
public class MaintenanceService : IResponseHandler
{
    /// <summary>
    /// Every request and reply name shares this prefix.
    /// </summary>
    private const string Prefix = "maintenance.";

    private const string StartMaintenanceReq = Prefix + "StartMaintenance";
    private const string FinishMaintenanceReq = Prefix + "FinishMaintenance";
    private const string InstallModuleReq = Prefix + "InstallModule";
    private const string UninstallModuleReq = Prefix + "UninstallModule";
    private const string InstallGunReq = Prefix + "InstallGun";
    private const string UninstallGunReq = Prefix + "UninstallGun";
    private const string InstallInternalModuleReq = Prefix + "InstallInternalModule";
    private const string UninstallInternalModuleReq = Prefix + "UninstallInternalModule";
    private const string TurnTeleportReq = Prefix + "TurnTeleport";
    private const string GetInternalModuleReq = Prefix + "GetInternalModule";
    private const string GetRepairCostReq = Prefix + "GetRepairCost";
    private const string RepairBotReq = Prefix + "RepairBot";
    private const string GetModulesCountReq = Prefix + "GetModulesCount";
    private const string GetBodiesReq = Prefix + "GetBodies";
    private const string GetHandsReq = Prefix + "GetHands";
    private const string GetScannersReq = Prefix + "GetScanners";
    private const string GetInternalModulesReq = Prefix + "GetInternalModules";
    private const string GetChasisReq = Prefix + "GetChasis";
    private const string GetGunsReq = Prefix + "GetGuns";

    /// <summary>
    /// These replies are handled by the switch in HandleResponse; every other reply comes from the
    /// tables.
    /// </summary>
    private const string MaintenanceStartedResp = Prefix + "MaintenanceStarted";
    private const string StartMaintenanceErrorResp = Prefix + "StartMaintenanceError";
    private const string InternalModuleResp = Prefix + "InternalModule";
    private const string RepairCostResp = Prefix + "RepairCost";
    private const string RepairCostErrorResp = Prefix + "RepairCostError";
    private const string BotRepairedResp = Prefix + "BotRepaired";
    private const string RepairBotErrorResp = Prefix + "RepairBotError";
    private const string ModulesCountResp = Prefix + "ModulesCount";

    // Replies carrying the changed robot {warbot, info}, and errors {type}: reply -> request.
    private static readonly Dictionary<string, string> WarbotReplies = new Dictionary<string, string>
    {
        { Prefix + "MaintenanceFinished", FinishMaintenanceReq },
        { Prefix + "ModuleInstalled", InstallModuleReq },
        { Prefix + "ModuleUninstalled", UninstallModuleReq },
        { Prefix + "GunInstalled", InstallGunReq },
        { Prefix + "GunUninstalled", UninstallGunReq },
        { Prefix + "InternalModuleInstalled", InstallInternalModuleReq },
        { Prefix + "InternalModuleUninstalled", UninstallInternalModuleReq },
        { Prefix + "TeleportTurned", TurnTeleportReq },
    };

    /// <summary>
    /// Maps each error reply to the request whose error callback it pops, passing one "type"
    /// string. The repair errors are kept out because their callbacks take two strings.
    /// StartMaintenanceError is handled here, not in the switch, even though it has its own
    /// constant.
    /// </summary>
    private static readonly Dictionary<string, string> ErrorReplies = new Dictionary<string, string>
    {
        { StartMaintenanceErrorResp, StartMaintenanceReq },
        { Prefix + "FinishMaintenanceError", FinishMaintenanceReq },
        { Prefix + "InstallModuleError", InstallModuleReq },
        { Prefix + "UninstallModuleError", UninstallModuleReq },
        { Prefix + "InstallGunError", InstallGunReq },
        { Prefix + "UninstallGunError", UninstallGunReq },
        { Prefix + "InstallInternalModuleError", InstallInternalModuleReq },
        { Prefix + "UninstallInternalModuleError", UninstallInternalModuleReq },
        { Prefix + "TurnTeleportError", TurnTeleportReq },
    };

    // Lists of items: reply -> request.
    private static readonly Dictionary<string, string> ItemReplies = new Dictionary<string, string>
    {
        { Prefix + "Bodies", GetBodiesReq },
        { Prefix + "Hands", GetHandsReq },
        { Prefix + "Scanners", GetScannersReq },
        { Prefix + "InternalModules", GetInternalModulesReq },
        { Prefix + "Chasis", GetChasisReq },
        { Prefix + "Guns", GetGunsReq },
    };

    private readonly Connection _conn;
    /// <summary>
    /// Delegates of sent requests, keyed by request name, popped when a reply arrives.
    /// </summary>
    private readonly PendingReplies _pending = new PendingReplies();

    public MaintenanceService(Connection conn)
    {
        _conn = conn;
        // The fixed replies are registered in one call. The table replies are registered one at a
        // time below, through the form that takes the name first.
        _conn.AddResponseHandler(this, MaintenanceStartedResp, InternalModuleResp, RepairCostResp, RepairCostErrorResp,
            BotRepairedResp, RepairBotErrorResp, ModulesCountResp);
        // Every key of all three tables must be registered, or that reply never reaches
        // HandleResponse.
        foreach (string cmd in WarbotReplies.Keys)
        {
            _conn.AddResponseHandler(cmd, this);
        }
        foreach (string cmd in ErrorReplies.Keys)
        {
            _conn.AddResponseHandler(cmd, this);
        }
        foreach (string cmd in ItemReplies.Keys)
        {
            _conn.AddResponseHandler(cmd, this);
        }
    }

    /// <summary>
    /// Drops every callback still waiting, without telling the server.
    /// </summary>
    public void Clear()
    {
        _pending.Clear();
    }

    /// <summary>
    /// done receives the "garageIndex" from MaintenanceStarted, which is the value the garage
    /// methods below take as garageIndex.
    /// </summary>
    public void StartMaintenance(string warbotName, Action<int> done, Action<string> error)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("warbotName", warbotName);
        Request(StartMaintenanceReq, parms, done, error);
    }

    public void FinishMaintenance(int garageIndex, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        Request(FinishMaintenanceReq, Garage(garageIndex), done, error);
    }

    public void InstallModule(TargetModule target, int garageIndex, string moduleId, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        ISFSObject parms = Garage(garageIndex);
        // The enum is sent as a single byte, so TargetModule values must fit in 0..255.
        parms.PutByte("target", (byte)target);
        parms.PutUtfString("moduleId", moduleId);
        Request(InstallModuleReq, parms, done, error);
    }

    public void UninstallModule(TargetModule target, int garageIndex, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutByte("target", (byte)target);
        Request(UninstallModuleReq, parms, done, error);
    }

    public void InstallGun(int garageIndex, string gunId, string fixPoint, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutUtfString("gunId", gunId);
        // fixPoint names the mount for the gun, and UninstallGun takes the same key.
        parms.PutUtfString("fixPoint", fixPoint);
        Request(InstallGunReq, parms, done, error);
    }

    public void UninstallGun(int garageIndex, string fixPoint, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutUtfString("fixPoint", fixPoint);
        Request(UninstallGunReq, parms, done, error);
    }

    public void InstallInternalModule(int garageIndex, string moduleId, int slot, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutUtfString("moduleId", moduleId);
        // The slot goes as an int alongside the module id.
        parms.PutInt("slot", slot);
        Request(InstallInternalModuleReq, parms, done, error);
    }

    public void UninstallInternalModule(int garageIndex, string moduleId, Action<Warbot, WarbotInfo> done, Action<string> error)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutUtfString("moduleId", moduleId);
        Request(UninstallInternalModuleReq, parms, done, error);
    }

    /// <summary>
    /// No error callback is stored. A TurnTeleportError reply is still logged, then finds a null
    /// error delegate and calls nothing.
    /// </summary>
    public void TurnTeleport(string warbotName, bool on, Action<Warbot, WarbotInfo> done)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("warbotName", warbotName);
        parms.PutBool("on", on);
        Request(TurnTeleportReq, parms, done, null);
    }

    /// <summary>
    /// done receives whatever object Decode builds from the reply's class name and data.
    /// </summary>
    public void GetInternalModule(int garageIndex, string instanceId, Action<object> done)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutUtfString("instanceId", instanceId);
        Request(GetInternalModuleReq, parms, done, null);
    }

    /// <summary>
    /// Both callbacks receive the robot name taken from the reply, plus the cost or the error type.
    /// </summary>
    public void GetRepairCost(Action<string, RepairCostDTO> done, Action<string, string> error, string warbotName)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("warbotName", warbotName);
        Request(GetRepairCostReq, parms, done, error);
    }

    /// <summary>
    /// mode 1 pays with gas and ore, 2 with gold.
    /// </summary>
    public void RepairBot(Action<string> done, Action<string, string> error, string warbotName, int mode)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("warbotName", warbotName);
        parms.PutInt("mode", mode);
        // mode goes as an int with the robot name; it is not checked here.
        Request(RepairBotReq, parms, done, error);
    }

    public void GetModulesCount(int garageIndex, Action<ModulesCount> done)
    {
        // The count arrives as a byte array decoded by ModulesCountTransformer.
        Request(GetModulesCountReq, Garage(garageIndex), done, null);
    }

    public void GetBodies(int garageIndex, Action<List<WarehouseItem>> done)
    {
        Request(GetBodiesReq, Garage(garageIndex), done, null);
    }

    public void GetHands(int garageIndex, Action<List<WarehouseItem>> done)
    {
        Request(GetHandsReq, Garage(garageIndex), done, null);
    }

    public void GetScanners(int garageIndex, Action<List<WarehouseItem>> done)
    {
        Request(GetScannersReq, Garage(garageIndex), done, null);
    }

    public void GetInternalModules(int garageIndex, Action<List<WarehouseItem>> done)
    {
        Request(GetInternalModulesReq, Garage(garageIndex), done, null);
    }

    public void GetChasis(int garageIndex, ChasisType type, Action<List<WarehouseItem>> done)
    {
        ISFSObject parms = Garage(garageIndex);
        // The chassis type is sent as a single byte under "type", as the gun type is in GetGuns.
        parms.PutByte("type", (byte)type);
        Request(GetChasisReq, parms, done, null);
    }

    public void GetGuns(int garageIndex, GunType type, Action<List<WarehouseItem>> done)
    {
        ISFSObject parms = Garage(garageIndex);
        parms.PutByte("type", (byte)type);
        Request(GetGunsReq, parms, done, null);
    }

    public void HandleResponse(string cmd, object parms)
    {
        // A payload that is not an ISFSObject makes this cast throw before any lookup.
        var p = (ISFSObject)parms;
        string request;
        // The table lookups run first, in robot, error, item order. A reply found in none of them
        // falls through to the switch.
        if (WarbotReplies.TryGetValue(cmd, out request))
        {
            var done = _pending.Pop(request).Done as Action<Warbot, WarbotInfo>;
            if (done != null)
            {
                // The robot is decoded here without being recorded through
                // StaticPropertiesItem.RememberWarbot, unlike in HangarService.
                done(WarbotTransformer.ToObject(p.GetByteArray("warbot").Bytes), WarbotInfoTransformer.ToObject(p.GetByteArray("info").Bytes));
            }
            return;
        }
        if (ErrorReplies.TryGetValue(cmd, out request))
        {
            // The type is read and logged before the pop, so the warning appears even when no
            // error callback exists.
            string type = p.GetUtfString("type");
            Log.Warn("{0}: {1}", cmd, type);
            var error = _pending.Pop(request).Error as Action<string>;
            if (error != null)
            {
                error(type);
            }
            return;
        }
        if (ItemReplies.TryGetValue(cmd, out request))
        {
            var done = _pending.Pop(request).Done as Action<List<WarehouseItem>>;
            if (done != null)
            {
                // The request name, not the reply name, goes to Items, which uses it to choose the
                // decoder.
                done(Items(request, p.GetSFSArray("set")));
            }
            return;
        }
        switch (cmd)
        {
            case MaintenanceStartedResp:
                var onStarted = _pending.Pop(StartMaintenanceReq).Done as Action<int>;
                if (onStarted != null)
                {
                    // The index handed back here is what later garage calls must pass.
                    onStarted(p.GetInt("garageIndex"));
                }
                break;
            case InternalModuleResp:
                var onModule = _pending.Pop(GetInternalModuleReq).Done as Action<object>;
                if (onModule != null)
                {
                    // The reply's "class" string chooses the transformer used on "data".
                    onModule(Decode(p.GetUtfString("class"), p.GetByteArray("data").Bytes));
                }
                break;
            case RepairCostResp:
                var onCost = _pending.Pop(GetRepairCostReq).Done as Action<string, RepairCostDTO>;
                if (onCost != null)
                {
                    onCost(p.GetUtfString("warbotName"), RepairCostDTOTransformer.ToObject(p.GetByteArray("cost").Bytes));
                }
                break;
            case RepairCostErrorResp:
                // The repair-cost error gives the robot name and the type to a two-string
                // callback, and, unlike the table errors, it is not logged.
                var onCostError = _pending.Pop(GetRepairCostReq).Error as Action<string, string>;
                if (onCostError != null)
                {
                    onCostError(p.GetUtfString("warbotName"), p.GetUtfString("type"));
                }
                break;
            case BotRepairedResp:
                var onRepaired = _pending.Pop(RepairBotReq).Done as Action<string>;
                if (onRepaired != null)
                {
                    onRepaired(p.GetUtfString("warbotName"));
                }
                break;
            case RepairBotErrorResp:
                // RepairBot's error path is likewise not logged; its callback gets the name and
                // the type.
                var onRepairError = _pending.Pop(RepairBotReq).Error as Action<string, string>;
                if (onRepairError != null)
                {
                    onRepairError(p.GetUtfString("warbotName"), p.GetUtfString("type"));
                }
                break;
            case ModulesCountResp:
                var onCount = _pending.Pop(GetModulesCountReq).Done as Action<ModulesCount>;
                if (onCount != null)
                {
                    onCount(ModulesCountTransformer.ToObject(p.GetByteArray("modulesCount").Bytes));
                }
                break;
        }
    }

    private void Request(string cmd, ISFSObject parms, Delegate done, Delegate error)
    {
        // The callbacks are stored before the send, so the entry exists when the reply is handled.
        _pending.Push(cmd, done, error);
        _conn.Send(new ExtensionRequest(cmd, parms));
    }

    private static ISFSObject Garage(int garageIndex)
    {
        // Each call makes a fresh object, and callers add their own keys after the garage index.
        ISFSObject parms = new SFSObject();
        parms.PutInt("garageIndex", garageIndex);
        return parms;
    }

    // Decodes with the Model transformer named after the class, as WarehouseService does.
    private static object Decode(string className, byte[] bytes)
    {
        // For example, class "WarbotInternalModuleInstance" resolves
        // Net.Galreto.Warbots.Model.WarbotInternalModuleInstanceTransformer. With no assembly in
        // the name, GetType searches only the calling assembly and mscorlib.
        var type = Type.GetType("Net.Galreto.Warbots.Model." + className + "Transformer");
        var methodInfo = type.GetMethod("ToObject", new Type[] { typeof(byte[]) });
        // ToObject is static, so the call has no target object; the result comes back boxed as
        // object.
        return methodInfo.Invoke(null, new object[] { bytes });
    }

    // The same items WarehouseService builds from its warehouse.Bodies etc. replies.
    private static List<WarehouseItem> Items(string request, ISFSArray set)
    {
        // One WarehouseItem per element of "set", in order. An empty set gives an empty list.
        var items = new List<WarehouseItem>();
        for (int i = 0; i < set.Count; i++)
        {
            var item = new WarehouseItem();
            // Internal modules arrive as {class, data} objects rather than bare byte arrays, so
            // they take the reflective path and always get tier 1.
            if (request == GetInternalModulesReq)
            {
                ISFSObject entry = set.GetSFSObject(i);
                // The decoded object is cast to WarbotInternalModuleInstance, so the class named
                // in the reply must decode to that type.
                var module = (WarbotInternalModuleInstance)Decode(entry.GetUtfString("class"), entry.GetByteArray("data").Bytes);
                item.Id = module.Id;
                item.ModuleId = module.ModuleId;
                var internalDescr = InternalModules.GetInternalModuleDescriptionById(item.ModuleId);
                // An unknown module id gives an empty name and description.
                item.Name = internalDescr != null ? internalDescr.Name : string.Empty;
                item.Description = internalDescr != null ? internalDescr.Description : string.Empty;
                item.IsInternalModule = true;
                item.Instance = module;
                item.Tier = 1;
                items.Add(item);
                continue;
            }
            // Every other item kind arrives as a bare byte array.
            byte[] bytes = set.GetByteArray(i).Bytes;
            // Each request in ItemReplies other than internal modules has a case here.
            switch (request)
            {
                case GetBodiesReq:
                    var body = BodyModuleInstanceTransformer.ToObject(bytes);
                    // Each case passes the decoded instance, its ids and its tier cast to int, so
                    // Fill stays independent of the module type.
                    Fill(item, body, body.Id, body.ModuleId, (int)body.Tier);
                    break;
                case GetHandsReq:
                    var hand = HandModuleInstanceTransformer.ToObject(bytes);
                    Fill(item, hand, hand.Id, hand.ModuleId, (int)hand.Tier);
                    break;
                case GetScannersReq:
                    var scanner = ScannerModuleInstanceTransformer.ToObject(bytes);
                    Fill(item, scanner, scanner.Id, scanner.ModuleId, (int)scanner.Tier);
                    break;
                case GetChasisReq:
                    var chasis = ChasisModuleInstanceTransformer.ToObject(bytes);
                    Fill(item, chasis, chasis.Id, chasis.ModuleId, (int)chasis.Tier);
                    break;
                case GetGunsReq:
                    var gun = GunModuleInstanceTransformer.ToObject(bytes);
                    Fill(item, gun, gun.Id, gun.ModuleId, (int)gun.Tier);
                    break;
            }
            items.Add(item);
        }
        return items;
    }

    private static void Fill(WarehouseItem item, object instance, string id, string moduleId, int tier)
    {
        item.Id = id;
        item.ModuleId = moduleId;
        // Name and description come from WarehouseService's description lookup for the module id;
        // the instance is kept on the item alongside them.
        var descr = WarehouseService.GetModuleDescr(moduleId);
        item.Name = descr.Name;
        item.Description = descr.Descr;
        item.Instance = instance;
        item.Tier = tier;
    }
}
