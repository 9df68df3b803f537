/*
 * Holds a research button and its label; SetButtonText writes the given text into the label.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ButtonResearchController : MonoBehaviour
    {
        public WBUIImageButton Button;
        public UILabel Text;

        public void SetButtonText(string text)
        {
            Text.text = text;
        }
    }
}
