/*
 * Modal dialog that shows a box's unlock cost and passes the unlock click to the action supplied
 * by the caller. Cancel and Close only hide it, and a successful unlock leaves hiding to the
 * caller, as TransitStorageController.UnlockDone does.
 */
using System;
using UnityEngine;
using Net.Galreto.Warbots;

public class UnlockBoxDialog : MonoBehaviour
{
    public GameObject Mask;
    public GameObject CancelButton;
    public GameObject UnlockBoxButton;
    public GameObject CloseButton;

    public UILabel Value;

    Action OnActionUnlock;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(bool Isshow)
    {
        NGUITools.SetActive(this.gameObject, Isshow);
        NGUITools.SetActive(Mask, Isshow);

    }


    /// <summary>
    /// Shows the dialog and mask, binds the buttons again, and replaces any earlier unlock action.
    /// </summary>
    public void Init(long value, Action onActionUnlock)
    {

        Show(true);
        UIEventListener.Get(CancelButton).onClick = OnClickCancelButton;
        UIEventListener.Get(UnlockBoxButton).onClick = OnClickUnlockBoxButton;
        UIEventListener.Get(CloseButton).onClick = OnClickCloseButton;

        Value.text = "" + value;

        OnActionUnlock = onActionUnlock;
    }

    /// <summary>
    /// A null action makes the unlock button do nothing.
    /// </summary>
    void OnClickUnlockBoxButton(GameObject go)
    {
        if (OnActionUnlock != null)
        {
            OnActionUnlock();
        }
    }

    void OnClickCancelButton(GameObject go)
    {
        Show(false);
    }

    void OnClickCloseButton(GameObject go)
    {
        Show(false);
    }
}
