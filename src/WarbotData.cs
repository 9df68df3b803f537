/*
 * Caches the player's hangar as pairs of Warbot and WarbotInfo and hands them, with the slot
 * count, to OnUpdateWarbotInfo. The first GetWarbotInfo call, made while no list exists, asks the
 * game connection's HangarService. Its reply fills the list and calls GetWarbotInfo again, so the
 * waiting listener is served. The class also builds a warbot GameObject from its module ids and
 * attaches marker and shield objects to a WarbotControl.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.GameObjectFactory;

public class WarbotData : MonoBehaviour
{

    /// <summary>
    /// Null until the first AddWarbot or server reply. Once set, GetWarbotInfo answers from it and
    /// no longer contacts the server.
    /// </summary>
    public List<KeyValuePair<Warbot, WarbotInfo>> mvWarbotData;

    public Action<int, List<KeyValuePair<Warbot, WarbotInfo>>> OnUpdateWarbotInfo = null;

    private HangarService hangarService;

    /// <summary>
    /// True while a hangar request sent by GetWarbotInfo is pending; it blocks duplicate requests.
    /// </summary>
    private bool IsUpdalodingInformation = false;

    /// <summary>
    /// Stays -1 until the first server reply.
    /// </summary>
    public int CountSlots = -1;

    /// <summary>
    /// Entries are keyed by warbot Name. An existing entry with that name is removed and the new
    /// pair appended, so an update moves it to the end. The loop breaks right after Remove because
    /// changing the list would make the enumerator throw on its next step.
    /// </summary>
    public void AddWarbot(Warbot warbot, WarbotInfo warbotInfo)
    {
        if (mvWarbotData == null)
        {
            mvWarbotData = new List<KeyValuePair<Warbot, WarbotInfo>>();
        }

        foreach (KeyValuePair<Warbot, WarbotInfo> item in mvWarbotData)
        {
            if (item.Key.Name == warbot.Name)
            {
                mvWarbotData.Remove(item);
                break;
            }
        }
        mvWarbotData.Add(new KeyValuePair<Warbot, WarbotInfo>(warbot, warbotInfo));
    }

    /// <summary>
    /// Throws when the game connection is not logged in. GetWarbotInfo catches this to clear its
    /// pending flag before rethrowing.
    /// </summary>
    private void GetWarbots()
    {
        Connection connection = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        if (!connection.IsLogined) { throw new SystemException("not login"); }
        hangarService = connection.HangarService;
        hangarService.GetHangarInfo(UpdateWarbotInfo);
    }

    private void UpdateWarbotInfo(Int32 countSlots, List<Warbot> warbots, List<WarbotInfo> warbotInfos)
    {
        CountSlots = countSlots;
        if (mvWarbotData == null)
        {
            mvWarbotData = new List<KeyValuePair<Warbot, WarbotInfo>>();
        }
        // Pairs warbots[i] with warbotInfos[i], so warbotInfos needs at least as many entries.
        // Warbots sharing a name leave only the last one.
        for (int i = 0; i < warbots.Count; i++)
        {
            AddWarbot(warbots[i], warbotInfos[i]);
        }

        // The flag is cleared before re-entering, so GetWarbotInfo takes the cached branch and
        // fires the callback instead of sending another request.
        if (IsUpdalodingInformation)
        {
            IsUpdalodingInformation = false;
            GetWarbotInfo();
        }
    }

    /// <summary>
    /// With a cached list the callback fires at once, or not at all if none is set. Otherwise one
    /// request is sent, and calls made while it is pending return without sending.
    /// </summary>
    public void GetWarbotInfo()
    {
        if (mvWarbotData != null)
        {
            if (OnUpdateWarbotInfo != null)
            {
                OnUpdateWarbotInfo(CountSlots, mvWarbotData);
            }
        }
        else
        {
            if (IsUpdalodingInformation)
            {
                return;
            }

            IsUpdalodingInformation = true;

            try
            {
                GetWarbots();
            }
            catch
            {
                IsUpdalodingInformation = false;
                throw;
            }
        }
    }

    /// <summary>
    /// Creates a GameObject named after the warbot and adds a WarbotControl. For each module that
    /// is set, it maps the module id to a model id and fetches that model's GameObject for the
    /// matching slot. Slots whose module is null are left as they are.
    /// </summary>
    public void CreateWarbot(Warbot warbot, WarbotInfo warbotInfo)
    {
        GameObject go = new GameObject(warbot.Name);
        WarbotControl wbctrl = go.AddComponent<WarbotControl>();

        if (warbot.ChasisModuleInstance != null)
        {
            wbctrl.StructureControl.Chasis = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.ChasisModuleInstance.ModuleId), TargetModule.Chasis);
        }

        if (warbot.BodyModuleInstance != null)
        {
            wbctrl.StructureControl.Base = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.BodyModuleInstance.ModuleId), TargetModule.Body);
        }

        if (warbot.LeftHandModuleInstance != null)
        {
            wbctrl.StructureControl.ArmLeft = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.LeftHandModuleInstance.ModuleId), TargetModule.LeftHand);
        }

        if (warbot.RightHandModuleInstance != null)
        {
            wbctrl.StructureControl.ArmRight = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.RightHandModuleInstance.ModuleId), TargetModule.RightHand);
        }

        #region Weapon
        // Every gun slot is filled the same way, always with the Guns target.
        if (warbot.GunD != null)
        {
            wbctrl.StructureControl.WeaponD = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunD.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunE != null)
        {
            wbctrl.StructureControl.WeaponE = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunE.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunF != null)
        {
            wbctrl.StructureControl.WeaponF = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunF.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunG != null)
        {
            wbctrl.StructureControl.WeaponG = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunG.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunH != null)
        {
            wbctrl.StructureControl.WeaponH = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunH.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunI != null)
        {
            wbctrl.StructureControl.WeaponI = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunI.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunK != null)
        {
            wbctrl.StructureControl.WeaponK = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunK.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunM != null)
        {
            wbctrl.StructureControl.WeaponM = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunM.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunN != null)
        {
            wbctrl.StructureControl.WeaponN = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunN.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunO != null)
        {
            wbctrl.StructureControl.WeaponO = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunO.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunP != null)
        {
            wbctrl.StructureControl.WeaponP = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunP.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunQ != null)
        {
            wbctrl.StructureControl.WeaponQ = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunQ.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunY != null)
        {
            wbctrl.StructureControl.WeaponY = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunY.ModuleId), TargetModule.Guns);
        }
        if (warbot.GunZ != null)
        {
            wbctrl.StructureControl.WeaponZ = GameObjectFactory.GetModuleGameObject(GameObjectFactory.GetModelIdByModuleId(warbot.GunZ.ModuleId), TargetModule.Guns);
        } 
        #endregion
    }

    public void UpdateInformationWarbot(Warbot warbot, WarbotInfo warbotInfo)
    {
    }

    /// <summary>
    /// The marker is parented to the warbot at double scale, 0.1 above its origin, and starts
    /// inactive. Its texture is set on the shared material, so every object using that material
    /// shows it.
    /// </summary>
    public void CreateMarkerForWarbot(WarbotControl wbctrl)
    {
        GameObject wbmarker = (GameObject)Instantiate(Resources.Load("Objects/Models/WarbotMarkerPlane"));
        wbmarker.transform.parent = wbctrl.transform;
        wbmarker.transform.localScale = new Vector3(2, 2, 2);
        wbmarker.transform.localPosition = new Vector3(0, 0.1f, 0);
        wbmarker.renderer.sharedMaterial.SetTexture("_MainTex", Resources.Load("Objects/Textures/round_robot") as Texture);
        wbmarker.SetActive(false);
        wbctrl.Marker = wbmarker;
    }

    /// <summary>
    /// The shield sits 1.5 units above the warbot's origin. Shadow casting is turned off only when
    /// it has a renderer.
    /// </summary>
    public void CreateShieldForWarbot(WarbotControl wbctrl)
    {
        GameObject wbShield = (GameObject)Instantiate(Resources.Load("Objects/Shield/Prefab/SphereShield"));
        wbShield.transform.parent = wbctrl.transform;
        wbShield.transform.localPosition = Vector3.zero + Vector3.up * 1.5f;
        wbctrl.ShieldControl = wbShield.GetComponent<ShieldController>();
        if (wbShield.renderer != null)
            wbShield.renderer.castShadows = false;
    }

}
