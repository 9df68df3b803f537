/*
 * Requests warehouse data from the server over a shared Connection and turns each SFS response
 * into model objects that it hands to caller-supplied callbacks. Each public request method first
 * stores its callback in a field and then sends an ExtensionRequest. The constructor registers
 * this instance for every response command, and HandleResponse routes each command to a private
 * parser, which decodes the payload and invokes the stored callback. All item-list requests share
 * the one field _onItemsReceived, so only the most recent caller receives a list, and that field
 * is cleared after one delivery. Static helpers decode reward boxes, impacts and description
 * fallbacks for code outside this class.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

public class WarehouseService : IResponseHandler
{
	// Constants
	//-----------------------------------------
	private const string Prefix = "warehouse.";

	/// <summary>
	/// Request command names, each formed as Prefix plus a name; for example, GetGunsReq is
	/// "warehouse.GetGuns".
	/// </summary>
	private const string GetAvailableImpactsReq = Prefix + "GetAvailableImpacts";
	private const string GetArtifactsReq = Prefix + "GetArtifacts";
	private const string GetGunsReq = Prefix + "GetGuns";
	private const string GetBodiesReq = Prefix + "GetBodies";
	private const string GetChasisReq = Prefix + "GetChasis";
	private const string GetHandsReq = Prefix + "GetHands";
	private const string GetInternalModulesReq = Prefix + "GetInternalModules";
	private const string GetWarehouseInfoReq = Prefix + "GetInfo";
	private const string GetScannersReq = Prefix + "GetScanners";
	private const string GetModulePriceReq = Prefix + "GetModulePrice";
	private const string SellModuleReq = Prefix + "SellModule";
	private const string GetResourcesAfterRecycleReq = Prefix + "GetResourcesAfterRecycle";
	private const string RecycleModuleReq = Prefix + "RecycleModule";
	private const string GetModulesCountReq = Prefix + "GetModulesCount";

	/// <summary>
	/// Response command names. The constructor registers each one, and HandleResponse switches on
	/// these exact strings, so a value here must match what the server sends.
	/// </summary>
	private const string AvailableImpactsResp = Prefix + "AvailableImpacts";
	private const string ArtifactsResp = Prefix + "Artifacts";
	private const string GunsResp = Prefix + "Guns";
	private const string BodiesResp = Prefix + "Bodies";
	private const string ChasisResp = Prefix + "Chasis";
	private const string HandsResp = Prefix + "Hands";
	private const string InternalModulesResp = Prefix + "InternalModules";
	private const string WarehouseInfoResp = Prefix + "Info";
	private const string ScannersResp = Prefix + "Scanners";
	private const string ModulePriceResp = Prefix + "ModulePrice";
	private const string ModuleSoldResp = Prefix + "ModuleSold";
	private const string SellModuleErrorResp = Prefix + "SellModuleError";
	private const string ResourcesAfterRecycleResp = Prefix + "ResourcesAfterRecycle";
	private const string ModuleRecycledResp = Prefix + "ModuleRecycled";
	private const string RecycleModuleErrorResp = Prefix + "RecycleModuleError";
	private const string ModulesCountResp = Prefix + "ModulesCount";
	private const string GetModulesCountErrorResp = Prefix + "GetModulesCountError";

	// Members
	//-----------------------------------------
	private Action<List<ImpactDTO>> _onAvailableImpacts;
	/// <summary>
	/// Shared by the artifact, body, gun, chasis, hand, internal-module, scanner and impact
	/// requests. A second list request sent before the first response arrives replaces the first
	/// caller's callback. Each list handler calls it once and then sets it to null, so a later
	/// response of that kind is parsed and then dropped.
	/// </summary>
	private Action<List<WarehouseItem>> _onItemsReceived;
	private Action<WarehouseInfoDTO> _onWarehouseInfoReceived;
	/// <summary>
	/// The string is the moduleId echoed back in the response, which lets a caller match the result
	/// to its request.
	/// </summary>
	private Action<string, RecycleResources> _onResourcesAfterRecycle;
	private Action<string, RecycleResources> _onModuleRecycled;
	private Action<string, string> _onRecycleModuleError;
	/// <summary>
	/// Receives the echoed moduleId and the credit amount as a long.
	/// </summary>
	private Action<string, long> _onModulePrice;
	private Action<string, long> _onModuleSold;
	private Action<string, string> _onSellModuleError;
	private Action<ModulesCount> _onModulesCountReceived;
	private Action<string> _onGetModulesCountError;

    /// <summary>
    /// Used both to register for responses and to send requests.
    /// </summary>
    private Connection _conn;

	// Constructor
	//-----------------------------------------
	public WarehouseService(Connection conn)
    {
        // Each AddResponseHandler call below lets one response command reach HandleResponse. A
        // case in the switch has no effect unless its command is also registered here.
        _conn = conn;
        _conn.AddResponseHandler(AvailableImpactsResp, this);
		_conn.AddResponseHandler(ArtifactsResp, this);
		_conn.AddResponseHandler(GunsResp, this);
		_conn.AddResponseHandler(BodiesResp, this);
		_conn.AddResponseHandler(ChasisResp, this);
		_conn.AddResponseHandler(HandsResp, this);
		_conn.AddResponseHandler(InternalModulesResp, this);
		_conn.AddResponseHandler(WarehouseInfoResp, this);
		_conn.AddResponseHandler(ScannersResp, this);
		_conn.AddResponseHandler(ModulePriceResp, this);
		_conn.AddResponseHandler(ModuleSoldResp, this);
		_conn.AddResponseHandler(SellModuleErrorResp, this);
		_conn.AddResponseHandler(ResourcesAfterRecycleResp, this);
		_conn.AddResponseHandler(ModuleRecycledResp, this);
		_conn.AddResponseHandler(RecycleModuleErrorResp, this);
		_conn.AddResponseHandler(ModulesCountResp, this);
		_conn.AddResponseHandler(GetModulesCountErrorResp, this);
    }

	// IResponseHandler
	//-----------------------------------------
	void IResponseHandler.HandleResponse(string cmd, object parms)
    {
        // The cast happens before the switch, so a payload that is not an ISFSObject throws
        // InvalidCastException for every command.
        ISFSObject obj = (ISFSObject)parms;
        switch (cmd)
        {
			case AvailableImpactsResp:
				HandleImpactsReceived(obj);
				break;

			case ArtifactsResp:
				HandleArtifactsReceived(obj);
				break;

			case BodiesResp:
				HandleBodiesReceived(obj);
				break;

			case ChasisResp:
				HandleChasisReceived(obj);
				break;

			case GunsResp:
				HandleGunsReceived(obj);
				break;

			case HandsResp:
				HandleHandsReceived(obj);
				break;
			
			case InternalModulesResp:
				HandleInternalModulesReceived(obj);
				break;
			
			case ScannersResp:
				HandleScannersReceived(obj);
				break;
			
			case WarehouseInfoResp:
				HandleWarehouseInfoReceived(obj);
				break;

			case ResourcesAfterRecycleResp:
				HandleResourcesAfterRecycle(obj);
				break;

			case ModuleRecycledResp:
				HandleModuleRecycled(obj);
				break;

			case RecycleModuleErrorResp:
				HandleRecycleModuleError(obj);
				break;

			case ModulePriceResp:
				HandleModulePrice(obj);
				break;

			case ModuleSoldResp:
				HandleModuleSold(obj);
				break;

			case SellModuleErrorResp:
				HandleSellModuleError(obj);
				break;

			case ModulesCountResp:
				// The count arrives as a byte array under "modulesCount" and is decoded here,
				// before the handler runs, so the handler receives a ready ModulesCount.
				HandleModulesCountReceived(ModulesCountTransformer.ToObject(obj.GetByteArray("modulesCount").Bytes));
				break;

			case GetModulesCountErrorResp:
				// The error type is read from the "error_type" key as a string and passed on
				// unchanged.
				HandleGetModulesCountError(obj.GetUtfString("error_type"));
				break;

			default:
				// A command with no case is only logged; no callback runs.
				Log.Error("can't handle '{0}' response", cmd);
				break;
        }
    }
	
	/// <summary>
	/// Drops every stored callback. Responses that are still in flight are still parsed, but they
	/// reach no caller. The handler registrations on the connection stay in place.
	/// </summary>
	public void Clear()
	{
		_onAvailableImpacts = null;
		_onItemsReceived = null;
		_onWarehouseInfoReceived = null;
		_onResourcesAfterRecycle = null;
		_onModuleRecycled = null;
		_onRecycleModuleError = null;
		_onModulePrice = null;
		_onModuleSold = null;
		_onSellModuleError = null;
		_onModulesCountReceived = null;
		_onGetModulesCountError = null;
	}

	/// <summary>
	/// Builds one WarehouseBoxModule per entry of the box's "modules" array, using each entry's
	/// instanceId and moduleId strings. GetBoxes calls it only after checking that the key exists.
	/// </summary>
	public static List<WarehouseBoxModule> GetModulesInBox(ISFSObject box) {
		var modulesArray = box.GetSFSArray("modules");
		var res = new List<WarehouseBoxModule>();
		for (int i = 0; i < modulesArray.Count; i++) {
			var module = new WarehouseBoxModule();
			module.InstanceId = modulesArray.GetSFSObject(i).GetUtfString("instanceId");
			module.moduleId = modulesArray.GetSFSObject(i).GetUtfString("moduleId");
			res.Add(module);
		}
		return res;
	}
	
	/// <summary>
	/// Reads the "impacts" array of a box. Each entry supplies a string id and a long count.
	/// </summary>
	public static List<WarehouseBoxImpact> GetImpactsInBox(ISFSObject box) {
		var impactsArray = box.GetSFSArray("impacts");
		var res = new List<WarehouseBoxImpact>();
		for (int i = 0; i < impactsArray.Count; i++) {
			var impact = new WarehouseBoxImpact();
			impact.count = 1;
			impact.id = impactsArray.GetSFSObject(i).GetUtfString("id");
			impact.count = impactsArray.GetSFSObject(i).GetLong("count");
			res.Add(impact);
		}
		return res;
	}
	
	/// <summary>
	/// The "premium" array holds plain UTF strings, which are copied into the list in order.
	/// </summary>
	public static List<String> GetPremiumInBox(ISFSObject box) {
		var premiumArray = box.GetSFSArray("premium");
		var res = new List<String>();
		for (int i = 0; i < premiumArray.Count; i++) {
			var premium = premiumArray.GetUtfString(i);
			res.Add(premium);
		}
		return res;
	}
	
	
	/// <summary>
	/// Expects a flat array of pairs: the box's BonusBox bytes at the even index and its properties
	/// object at the following odd index. For example, six elements give three boxes at i = 0, 2
	/// and 4, with Index 0, 1 and 2.
	/// </summary>
	public static List<WarehouseBox> GetBoxes(ISFSArray boxes)
	{
		var res = new List<WarehouseBox>();

		for (int i = 0; i < boxes.Count; i += 2)
		{
			var box = new WarehouseBox();
			box.Index = i / 2;
			box.Box = BonusBoxTransformer.ToObject(boxes.GetByteArray(i).Bytes);
			// The lists start empty, so a box whose properties lack a key still has a non-null,
			// empty list for it.
			box.Modules = new List<WarehouseBoxModule>();
			box.Impacts = new List<WarehouseBoxImpact>();
			box.Premium = new List<String>();
			var boxProperties = boxes.GetSFSObject(i+1);
			if (boxProperties.ContainsKey("modules")) {
				box.Modules = GetModulesInBox(boxProperties);
			}
			if (boxProperties.ContainsKey("impacts")) {
				box.Impacts = GetImpactsInBox(boxProperties);
			}
			if (boxProperties.ContainsKey("premium")) {
				box.Premium = GetPremiumInBox(boxProperties);
			}
			res.Add(box);
		}
		return res;
	}
	
	
	/// <summary>
	/// Handles the preview of what recycling would return. The resources arrive as bytes and are
	/// decoded by RecycleResourcesTransformer before the callback is called.
	/// </summary>
	private void HandleResourcesAfterRecycle (ISFSObject obj)
	{
		var moduleId = obj.GetUtfString("moduleId");
		var resourcesBytes = obj.GetByteArray("resources").Bytes;
		var resources = RecycleResourcesTransformer.ToObject(resourcesBytes);
		Log.Debug ("res = {0}, {1}", resources.Gas, resources.Ore);
		if (_onResourcesAfterRecycle != null) {
			_onResourcesAfterRecycle(moduleId, resources);
		}
	}

	/// <summary>
	/// Handles an actual recycle. It decodes the same fields as the preview and then refreshes the
	/// player stats.
	/// </summary>
	private void HandleModuleRecycled (ISFSObject obj)
	{
		var moduleId = obj.GetUtfString("moduleId");
		var resourcesBytes = obj.GetByteArray("resources").Bytes;
		var resources = RecycleResourcesTransformer.ToObject(resourcesBytes);
		if (_onModuleRecycled != null) {
			_onModuleRecycled(moduleId, resources);
		}
		// Runs whether or not a callback was stored, so the stats refresh after every recycle
		// response.
		MainPlayerStatsController.UpdateStats ();
	}

	private void HandleRecycleModuleError (ISFSObject obj)
	{

	}

	/// <summary>
	/// The price arrives as a long under "credits", together with the moduleId it applies to.
	/// </summary>
	private void HandleModulePrice (ISFSObject obj)
	{
		var moduleId = obj.GetUtfString("moduleId");
		long credits = obj.GetLong("credits");
		if (_onModulePrice != null) {
			_onModulePrice(moduleId, credits);
		}
	}

	private void HandleModuleSold (ISFSObject obj)
	{
		var moduleId = obj.GetUtfString("moduleId");
		long credits = obj.GetLong("credits");
		if (_onModuleSold != null) {
			_onModuleSold(moduleId, credits);
		}
		// Runs after the callback, and also when none is stored, so the displayed stats follow
		// every sale.
		MainPlayerStatsController.UpdateStats ();
	}

	private void HandleSellModuleError (ISFSObject obj)
	{
	}

	/// <summary>
	/// Replaces any earlier price callback and sends only the moduleId. Responses carry the
	/// moduleId, so a caller issuing several queries can tell their answers apart.
	/// </summary>
	public void GetModulePrice(string moduleId, System.Action<string, long> onModulePrice) 
	{
		_onModulePrice = onModulePrice;
		SFSObject obj = new SFSObject();
		obj.PutUtfString("moduleId", moduleId);
		var request = new ExtensionRequest(GetModulePriceReq, obj);
		_conn.Send(request);
		Log.Debug("GetModulePrice sent");
	}

	/// <summary>
	/// Stores the success and error callbacks before sending, so both are in place before any
	/// response can arrive.
	/// </summary>
	public void SellModule(string moduleId, System.Action<string, long> onModuleSold, System.Action<string, string> onSellModuleError) 
	{
		_onModuleSold = onModuleSold;
		_onSellModuleError = onSellModuleError;
		SFSObject obj = new SFSObject();
		obj.PutUtfString("moduleId", moduleId);
		var request = new ExtensionRequest(SellModuleReq, obj);
		_conn.Send(request);
		Log.Debug("SellModule request sent");
	}
	
	/// <summary>
	/// Asks for a recycle preview. The answer arrives as ResourcesAfterRecycle and is delivered
	/// through HandleResourcesAfterRecycle.
	/// </summary>
	public void GetResourcesAfterRecycle(string moduleId, System.Action<string, RecycleResources> onResourcesAfterRecycle) 
	{
		_onResourcesAfterRecycle = onResourcesAfterRecycle;
		SFSObject obj = new SFSObject();
		obj.PutUtfString("moduleId", moduleId);
		var request = new ExtensionRequest(GetResourcesAfterRecycleReq, obj);
		_conn.Send(request);
		Log.Debug("GetResourcesAfterRecycle sent");
	}

	/// <summary>
	/// Performs the recycle itself. On success, HandleModuleRecycled calls onModuleRecycled and
	/// then refreshes stats.
	/// </summary>
	public void RecycleModule(string moduleId, System.Action<string, RecycleResources> onModuleRecycled, System.Action<string, string> onRecycleModuleError) 
	{
		_onModuleRecycled = onModuleRecycled;
		_onRecycleModuleError = onRecycleModuleError;
		SFSObject obj = new SFSObject();
		obj.PutUtfString("moduleId", moduleId);
		var request = new ExtensionRequest(RecycleModuleReq, obj);
		_conn.Send(request);
		Log.Debug("RecycleModule request sent");
	}

	
	
	// Handle Responses
	//-----------------------------------------
	
	private void HandleImpactsReceived(ISFSObject obj)
	{
		// Each entry names a model class and carries that class's serialized bytes plus an int
		// count. The bytes are decoded by a transformer found through reflection.
		var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("impacts");
		for (int i = 0; i < array.Count; i++) 
		{
			var entry = array.GetSFSObject(i);
			var className = entry.GetUtfString("class");
			var valueInBytes = entry.GetByteArray("data").Bytes;
			var count = entry.GetInt("count");
			
			var item = new WarehouseItem();

            // The class name is wrapped into a type name; for example, class "Foo" gives
            // Net.Galreto.Warbots.Model.FooTransformer. A name without an assembly is searched
            // only in the calling assembly and mscorlib, so if no match is found, GetType returns
            // null and the next line throws.
            var type = Type.GetType("Net.Galreto.Warbots.Model." + className + "Transformer");
            var methodInfo = type.GetMethod("ToObject", new Type[] { typeof(byte[]) });
            // ToObject is static, so the target is null. The result must be an ImpactDesc, or the
            // cast throws.
            ImpactDesc impact = (ImpactDesc)methodInfo.Invoke(null, new[] { valueInBytes } );

			item.Id = impact.Id;
			item.ModuleId = impact.Id;
			item.Count = count;
            // The decoding happens before this check, but entries with a count of 0 or below are
            // left out of the list; for example, a count of 0 drops the impact.
            if (count <= 0)
                continue;
            // An impact without a description gets empty name and description strings, unlike
            // GetImpactDescription, which substitutes the upper-cased id.
            var descr = Impacts.GetImpactDescriptionById(item.Id);
            item.Name = descr != null ? descr.Name : string.Empty;
            item.Description = descr != null ? descr.Description : string.Empty;
			item.IsImpact = true;
			item.Instance = impact;
			item.Tier = 1;
			items.Add(item);
		}
		
		// Delivers the list once and then clears the shared callback so that later list responses
		// do not reach this caller.
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}

	/// <summary>
	/// Parses impacts exactly as HandleImpactsReceived does, but it takes the array directly and
	/// returns the list instead of calling a callback, so it does not touch _onItemsReceived.
	/// </summary>
	public static List<WarehouseItem> GetImpacts(ISFSArray array)
	{
		var items = new List<WarehouseItem>();
		for (int i = 0; i < array.Count; i++) 
		{
			var entry = array.GetSFSObject(i);
			var className = entry.GetUtfString("class");
			var valueInBytes = entry.GetByteArray("data").Bytes;
			var count = entry.GetInt("count");
			
			var item = new WarehouseItem();
			
			var type = Type.GetType("Net.Galreto.Warbots.Model."+className+"Transformer");
			var methodInfo = type.GetMethod("ToObject", new Type[] { typeof(byte[]) });
			ImpactDesc impact = (ImpactDesc)methodInfo.Invoke(null, new[] { valueInBytes } );
			
			item.Id = impact.Id;
			item.ModuleId = impact.Id;
			item.Count = count;
			if (count <= 0)
				continue;
			var descr = Impacts.GetImpactDescriptionById(item.Id);
			item.Name = descr != null ? descr.Name : string.Empty;
			item.Description = descr != null ? descr.Description : string.Empty;
			item.IsImpact = true;
			item.Instance = impact;
			item.Tier = 1;
			items.Add(item);
		}
		
		return items;
	}

	/// <summary>
	/// Artifacts arrive as a plain string array of ids under "set", with no bytes to decode.
	/// </summary>
	private void HandleArtifactsReceived(ISFSObject obj)
	{
		var data = obj.GetUtfStringArray("set");
		var items = new List<WarehouseItem>();
		foreach (var entry in data) {
			if (entry == "testmissions")
				continue; // must be skipped
			
			var item = new WarehouseItem();
			item.Id = entry;
			// An id with no description gets empty name and description texts.
			var descr = ArtifactDescriptions.GetArtifactDescriptionById(entry);
			item.Name = descr != null ? descr.Name : string.Empty;
			item.Description = descr != null ? descr.Descr : string.Empty;
			item.IsArtifact = true;
			items.Add(item);
		}

        if (_onItemsReceived != null) {
            _onItemsReceived(items);
            _onItemsReceived = null;
        }
    }
	
	/// <summary>
	/// Each element is the byte form of a scanner instance. GetModuleDescr never returns null, so a
	/// module without a description shows its upper-cased id instead of an empty name.
	/// </summary>
	private void HandleScannersReceived(ISFSObject obj) {
		var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("set");
		for (int i = 0; i < array.Count; i++) {
			var scannerInBytes = array.GetByteArray(i).Bytes;
			var scannerInstance = ScannerModuleInstanceTransformer.ToObject(scannerInBytes);
			
			var item = new WarehouseItem();
			item.Id = scannerInstance.Id;
			item.ModuleId = scannerInstance.ModuleId;
			var descr = GetModuleDescr(scannerInstance.ModuleId);
			item.Name = descr.Name;
			item.Description = descr.Descr;
			item.Instance = scannerInstance;
			// Tier is converted to int for WarehouseItem; the other module handlers convert it the
			// same way.
			item.Tier = (int)scannerInstance.Tier;
			items.Add(item);
		}
		
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}

	/// <summary>
	/// Has the same shape as the scanner handler, with body instances.
	/// </summary>
	private void HandleBodiesReceived(ISFSObject obj) {
        var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("set");
		for (int i = 0; i < array.Count; i++) {
			var bodyInBytes = array.GetByteArray(i).Bytes;
			var bodyInstance = BodyModuleInstanceTransformer.ToObject(bodyInBytes);
			
			var item = new WarehouseItem();
			item.Id = bodyInstance.Id;
			item.ModuleId = bodyInstance.ModuleId;
			var descr = GetModuleDescr(bodyInstance.ModuleId);
			item.Name = descr.Name;
			item.Description = descr.Descr;
			item.Instance = bodyInstance;
			item.Tier = (int)bodyInstance.Tier;
			items.Add(item);
		}
		
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}

	/// <summary>
	/// Falls back to a new description built for this call and not stored; for example, moduleId
	/// "gun_a" gives the name "GUN_A" and the localized INFO_NOT_FOUND text.
	/// </summary>
	public static ModuleDescription GetModuleDescr(string moduleId) {
		var descr = ModuleDescriptions.GetModuleDescriptionById(moduleId);
		if (descr == null) {
			descr = new ModuleDescription();
			descr.Name = moduleId.ToUpper();
			descr.Descr = Localization.Localize("INFO_NOT_FOUND");
		}
		return descr;
	}

	/// <summary>
	/// Applies the same fallback to impacts and also sets Id, so callers always receive a
	/// description that carries the requested id.
	/// </summary>
	public static ImpactDescription GetImpactDescription(string impactId) {
		var descr = Impacts.GetImpactDescriptionById(impactId);
		if (descr == null) {
			descr = new ImpactDescription();
			descr.Id = impactId;
			descr.Name = impactId.ToUpper();
			descr.Description = Localization.Localize("INFO_NOT_FOUND");
		}
		return descr;
	}

	/// <summary>
	/// Parses chasis instances using the same pattern as the other module handlers.
	/// </summary>
	private void HandleChasisReceived(ISFSObject obj) {
        var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("set");
		for (int i = 0; i < array.Count; i++) {
			var chasisInBytes = array.GetByteArray(i).Bytes;
			var chasisInstance = ChasisModuleInstanceTransformer.ToObject(chasisInBytes);
			
			var item = new WarehouseItem();
			item.Id = chasisInstance.Id;
			item.ModuleId = chasisInstance.ModuleId;
			var descr = GetModuleDescr(chasisInstance.ModuleId);
			item.Name = descr.Name;
			item.Description = descr.Descr;
			item.Instance = chasisInstance;
			item.Tier = (int)chasisInstance.Tier;
			items.Add(item);
		}
		
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}

	/// <summary>
	/// Parses gun instances; the list holds only the gun type that GetGuns asked for.
	/// </summary>
	private void HandleGunsReceived(ISFSObject obj) {
        var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("set");
		for (int i = 0; i < array.Count; i++) {
			var gunInBytes = array.GetByteArray(i).Bytes;
			var gunInstance = GunModuleInstanceTransformer.ToObject(gunInBytes);
			
			var item = new WarehouseItem();
			item.Id = gunInstance.Id;
			item.ModuleId = gunInstance.ModuleId;
			var descr = GetModuleDescr(gunInstance.ModuleId);
			item.Name = descr.Name;
			item.Description = descr.Descr;
			item.Instance = gunInstance;
			item.Tier = (int)gunInstance.Tier;
			items.Add(item);
		}
		
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}

	/// <summary>
	/// Parses hand instances in the same way as bodies and chasis.
	/// </summary>
	private void HandleHandsReceived(ISFSObject obj) {
        var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("set");
		for (int i = 0; i < array.Count; i++) {
			var handInBytes = array.GetByteArray(i).Bytes;
			var handInstance = HandModuleInstanceTransformer.ToObject(handInBytes);
			
			var item = new WarehouseItem();
			item.Id = handInstance.Id;
			item.ModuleId = handInstance.ModuleId;
			var descr = GetModuleDescr(handInstance.ModuleId);
			item.Name = descr.Name;
			item.Description = descr.Descr;
			item.Instance = handInstance;
			item.Tier = (int)handInstance.Tier;
			items.Add(item);

		}
		
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}
	
	/// <summary>
	/// Decodes each entry through reflection, as for impacts, but casts the result to
	/// WarbotInternalModuleInstance. There is no count filter, and Tier is fixed at 1.
	/// </summary>
	private void HandleInternalModulesReceived(ISFSObject obj)
	{
		var items = new List<WarehouseItem>();
		var array = obj.GetSFSArray("set");
		for (int i = 0; i < array.Count; i++) {
			var entry = array.GetSFSObject(i);
			var className = entry.GetUtfString("class");
			var valueInBytes = entry.GetByteArray("data").Bytes;
			
			var item = new WarehouseItem();
			
			var type = Type.GetType("Net.Galreto.Warbots.Model."+className+"Transformer");
			var methodInfo = type.GetMethod("ToObject", new Type[] { typeof(byte[]) });
			WarbotInternalModuleInstance module = (WarbotInternalModuleInstance)methodInfo.Invoke(null, new[] { valueInBytes } );
			
			item.Id = module.Id;
			item.ModuleId = module.ModuleId;
            // Descriptions come from InternalModules; a missing one leaves the name and
            // description empty.
            var descr = InternalModules.GetInternalModuleDescriptionById(item.ModuleId);
            item.Name = descr != null ? descr.Name : string.Empty;
            item.Description = descr != null ? descr.Description : string.Empty;
			item.IsInternalModule = true;
			item.Instance = module;
			item.Tier = 1;
			items.Add(item);
		}
		
		if (_onItemsReceived != null) {
			_onItemsReceived(items);
			_onItemsReceived = null;
		}
	}
	
	// Extensions
	public void GetWarehouseInfo(Action<WarehouseInfoDTO> onInfoReceived) {
		// Unlike the list callbacks, this one is kept after delivery, so every later Info response
		// also reaches it until it is replaced or Clear runs.
		_onWarehouseInfoReceived = onInfoReceived;
		_conn.Send(new ExtensionRequest(GetWarehouseInfoReq, new SFSObject()));
		Debug.Log("GetWarehouseInfo request sent");
	}

	/// <summary>
	/// The info arrives as one byte array under "info" and is decoded by
	/// WarehouseInfoDTOTransformer.
	/// </summary>
	private void HandleWarehouseInfoReceived(ISFSObject obj) {
		var bytes = obj.GetByteArray("info").Bytes;
		var info = WarehouseInfoDTOTransformer.ToObject(bytes);
		if (_onWarehouseInfoReceived != null) {
			_onWarehouseInfoReceived(info);
		}
	}
	
	// Sent requests to have info about items in warehouse
	
	public void GetArtifacts(Action<List<WarehouseItem>> onItemsReceived) 
	{
		// Sends an empty parameter object. This overwrites the shared list callback.
		_onItemsReceived = onItemsReceived;
		_conn.Send(new ExtensionRequest(GetArtifactsReq, new SFSObject()));
        Log.Debug("Get Artifacts request sent");
    }
	
	public void GetBodies(Action<List<WarehouseItem>> onItemsReceived) 
	{
		_onItemsReceived = onItemsReceived;
		_conn.Send(new ExtensionRequest(GetBodiesReq, new SFSObject()));
        Log.Debug("Get Bodies request sent");
    }
	
	/// <summary>
	/// The gun type is sent as a single byte under "type". The cast keeps only the low eight bits
	/// of the enum value.
	/// </summary>
	public void GetGuns(GunType gunType, Action<List<WarehouseItem>> onItemsReceived)
	{
		_onItemsReceived = onItemsReceived;
		var obj = new SFSObject();
		obj.PutByte("type", (byte)gunType);
		_conn.Send(new ExtensionRequest(GetGunsReq, obj));
        Log.Debug("Get Guns [type = {0}] request sent", gunType);
    }
	
	/// <summary>
	/// Sends the chasis type the same way, as a byte under "type".
	/// </summary>
	public void GetChasis(ChasisType chasisType, Action<List<WarehouseItem>> onItemsReceived)
	{
		_onItemsReceived = onItemsReceived;
		var obj = new SFSObject();
		obj.PutByte("type", (byte)chasisType);
		_conn.Send(new ExtensionRequest(GetChasisReq, obj));
        Log.Debug("Get Guns [type = {0}] request sent", chasisType);
    }
	
	/// <summary>
	/// The answer arrives as Scanners and is parsed by HandleScannersReceived.
	/// </summary>
	public void GetScanners(Action<List<WarehouseItem>> onItemsReceived)
	{
		_onItemsReceived = onItemsReceived;
		_conn.Send(new ExtensionRequest(GetScannersReq, new SFSObject()));
        Log.Debug("Get Scanners request sent");
    }
	
	public void GetHands(Action<List<WarehouseItem>> onItemsReceived)
	{
		_onItemsReceived = onItemsReceived;
		_conn.Send(new ExtensionRequest(GetHandsReq, new SFSObject()));
        Log.Debug("Get Hands request sent");
    }
	
	/// <summary>
	/// The answer is parsed through reflection by HandleInternalModulesReceived.
	/// </summary>
	public void GetInternalModules(Action<List<WarehouseItem>> onItemsReceived)
	{
		_onItemsReceived = onItemsReceived;
		_conn.Send(new ExtensionRequest(GetInternalModulesReq, new SFSObject()));
        Log.Debug("Get InternalModules request sent");
    }

	
	/// <summary>
	/// The request is GetAvailableImpacts, and its AvailableImpacts answer is parsed by
	/// HandleImpactsReceived into the shared list callback.
	/// </summary>
	public void GetImpacts(Action<List<WarehouseItem>> onItemReceived)
	{
		_onItemsReceived = onItemReceived;
		_conn.Send(new ExtensionRequest(GetAvailableImpactsReq, new SFSObject()));
		Log.Debug("Get Impacts request sent");
	}


	/// <summary>
	/// The error callback is optional and defaults to null, in which case error responses reach no
	/// one. The request is sent with SendEx using only the command name.
	/// </summary>
	public void GetModulesCount (Action<ModulesCount> onModulesCountRceived, Action<string> onGetModulesCountError = null) {
		_onModulesCountReceived = onModulesCountRceived;
		_onGetModulesCountError = onGetModulesCountError;
		_conn.SendEx(GetModulesCountReq);
		Log.Debug("GetModulesCount request sent");
	}

	/// <summary>
	/// Called from HandleResponse with the already decoded count. The callback is not cleared, so
	/// repeated responses all reach it.
	/// </summary>
	public void HandleModulesCountReceived (ModulesCount modulesCount) {
		if (_onModulesCountReceived != null) {
			_onModulesCountReceived(modulesCount);
		}
	}

	/// <summary>
	/// Passes the "error_type" string to the optional error callback, if one was given.
	/// </summary>
	public void HandleGetModulesCountError (string errorType) {
		if (_onGetModulesCountError != null) {
			_onGetModulesCountError(errorType);
		}
	}
}
