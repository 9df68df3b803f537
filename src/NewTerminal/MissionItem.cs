/*
 * Drives one mission entry in a list. Init stores the DTO and reads its description and icon. If
 * an icon exists it shows the Story layout and sets the icon sprite; otherwise it shows the Farm
 * layout. Either way, titleLabel becomes the first UILabel under the shown layout. SetRateColor
 * writes the colour-tagged title into that label, so it must run after Init.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace NewTerminal
{
    public class MissionItem : MonoBehaviour
    {
        #region public fields
        public UILabel titleLabel;
        public UISprite Base;
        public RateColor missionRateColor;
        public MissionTypeDTO MissionTypeDto;
        public GameObject Story;
        public GameObject Farm;
        public string MissionTittle;
        public UISprite BaseImage;
        #endregion

        #region  private fields
        private bool _selected;

        #region private fields
        private Descriptions.MissionTypeDescription _missionTypeDescr;
        #endregion
        #endregion

        #region public Properties

        /// <summary>
        /// Setting the value also swaps the background sprite between the selected and active list
        /// images.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                Base.spriteName = _selected ? "list_select_00" : "list_active_00";
            }
        }
        #endregion

        #region public methods
        public void Init(MissionTypeDTO mt)
        {
            // RED is recorded as the rating colour, but no label text is written until
            // SetRateColor is called.
            missionRateColor = RateColor.RED;
            MissionTypeDto = mt;

            _missionTypeDescr = MissionDesctiptions.GetMissionDescription(mt);
            string title = _missionTypeDescr.Title;

            // Passing true includes inactive children. Indexing [0] throws if the layout has no
            // UILabel.
            titleLabel = Story.GetComponentsInChildren<UILabel>(true)[0];

            string imageBase = MissionDesctiptions.GetMissionIcon(mt);

            // A non-empty icon name selects the Story layout; an empty or null one selects Farm.
            if (!string.IsNullOrEmpty(imageBase))
            {
                titleLabel = Story.GetComponentsInChildren<UILabel>(true)[0];
                NGUITools.SetActiveSelf(Story, true);
                NGUITools.SetActiveSelf(Farm, false);

                BaseImage.spriteName = imageBase;
            }
            else
            {
                titleLabel = Farm.GetComponentsInChildren<UILabel>(true)[0];
                NGUITools.SetActiveSelf(Story, false);
                NGUITools.SetActiveSelf(Farm, true);
            }

            MissionTittle = title;
            // For developer accounts the mission Id replaces the title.
            if (PlayerContext.IsDeveloper)
            {
                MissionTittle = mt.Id;
            }
        }

        /// <summary>
        /// A RateColor outside the four cases records the colour but leaves the label text
        /// unchanged.
        /// </summary>
        public void SetRateColor(RateColor rateColor)
        {
            missionRateColor = rateColor;
            switch (rateColor)
            {
                case RateColor.GREEN:
                    titleLabel.text = "[00de54]" + MissionTittle + "[-]";
                    break;
                case RateColor.RED:
                    titleLabel.text = "[ff0000]" + MissionTittle + "[-]";
                    break;
                case RateColor.YELLOW:
                    titleLabel.text = "[ffc156]" + MissionTittle + "[-]";
                    break;
                case RateColor.WHITE:
                    titleLabel.text = "[ffffff]" + MissionTittle + "[-]";
                    break;
            }
        }
        #endregion
    }
}
