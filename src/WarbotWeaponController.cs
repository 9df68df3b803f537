/*
 * Manages the six weapon mounts of a warbot in the hangar. Init places one ModuleInfo child under
 * each anchor in the order of EnumWeapon, so an EnumWeapon value cast to int indexes mvModuleInfo.
 * addInformation fills a mount from a gun and makes it deletable; clicks and deletes are reported
 * by mount index through _OnClickGun and _OnDeleteGun. Check compares the mounts with the right
 * and left hand items, marking each mount Normal, Blocked or Inactive, and reports whether any
 * mount is blocked. Every other method indexes mvModuleInfo, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class WarbotWeaponController : MonoBehaviour {
	public GameObject LeftUp;
	public GameObject LeftCenter;
	public GameObject LeftDown;
	public GameObject RightUp;
	public GameObject RightCenter;
	public GameObject RightDown;
	public GameObject PrefabModuleInfo;
	private ModuleInfo _CurrentModule;
	private List<GameObject> mvBaseModuleInfo;
	/// <summary>
	/// Same order as mvBaseModuleInfo and EnumWeapon, six entries after Init.
	/// </summary>
	public List<ModuleInfo> mvModuleInfo;
	public Action<int,TargetModule, WarehouseItem> _OnClickGun;
	public Action<int> _OnDeleteGun;
	public NewHangar.HangarNewController HangarNewController;
	/// <summary>
	/// Index of the last accepted click; an Inactive mount does not change it.
	/// </summary>
	public int IndexWeaponToClick;

	public void Init(){
		mvBaseModuleInfo = new List<GameObject>();
		mvModuleInfo = new List<ModuleInfo>();
		mvBaseModuleInfo.Add(LeftUp);
		mvBaseModuleInfo.Add(LeftCenter);
		mvBaseModuleInfo.Add(LeftDown);
		mvBaseModuleInfo.Add(RightUp);
		mvBaseModuleInfo.Add(RightCenter);
		mvBaseModuleInfo.Add(RightDown);
		foreach(var module in mvBaseModuleInfo) {

			// Each instance is scaled to 0.6 and emptied with DestroyModule before it is listed.
			var exp = NGUITools.AddChild(module ,PrefabModuleInfo);
			exp.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
			exp.GetComponent<ModuleInfo>().DestroyModule();
			mvModuleInfo.Add(exp.GetComponent<ModuleInfo>());
			UIEventListener.Get(exp).onClick = OnClickDetail;
			exp.AddComponent<SoundButton>().nameSound = "1";
			
		}

	}

	private void OnClickDetail(GameObject go){
		// In the tutorial, index 2 (LeftDown) ignores clicks in the second tutorial or at the
		// Tutorial_2 key; index 5 (RightDown) does so in those cases only once CurrentTutorial has
		// reached HANGAR_3_SELECT_MODULE.
		if (Context.IsActiveTutorial) {
			if (mvModuleInfo[2].gameObject == go) {
				if (HangarNewController.IsSecondTutorial || Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)) {
					return;
				}
			}
			if (mvModuleInfo[5].gameObject == go) {
				if (HangarNewController.IsSecondTutorial || Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)) {
					if (Context.CurrentTutorial >= TutorialController.eTutorial.HANGAR_3_SELECT_MODULE) {
						return;
					}
				}
			}
		}
		
		_CurrentModule = go.GetComponent<ModuleInfo>();
		if(_CurrentModule.ModuleState == ModuleInfo.moduleState.Inactive){
			return;
		}

		IndexWeaponToClick = mvModuleInfo.FindIndex(g => g == go.GetComponent<ModuleInfo>());

		if (Context.IsActiveTutorial) {
			// Clicking a mount advances these two tutorial steps and restarts the controller's
			// Wait coroutine.
			if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_SELECT_WEAPON_SLOT) {
				Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_1_INSTAL_WEAPON;
				StartCoroutine(HangarNewController.Wait(0));
			}
			else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON) {
				Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON_AND_CLICK;
				StartCoroutine(HangarNewController.Wait(0));
			}
		}

		if(_OnClickGun != null){
			// Always reports TargetModule.Guns, with the mount's current item, which is null for
			// an empty mount.
			_OnClickGun(IndexWeaponToClick, TargetModule.Guns, _CurrentModule._module);
		}
	}
	
	private void OnDeleteDetail(DeleteItemFromDelta go){

		// Empty mounts ignore delete; otherwise the object returns to its local origin before the
		// index is reported.
		if(go.GetComponent<ModuleInfo>()._module == null){
			return;
		}
		
		var Index = mvModuleInfo.FindIndex(g => g == go.GetComponent<ModuleInfo>());
		
		go.transform.localPosition = new Vector3(0,0,0);
		if(_OnDeleteGun != null){
			_OnDeleteGun(Index);
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Clears only filled mounts; any DeleteItemFromDelta stays attached.
	/// </summary>
	public void Clear(){
		for (int i = 0; i < mvModuleInfo.Count; i++) {
			if(mvModuleInfo[i]._module != null){
				mvModuleInfo[i]._module = null;
				mvModuleInfo[i].DestroyModule();
			}
		}

	}
	
	public enum EnumWeapon {
		LeftUp,
		LeftCenter,
		LeftDown,
		RightUp,
		RightCenter,
		RightDown
	}

	/// <summary>
	/// A null gun leaves the mount unchanged; the item copies the gun's ids, its Tier value cast to
	/// int, and the gun itself.
	/// </summary>
	public void addInformation(EnumWeapon module, GunModuleInstance gun){

		if(gun == null){
			return;
		}
		var item = new WarehouseItem();
		item.Id = gun.Id;
		item.ModuleId = gun.ModuleId;
		item.Tier = (int)gun.Tier.Value;
		item.Instance = gun;
		
		mvModuleInfo[((int)module)].Init(item);


		if (gun != null) {
			if (Context.IsActiveTutorial) {
				// In the tutorial the delete component is added unless both IsSecondTutorial and
				// the Tutorial_2 key hold.
				if (!HangarNewController.IsSecondTutorial || !Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)) {
					AddDeleteComponent(mvModuleInfo[((int)module)].gameObject);
				}
			}
			else {
				AddDeleteComponent(mvModuleInfo[((int)module)].gameObject);
			}
		}
	}

	private void AddDeleteComponent(GameObject obj){
		// Adds at most one DeleteItemFromDelta per object.
		if(obj.GetComponent<DeleteItemFromDelta>() == null){
			var del = obj.AddComponent<DeleteItemFromDelta>();
			del.OnDeleteAction = OnDeleteDetail;
		}
	}

	/// <summary>
	/// Every call first resets all six mounts to Normal, so states never carry over between calls.
	/// A null item yields a null hand, making its three points unfixed. Returns true if any mount
	/// ends up blocked.
	/// </summary>
	public bool Check(WarehouseItem RightItem,WarehouseItem LeftItem){
		HandModuleInstance R = RightItem==null?null:(HandModuleInstance)RightItem.Instance;
		HandModuleInstance L = LeftItem==null?null:(HandModuleInstance)LeftItem.Instance;
		List<bool> Check = new List<bool>();
		
		mvModuleInfo[(int)EnumWeapon.RightCenter].SetState(ModuleInfo.moduleState.Normal);
		mvModuleInfo[(int)EnumWeapon.RightDown].SetState(ModuleInfo.moduleState.Normal);
		mvModuleInfo[(int)EnumWeapon.RightUp].SetState(ModuleInfo.moduleState.Normal);
		mvModuleInfo[(int)EnumWeapon.LeftUp].SetState(ModuleInfo.moduleState.Normal);
		mvModuleInfo[(int)EnumWeapon.LeftDown].SetState(ModuleInfo.moduleState.Normal);
		mvModuleInfo[(int)EnumWeapon.LeftCenter].SetState(ModuleInfo.moduleState.Normal);
		
		// Letters are matched case-insensitively, e.g. RightFixPositions "hd" fixes the up and
		// down mounts but not the centre.
		bool RightTopPoint 		= R!=null&&R.RightFixPositions.ToUpper().Contains("H");
		bool RightCenterPoint 	= R!=null&&R.RightFixPositions.ToUpper().Contains("F");
		bool RightDownPoint 	= R!=null&&R.RightFixPositions.ToUpper().Contains("D");
		Check.Add(CheckOnePoint(EnumWeapon.RightUp,R,RightTopPoint));
		Check.Add(CheckOnePoint(EnumWeapon.RightCenter,R,RightCenterPoint));
		Check.Add(CheckOnePoint(EnumWeapon.RightDown,R,RightDownPoint));

		bool LeftTopPoint 		= L!=null&&L.LeftFixPositions.ToUpper().Contains("O");
		bool LeftCenterPoint 	= L!=null&&L.LeftFixPositions.ToUpper().Contains("K");
		bool LeftDownPoint 	= L!=null&&L.LeftFixPositions.ToUpper().Contains("M");
		Check.Add(CheckOnePoint(EnumWeapon.LeftUp,L,LeftTopPoint));
		Check.Add(CheckOnePoint(EnumWeapon.LeftCenter,L,LeftDownPoint));
		Check.Add(CheckOnePoint(EnumWeapon.LeftDown,L,LeftCenterPoint));

		return Check.Any(b => b);
	}

	/// <summary>
	/// With a hand module: a filled unfixed mount is Blocked, and a filled fixed mount is Blocked
	/// when its tier exceeds the hand tier (tier 3 under a tier 2 hand). An empty unfixed mount
	/// turns Inactive; an empty fixed one stays Normal. Without a hand, filled mounts are Blocked
	/// and empty ones Inactive. Empty mounts lose their delete component.
	/// </summary>
	public bool CheckOnePoint(EnumWeapon target,HandModuleInstance instance, bool FixedPoint){
		bool Block = false;
		if(instance != null){
			if(mvModuleInfo[(int)target]._module != null && !FixedPoint){
				mvModuleInfo[(int)target].SetState(ModuleInfo.moduleState.Blocked);
				Block = true;
			}
			else if(mvModuleInfo[(int)target]._module != null && FixedPoint){
				if(mvModuleInfo[(int)target]._module.Tier > (int)instance.Tier.Value){
					mvModuleInfo[(int)target].SetState(ModuleInfo.moduleState.Blocked);
					Block = true;
				}
			}
			if(mvModuleInfo[(int)target]._module == null && !FixedPoint){
				mvModuleInfo[(int)target].SetState(ModuleInfo.moduleState.Inactive);
				Destroy(mvModuleInfo[(int)target].GetComponent<DeleteItemFromDelta>());
			}
			if(mvModuleInfo[(int)target]._module == null && FixedPoint){
				Destroy(mvModuleInfo[(int)target].GetComponent<DeleteItemFromDelta>());
			}

		}
		else {
			if(mvModuleInfo[(int)target]._module != null){
				mvModuleInfo[(int)target].SetState(ModuleInfo.moduleState.Blocked);
				Block = true;
			}
			if(mvModuleInfo[(int)target]._module == null){
				mvModuleInfo[(int)target].SetState(ModuleInfo.moduleState.Inactive);
				Destroy(mvModuleInfo[(int)target].GetComponent<DeleteItemFromDelta>());
			}
			if(mvModuleInfo[(int)target]._module == null && FixedPoint){
				Destroy(mvModuleInfo[(int)target].GetComponent<DeleteItemFromDelta>());
			}
		}
		return Block;
	}

}
