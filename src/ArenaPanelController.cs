/*
 * Connects the PvPManager found on Context.ServiceGO to an accept/reject dialog. Start registers
 * the show and delete callbacks with the manager and routes dialog button presses back to its
 * AcceptPVP and RejectPVP. The manager then drives the panel: each OnShowWindow call creates a
 * dialog under Base, and each OnDeleteWindow call retires it. UpdateTime calls ActiveWindow once,
 * on its first tick.
 */
using UnityEngine;
using Net.Galreto.Warbots;

public class ArenaPanelController : MonoBehaviour {

	public GameObject Base;
	public PrefabAcceptDialogController PrefabAcceptDialog;

	private bool IsActive;
	public GameObject Dialog;
	public GameObject DeleteDialog;

	/// <summary>
	/// Invite passed to the most recent OnShowWindow call.
	/// </summary>
	private InviteToParty CurParty;
	private InviteToParty DelParty;

	void Start()
	{
		Context.ServiceGO.GetComponent<PvPManager>().OnShowWindow = OnShowWindow;
		Context.ServiceGO.GetComponent<PvPManager>().OnDeleteWindow = OnDeleteWindow;
		OnActionAccept = Context.ServiceGO.GetComponent<PvPManager>().AcceptPVP;
		OnActionReject = Context.ServiceGO.GetComponent<PvPManager>().RejectPVP;
		InvokeRepeating ("UpdateTime", 0f, 0.5f);
	}

	private void OnShowWindow(InviteToParty inviteToParty, PvPManager.StatePvPManager typeDialog)
	{
		// Manager states other than the three below keep None, and a dialog is still created with
		// that type.
		var type = PrefabAcceptDialogController.TypeDialog.None;

		switch(typeDialog)
		{
		case PvPManager.StatePvPManager.Search:
			type = PrefabAcceptDialogController.TypeDialog.Search;
			break;
		case PvPManager.StatePvPManager.FindAndAccept:
			type = PrefabAcceptDialogController.TypeDialog.Accept;
			break;
		case PvPManager.StatePvPManager.WaitAllUser:
			type = PrefabAcceptDialogController.TypeDialog.Wait;
			break;
		}

		// Every call instantiates a fresh dialog from the prefab, and Dialog then refers only to
		// the newest one.
		Dialog = NGUITools.AddChild(Base, PrefabAcceptDialog.gameObject);
		Dialog.GetComponent<PrefabAcceptDialogController>().Init(type, 0);

		Dialog.GetComponent<PrefabAcceptDialogController>().Down();

		// Only the Accept dialog receives the invite's party details.
		if(type == PrefabAcceptDialogController.TypeDialog.Accept)
		{
			Dialog.GetComponent<PrefabAcceptDialogController>().SetParty(inviteToParty);
		}

		Dialog.GetComponent<PrefabAcceptDialogController>().OnAccept = OnAccept;
		Dialog.GetComponent<PrefabAcceptDialogController>().OnReject = OnReject;
		CurParty = inviteToParty;
	}

	private void OnDeleteWindow()
	{
		Debug.Log(Dialog);
		if(Dialog != null)
			Dialog.GetComponent<PrefabAcceptDialogController>().Up();
		// One retired dialog is kept for each close: it plays Up now and is destroyed on the next
		// call. So after two closes the first dialog has been destroyed and the second remains.
		if(DeleteDialog != null)
			Destroy(DeleteDialog);
		DeleteDialog = Dialog;
		Dialog = null;
	}

	void UpdateTime()
	{
		// The first tick runs at time 0, and the flag makes later ticks every 0.5 seconds do
		// nothing.
		if(!IsActive)
		{
			Context.ServiceGO.GetComponent<PvPManager>().ActiveWindow();
			IsActive = true;
		}
	}

	private System.Action OnActionReject;
	private System.Action OnActionAccept;

	private void OnReject()
	{
		// The delegate is null until Start has copied it from the manager.
		if(OnActionReject != null)
			OnActionReject();
	}

	private void OnAccept()
	{
		if(OnActionAccept != null)
			OnActionAccept();
	}
}
