/*
 * Drives a modal panel that asks for a robot name, used both for creating and for renaming a
 * robot. Show sets the localized title, stores the accept callback, prefills the input with the
 * first free name of the form nickname-N, wires the three buttons and activates the panel and its
 * mask. Accept validates the text and hands it to the callback before hiding, while Cancel and
 * Close only hide. Show overwrites the input, so SetText has effect only after Show.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

namespace NewHangar
{
    /// <summary>
    /// Контроллер окна подтверждения создания нового робота
    /// </summary>
    public class ConfirmNewWarbotPanelController : MonoBehaviour
    {
        /// <summary>
        /// Chooses only the panel title; both states share the same naming and accept flow.
        /// </summary>
        public enum stateWarbotName
        {
            NewWarbot,
            NewNameWarbot,
        }

        public UILabel Title;
        public UIInput Input;
        public GameObject Mask;
        public GameObject Accept;
        public GameObject Cancel;
        public GameObject Close;

        /// <summary>
        /// Replaced on every Show. The button handlers are assigned with = rather than added, so
        /// repeated Show calls do not stack handlers.
        /// </summary>
        private Action<string> _onAccept;
        /// <summary>
        /// Установить текст в поле ввода
        /// </summary>
        /// <param name="text">текст</param>
        public void SetText(string text)
        {
            Input.text = text;
        }
       
        public void Show(stateWarbotName stateWarbotName, List<string> mvWarbotsName, Action<string> onAccept)
        {
            if (stateWarbotName == stateWarbotName.NewNameWarbot)
            {
                Title.text = Localization.Localize("RENAME_WARBOT");
            }
            else if (stateWarbotName == stateWarbotName.NewWarbot)
            {
                Title.text = Localization.Localize("CREATE_NEW_WARBOT");
            }
            _onAccept = onAccept;
            Input.text = GenerationNewNameWarbots(mvWarbotsName);
            UIEventListener.Get(Accept).onClick = (GameObject go) =>
            {
                OnAcceptClicked(Input.text);
            };
            UIEventListener.Get(Cancel).onClick = (GameObject go) =>
            {
                Hide();
            };
            UIEventListener.Get(Close).onClick = (obj) =>
            {
                Hide();
            };     
            NGUITools.SetActive(gameObject, true);
            NGUITools.SetActive(Mask, true);
        }
      
        /// <summary>
        /// Tries nickname-1, nickname-2 and so on, and returns the first candidate not equal
        /// (case-sensitively) to any existing name. Example: nickname Ann with existing Ann-1 and
        /// Ann-2 yields Ann-3. The loop ends because a finite list cannot contain every counter
        /// value.
        /// </summary>
        private string GenerationNewNameWarbots(List<string> warbotsName)
        {
            string nickName = PlayerContext.Account.NickName;
            string result = string.Empty;
            int count = 0;
            while (true)
            {
                count++;
                result = nickName + "-" + count;
                var isFind = false;
                foreach (var name in warbotsName)
                {
                    if (name.Equals(result))
                    {
                        isFind = true;
                        break;
                    }
                }
                if (!isFind)
                {
                    break;
                }
            }
            return result;
        }

        private void OnAcceptClicked(string text)
        {
            // Text containing #, $ or @ is rejected silently: the panel stays open and the
            // callback is not called.
            var notSupportedSymbols = "#$@";
            foreach (char unused in text)
            {
                if (notSupportedSymbols.Contains(unused.ToString())){
                    return;
                }
            }
           
            // Empty text is likewise rejected without closing the panel.
            if (string.IsNullOrEmpty(text) || text.Length < 1) {
                return;
            }
            if (_onAccept != null) {
                _onAccept(text);
            }
            Hide();
        }

        private void Hide()
        {
            Input.text = string.Empty;
            NGUITools.SetActive(gameObject, false);
            NGUITools.SetActive(Mask, false);
        }
    }
}
