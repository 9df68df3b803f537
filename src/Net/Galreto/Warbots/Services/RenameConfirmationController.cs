using System;
using UnityEngine;

namespace Net.Galreto.Warbots.Services
{
    /// <summary>
    /// The constructor's rename dialog: the input starts with the current name, Accept hands the
    /// new name to the caller. An empty name, or one with #, $ or @, is not accepted and the dialog
    /// stays open, as in the hangar's ConfirmNewWarbotPanelController.
    /// </summary>
    public class RenameConfirmationController : MonoBehaviour
    {
        public UILabel Title;
        public UIInput Input;
        public GameObject Accept;
        public GameObject Cancel;
        public GameObject Close;

        private Action<string> _onConfirm;

        public void Show(string currentName, Action<string> onConfirm)
        {
            _onConfirm = onConfirm;
            Title.text = Localization.Localize("RENAME_WARBOT");
            Input.text = currentName;
            UIEventListener.Get(Accept).onClick = go => OnAcceptClicked(Input.text.Trim());
            UIEventListener.Get(Cancel).onClick = go => Hide();
            UIEventListener.Get(Close).onClick = go => Hide();
            NGUITools.SetActive(gameObject, true);
        }

        private void OnAcceptClicked(string text)
        {
            if (text.Length == 0 || text.IndexOfAny(new[] { '#', '$', '@' }) >= 0)
            {
                return;
            }
            Hide();
            if (_onConfirm != null)
            {
                _onConfirm(text);
            }
        }

        private void Hide()
        {
            Input.text = string.Empty;
            NGUITools.SetActive(gameObject, false);
        }
    }
}
