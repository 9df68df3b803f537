/*
 * Fetches researched module schemes and producible impacts from the server, turns each reply into
 * WarehouseItem objects, and starts production of modules or impacts. Each public request method
 * stores its callbacks in fields and sends a named request through the Connection. The connection
 * routes the reply name to HandleResponse, which dispatches to a decoder that builds the items and
 * invokes the stored callback if one is set. Callbacks are not cleared after use, so a reply that
 * arrives later reaches whichever callback was stored most recently.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Logger;
using Sfs2X.Entities.Data;
using UnityEngine;
using Log = Net.Galreto.Warbots.Logger.Log;
using TierEnum = Net.Galreto.Warbots.Model.TierEnum;

public class ProductionService : IResponseHandler {
	private const string ServicePrefixSeparator = ".";
	private const string ServicePrefix = "production";

	private const string GetResearchedHandsReq = ServicePrefix+ServicePrefixSeparator+"GetResearchedHands";
	private const string GetResearchedBodiesReq = ServicePrefix+ServicePrefixSeparator+"GetResearchedBodies";
	private const string GetResearchedScannersReq = ServicePrefix+ServicePrefixSeparator+"GetResearchedScanners";
	private const string GetResearchedGunsReq = ServicePrefix+ServicePrefixSeparator+"GetResearchedGuns";
	private const string GetResearchedChasisReq = ServicePrefix+ServicePrefixSeparator+"GetResearchedChasis";
	private const string ProduceModulesReq = ServicePrefix+ServicePrefixSeparator+"ProduceModules";
	private const string GetSchemesCountReq = ServicePrefix+ServicePrefixSeparator+"GetSchemesCount";
	private const string GetResearchedSchemeReq = ServicePrefix+ServicePrefixSeparator+"GetResearchedScheme";
	private const string GetProductionableImpactsReq = ServicePrefix+ServicePrefixSeparator+"GetProductionableImpacts";
	private const string ProduceImpactsReq = ServicePrefix+ServicePrefixSeparator+"ProduceImpacts";

	private const string ResearchedHandsResp = ServicePrefix+ServicePrefixSeparator+"ResearchedHands";
	private const string ResearchedBodiesResp = ServicePrefix+ServicePrefixSeparator+"ResearchedBodies";
	private const string ResearchedScannersResp = ServicePrefix+ServicePrefixSeparator+"ResearchedScanners";
	private const string ResearchedGunsResp = ServicePrefix+ServicePrefixSeparator+"ResearchedGuns";
	private const string ResearchedChasisResp = ServicePrefix+ServicePrefixSeparator+"ResearchedChasis";
	private const string SchemesCountResp = ServicePrefix+ServicePrefixSeparator+"SchemesCount";
	private const string ResearchedSchemeResp = ServicePrefix+ServicePrefixSeparator+"ResearchedScheme";
	private const string ModulesProducedResp = ServicePrefix+ServicePrefixSeparator+"ModulesProduced";
	private const string ProduceModulesErrorResp = ServicePrefix+ServicePrefixSeparator+"ProduceModulesError";
	private const string ProduceImpactsDoneResp = ServicePrefix + ServicePrefixSeparator + "ProduceImpactsDone";
	private const string ProduceImpactsErrorResp = ServicePrefix + ServicePrefixSeparator + "ProduceImpactsError";
	private const string ProductionableImpactsResp = ServicePrefix + ServicePrefixSeparator + "ProductionableImpacts";

	private Action<ModulesCount> _onSchemesCountReceived;
    /// <summary>
    /// This one field is set by GetResearchedBodies, GetResearchedScanners, GetResearchedHands,
    /// GetResearchedChasis, GetResearchedGuns and GetProductionableImpacts. If two of these
    /// requests are in flight, both replies go to the callback registered last.
    /// </summary>
    private Action<List<WarehouseItem>> _onSchemesReceived;
	private Action<WarehouseItem> _onSchemeReceived;
	private Action<int> _onModuleProduced;
	private Action<string> _onProduceModulesError;
	private Action _onImpatsProduced;

    private Connection _conn;
	public ProductionService(Connection conn)
	{
		_conn = conn;
		// Registers every response name that HandleResponse switches on, so its default branch is
		// reached only if some other name is delivered to this handler.
		_conn.AddResponseHandler(this, 
			ResearchedHandsResp,
			ResearchedBodiesResp,
			ResearchedScannersResp,
			ResearchedGunsResp,
			ResearchedChasisResp,
			ModulesProducedResp,
			SchemesCountResp,
			ResearchedSchemeResp,
			ProduceModulesErrorResp,
			ProduceImpactsDoneResp,
			ProduceImpactsErrorResp,
			ProductionableImpactsResp);
	}

	/// <summary>
	/// Drops every stored callback, so replies arriving afterwards are still decoded but handed to
	/// no one; it does not unregister this handler from the connection.
	/// </summary>
	public void Clear()
	{
		_onSchemesCountReceived = null;
		_onSchemesReceived = null;
		_onSchemeReceived = null;
		_onModuleProduced = null;
		_onProduceModulesError = null;
		_onImpatsProduced = null;
	}


	public void HandleResponse(string cmd, object parms)
	{
		// The payload is cast to the interface, so any ISFSObject is accepted; the cast throws if
		// the connection passes anything else.
		var response = (ISFSObject)parms;
		switch (cmd)
		{
		case ResearchedHandsResp:
				HandleResearchedHandsReceived(response);
				break;
		case ResearchedBodiesResp:
				HandleResearchedBodiesReceived(response);
				break;
		case ResearchedScannersResp:
				HandleResearchedScannersReceived(response);
				break;
		case ResearchedGunsResp:
				HandleResearchedGunsReceived(response);
				break;
		case ResearchedChasisResp:
				HandleResearchedChasisReceived(response);
				break;
		case ModulesProducedResp:
				HandleModulesProduced(response);
				break;
		case SchemesCountResp:
				HandleSchemesCountReceived(response);
				break;
		case ResearchedSchemeResp:
				HandleResearchedSchemeReceived(response);
				break;
		case ProduceModulesErrorResp:
				HandleProduceModulesError(response);
				break;
		case ProduceImpactsDoneResp:
				HandleProduceImpactsDone(response);
				break;
		case ProduceImpactsErrorResp:
				HandleProduceImpactsError(response);
				break;
		case ProductionableImpactsResp:
				ProductionableImpacts(response);
				break;
		default:
				Log.Error("can't handle '{0}' response", cmd);
				break;
		}
	}
	
	private void HandleProduceImpactsDone(ISFSObject obj)
	{
		Log.Debug("PRODUCTE DONE");
		if (this._onImpatsProduced != null)
		{
			_onImpatsProduced();
		}
	}
	private void HandleProduceImpactsError(ISFSObject obj)
	{
		// The error goes through the same callback that ProduceModules sets, so it reaches
		// whatever error callback the most recent ProduceModules or ProduceImpacts call stored.
		string error = obj.GetUtfString("error");
		Log.Debug("PRODUCTE ERROR := " + error);
		if (this._onProduceModulesError != null)
		{
			_onProduceModulesError(error);
		}
	}

/// <summary>
/// Decodes the impacts array, where each entry names a model class and carries that class's
/// serialized bytes, into WarehouseItems marked as impacts. It then passes the whole list to the
/// shared list callback; an empty array yields an empty list.
/// </summary>
private void ProductionableImpacts(ISFSObject obj)
	{
		List<WarehouseItem> schemes = new List<WarehouseItem>();
		ISFSArray recipes = obj.GetSFSArray("impacts");
		// Decoding impact <class, data>
		for(int i=0; i < recipes.Count; i++)
		{	
			ISFSObject rObj = recipes.GetSFSObject(i);
			string cls = rObj.GetUtfString("class");
			byte[] data = rObj.GetByteArray("data").Bytes;
			WarehouseItem item = new WarehouseItem();
			// The transformer type is found by name, e.g. class "Foo" resolves to
			// "Net.Galreto.Warbots.Model.FooTransformer"; Type.GetType searches only the calling
			// assembly and mscorlib without an assembly-qualified name, and an unknown class gives
			// null and a NullReferenceException on the next line.
			Type objTrans = Type.GetType("Net.Galreto.Warbots.Model." + cls + "Transformer");
			// GetMethod with an explicit parameter list matches only a public ToObject that takes
			// a single byte array.
			MethodInfo method = objTrans.GetMethod("ToObject", new Type[]{typeof(Byte[])});
			Log.Debug("Method := " + method);
			// ToObject is invoked with a null target, so it must be static. The byte-array array
			// serves as the argument array, its one element being the payload. The result must be
			// an ImpactDesc, or the cast throws.
			ImpactDesc impact = (ImpactDesc)method.Invoke(null, new Byte[][]{data});
			item.Id = impact.Id;
			// Id and ModuleId both take the impact's Id, whereas the researched-module lists set
			// only ModuleId.
			item.ModuleId = impact.Id;
			Log.Debug("Item ID := " + item.Id);
			Log.Debug("Module ID := " + item.ModuleId);
			var inf = Impacts.GetImpactDescriptionById(item.Id);
			// When no description exists for the id, Name and Description are empty strings rather
			// than the fallback text that GetModuleDescr builds for modules.
			item.Name = inf != null ? inf.Name : String.Empty;
			item.Description = inf != null ? inf.Description : String.Empty;
			item.IsImpact = true;
			item.Instance = impact;
			// Impacts carry no tier, so -1 is stored here; module items store a TierEnum value
			// cast to int instead.
			item.Tier = -1;
			schemes.Add(item);
		}
		if (this._onSchemesReceived != null)
        {
			this._onSchemesReceived(schemes);
		}
	}

	public void GetProductionableImpacts(Action<List<WarehouseItem>> onSchemesReceived)
	{
		this._onSchemesReceived = onSchemesReceived;
		_conn.SendEx(GetProductionableImpactsReq);
	}
	/// <summary>
	/// Sends impactId and count. Success arrives as ProduceImpactsDone and calls onModuleProduced
	/// without a count; failure arrives as ProduceImpactsError with a text.
	/// </summary>
	public void ProduceImpacts(string moduleId, int count, Action onModuleProduced, Action<string> onProduceModulesError)
	{
		this._onImpatsProduced = onModuleProduced;
		this._onProduceModulesError = onProduceModulesError;

		ISFSObject obj = new SFSObject();
		obj.PutUtfString("impactId", moduleId);
		obj.PutInt("count", count);
		_conn.SendEx(ProduceImpactsReq, obj);
		Log.Debug("ProduceImpacts request sent. moduleId = {0}, count = {1}", moduleId, count);
	}

	private void HandleProduceModulesError(ISFSObject obj)
	{
		var text = obj.GetUtfString("error");


		if (_onProduceModulesError != null)
		{
			_onProduceModulesError(text);
		}

	}

	/// <summary>
	/// Decodes one scheme whose module type arrives as a byte and whose body is a serialized DTO of
	/// that type, then wraps it in a WarehouseItem for the single-scheme callback.
	/// </summary>
	private void HandleResearchedSchemeReceived(ISFSObject obj)
	{
		var type = (ModuleType)obj.GetByte("moduleType");
		var data = obj.GetByteArray("data").Bytes;

		object scheme = null;
		string schemeId = null;
		// Tier_1 remains the tier for BODY, the only case that does not read a tier from its DTO,
		// and for any type the switch does not list.
		TierEnum schemeTier = TierEnum.Tier_1;
		switch (type)
		{
			case ModuleType.CHASIS:
				var c = ChasisModuleDTOTransformer.ToObject(data);
				// Gives every scheme passed on a ProduceCost, so consumers can read it without a
				// null check.
				if (c.ProduceCost == null)
				{
					c.ProduceCost = new ProduceCost();
				}
				schemeId = c.Id;
				scheme = c;
				schemeTier = c.Tier.Value;
				break;
			case ModuleType.BODY:
				var b = BodyModuleDTOTransformer.ToObject(data);
				if (b.ProduceCost == null)
				{
					b.ProduceCost = new ProduceCost();
				}
				schemeId = b.Id;
				scheme = b;
				break;
			case ModuleType.SCANNER:
				var s = ScannerModuleDTOTransformer.ToObject(data);
				if (s.ProduceCost == null)
				{
					s.ProduceCost = new ProduceCost();
				}
				schemeId = s.Id;
				scheme = s;
				schemeTier = s.Tier.Value;
				break;
			case ModuleType.HAND:
				var h = HandModuleDTOTransformer.ToObject(data);
				if (h.ProduceCost == null)
				{
					h.ProduceCost = new ProduceCost();
				}
				schemeId = h.Id;
				scheme = h;
				schemeTier = h.Tier.Value;
				break;
			case ModuleType.GUN:
				var g = GunModuleDTOTransformer.ToObject(data);
				if (g.ProduceCost == null)
				{
					g.ProduceCost = new ProduceCost();
				}
				schemeId = g.Id;
				scheme = g;
				schemeTier = g.Tier.Value;
				break;
		}
		
		var moduleDescr = GetModuleDescr(schemeId);

		WarehouseItem item = new WarehouseItem();
		item.Id = schemeId;
		item.ModuleId = schemeId;
		item.Instance = scheme;
		item.Name = moduleDescr.Name;
		item.Description = moduleDescr.Descr;
		item.Tier = (int)schemeTier;
		Log.Debug("Tier := " + schemeTier);
		if (_onSchemeReceived != null)
		{
			_onSchemeReceived(item);
		}
	}

	/// <summary>
	/// Turns each byte array in the set array into a hand DTO and a WarehouseItem with name,
	/// description and tier. The body, scanner, gun and chassis handlers below follow the same
	/// steps with their own transformers.
	/// </summary>
	private void HandleResearchedHandsReceived(ISFSObject obj)
	{
		List<WarehouseItem> schemes = new List<WarehouseItem>();

		var sset = obj.GetSFSArray("set");
		for(var i = 0; i < sset.Count; i++)
		{
			var data = sset.GetByteArray(i).Bytes;
			var c = HandModuleDTOTransformer.ToObject(data);
			if (c.ProduceCost == null)
			{
				c.ProduceCost = new ProduceCost();
			}
			
			var item = new WarehouseItem();
			// Only ModuleId is set here; Id keeps its default value.
			item.ModuleId = c.Id;
			var moduleDescr = GetModuleDescr(c.Id);
			item.Name = moduleDescr.Name;
			item.Description = moduleDescr.Descr;
			item.Instance = c;
			item.Tier = (int)c.Tier.Value;
			schemes.Add(item);
		}
		
		if (this._onSchemesReceived != null)
        {
			this._onSchemesReceived(schemes);
		}
	}
	
	/// <summary>
	/// Same decoding as the hand list, using the body transformer; an empty set still invokes the
	/// callback, with an empty list.
	/// </summary>
	private void HandleResearchedBodiesReceived(ISFSObject obj)
	{
		List<WarehouseItem> schemes = new List<WarehouseItem>();

		var sset = obj.GetSFSArray("set");
		for(var i = 0; i < sset.Count; i++)
		{
			var data = sset.GetByteArray(i).Bytes;
			var c = BodyModuleDTOTransformer.ToObject(data);
			if (c.ProduceCost == null)
			{
				c.ProduceCost = new ProduceCost();
			}

			var item = new WarehouseItem();
			item.ModuleId = c.Id;
			var moduleDescr = GetModuleDescr(c.Id);
			item.Name = moduleDescr.Name;
			item.Description = moduleDescr.Descr;
			item.Instance = c;
			item.Tier = (int)c.Tier.Value;
			schemes.Add(item);
		}

		if (this._onSchemesReceived != null)
        {
			this._onSchemesReceived(schemes);
		}
	}

	private void HandleResearchedScannersReceived(ISFSObject obj)
	{
		List<WarehouseItem> schemes = new List<WarehouseItem>();

		var sset = obj.GetSFSArray("set");
		for(var i = 0; i < sset.Count; i++)
		{
			var data = sset.GetByteArray(i).Bytes;
			var c = ScannerModuleDTOTransformer.ToObject(data);
			if (c.ProduceCost == null)
			{
				c.ProduceCost = new ProduceCost();
			}
			
			var item = new WarehouseItem();
			item.ModuleId = c.Id;
			var moduleDescr = GetModuleDescr(c.Id);
			item.Name = moduleDescr.Name;
			item.Description = moduleDescr.Descr;
			item.Instance = c;
			item.Tier = (int)c.Tier.Value;
			schemes.Add(item);
		}

		if (this._onSchemesReceived != null)
        {
			this._onSchemesReceived(schemes);
		}
	}

	/// <summary>
	/// Same decoding as the hand list, using the gun transformer; the gun type filter was sent with
	/// the request, not read here.
	/// </summary>
	private void HandleResearchedGunsReceived(ISFSObject obj)
	{
		List<WarehouseItem> schemes = new List<WarehouseItem>();
		
		var sset = obj.GetSFSArray("set");
		for(var i = 0; i < sset.Count; i++)
		{
			var data = sset.GetByteArray(i).Bytes;
			var c = GunModuleDTOTransformer.ToObject(data);
			if (c.ProduceCost == null)
			{
				c.ProduceCost = new ProduceCost();
			}

			var item = new WarehouseItem();
			item.ModuleId = c.Id;
			var moduleDescr = GetModuleDescr(c.Id);
			item.Name = moduleDescr.Name;
			item.Description = moduleDescr.Descr;
			item.Instance = c;
			item.Tier = (int)c.Tier.Value;
			schemes.Add(item);
		}

		if (this._onSchemesReceived != null)
        {
			this._onSchemesReceived(schemes);
		}
	}

	/// <summary>
	/// Same decoding as the hand list, using the chassis transformer.
	/// </summary>
	private void HandleResearchedChasisReceived(ISFSObject obj)
	{
		List<WarehouseItem> schemes = new List<WarehouseItem>();
		
		var sset = obj.GetSFSArray("set");
		for(var i = 0; i < sset.Count; i++)
		{
			var data = sset.GetByteArray(i).Bytes;
			var c = ChasisModuleDTOTransformer.ToObject(data);
			if (c.ProduceCost == null)
			{
				c.ProduceCost = new ProduceCost();
			}
		var item = new WarehouseItem();
			item.ModuleId = c.Id;
			var moduleDescr = GetModuleDescr(c.Id);
			item.Name = moduleDescr.Name;
			item.Description = moduleDescr.Descr;
			item.Instance = c;
			item.Tier = (int)c.Tier.Value;
			schemes.Add(item);
		}

		if (this._onSchemesReceived != null)
        {
			this._onSchemesReceived(schemes);
		}
	}

	/// <summary>
	/// The produced count is read first and captured by the lambda. The produce callback runs only
	/// when UpdateStats invokes the lambda passed to it, not directly when the reply arrives.
	/// </summary>
	private void HandleModulesProduced(ISFSObject obj)
	{
		var producedCount = obj.GetInt("producedCount");
		MainPlayerStatsController.UpdateStats(acc =>
		{
			if (_onModuleProduced != null)
			{
				_onModuleProduced(producedCount);
			}
		});
	}

	/// <summary>
	/// Decodes a serialized ModulesCount from the count byte array and hands it to the count
	/// callback, if one is set.
	/// </summary>
	private void HandleSchemesCountReceived(ISFSObject obj)
	{
		var count = ModulesCountTransformer.ToObject(obj.GetByteArray("count").Bytes);
		if (_onSchemesCountReceived != null)
		{
			_onSchemesCountReceived(count);
		}
	}

	/// <summary>
	/// Returns the stored description for the id, or a fallback whose Name is the id in upper case
	/// and whose Descr is a not-found message naming it. For example, id gun_a gives the Name
	/// GUN_A.
	/// </summary>
	private static ModuleDescription GetModuleDescr(string moduleId)
	{
		var descr = ModuleDescriptions.GetModuleDescriptionById(moduleId);
		if (descr == null)
		{
			descr = new ModuleDescription();
			descr.Name = moduleId.ToUpper();
			descr.Descr = string.Format("ИНФОРМАЦИЯ О МОДУЛЕ '{0}' В БАЗЕ ДАННЫХ НЕ НАЙДЕНА.", descr.Name);
		}
		return descr;
	}

	/// <summary>
	/// Only the count callback is set; its reply arrives as SchemesCount.
	/// </summary>
	public void GetSchemesCount(Action<ModulesCount> onCountReceived)
	{
		_onSchemesCountReceived = onCountReceived;
		
		_conn.SendEx(GetSchemesCountReq);
		Log.Debug("GetSchemesCount req sent");
    }

	public void GetResearchedBodies(Action<List<WarehouseItem>> onSchemesReceived)
    {
		_onSchemesReceived = onSchemesReceived;
		
		_conn.SendEx(GetResearchedBodiesReq);
		Log.Debug("GetResearchedBodies req sent");
    }
	
	public void GetResearchedScanners(Action<List<WarehouseItem>> onSchemesReceived)
    {
		_onSchemesReceived = onSchemesReceived;
		
		_conn.SendEx(GetResearchedScannersReq);
		Log.Debug("GetResearchedScanners req sent");
    }

	public void GetResearchedHands(Action<List<WarehouseItem>> onSchemesReceived)
    {
		_onSchemesReceived = onSchemesReceived;
		
		_conn.SendEx(GetResearchedHandsReq);
		Log.Debug("GetResearchedHands req sent");
    }

	/// <summary>
	/// The chassis type is sent as a single byte under the key type, and the reply is decoded by
	/// HandleResearchedChasisReceived.
	/// </summary>
	public void GetResearchedChasis(ChasisType type, Action<List<WarehouseItem>> onSchemesReceived)
    {
		_onSchemesReceived = onSchemesReceived;

		var obj = new SFSObject();
		obj.PutByte("type", (byte)type);
		
		_conn.SendEx(GetResearchedChasisReq, obj);
		Log.Debug("GetResearchedChasis req sent");
	}

	/// <summary>
	/// Works the same way as GetResearchedChasis, but with a gun type; the reply is decoded by the
	/// gun handler.
	/// </summary>
	public void GetResearchedGuns(GunType type, Action<List<WarehouseItem>> onSchemesReceived)
    {
		_onSchemesReceived = onSchemesReceived;

		var obj = new SFSObject();
		obj.PutByte("type", (byte)type);

		_conn.SendEx(GetResearchedGunsReq, obj);
		Log.Debug("GetResearchedHands req sent");
    }

	/// <summary>
	/// Success arrives as ModulesProduced with the produced count; failure arrives as
	/// ProduceModulesError with a text.
	/// </summary>
	public void ProduceModules(string moduleId, int count, Action<int> onModuleProduced, Action<string> onProduceModulesError)
	{
		_onModuleProduced = onModuleProduced;
		_onProduceModulesError = onProduceModulesError;

		var obj = new SFSObject();
		obj.PutUtfString("moduleId", moduleId);
		obj.PutInt("count", count);
		_conn.SendEx(ProduceModulesReq, obj);
		Log.Debug("ProduceModules request sent. moduleId = {0}, count = {1}", moduleId, count);
	}

	/// <summary>
	/// The reply is decoded by HandleResearchedSchemeReceived, which picks its transformer from the
	/// module type the server sends back, not from anything sent here.
	/// </summary>
	public void GetResearchedScheme(string moduleId, Action<WarehouseItem> onSchemeReceived)
	{
		_onSchemeReceived = onSchemeReceived;

		var obj = new SFSObject();
		obj.PutUtfString("moduleId", moduleId);

		_conn.SendEx(GetResearchedSchemeReq, obj);
		Log.Debug("GetResearchedScheme req sent. moduleId = " + moduleId);
	}
}
