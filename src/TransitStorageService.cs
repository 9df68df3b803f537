/*
 * Runs the client side of a transit storage feature over a server connection. Public methods store
 * the caller's callbacks in fields and send a "ts."-prefixed extension command. The connection
 * later passes each reply to HandleResponse, which routes it by command name to a private handler.
 * That handler decodes the payload and invokes the matching stored callback. Each operation has a
 * single callback slot, so a new call replaces the callbacks of a call still waiting for its
 * reply, and callbacks stay set after they fire. The item listing turns bonus boxes, loose modules
 * and loose impacts into one flat list of WarehouseItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Model;

using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Net.Galreto.Warbots.Logger;

public class TransitStorageService : IResponseHandler 
{
    /// <summary>
    /// Every request and reply name below is this prefix plus an operation name, for example "ts."
    /// + "GetAllItems" gives "ts.GetAllItems". The switch in HandleResponse matches the whole
    /// string, so the prefix is part of every case.
    /// </summary>
    private const string ServicePrefix = "ts.";

    /// <summary>
    /// Reply command names. The constructor registers each of them and HandleResponse has a case
    /// for each, so adding a reply means updating both places.
    /// </summary>
    private const string AllItemsResp = ServicePrefix + "AllItems";
    private const string MoveItemFromBonusBoxToWarehouseErrorResp = ServicePrefix + "MoveItemFromBonusBoxToWarehouseError";
    private const string MoveItemFromBonusBoxToWarehouseDoneResp = ServicePrefix + "MoveItemFromBonusBoxToWarehouseDone";
    private const string RemoveItemFromBonusBoxErrorResp = ServicePrefix + "RemoveItemFromBonusBoxError";
    private const string RemoveItemFromBonusBoxDoneResp = ServicePrefix + "RemoveItemFromBonusBoxDone";
    private const string UnlockPremiumBoxErrorResp = ServicePrefix + "UnlockPremiumBoxError";
    private const string UnlockPremiumBoxDoneResp = ServicePrefix + "UnlockPremiumBoxDone";
    private const string MoveItemToWarehouseDoneResp = ServicePrefix + "MoveItemToWarehouseDone";
    private const string MoveItemToWarehouseErrorResp = ServicePrefix + "MoveItemToWarehouseError";
    private const string MoveItemsFromBonusBoxToWarehouseDoneResp = ServicePrefix + "MoveItemsFromBonusBoxToWarehouseDone";
    private const string MoveItemsFromBonusBoxToWarehouseErrorResp = ServicePrefix + "MoveItemsFromBonusBoxToWarehouseError";
    private const string MoveAllItemsFromBonusBoxToWarehouseDoneResp = ServicePrefix + "MoveAllItemsFromBonusBoxToWarehouseDone";
    private const string MoveAllItemsFromBonusBoxToWarehouseErrorResp = ServicePrefix + "MoveAllItemsFromBonusBoxToWarehouseError";
    private const string MoveAllItemsToWarehouseDoneResp = ServicePrefix + "MoveAllItemsToWarehouseDone";
    private const string MoveAllItemsToWarehouseErrorResp = ServicePrefix + "MoveAllItemsToWarehouseError";
    private const string MoveItemsToWarehouseDoneResp = ServicePrefix + "MoveItemsToWarehouseDone";
    private const string MoveItemsToWarehouseErrorResp = ServicePrefix + "MoveItemsToWarehouseError";

    /// <summary>
    /// Request command names, sent through SendEx by the public methods at the end of the class.
    /// </summary>
    private const string GetAllItemsReq = ServicePrefix + "GetAllItems";
    private const string MoveItemFromBonusBoxToWarehouseReq = ServicePrefix + "MoveItemFromBonusBoxToWarehouse";
    private const string RemoveItemFromBonusBoxReq = ServicePrefix + "RemoveItemFromBonusBox";
    private const string UnlockPremiumBoxReq = ServicePrefix + "UnlockPremiumBox";
    private const string MoveItemToWarehouseReq = ServicePrefix + "MoveItemToWarehouse";
    private const string MoveItemsFromBonusBoxToWarehouseReq = ServicePrefix + "MoveItemsFromBonusBoxToWarehouse";
    private const string MoveAllItemsFromBonusBoxToWarehouseReq = ServicePrefix + "MoveAllItemsFromBonusBoxToWarehouse";
    private const string MoveAllItemsToWarehouseReq = ServicePrefix + "MoveAllItemsToWarehouse";
    private const string MoveItemsToWarehouseReq = ServicePrefix + "MoveItemsToWarehouse";

    /// <summary>
    /// One callback slot per reply kind. The request methods fill the slots and the handlers read
    /// them. When a slot is null, the reply is logged and otherwise dropped. Slots are only ever
    /// assigned, never cleared, so a later reply of the same kind calls the last callback set
    /// again.
    /// </summary>
    private Action<List<WarehouseItem>> OnActionAllItems;
    private Action<string> OnActionUnlockError;
    private Action OnActionUnlockDone;
    private Action<string> OnActionMoveItemFromBonusBoxToWarehouseError;
    /// <summary>
    /// Done callbacks receive (capacity, freeCells) in that order, as read from the reply object.
    /// </summary>
    private Action<long, long> OnActionMoveItemFromBonusBoxToWarehouseDone;
    private Action<string> OnActionMoveItemToWarehouseError;
    private Action<long, long> OnActionMoveItemToWarehouseDone;
    private Action<string> OnActionMoveItemsFromBonusBoxToWarehouseError;
    private Action<string> OnActionMoveAllItemsFromBonusBoxToWarehouseError;    
    private Action<string> OnActionMoveAllItemsToWarehouseError;
    private Action<string> OnActionMoveItemsToWarehouseError;
    private Action<long, long> OnActionMoveItemsFromBonusBoxToWarehouseDone;
    private Action<long, long> OnActionMoveAllItemsFromBonusBoxToWarehouseDone;
    private Action<long, long> OnActionMoveAllItemsToWarehouseDone;
    private Action<long, long> OnActionMoveItemsToWarehouseDone;

    /// <summary>
    /// Used both to register this instance for replies and to send every request.
    /// </summary>
    Net.Galreto.Warbots.Server.Connection.Connection
            _conn;

    public TransitStorageService(Net.Galreto.Warbots.Server.Connection.Connection conn)
    {
        _conn = conn;

        // Registers this instance for all seventeen reply names declared above, the same set that
        // the switch in HandleResponse covers.
        _conn.AddResponseHandler(this,
            AllItemsResp,
            MoveItemFromBonusBoxToWarehouseErrorResp,
            MoveItemFromBonusBoxToWarehouseDoneResp,
            RemoveItemFromBonusBoxErrorResp,
            RemoveItemFromBonusBoxDoneResp,
            UnlockPremiumBoxErrorResp,
            UnlockPremiumBoxDoneResp,
            MoveItemToWarehouseDoneResp,
            MoveItemToWarehouseErrorResp,
            MoveItemsFromBonusBoxToWarehouseDoneResp,
            MoveItemsFromBonusBoxToWarehouseErrorResp,
            MoveAllItemsFromBonusBoxToWarehouseDoneResp,
            MoveAllItemsFromBonusBoxToWarehouseErrorResp,
            MoveAllItemsToWarehouseDoneResp,
            MoveAllItemsToWarehouseErrorResp,
            MoveItemsToWarehouseDoneResp,
            MoveItemsToWarehouseErrorResp);
    }

    public void HandleResponse(String cmd, object parms)
    {
        // Every reply is expected to carry an ISFSObject. The explicit cast throws
        // InvalidCastException for any other non-null payload, before the command name is even
        // inspected.
        var sfsObject = (ISFSObject)parms;           

        switch (cmd)
        {
            case AllItemsResp:
                HandleAllItemsReceived(sfsObject);
                break;

            case MoveItemFromBonusBoxToWarehouseErrorResp:
                HandleMoveItemFromBonusBoxToWarehouseErrorReceived(sfsObject);
                break;

            case MoveItemFromBonusBoxToWarehouseDoneResp:
                HandleMoveItemFromBonusBoxToWarehouseDoneReceived(sfsObject);
                break;

            case MoveItemToWarehouseDoneResp:
                HandleMoveItemToWarehouseDoneReceived(sfsObject);
                break;

            case MoveItemToWarehouseErrorResp:
                HandleMoveItemToWarehouseErrorRespReceived(sfsObject);
                break;

            // The RemoveItemFromBonusBox replies are matched here but produce no log and no
            // callback.
            case RemoveItemFromBonusBoxErrorResp:
                break;

            case RemoveItemFromBonusBoxDoneResp:
                break;

            case UnlockPremiumBoxErrorResp:
                HandleUnlockPremiumBoxErrorReceived(sfsObject);
                break;

            case UnlockPremiumBoxDoneResp:
                HandleUnlockPremiumBoxDoneReceived(sfsObject);
                break;

            case MoveItemsFromBonusBoxToWarehouseDoneResp:
                HandleMoveItemsFromBonusBoxToWarehouseDoneReceived(sfsObject);
                break;

            case MoveItemsFromBonusBoxToWarehouseErrorResp:
                HandleMoveItemsFromBonusBoxToWarehouseErrorReceived(sfsObject);
                break;

            case MoveAllItemsFromBonusBoxToWarehouseDoneResp:
                HandleMoveAllItemsFromBonusBoxToWarehouseDoneReceived(sfsObject);
                break;

            case MoveAllItemsFromBonusBoxToWarehouseErrorResp:
                HandleMoveAllItemsFromBonusBoxToWarehouseErrorReceived(sfsObject);
                break;

            case MoveAllItemsToWarehouseDoneResp:
                HandleMoveAllItemsToWarehouseDoneReceived(sfsObject);
                break;

            case MoveAllItemsToWarehouseErrorResp:
                HandleMoveAllItemsToWarehouseErrorReceived(sfsObject);
                break;

            case MoveItemsToWarehouseDoneResp:
                HandleMoveItemsToWarehouseDoneReceived(sfsObject);
                break;

            case MoveItemsToWarehouseErrorResp:
                HandleMoveItemsToWarehouseErrorReceived(sfsObject);
                break;

            // Any command not listed above is ignored without logging.
            default:
                break;
        }
    }

    /// <summary>
    /// Each error handler passes the reply's "error_type" string unchanged to its stored callback.
    /// The same pattern repeats for every operation below.
    /// </summary>
    private void HandleMoveItemsToWarehouseErrorReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemsToWarehouseError responde");
        if (OnActionMoveItemsToWarehouseError != null)
        {
            OnActionMoveItemsToWarehouseError(sfsObject.GetUtfString("error_type"));
        }
    }

    /// <summary>
    /// Each done handler forwards the reply's "capacity" and "freeCells" longs to its callback.
    /// Every move operation, whether single, list-based or move-all, reports this same pair.
    /// </summary>
    private void HandleMoveItemsToWarehouseDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemsToWarehouseDone responde");
        var capacity = sfsObject.GetLong("capacity");
        var freeCells = sfsObject.GetLong("freeCells");

        if (OnActionMoveItemsToWarehouseDone != null)
        {
            OnActionMoveItemsToWarehouseDone(capacity, freeCells);
        }
    }

    private void HandleMoveAllItemsToWarehouseErrorReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveAllItemsToWarehouseError responde");
        if (OnActionMoveAllItemsToWarehouseError != null)
        {
            OnActionMoveAllItemsToWarehouseError(sfsObject.GetUtfString("error_type"));
        }
    }

    private void HandleMoveAllItemsToWarehouseDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveAllItemsToWarehouseDone responde");
        var capacity = sfsObject.GetLong("capacity");
        var freeCells = sfsObject.GetLong("freeCells");

        if (OnActionMoveAllItemsToWarehouseDone != null)
        {
            OnActionMoveAllItemsToWarehouseDone(capacity, freeCells);
        }
    }

    private void HandleMoveAllItemsFromBonusBoxToWarehouseErrorReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveAllItemsFromBonusBoxToWarehouseError responde");
        if (OnActionMoveAllItemsFromBonusBoxToWarehouseError != null)
        {
            OnActionMoveAllItemsFromBonusBoxToWarehouseError(sfsObject.GetUtfString("error_type"));
        }
    }

    private void HandleMoveAllItemsFromBonusBoxToWarehouseDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveAllItemsFromBonusBoxToWarehouseDone responde");
        var capacity = sfsObject.GetLong("capacity");
        var freeCells = sfsObject.GetLong("freeCells");

        if (OnActionMoveAllItemsFromBonusBoxToWarehouseDone != null)
        {
            OnActionMoveAllItemsFromBonusBoxToWarehouseDone(capacity, freeCells);
        }
    }

    private void HandleMoveItemsFromBonusBoxToWarehouseErrorReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemsFromBonusBoxToWarehouseError responde");
        if (OnActionMoveItemsFromBonusBoxToWarehouseError != null)
        {
            OnActionMoveItemsFromBonusBoxToWarehouseError(sfsObject.GetUtfString("error_type"));
        }
    }

    private void HandleMoveItemsFromBonusBoxToWarehouseDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemsFromBonusBoxToWarehouseDone responde");
        var capacity = sfsObject.GetLong("capacity");
        var freeCells = sfsObject.GetLong("freeCells");

        if (OnActionMoveItemsFromBonusBoxToWarehouseDone != null)
        {
            OnActionMoveItemsFromBonusBoxToWarehouseDone(capacity, freeCells);
        }
    }

    /// <summary>
    /// Single-item move error: forwards "error_type" like the others.
    /// </summary>
    private void HandleMoveItemToWarehouseErrorRespReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemToWarehouseErrorResp responde");
        if (OnActionMoveItemToWarehouseError != null)
        {
            OnActionMoveItemToWarehouseError(sfsObject.GetUtfString("error_type"));
        }
    }

    /// <summary>
    /// Single-item move success: forwards capacity and freeCells.
    /// </summary>
    private void HandleMoveItemToWarehouseDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemToWarehouseDoneResp responde");
        var capacity = sfsObject.GetLong("capacity");
        var freeCells = sfsObject.GetLong("freeCells"); 
        
        if (OnActionMoveItemToWarehouseDone != null)
        {
            OnActionMoveItemToWarehouseDone(capacity, freeCells);
        }
    }

    private void HandleMoveItemFromBonusBoxToWarehouseErrorReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemFromBonusBoxToWarehouseErrorResp responde");
        if (OnActionMoveItemFromBonusBoxToWarehouseError != null)
        {
            OnActionMoveItemFromBonusBoxToWarehouseError(sfsObject.GetUtfString("error_type"));
        }    
    }

    private void HandleMoveItemFromBonusBoxToWarehouseDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("MoveItemFromBonusBoxToWarehouseDoneResp responde");
        var capacity = sfsObject.GetLong("capacity");
        var freeCells = sfsObject.GetLong("freeCells");

        if (OnActionMoveItemFromBonusBoxToWarehouseDone != null)
        {
            OnActionMoveItemFromBonusBoxToWarehouseDone(capacity, freeCells);
        }
    }

    /// <summary>
    /// An unlock success carries nothing the client reads, so its callback takes no arguments.
    /// </summary>
    private void HandleUnlockPremiumBoxDoneReceived(ISFSObject sfsObject)
    {
        Log.Debug("UnlockPremiumBoxDoneResp responde");
        if (OnActionUnlockDone != null)
        {
            OnActionUnlockDone();
        }
    }

    /// <summary>
    /// An unlock failure passes the reply's "error_type" string to the error callback.
    /// </summary>
    private void HandleUnlockPremiumBoxErrorReceived(ISFSObject sfsObject)
    {
        Log.Debug("UnlockPremiumBoxErrorResp responde");
        if (OnActionUnlockError != null)
        {
            OnActionUnlockError(sfsObject.GetUtfString("error_type"));
        }
    }

    /// <summary>
    /// Builds the item list in a fixed order: all boxes, then loose modules, then loose impacts.
    /// Any of the three keys may be absent. A missing key adds nothing for that section, so the
    /// callback can receive an empty list.
    /// </summary>
    private void HandleAllItemsReceived(ISFSObject parms)
    {
        List<WarehouseItem> allItems = new List<WarehouseItem>();
        Debug.Log("AllItemsResp");

        if (parms.ContainsKey("boxes"))
        {
            var boxes = parms.GetSFSArray("boxes");
            // The "boxes" array is a flat list of pairs. Element i is the serialized box as a byte
            // array, and element i+1 is its info object. The loop therefore steps by two and reads
            // i+1, which expects an even count. With six elements, pairs start at 0, 2 and 4,
            // giving box indexes 0, 1 and 2.
            for (int i = 0; i < boxes.Count; i += 2)
            {
                WarehouseBox wbox = new WarehouseBox();
                // Index is the box's position among boxes (i / 2), not its position in the flat
                // array.
                wbox.Index = i / 2;
                // BonusBoxTransformer decodes the box from raw bytes. Its Type later becomes the
                // item Id.
                wbox.Box = BonusBoxTransformer.ToObject(boxes.GetByteArray(i).Bytes);
                var boxInfo = boxes.GetSFSObject(i + 1);
                // The Modules, Impacts and Premium lists are only assigned when the info object
                // has the matching key. Code reading WarehouseBox has to allow for lists that were
                // never set.
                if (boxInfo.ContainsKey("modules"))
                {
                    var modules = boxInfo.GetSFSArray("modules");
                    wbox.Modules = new List<WarehouseBoxModule>();
                    for (int j = 0; j < modules.Count; j++)
                    {
                        WarehouseBoxModule m = new WarehouseBoxModule();
                        m.InstanceId = modules.GetSFSObject(j).GetUtfString("instanceId");
                        m.moduleId = modules.GetSFSObject(j).GetUtfString("moduleId");
                        wbox.Modules.Add(m);
                    }
                }
                if (boxInfo.ContainsKey("impacts"))
                {
                    var impacts = boxInfo.GetSFSArray("impacts");
                    wbox.Impacts = new List<WarehouseBoxImpact>();
                    for (int j = 0; j < impacts.Count; j++)
                    {
                        WarehouseBoxImpact m = new WarehouseBoxImpact();
                        m.count = 1;
                        m.id = impacts.GetSFSObject(j).GetUtfString("id");
                        // Box impacts use the key "id", unlike top-level impacts, which use
                        // "impactId". The count is taken from the reply's "count".
                        m.count = impacts.GetSFSObject(j).GetLong("count");
                        wbox.Impacts.Add(m);
                    }
                }
                if (boxInfo.ContainsKey("premium"))
                {
                    // Premium entries are plain strings, read by position.
                    var modules = boxInfo.GetSFSArray("premium");
                    wbox.Premium = new List<string>();
                    for (int j = 0; j < modules.Count; j++)
                    {
                        wbox.Premium.Add(modules.GetUtfString(j));                        
                    }
                }

                // Each box becomes a WarehouseItem marked IsBox, with ModuleId "BOX" and Id set to
                // the box Type converted to text. Two boxes of the same Type therefore share an Id
                // and are told apart only by Instance.
                WarehouseItem box = new WarehouseItem();
                box.Id = "" + wbox.Box.Type;
                box.ModuleId = "BOX";
                box.IsBox = true;
                box.Instance = wbox;
                allItems.Add(box);
            }
        }

        if (parms.ContainsKey("modules"))
        {
            var modules = parms.GetSFSArray("modules");
            for (int i = 0; i < modules.Count; i++)
            {
                // Loose modules use their instance id as the item Id. Tier and Name are looked up
                // by moduleId from static module data.
                var moduleInstanceId = modules.GetSFSObject(i).GetUtfString("instanceId");
                var moduleId = modules.GetSFSObject(i).GetUtfString("moduleId");
                WarehouseItem module = new WarehouseItem();
                module.Id = moduleInstanceId;
                module.ModuleId = moduleId;
                module.Tier = (int)StaticPropertiesItem.GetModule(module.ModuleId).Tier;
                module.Name = WarehouseService.GetModuleDescr(module.ModuleId).Name;

                allItems.Add(module);
            }
        }

        if (parms.ContainsKey("impacts"))
        {
            var impacts = parms.GetSFSArray("impacts");
            for (int i = 0; i < impacts.Count; i++)
            {
                // An impact id serves as both Id and ModuleId, and the item is marked IsImpact.
                var impactId = impacts.GetSFSObject(i).GetUtfString("impactId");
                var count = impacts.GetSFSObject(i).GetLong("count");
                var desc = Impacts.GetImpactDescriptionById(impactId);
                WarehouseItem impact = new WarehouseItem();
                impact.Id = impactId;
                impact.ModuleId = impactId;
                impact.IsImpact = true;
                // The long count is narrowed to int. Values outside int range wrap in C#'s default
                // unchecked context.
                impact.Count = (int)count;
                // When no description exists for the id, the raw id is used as the display name.
                impact.Name = desc == null ? impactId : desc.Name;

                allItems.Add(impact);
            }
        }

        // The list reaches a caller only if GetAllItems has stored a callback.
        if (OnActionAllItems != null)
        {
            OnActionAllItems(allItems);
        }
    }

    /// <summary>
    /// Stores the callback before sending so it is in place when the AllItems reply arrives.
    /// Calling again before that reply replaces the earlier callback.
    /// </summary>
    public void GetAllItems(Action<List<WarehouseItem>> onAllItems)
    {
        OnActionAllItems = onAllItems;
        _conn.SendEx(GetAllItemsReq);
        Log.Debug("GetAllItemsReq request sent");
    }

    /// <summary>
    /// Sends the box position under "bonusBoxIndex", the same key the move-from-box requests use.
    /// </summary>
    public void UnlockBox(int indexBox, Action onActionUnlockDone, Action<string> onActionUnlockError)
    {
        OnActionUnlockDone = onActionUnlockDone;
        OnActionUnlockError = onActionUnlockError;

        ISFSObject _params = new SFSObject();
        _params.PutInt("bonusBoxIndex", indexBox);

        _conn.SendEx(UnlockPremiumBoxReq, _params);
        Log.Debug("UnlockPremiumBoxReq request sent");
    }

    /// <summary>
    /// moduleId and impactId are each optional: a null one is left out of the payload, and both can
    /// be sent together. The moduleId argument is sent under the key "moduleInstanceId".
    /// </summary>
    public void MoveItemFromBonusBoxToWarehouse(int bonusBoxIndex, string moduleId, string impactId, Action<long, long> Done, Action<string> Error)
    {
        OnActionMoveItemFromBonusBoxToWarehouseDone = Done;
        OnActionMoveItemFromBonusBoxToWarehouseError = Error;

        ISFSObject _params = new SFSObject();
        _params.PutInt("bonusBoxIndex", bonusBoxIndex);
        if (moduleId != null)
            _params.PutUtfString("moduleInstanceId", moduleId);
        if (impactId != null)
            _params.PutUtfString("impactId", impactId);

        _conn.SendEx(MoveItemFromBonusBoxToWarehouseReq, _params);
        Log.Debug("MoveItemFromBonusBoxToWarehouseReq request sent");
    }

    /// <summary>
    /// The lists are copied to arrays under "moduleInstancesIds" and "impactsIds". A null list
    /// leaves its key out, while an empty list sends an empty array.
    /// </summary>
    public void MoveItemsFromBonusBoxToWarehouse(int bonusBoxIndex, List<string> modules, List<string> impacts, Action<long, long> Done, Action<string> Error)
    {
        OnActionMoveItemsFromBonusBoxToWarehouseDone = Done;
        OnActionMoveItemsFromBonusBoxToWarehouseError = Error;

        ISFSObject _params = new SFSObject();
        _params.PutInt("bonusBoxIndex", bonusBoxIndex);
        if (modules != null)
            _params.PutUtfStringArray("moduleInstancesIds", modules.ToArray());
        if (impacts != null)
            _params.PutUtfStringArray("impactsIds", impacts.ToArray());

        _conn.SendEx(MoveItemsFromBonusBoxToWarehouseReq, _params);
        Log.Debug("MoveAllItemsFromBonusBoxToWarehouseReq request sent");
    }

    /// <summary>
    /// Sends only the box index, with no item ids.
    /// </summary>
    public void MoveAllItemsFromBonusBoxToWarehouse(int bonusBoxIndex, Action<long, long> Done, Action<string> Error)
    {
        OnActionMoveAllItemsFromBonusBoxToWarehouseDone = Done;
        OnActionMoveAllItemsFromBonusBoxToWarehouseError = Error;

        ISFSObject _params = new SFSObject();
        _params.PutInt("bonusBoxIndex", bonusBoxIndex);
        
        _conn.SendEx(MoveAllItemsFromBonusBoxToWarehouseReq, _params);
        Log.Debug("MoveAllItemsFromBonusBoxToWarehouseReq request sent");
    }

    /// <summary>
    /// Same optional-id payload as MoveItemFromBonusBoxToWarehouse, but with no box index.
    /// </summary>
    public void MoveItemToWarehouse(string moduleId, string impactId, Action<long, long> Done, Action<string> Error)
    {
        OnActionMoveItemToWarehouseDone = Done;
        OnActionMoveItemToWarehouseError = Error;

        ISFSObject _params = new SFSObject();
        if (moduleId != null)
            _params.PutUtfString("moduleInstanceId", moduleId);
        if (impactId != null)
            _params.PutUtfString("impactId", impactId);

        _conn.SendEx(MoveItemToWarehouseReq, _params);
        Log.Debug("MoveItemToWarehouseReq request sent");
    }

    /// <summary>
    /// Sends the command with no parameter object.
    /// </summary>
    public void MoveAllItemsToWarehouse(Action<long, long> Done, Action<string> Error)
    {
        OnActionMoveAllItemsToWarehouseDone = Done;
        OnActionMoveAllItemsToWarehouseError = Error;

        _conn.SendEx(MoveAllItemsToWarehouseReq);
        Log.Debug("MoveAllItemsToWarehouse request sent");
    }

    /// <summary>
    /// Same list payload as MoveItemsFromBonusBoxToWarehouse without a box index. When both lists
    /// are null, an empty object is sent.
    /// </summary>
    public void MoveItemsToWarehouse(List<string> modules, List<string> impacts, Action<long, long> Done, Action<string> Error)
    {
        OnActionMoveItemsToWarehouseDone = Done;
        OnActionMoveItemsToWarehouseError = Error;

        ISFSObject _params = new SFSObject();
        if (modules != null)
            _params.PutUtfStringArray("moduleInstancesIds", modules.ToArray());
        if (impacts != null)
            _params.PutUtfStringArray("impactsIds", impacts.ToArray());

        _conn.SendEx(MoveItemsToWarehouseReq, _params);
        Log.Debug("MoveItemsToWarehouse request sent");
    }
}
