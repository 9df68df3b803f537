/*
 * Shows or hides the label and background of a left-side research window through
 * NGUITools.SetActive. Hide and View leave the button as it is.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchLeftWindowController : MonoBehaviour
    {
        public UILabel Label;
        public UISprite Background;
        public WBUIImageButton button;

        public void Hide()
        {
            NGUITools.SetActive(Label.gameObject, false);
		    NGUITools.SetActive(Background.gameObject, false);
        }

        public void View()
        {
            NGUITools.SetActive(Label.gameObject, true);
		    NGUITools.SetActive(Background.gameObject, true);
        }

    }
}
