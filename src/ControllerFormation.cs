/*
 * Edits the order of the player's warbots on a fixed grid of ten hexagons. Awake builds the grid,
 * and Init loads the saved formation and marks the hexes that hold a warbot. Pressing a hex spawns
 * a copy that follows the drag while the nearest hex is highlighted; releasing swaps the two
 * hexes' state. Accept sends the pressed hexes back to FormationWarbots, and both Accept and
 * Cancel close the editor and fire OnExit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ControllerFormation : MonoBehaviour {


    public GameObject PrefabHex;
    public GameObject BasePointHex;
    public GameObject ButtonAccept;
    public GameObject ButtonCancel;
    public GameObject TopLeft;
    public GameObject BottomRight;
    /// <summary>
    /// The ten grid hexes; a hex's index here is the slot value stored in the formation.
    /// </summary>
    public List<HexControllerPrefab> mvHexs;
    HexControllerPrefab SaveHex;
    HexControllerPrefab DragingHex;
    HexControllerPrefab SelectedHex;
    bool IsDragging;
    Vector3 savePosition;
    /// <summary>
    /// Warbot names passed to Init; their count decides how many formation numbers are shown.
    /// </summary>
    List<string> mvWarbots;
    int CountWarbot;
    /// <summary>
    /// The formation as pairs of a number (Key) and a hex index (Value), kept sorted by Key.
    /// </summary>
    List<KeyValuePair<int, int>> mvFormation;
    /// <summary>
    /// Starts true and is set to false in Awake, so Init calls InitHex only once the hexes exist;
    /// if Init runs first, Awake applies the stored formation itself.
    /// </summary>
    bool isNotAwake = true;
	public System.Action OnExit;

	void Start () {
	
    }

    /// <summary>
    /// Lays out the ten hexes in rows of 3, 4 and 3. The middle row is shifted left by half a step,
    /// and each row is 148 units lower than the one above. For example, i = 4 gives x = -170 + 174
    /// - 87 = -83 and y = 190 - 148 = 42.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(ButtonAccept).onClick = OnClickAccept;
        UIEventListener.Get(ButtonCancel).onClick = OnClickCancel;

        Vector3 startPos = new Vector3(-170, 190, 0);
        Vector3 offsetPos = new Vector3(174, 148, 0);

        mvHexs = new List<HexControllerPrefab>();

        isNotAwake = false;
        for (int i = 0; i < 10; i++) {
            GameObject go = NGUITools.AddChild(BasePointHex, PrefabHex);
            float posX = startPos.x;
            float posY = startPos.y;

            if (i < 3)
            {
                posX += i * offsetPos.x;
            }
            else if(i >= 3 && i < 7)
            {
                posX += (i-3) * offsetPos.x;
                posX -= offsetPos.x/2;
                posY -= offsetPos.y;
            }
            else if(i >= 7 )
            {
                posX += (i - 7) * offsetPos.x;
                posY -= offsetPos.y*2;
            }

            go.transform.localPosition = new Vector3(posX, posY, 0);
            go.GetComponent<HexControllerPrefab>().SetVisibletapPoint(false);
            go.GetComponent<HexControllerPrefab>().SetPresed(false);

            mvHexs.Add(go.GetComponent<HexControllerPrefab>());

            UIEventListener.Get(go).onPress = OnClickFromHex;
            UIEventListener.Get(go).onDrag = OnDrag;
        }
        mvHexs[1].SetVisibletapPoint(true);

        InitHex(mvFormation);

    }
	public void Init(List<string> war)
    {
        mvWarbots = war;
        CountWarbot = mvWarbots.Count;
        mvFormation = Net.Galreto.Warbots.Context.ServiceGO.GetComponent<FormationWarbots>().GetFormation();

        // A formation with fewer than five entries is replaced by a default of numbers 1 to 5 on
        // hexes 3, 4, 5, 6 and 8.
        if (mvFormation == null || mvFormation.Count < 5)
        {
            mvFormation = new List<KeyValuePair<int, int>>();
            mvFormation.Add(new KeyValuePair<int, int>(1, 3));
            mvFormation.Add(new KeyValuePair<int, int>(2, 4));
            mvFormation.Add(new KeyValuePair<int, int>(3, 5));
            mvFormation.Add(new KeyValuePair<int, int>(4, 6));
            mvFormation.Add(new KeyValuePair<int, int>(5, 8));
        }

        mvFormation.Sort((emp1, emp2) => emp1.Key.CompareTo(emp2.Key));

        if (!isNotAwake){
            InitHex(mvFormation);
        }

    }
    
    /// <summary>
    /// Places each number on its hex and marks the hex pressed. Only the first CountWarbot entries
    /// in sorted order are visible; with 3 warbots, numbers 1 to 3 show and 4 and 5 stay pressed
    /// but hidden. Entries whose index falls outside the grid are skipped.
    /// </summary>
    void InitHex(List<KeyValuePair<int, int>> hexs)
    {
        if(hexs == null){
            return;
        }
 
        int count = 0;
        foreach (KeyValuePair<int, int> item in hexs)
        {
			if (item.Value >= mvHexs.Count)
			{
				continue;
			}
            mvHexs[item.Value].SetVisible(count < CountWarbot);
            mvHexs[item.Value].SetNumber(item.Key);
            mvHexs[item.Value].SetPresed(true);
            count++;
        }

    }

    /// <summary>
    /// On a press, a hex that passes ValidationOnPress is copied into a new dragged hex carrying
    /// its number and visibility, and the original is cleared. A release calls Drop. When
    /// validation fails, DragingHex stays unset, so drag and drop do nothing.
    /// </summary>
    void OnClickFromHex(GameObject go, bool state)
    {
        if (state)
        {
            SaveHex = GetHexPrefab(go, null);
            if (!SaveHex.ValidationOnPress())
            {
                return;
            }

            GameObject goDrag = NGUITools.AddChild(BasePointHex, PrefabHex);
            DragingHex = goDrag.GetComponent<HexControllerPrefab>();
            DragingHex.transform.localPosition = SaveHex.transform.localPosition;
            DragingHex.SetNumber(SaveHex._Number);
            DragingHex.SetVisible(SaveHex.IsVisible);
            DragingHex.SetPresed(true);
            SaveHex.SetPresed(false);
            savePosition = DragingHex.transform.localPosition;

        }
        else if(!state)
        {
			Drop();
        }
    }

	/// <summary>
	/// Swaps state between the source hex and the drop target: the source takes the target's former
	/// state and the target takes the dragged state. With no target, the source is its own target
	/// and gets the dragged state back. The target's values are read before the source is written,
	/// which matters when the two are different hexes.
	/// </summary>
	void Drop()
	{
		if (DragingHex == null)
		{
			return;
		}

		if (SelectedHex == null)
		{
			SelectedHex = SaveHex;
		}

		bool saveIsPress = SelectedHex.IsPress;
		int saveNumber = SelectedHex._Number;
		bool saveIsVisible = SelectedHex.IsVisible;

		bool dragIsPress = DragingHex.IsPress;
		int dragNumber = DragingHex._Number;
		bool dragIsVisible = DragingHex.IsVisible;
		
		SaveHex.SetVisible(saveIsVisible);
		SaveHex.SetNumber(saveNumber);
		SaveHex.SetPresed(saveIsPress);
		
		SelectedHex.SetVisible(dragIsVisible);
		SelectedHex.SetNumber(dragNumber);
		SelectedHex.SetPresed(dragIsPress);
		
		NGUITools.Destroy(DragingHex.gameObject);
		DragingHex = null;
		SelectedHex = null;
		SaveHex = null;
	}


    void OnDrag(GameObject go, Vector2 delta)
    {
        if (DragingHex == null)
        {
            return;
        }
        Vector3 pos = DragingHex.transform.localPosition;

        // Converts screen pixels to UI units against a 1220-unit reference height; on a 610-pixel
        // screen the factor is 2, so a 10-pixel drag moves the hex 20 units.
        float _mDragFactorX = 1220f / Screen.height;


        pos.x += delta.x * _mDragFactorX;
        pos.y += delta.y * _mDragFactorX;

        DragingHex.transform.localPosition = pos;

        HexControllerPrefab selHex = GetHexPrefab(DragingHex.gameObject, DragingHex.gameObject);
        if (selHex != SelectedHex)
        {
            if (SelectedHex != null)
            {
                SelectedHex.SetSelect(false);
            }
            SelectedHex = selHex;
            SelectedHex.SetSelect(true);
        }

    }



    /// <summary>
    /// Returns the hex whose panel-offset position is nearest the last touch, scaled by the root's
    /// pixel adjustment. Only a strictly closer hex replaces the current pick, so ties keep the
    /// earlier index.
    /// </summary>
    public HexControllerPrefab GetHexPrefab(GameObject go, GameObject cancelGameObject)
    {
        Vector2 touchPos = UICamera.lastTouchPosition * UIRoot.GetPixelSizeAdjustment(base.gameObject);
        
        HexControllerPrefab select = mvHexs[0];
        Vector3 selectPos = GetPositionHex(select.transform.localPosition);
        for (int i = 0; i < mvHexs.Count; i++) {

            Vector3 pos = GetPositionHex(mvHexs[i].transform.localPosition);

            float cur = Vector3.Distance(touchPos, pos);
            float min = Vector3.Distance(selectPos, touchPos);
            
            if (min > cur)
            {
                select = mvHexs[i];
                selectPos = pos;
            }
        }

        return select;
    }

    /// <summary>
    /// Moves a hex's local position by half the panel's width and height, taken from its corner
    /// markers. With TopLeft (-400, 300) and BottomRight (400, -300), the hex at (0, 0) maps to
    /// (400, 300), so it can be compared with touch positions.
    /// </summary>
    public Vector3 GetPositionHex(Vector3 positionHex )
    {
        float weightPanel = System.Math.Abs(TopLeft.transform.localPosition.x) + BottomRight.transform.localPosition.x;
        float hightPanel = System.Math.Abs(BottomRight.transform.localPosition.y) + TopLeft.transform.localPosition.y;

        weightPanel /= 2;
        hightPanel /= 2;

        positionHex.x += weightPanel;
        positionHex.y += hightPanel;
       
        return positionHex;
    }


    /// <summary>
    /// Collects every pressed hex as a (number, index) pair, the same shape Init reads, then saves
    /// it and sends it with the warbot names. A mission id of 0 only logs an error, and sending
    /// still goes ahead.
    /// </summary>
    void OnClickAccept(GameObject go)
    {
        List<KeyValuePair<int, int>> save = new List<KeyValuePair<int, int>>();

        for (int i = 0; i < mvHexs.Count; i++) {
            if (mvHexs[i].IsPress)
            {
                save.Add(new KeyValuePair<int, int>(mvHexs[i]._Number, i));
            }
        }

        var connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        long missionId = connection.MissionService.GetMissionId();

        if (missionId == 0)
        {
            Debug.LogError("Mission ID not Init");
        }
        Net.Galreto.Warbots.Context.ServiceGO.GetComponent<FormationWarbots>().SaveFormation(save);

        Net.Galreto.Warbots.Context.ServiceGO.GetComponent<FormationWarbots>().SendServerFormation(missionId, mvWarbots);

		OnClickCancel(null);
    }

    void OnClickCancel(GameObject go)
    {
        gameObject.SetActive(false);
        if (OnExit != null)
		{
			OnExit();
        }

    }
	// Update is called once per frame
	void Update () {

   
    }
}
