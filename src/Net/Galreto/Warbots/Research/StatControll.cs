/*
 * One stat row: Init sets the icon sprite by name, resizes it to its pixel size and sets the text.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class StatControll : MonoBehaviour
    {
        public UISprite sprite;
        public UILabel labelText;


        public void Init(string nameSprite, string text)
        {
            sprite.spriteName = nameSprite;
            sprite.MakePixelPerfect();
            labelText.text = text;
        }

    }
}
