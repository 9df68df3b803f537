/*
 * Shows one line of text; Init sets it, resets sizeFont to 25, then scales the label to that size.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class OneStringController : MonoBehaviour {

        public UILabel uiLabel;
        public int sizeFont = 25;
        public void Init(string text)
        {
            uiLabel.text = text;
            sizeFont = 25;
            uiLabel.transform.localScale = new Vector3(sizeFont, sizeFont, 1);
        }
    }
}
