/*
 * Drives the danger-type and task checkboxes of a panel and passes their clicks to
 * CreateScene.Instance. Start wires each danger checkbox and each TaskTable child, and indexes
 * tasks by their Id. Callers then push state back in: SetListDangerTypes and SetListTask choose
 * which checkboxes are shown, the SetCurrnet methods tick the current choice, and SetStateAwacs
 * ends the wait begun by an AWACS button click. Danger checkboxes carry their priority slot in
 * their names, "DType" plus one digit.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

public class AwacsManagement : MonoBehaviour 
{
    public UITable PriorityTable;
    public UITable TaskTable;
	private Transform _transPriority;
	private Transform _transTask;
    public GameObject[] DangerTypes;
    public UICheckbox AwacsStateBtn;
	
	/// <summary>
	/// Task checkboxes keyed by their WBUICheckboxTask Id. Dictionary.Add throws if two TaskTable
	/// children share an Id.
	/// </summary>
	private Dictionary<byte, GameObject> Tasks = new Dictionary<byte, GameObject>();
	
	/// <summary>
	/// Set by a button click and cleared by the next SetStateAwacs call.
	/// </summary>
	private bool _waitChangeAwacs;
	
	void Start () 
	{
		if(AwacsStateBtn != null)
			UIEventListener.Get(AwacsStateBtn.gameObject).onClick = OnClickAwacs;
	
		// Every entry in DangerTypes must carry a WBUICheckboxTask, or GetComponent returns null
		// and this throws.
		foreach(var go in DangerTypes)
		{
			go.GetComponent<WBUICheckboxTask>().OnClickHandle = OnClickDangerType;
			go.GetComponent<WBUICheckboxTask>().Init();
		}
		
		if(TaskTable != null)
		{
			_transTask = TaskTable.transform;
			for(var i = 0; i < _transTask.childCount; i++)
			{
				var go = _transTask.GetChild(i).gameObject;
				go.GetComponent<WBUICheckboxTask>().OnClickHandle = OnClickTask;
				Tasks.Add(go.GetComponent<WBUICheckboxTask>().Id, go);
			}
		}
	}
	
	private void OnClickDangerType(byte id) 
	{
		CreateScene.Instance.SetDangerType(id);
	}
	
	private void OnClickTask(byte id)
	{
		CreateScene.Instance.ChangeTask(id);
	}

    public void Update()
    {
    }

	public void SetListDangerTypes(HashSet<DangerType?> listDangerType)
    {
		// Indexed by checkbox Id, so every danger Id must be below 6.
		bool []isNeedActive = new bool[6];
		
		int cntActive=0;
		
		foreach (var go in DangerTypes)
        {
			if(go.activeSelf)
			{
				isNeedActive[go.GetComponent<WBUICheckboxTask>().Id] = true;
				cntActive++;
			}
		}
		
		// Hides shown checkboxes whose Id is not in the set and strips their slot digit.
		foreach (var go in DangerTypes)
        {
			if(go.activeSelf)
			{
				bool state = false;
	
	            foreach (var el in listDangerType)
	            {
	                if (go.GetComponent<WBUICheckboxTask>().Id == (byte)el)
	                {
	                    state = true;
	                }
	            }
				
				if(!state)
				{
					cntActive--;
					isNeedActive[go.GetComponent<WBUICheckboxTask>().Id] = false;
					go.SetActive(state);
					go.name = "DType";
				}
			}
		}
		
		
		Dictionary<int, GameObject> currentActivePriority = new Dictionary<int, GameObject>();
		
		// Reads the digit after "DType" (index 5), so each shown checkbox needs such a digit. A
		// repeated digit makes Add throw.
		foreach (var go in DangerTypes)
        {
			if(go.activeSelf)
				currentActivePriority.Add(int.Parse(go.name.Substring(5, 1)), go);
		}
		
		for(int i=0;i<cntActive;i++)
		{
			int min=10;
			
			foreach(var key in currentActivePriority.Keys)
				if(key<min)
					min = key;
			
			// Renumbers the survivors from 0 in their old order. For example, shown DType0, DType2
			// and DType3 become DType0, DType1 and DType2. The start value of 10 covers digits 0
			// to 9.
			currentActivePriority[min].name = "DType"+i;
			currentActivePriority.Remove(min);
		}
		
		// Shows hidden checkboxes that are now in the set and gives them the next free slots after
		// the survivors.
		foreach (var go in DangerTypes)
        {
			if(!go.activeSelf)
			{
				bool state = false;
	
	            foreach (var el in listDangerType)
	            {
	                if (go.GetComponent<WBUICheckboxTask>().Id == (byte)el)
	                {
	                    state = true;
	                }
	            }
				
				if(state)
				{
					cntActive++;
					isNeedActive[go.GetComponent<WBUICheckboxTask>().Id] = true;
					go.SetActive(state);
					go.name = "DType"+(cntActive-1);
				}
			}
		}
		
		PriorityTable.Reposition();
    }
	
	public void SetListTask(byte[] listTask)
    {
        // Shows only the tasks whose Id appears in listTask. Ids in listTask with no checkbox are
        // ignored.
        foreach (var t in Tasks)
        {
            bool state = false;

            foreach (var el in listTask)
            {
                if (t.Key == el)
                {
                    state = true;
                }
            }
			
			t.Value.SetActive(state);
        }

		TaskTable.Reposition();
    }
	
	public void SetCurrnetDangerType(DangerType? currentDangerType)
    {
        // A null value unticks every danger checkbox. Otherwise it only ticks the matching shown
        // one and leaves the others as they are.
        if (currentDangerType != null)
        {
            foreach (var go in DangerTypes)
            {
                if (go.GetComponent<WBUICheckboxTask>().Id == (byte)currentDangerType)
                {
					if(go!=null && go.activeSelf)
					{
                    	go.GetComponent<WBUICheckboxTask>().isChecked = true;
					}
                }
            }
        }
        else
        {
            foreach (var go in DangerTypes)
            {
				if(go!=null)
                	go.GetComponent<WBUICheckboxTask>().isChecked = false;
            }
        }
    }
	
    public void SetCurrnetTask(byte currentTask)
    {
		GameObject ob;
		// Leaves ob null when currentTask has no checkbox, so unknown Ids do nothing. Hidden tasks
		// are not ticked, and no task is ever unticked here.
		Tasks.TryGetValue(currentTask, out ob);
		
        if (ob != null)
        {
                    if (ob.activeSelf)
                    {
                        ob.GetComponent<WBUICheckboxTask>().isChecked = true;
                    }
        }
    }

	//-------AwacsState-START---------
	private void OnClickAwacs(GameObject ignore) 
	{
		_waitChangeAwacs = true;
	}
	
	public void SetStateAwacs(byte state)
	{
		_waitChangeAwacs = false;
		
		var currentState = (AwacsState) state;
		
		switch( currentState )
		{
			case AwacsState.ОЖИДАНИЕ_СНЯТИЯ_С_ПАУЗЫ:
			{
				break;	
			}
		}
	}
	//-------AwacsState-FINISH---------
}
