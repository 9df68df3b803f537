/*
 * Draws one tier button for research specialization. It shows an available, disabled or selected
 * frame along with a tier icon whose sprite name comes from the tier number. Clicks go to
 * OnClickAction unless the button currently shows the selected frame.
 */
using System;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ButtonSpecilizationController : MonoBehaviour
    {
        private const string NormalSpriteBackground = "tier_frame_00";
        private const string DisableSpriteBackground = "tier_frame_01";
        private const string SelectSpriteBackground = "tier_frame_02";

        public TierEnum _EnumTier;
        public UISprite _Background;
        public UISprite _Specilization;

        public Action<GameObject> OnClickAction;

        private string NormalSprite;
        private bool IsAvaible;

        // Use this for initialization
        void Start () 
        {
	    }
	
        // Update is called once per frame
        void Update () {
	
        }

        public void Init(TierEnum tier, bool avaible)
        {
            _EnumTier = tier;

            // The enum value is shifted by one for the sprite name, so a tier with value 0 uses
            // "tier1_00".
            var snd = (int)tier + 1;

            string path = "tier" + snd.ToString();
            NormalSprite = path + "_00";

            SetAvaible(avaible);
        }

        public void SetAvaible(bool avaible)
        {
            IsAvaible = avaible;
            Refresh();
        }

        /// <summary>
        /// This restores the normal or disabled frame, which undoes the selected look set by
        /// ClickToButton.
        /// </summary>
        public void Refresh() {
            _Background.spriteName = IsAvaible ? NormalSpriteBackground : DisableSpriteBackground;
            _Specilization.spriteName = NormalSprite;
            _Specilization.MakePixelPerfect();
            _Background.MakePixelPerfect();
        }


        public void ClickToButton ()
        {
            // Only the frame changes here; IsAvaible is left as it is, so a later Refresh goes
            // back to the earlier look.
            _Background.spriteName = SelectSpriteBackground;
            _Specilization.MakePixelPerfect();
            _Background.MakePixelPerfect();
        }

        public void OnClick()
        {
            // A button showing the selected frame ignores further clicks.
            if(_Background.spriteName == SelectSpriteBackground)
            {
                return;
            }

            if(OnClickAction != null)
            {
                OnClickAction(this.gameObject);
            }
        }
    }
}
