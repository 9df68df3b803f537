using System;
using UnityEngine;

namespace NewHangar
{
    /// <summary>
    /// A tab button of the hangar constructor window. A click reports its tab to the window; the
    /// selected tab is drawn at full colour, the others dimmed.
    /// </summary>
    public class HangarTabConstructorController : MonoBehaviour
    {
        // The values index HangarWindowConstructorController.TabButtons.
        public enum enumTab
        {
            DETAIL = 0,
            WEAPON = 1,
            ITTERNAL_MODULE = 2
        }

        public enumTab Tab;
        public UISprite Background;

        public Action<enumTab> OnClicked;

        private void OnClick()
        {
            if (OnClicked != null)
            {
                OnClicked(Tab);
            }
        }

        public void SetSelected(bool selected)
        {
            if (Background != null)
            {
                Background.color = selected ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f);
            }
        }
    }
}
