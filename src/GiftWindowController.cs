/*
 * Shows a daily-bonus window with one gift tile per configured day, in day order, and marks the
 * days already reached. ShowWindow hides the scene behind through SaveSceneName, turns on ZBox and
 * this window, then rebuilds the tiles. HideWindow does the reverse, and the exit button's click
 * leads to it.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

public class GiftWindowController : MonoBehaviour {
    public GameObject Base;

    public GameObject GiftPrefabController;

    public GameObject ExitButton;

    private List<GiftPrefabController> mvGifts;

    public GameObject ZBox;

	// Use this for initialization
	void Awake () {
        UIEventListener.Get(ExitButton).onClick = OnClickCloseWindow;
	}

    private void OnClickCloseWindow(GameObject go) {
        HideWindow();
    }

    private void Init(int completeBonus) {
        List<StaticPropertiesItem.DailyBonusProperty> propertiesItems = StaticPropertiesItem.GetAllDailyProperty();
        propertiesItems.Sort(delegate(StaticPropertiesItem.DailyBonusProperty f1, StaticPropertiesItem.DailyBonusProperty f2) {
            return f1.NDay.CompareTo(f2.NDay);
        });
        int complete = completeBonus;
        // Tiles from an earlier showing are destroyed first, so repeated ShowWindow calls do not
        // stack duplicates.
        if (mvGifts != null) {
            foreach (GiftPrefabController old in mvGifts) {
                if (old != null) Destroy(old.gameObject);
            }
        }
        mvGifts = new List<GiftPrefabController>();

        for (int i = 0; i < propertiesItems.Count; i++) {
            GameObject giftobj = Instantiate(GiftPrefabController, Vector3.zero, Quaternion.identity) as GameObject;

            giftobj.transform.parent = Base.transform;
            giftobj.transform.localScale = new Vector3(0.85f, 0.85f, 1);
            // Grid of seven tiles per row, spaced 110.5 apart; for example i = 8 gives column 1,
            // row 1, at (400.5, -190.5).
            giftobj.transform.localPosition = new Vector3(290 + (i % 7) * 110.5f, -80 + (i / 7) * -110.5f, 0);
            
            GiftPrefabController gift = giftobj.GetComponent<GiftPrefabController>();
            mvGifts.Add(gift);
            int image = -1;
            int count = -1;

            // The first match decides: Prem gives image 3 with count -1; otherwise the first
            // positive of Gold, Ore or Gas gives image 0, 1 or 2 with that amount; with none, both
            // stay -1.
            if (propertiesItems[i].Prem) {
                image = 3;
            } else if (propertiesItems[i].Gold > 0) {
                image = 0;
                count = propertiesItems[i].Gold;
            } else if (propertiesItems[i].Ore > 0) {
                image = 1;
                count = propertiesItems[i].Ore;
            } else if (propertiesItems[i].Gas > 0) {
                image = 2;
                count = propertiesItems[i].Gas;
            }
            // complete counts from 1: with complete = 3, indices 0 and 1 get true and index 2 gets
            // GiftComplete; with 0, no tile is marked.
            gift.Init(propertiesItems[i].NDay, image, count, i < complete - 1);
            if (i == (complete-1)) {
                gift.GiftComplete();
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Показать окно с подарками
    /// </summary>
    public void ShowWindow(int daily) {
        if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<SaveSceneName>() != null) {
            Context.ServiceGO.GetComponent<SaveSceneName>().HideScene();
        }
        ZBox.SetActive(true);
        gameObject.SetActive(true);
        Init(daily);
    }

    /// <summary>
    /// Скрыть окно с подаркаими
    /// </summary>
    public void HideWindow() {
        if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<SaveSceneName>() != null)
        {
            Context.ServiceGO.GetComponent<SaveSceneName>().ShowScene();
        }
        gameObject.SetActive(false);
        ZBox.SetActive(false);
    }
}
