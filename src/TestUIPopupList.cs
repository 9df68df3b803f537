/*
 * Fills the assigned WBUIPopupList with five fixed sample strings at start and selects the first
 * one, as a manual test of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestUIPopupList : MonoBehaviour {
    public WBUIPopupList PopupList;


	// Use this for initialization
	void Start () {
	    List<string> items = new List<string>();
        items.Add("1 +++ ");
        items.Add("2 +++ ");
        items.Add("3 +++ ");
        items.Add("4 +++ ");
        items.Add("5 +++ ");
        PopupList.Items = items;
        PopupList.Selection = items[0];
	}
}
