/*
 * Wraps the "research." server commands for listing modules, starting and pausing module research,
 * and fetching total research info. The constructor registers the instance for eleven response
 * names. Each public request method stores the caller's callbacks in private fields and then
 * sends. When a reply arrives, HandleResponse selects a private handler, which decodes byte-array
 * payloads through the DTO transformers and invokes the stored callback if it is still set. Each
 * response kind has a single callback slot, so a newer request overwrites the receiver of an older
 * pending one, and Clear empties every slot. GetALlModule fills all list slots at once, and the
 * single combined reply feeds them all from one payload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;

using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

using UnityEngine;

/// <summary>
/// Сервис доступа к изучению модулей
/// </summary>
public class ResearchService  : IResponseHandler
{
    #region Constants

    /// <summary>
    /// All request and response command names share this prefix, and responses are matched against
    /// the full strings.
    /// </summary>
    private const String Prefix = "research.";

    #region Request

    // Получить все добавленные модули
    private const String GetAllGunsReq = Prefix + "GetAllGuns";
    /// <summary>
    /// Each list request is answered by the response name without the "Get" part, whose handler
    /// invokes the callback stored by that request; for example, GetAllGuns leads to AllGuns and
    /// then _onGetAllGuns.
    /// </summary>
    private const String GetAllBodiesReq = Prefix + "GetAllBodies";
    private const String GetAllHandsReq = Prefix + "GetAllHands";
    private const String GetAllScannersReq = Prefix + "GetAllScanners";
    private const String GetAllChasisReq = Prefix + "GetAllChasis";

    // Рабта с изучением модуля.
    private const String StartResearchModuleReq = Prefix + "StartResearchModule";
    private const String PauseResearchModuleReq = Prefix + "PauseResearchModule";
    /// <summary>
    /// Sent by UpdateModuleInformation; no response name for it is registered in this class.
    /// </summary>
    private const String ProcessResearchesModuleReq = Prefix + "ProcessResearches";

    // Получить обще же информацию
    private const String GetTotalResearchInfoReq = Prefix + "GetTotalResearchInfo";
    /// <summary>
    /// One request whose reply carries every module list plus the total research info in a single
    /// payload.
    /// </summary>
    private const String GetAllExternalModulesReq = Prefix + "GetAllExternalModules";

    #endregion

    #region Response

    private const String AllGunsResp = Prefix + "AllGuns";
    private const String AllBodiesResp = Prefix + "AllBodies";
    private const String AllScannersResp = Prefix + "AllScanners";
    private const String AllChasisResp = Prefix + "AllChasis";
    private const String AllHandsResp = Prefix + "AllHands";

    private const String StartedResearchModuleResp = Prefix + "StartedResearchModule";
    /// <summary>
    /// Error replies carry their reason as a string under "error_type", which is passed straight to
    /// the error callback.
    /// </summary>
    private const String StartResearchModuleErrorResp = Prefix + "StartResearchModuleError";

    private const String PausedResearchModuleResp = Prefix + "PausedResearchModule";
    private const String PauseResearchModuleErrorResp = Prefix + "PauseResearchModuleError";

    // Получить обще же информацию
    private const String TotalResearchInfoResp = Prefix + "TotalResearchInfo";
    private const String AllExternalModulesResp = Prefix + "AllExternalModules";

    #endregion

    #endregion
    #region Callback
    /// <summary>
    /// One slot per response kind. Each is overwritten by the request that uses it, so only the
    /// most recent receiver of a kind gets the next reply of that kind.
    /// </summary>
    private Action<List<ModuleInfoDTO>> _onGetAllGuns;
    private Action<List<ModuleInfoDTO>> _onGetAllBodies;
    private Action<List<ModuleInfoDTO>> _onGetAllScanners;
    private Action<List<ModuleInfoDTO>> _onGetAllChasis;
    private Action<List<ModuleInfoDTO>> _onGetAllHands;
    private Action<TotalResearchInfoDTO> _onGetTotalResearchInfo;

    /// <summary>
    /// Set only by GetALlModule and invoked only at the end of the combined handler, after every
    /// other assigned callback has run, so it marks that the whole bundle has been delivered.
    /// </summary>
    private Action _onAllLoading;

    private Action _onStartedResearchModule;
    private Action<String> _onStartResearchModuleError;

    private Action _onPausedResearchModule;
    private Action<String> _onPauseResearchModuleError;
    #endregion


    // Endpoint.
    private readonly Net.Galreto.Warbots.Server.Connection.Connection _conn;

    // Responsefrom Server Handler
    #region IResponseHandler
    void IResponseHandler.HandleResponse(String cmd, object parms) {
        // The explicit interface implementation is reachable only through IResponseHandler. The
        // direct cast throws InvalidCastException if the payload is not an ISFSObject. Commands
        // that are not listed are logged as errors rather than silently ignored.
        ISFSObject sfsObject = (ISFSObject)parms;
        switch (cmd) {
            case AllGunsResp:
                AllGunsReceieved(sfsObject);
                break;
            case AllBodiesResp:
                AllBodiesReceived(sfsObject);
                break;
            case AllScannersResp:
                AllScannersReceived(sfsObject);
                break;
            case AllHandsResp:
                AllHandsReceived(sfsObject);
                break;
            case AllChasisResp:
                AllChasisReceived(sfsObject);
                break;
            case StartedResearchModuleResp:
                StartResearchModuleReceived(sfsObject);
                break;
            case StartResearchModuleErrorResp:
                StartResearchModuleErrorReceived(sfsObject);
                break;
            case PausedResearchModuleResp:
                PauseResearchModuleReceived(sfsObject);
                break;
            case PauseResearchModuleErrorResp:
                PauseResearchModuleErrorReceived(sfsObject);
                break;
            case TotalResearchInfoResp:
                TotalResearchInfoReceived(sfsObject);
                break;
            case AllExternalModulesResp:
                AllExternalModules(sfsObject);
                break;
            default:
                Log.Error(
                    "can't handle '{0}' response",
                    cmd);
                break;
        }
    }

  
    #endregion

    /// <summary>
    /// Drops every stored callback so that later replies find null slots and return without
    /// decoding; the response registrations on the connection are left in place.
    /// </summary>
    public void Clear()
    {
        _onGetAllGuns = null;
        _onGetAllBodies = null;
        _onGetAllScanners = null;
        _onGetAllChasis = null;
        _onGetAllHands = null;
        _onGetTotalResearchInfo = null;

        _onAllLoading = null;

        _onStartedResearchModule = null;
        _onStartResearchModuleError = null;

        _onPausedResearchModule = null;
        _onPauseResearchModuleError = null;
    }


    // Responses Handlers
    private void AllExternalModules(ISFSObject sfsObject)
    {
        // Each list is read from its own key, with the exact spellings "chasises" and "scaners",
        // and an array is decoded only when its callback is set. Delivery order is guns, hands,
        // chassis, bodies, scanners, total info, then the all-loaded signal.
        if (_onGetAllGuns != null)
        {
            _onGetAllGuns(SfsObjectToList(sfsObject.GetSFSArray("guns")));
        }
        if (_onGetAllHands != null)
        {
            _onGetAllHands(SfsObjectToList(sfsObject.GetSFSArray("hands")));
        }
        if (_onGetAllChasis != null)
        {
            _onGetAllChasis(SfsObjectToList(sfsObject.GetSFSArray("chasises")));
        }
        if (_onGetAllBodies != null)
        {
            _onGetAllBodies(SfsObjectToList(sfsObject.GetSFSArray("bodies")));
        }
        if (_onGetAllScanners != null)
        {
            _onGetAllScanners(SfsObjectToList(sfsObject.GetSFSArray("scaners")));
        }
       if (_onGetTotalResearchInfo != null)
       {
           // The key is spelled "totalReseachInfo", the same key TotalResearchInfoReceived reads.
           byte[] data = sfsObject.GetByteArray("totalReseachInfo").Bytes;
           TotalResearchInfoDTO info = TotalResearchInfoDTOTransformer.ToObject(data);
            _onGetTotalResearchInfo(info);
        }
        if (_onAllLoading != null)
        {
            _onAllLoading();
        }
    }

    private void TotalResearchInfoReceived(ISFSObject sfsObject)
    {
        Debug.Log("Total Responde");

        // Returns before touching the payload when no one is waiting, so an unrequested reply is
        // not decoded.
        if (_onGetTotalResearchInfo == null) return;
        byte[] data = sfsObject.GetByteArray("totalReseachInfo").Bytes;
        TotalResearchInfoDTO info = TotalResearchInfoDTOTransformer.ToObject(data);
        _onGetTotalResearchInfo(info);
        Log.Debug("GetTotalResearchInfoReq");
    }

    private void AllChasisReceived(ISFSObject sfsObject)
    {
        if (_onGetAllChasis == null) return;
        // Single-list replies carry their array under "set", so the ISFSObject overload is used
        // here.
        _onGetAllChasis(SfsObjectToList(sfsObject));
    }

    private void PauseResearchModuleErrorReceived(ISFSObject sfsObject)
    {
        if (_onPauseResearchModuleError == null) return;
        _onPauseResearchModuleError(
            sfsObject.GetUtfString("error_type"));
    }

    private void PauseResearchModuleReceived(ISFSObject sfsObject)
    {
        if (_onPausedResearchModule == null) return;
        _onPausedResearchModule();
    }

    private void StartResearchModuleErrorReceived(ISFSObject sfsObject)
    {
        if (_onStartResearchModuleError == null) return;
        String errorType = sfsObject.GetUtfString("error_type");
        Debug.Log("Start Research Error := " + errorType);
         _onStartResearchModuleError(errorType);
    }

    private void StartResearchModuleReceived(ISFSObject sfsObject)
    {
        if (_onStartedResearchModule == null) return;
        _onStartedResearchModule();
    }

    private void AllHandsReceived(ISFSObject sfsObject)
    {
        if (_onGetAllHands == null) return;
        _onGetAllHands(SfsObjectToList(sfsObject));
    }

    private void AllScannersReceived(ISFSObject sfsObject)
    {
        if (_onGetAllScanners == null) return;
        _onGetAllScanners(SfsObjectToList(sfsObject));
    }

    private void AllBodiesReceived(ISFSObject sfsObject)
    {
        if (_onGetAllBodies == null) return;
        _onGetAllBodies(SfsObjectToList(sfsObject));
    }

    private void AllGunsReceieved(ISFSObject sfsObject)
    {
        if (_onGetAllGuns == null) return;
        _onGetAllGuns(SfsObjectToList(sfsObject));
    }

    /// <summary>
    /// Reads the "set" array. Each element is a byte array decoded into one ModuleInfoDTO with
    /// order preserved, so three elements give a three-item list and an empty array gives an empty
    /// list.
    /// </summary>
    private List<ModuleInfoDTO> SfsObjectToList(ISFSObject sfsObject)
    {
        List<ModuleInfoDTO> list = new List<ModuleInfoDTO>();
        ISFSArray array = sfsObject.GetSFSArray("set");
        for (int i = 0; i < array.Count; i++)
        {
            Byte[] buf = array.GetByteArray(i).Bytes;
            ModuleInfoDTO result = ModuleInfoDTOTransformer.ToObject(buf);
            list.Add(result);
        }
        return list;
    }

    /// <summary>
    /// Takes the array directly, for the combined reply where each module kind sits under its own
    /// key instead of "set".
    /// </summary>
    private List<ModuleInfoDTO> SfsObjectToList(ISFSArray array)
    {
        List<ModuleInfoDTO> list = new List<ModuleInfoDTO>();
        for (int i = 0; i < array.Count; i++)
        {
            Byte[] buf = array.GetByteArray(i).Bytes;
            ModuleInfoDTO result = ModuleInfoDTOTransformer.ToObject(buf);
            list.Add(result);
        }
        return list;
    }

    /// <summary>
    /// Экземпляр сервиса для работы с изучением модулей
    /// </summary>
    /// <param name="con">коннект для данного сервиса</param>
    public ResearchService(Net.Galreto.Warbots.Server.Connection.Connection con)
    {
        _conn = con;

        // Registers this instance under every response name that HandleResponse handles; request
        // names are not registered.
        _conn.AddResponseHandler(AllGunsResp, this);
        _conn.AddResponseHandler(AllBodiesResp, this);
        _conn.AddResponseHandler(AllScannersResp, this);
        _conn.AddResponseHandler(AllChasisResp, this);
        _conn.AddResponseHandler(AllHandsResp, this);

        _conn.AddResponseHandler(StartedResearchModuleResp, this);
        _conn.AddResponseHandler(StartResearchModuleErrorResp, this);

        _conn.AddResponseHandler(PausedResearchModuleResp, this);
        _conn.AddResponseHandler(PauseResearchModuleErrorResp, this);

        _conn.AddResponseHandler(TotalResearchInfoResp, this);
        _conn.AddResponseHandler(AllExternalModulesResp, this);
    }

    /// <summary>
    ///  Получить все пушки
    /// </summary>
    /// <param name="onGetAllGuns">лист дто пушек</param>
    public void GetAllGuns(Action<List<ModuleInfoDTO>> onGetAllGuns)
    {
        // Replaces any pending guns callback, including one set by GetALlModule, so whichever
        // guns-bearing reply arrives next goes to this receiver.
        _onGetAllGuns = onGetAllGuns;
        _conn.SendEx(GetAllGunsReq);
        Log.Debug("GetAllGuns sent");
    }

    /// <summary>
    ///  Получить все моторы
    /// </summary>
    /// <param name="onGetAllHands">лист дто моторов</param>
    public void GetAllHands(Action<List<ModuleInfoDTO>> onGetAllHands)
    {
        _onGetAllHands = onGetAllHands;
        _conn.SendEx(GetAllHandsReq);
        Log.Debug("GetAllHands sent");
    }

    /// <summary>
    ///  Получить все основания
    /// </summary>
    /// <param name="onGetAllChasis">лист дто оснований</param>
    public void GetAllChasis(Action<List<ModuleInfoDTO>> onGetAllChasis)
    {
        _onGetAllChasis = onGetAllChasis;
        _conn.SendEx(GetAllChasisReq);
        Log.Debug("GetAllChasis sent");
    }

    /// <summary>
    ///  Получить все сканеры
    /// </summary>
    /// <param name="onGetAllScanners">лист дто сканеров</param>
    public void GetAllScanners(Action<List<ModuleInfoDTO>> onGetAllScanners)
    {
        _onGetAllScanners = onGetAllScanners;
        _conn.SendEx(GetAllScannersReq);
        Log.Debug("GetAllScanners sent");
    }

    /// <summary>
    ///  Получить все корпуса
    /// </summary>
    /// <param name="onGetAllBodies">лист дто корпусов</param>
    public void GetAllBodies(Action<List<ModuleInfoDTO>> onGetAllBodies)
    {
        _onGetAllBodies = onGetAllBodies;
        _conn.SendEx(GetAllBodiesReq);
        Log.Debug("GetAllBodies sent");
    }

    /// <summary>
    /// Старт процесса изучения модуля
    /// </summary>
    /// <param name="moduleId">идентификатор модуля</param>
    /// <param name="gradeId">грейд модуля</param>
    /// <param name="onStartResearch">callback стартанули</param>
    /// <param name="onStartResearchError">callback не потянули</param>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public void StartResearchModule(String moduleId, Byte gradeId, Action onStartResearch,
                                                      Action<String> onStartResearchError)
    {
        // Unlike the list requests, this sends a hand-built ExtensionRequest carrying the module
        // id and grade.
        _onStartedResearchModule = onStartResearch;
        _onStartResearchModuleError = onStartResearchError;
        var parms = new SFSObject();
        parms.PutUtfString("moduleId", moduleId);
        parms.PutByte("gradeId", gradeId);
        _conn.Send(new ExtensionRequest(StartResearchModuleReq, parms));
        Log.Debug("Start Research sent");
    }

    /// <summary>
    /// Паузим/фришим процесс изучения
    /// </summary>
    /// <param name="moduleId">идентификатор модуля</param>
    /// <param name="gradeId">грейд модуля</param>
    /// <param name="onPauseResearch">callback изучение приостановлено</param>
    /// <param name="onPauseResearchError">callback ошибки приостановки изучения</param>
    public void PauseResearchModule(String moduleId, Byte gradeId, Action onPauseResearch,
                                                      Action<String> onPauseResearchError)
    {
        // Pause uses the same payload shape as start but has separate callback slots, so a start
        // and a pause can wait at the same time.
        _onPausedResearchModule = onPauseResearch;
        _onPauseResearchModuleError = onPauseResearchError;
        var parms = new SFSObject();
        parms.PutUtfString("moduleId", moduleId);
        parms.PutByte("gradeId", gradeId);
        _conn.Send(new ExtensionRequest(PauseResearchModuleReq, parms));
        Log.Debug("Pause Research sent");
    }

    /// <summary>
    /// Обновить состояние изучения модуля
    /// </summary>
    public void UpdateModuleInformation()
    {
        // No callback is stored for this request.
        _conn.SendEx(ProcessResearchesModuleReq);
        Log.Debug("ProcessResearchModule sent");
    }

    /// <summary>
    /// Получить всю информацию получучении модулей
    /// </summary>
    /// <param name="onGetTotalResearchInfo">Дествие для колбека</param>
    public void GetTotalResearchInfo(Action<TotalResearchInfoDTO> onGetTotalResearchInfo)
    {
        // This is the same slot the combined reply uses for total info, so a later GetALlModule
        // call replaces this receiver.
        _onGetTotalResearchInfo = onGetTotalResearchInfo;
        _conn.SendEx(GetTotalResearchInfoReq);
        Log.Debug("GetTotalResearchInfo sent");
    }

    public void GetALlModule(Action<List<ModuleInfoDTO>> onGetAllGuns ,
                       Action<List<ModuleInfoDTO>> onGetAllHands, 
                       Action<List<ModuleInfoDTO>> onGetAllChasis,
                       Action<List<ModuleInfoDTO>> onGetAllScanners,
                       Action<List<ModuleInfoDTO>> onGetAllBodies,
                       Action<TotalResearchInfoDTO> onGetTotalResearchInfo,
                       Action onAllLoading)
    {
        // All seven slots are filled before sending so that the one combined reply can reach each
        // of them; a null argument makes the handler skip that part of the payload.
        _onGetAllGuns = onGetAllGuns;
        _onGetAllHands = onGetAllHands;
        _onGetAllChasis = onGetAllChasis;
        _onGetAllScanners = onGetAllScanners;
        _onGetAllBodies = onGetAllBodies;
        _onAllLoading = onAllLoading;
        _onGetTotalResearchInfo = onGetTotalResearchInfo;
        // Both the single-kind requests and this combined request share the callback slots, so
        // mixing them while replies are pending lets whichever reply arrives first deliver to the
        // most recently stored receivers.
        _conn.SendEx(GetAllExternalModulesReq);
    }
}
