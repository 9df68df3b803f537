/*
 * Builds the hangar list of warbot slots for the logged-in game connection. Start gets the hangar
 * service and calls UpdateWarbots, which clears the slots and asks the service for hangar info.
 * The HangarInfo callback then adds a buy slot, empty slots for unused capacity and the warbot
 * slots, records warbot names and fires OnUpdateComplete. Slot clicks pass through tutorial gates
 * before reaching the public callbacks other code assigns. UpdateWarbots relies on _hangar, so
 * Start must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Model;

public class WarbotListController : MonoBehaviour
{
	// this field need to set in prefab (for server slot (defiene addslot(gameobject)))
	public NewHangar.HangarSlots WarbotSlots;
	/// <summary>
	/// Generated buy and empty slots are created as children of this table and also registered with
	/// WarbotSlots.
	/// </summary>
	public UITable Container;
	public GameObject EmptySlotPrefab;
	public GameObject BuySlotPrefab;
	// This fields need to set in scene (for serve empty and buy slots action)
	public GameObject Background;
	private Connection _conn;
	private HangarService _hangar;


	public Action<GameObject> _OnBuySlotClicked;
	public Action<NewHangar.HangarSlot> _OnWarbotSelected;
	public Action<GameObject> _OnEmptySlotClicked;
	public Action<NewHangar.HangarSlot> _OnDoubleClickWarbotSlot;
	public Action OnUpdateComplete;

	public List<string> mvWarbotsName;

	void OnDestroy()
	{
		if(_hangar != null) {
			_hangar.Clear();
			_hangar = null;
		}
		if (_conn != null) {
			_conn = null;
		}
	}

	void Start ()
	{
		_conn = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		// Without a logged-in connection Start throws, so no slots are ever built.
		if(!_conn.IsLogined) {
			throw new SystemException("not login");
		}

		_hangar = _conn.HangarService;

		UpdateWarbots(OnUpdateComplete);
	}

	void OnUpdateWarbotInfo(int countSlots, List<KeyValuePair<Warbot, WarbotInfo>> warbots)
	{
	}

	void Update ()
	{
	
	}

	public void UpdateWarbots(Action updateComplete)
	{
		// Kept in the field because HangarInfo runs later as a callback and reads it from there.
		OnUpdateComplete = updateComplete;
		WarbotSlots.Clear();
		if(mvWarbotsName != null){
			mvWarbotsName.Clear();
		}
		mvWarbotsName = new List<string>();
		// The result arrives through HangarInfo.
		_hangar.GetHangarInfo(HangarInfo);
	}

	private void HangarInfo(int countSlots, List<Warbot> warbots, List<WarbotInfo> warbotInfos)
	{
		// Unused capacity, e.g. 5 slots with 3 warbots gives 2 empty slots; a negative count makes
		// Init add nothing.
		int count = countSlots - warbots.Count;

		// Outside the tutorial exactly one buy slot, named "Z #0", is added.
		if (!Context.IsActiveTutorial) {
			Init(1, BuySlotPrefab, OnBuySlotClicked, "Z");
		}

		// At the Tutorial_3 key one empty slot is added only while there is at most one warbot; at
		// Tutorial_2 none; at any other step all unused capacity.
		if (Context.IsActiveTutorial) {
			if (Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_3)) {
				if ((warbots.Count <= 1)) {
					Init(1, EmptySlotPrefab, OnEmptySlotClicked, "E");
				}
			}
			else if (!Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)) {
				Init(count, EmptySlotPrefab, OnEmptySlotClicked, "E");
			}
		}
		else {
			Init(count, EmptySlotPrefab, OnEmptySlotClicked, "E");
		}

		WarbotSlots.Init(warbots, Container, OnWarbotSelected);
		WarbotSlots.UpdateInfo(warbotInfos);

		// Names follow the order of warbotInfos.
		foreach (var itm in warbotInfos) {
			mvWarbotsName.Add(itm.Name);
		}

		// Fires only after all slots and names are in place.
		if(OnUpdateComplete != null) {
			OnUpdateComplete();
		}
	}

	/// <summary>
	/// Slot names are "&lt;prefix&gt; #&lt;i&gt;" with i restarting at 0 on each call, so a later
	/// AddOneSlotWarbot gives a second "E #0"; repositionNow asks the table to lay its children out
	/// again.
	/// </summary>
	public void Init(int count, GameObject slotPrefab, Action<GameObject> onClickAction, string namePrefix)
	{
		for(int i = 0; i < count; ++i) {
			var newSlotGO = NGUITools.AddChild(Container.gameObject, slotPrefab);
			newSlotGO.name = string.Format("{0} #{1}", namePrefix, i);
			UIEventListener.Get(newSlotGO).onClick = delegate(GameObject obj)
				{
					onClickAction(obj);
				};
			WarbotSlots.AddSlots(newSlotGO);
		}
		Container.repositionNow = true;
	}


	public void OnBuySlot(bool IsConfirm, GameObject selectedSlot){
		// A declined purchase leaves the buy slot and slot count unchanged.
		if(IsConfirm){
			Destroy(selectedSlot);
			AddOneSlotWarbot();	
		}
	}

	// Увеличение доступных слотов происходит на клиенте
	public void AddOneSlotWarbot(){
		Init(1, EmptySlotPrefab, OnEmptySlotClicked, "E");
	}

	private void OnBuySlotClicked(GameObject go) {
		if (Context.IsActiveTutorial) {

			var count = 0;

			// Counts children whose names contain neither "Z" nor "E", which excludes every slot
			// Init creates.
			for (int i = 0; i < Container.gameObject.transform.childCount; i++) {
				string objName = Container.gameObject.transform.GetChild(i).gameObject.name;

				if (!objName.Contains("Z") && !objName.Contains("E")) {
					count++;
				}
			}
			// During the tutorial more than one such child, or the Tutorial_2 key, swallows the
			// click.
			if (count > 1) {
				return;
			}
			if (Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)) {
				return;
			}
		}


		if(_OnBuySlotClicked != null) {
			_OnBuySlotClicked(go);
		}
	}

	private void OnWarbotSelected(NewHangar.HangarSlot slot){
		if (Context.IsActiveTutorial) {
			// At Tutorial_3 only the warbot named by GetNameSecondWarbot can be selected; any
			// other slot is deactivated and not forwarded.
			if (Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_3)) {
				var name = Context.ServiceGO.GetComponent<TutorialController>().GetNameSecondWarbot();
				if (slot.Warbot.Name != name) {
					slot.GetComponent<NewHangar.HangarSlot>().Active = false;
					return;
				}
			}
		}

		if(_OnWarbotSelected != null) {
			_OnWarbotSelected(slot);
		}
	}

	/// <summary>
	/// Same child count as the buy click, but here the tutorial lets the click through only at the
	/// Tutorial_3 key.
	/// </summary>
	private void OnEmptySlotClicked(GameObject go) {
		if (Context.IsActiveTutorial) {
			var count = 0;

			for (int i = 0; i < Container.gameObject.transform.childCount; i++) {
				string objName = Container.gameObject.transform.GetChild(i).gameObject.name;

				if (!objName.Contains("Z") && !objName.Contains("E")) {
					count++;
				}
			}

			if (count > 1) {
				return;
			}
			if (!Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_3)) {
				return;
			}
		}

		if(_OnEmptySlotClicked != null) {
			_OnEmptySlotClicked(go);
		}
	}

	public void ClearAllSlots()
	{
	}

	public void Show(bool show) {
		// Only the Background object is toggled.
		WARTools.SetActive(Background, show);
	}
}
