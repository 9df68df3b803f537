/*
 * Controls one result star. Init sets whether its graphic shows and sets the bonus label.
 * StarAnimation shows the graphic, launches its scale animation and plays a sound. EndAnimation
 * shows it at full size without animating.
 */
using UnityEngine;
using Net.Galreto.Warbots;

public class PreafabStarController : MonoBehaviour
{
    public UILabel BonusStar;
    public ScaleAnimationController ScaleAnimationController;

    public void Init(bool visibleStar, int bonus)
    {
        ScaleAnimationController.gameObject.SetActive(visibleStar);
        // Only positive bonuses get a "+" prefix: 25 shows "+25", 0 shows "0" and -5 shows "-5".
        BonusStar.text = (bonus > 0 ? "+" : string.Empty);
        BonusStar.text += bonus;
    }

    public void EndAnimation()
    {
        ScaleAnimationController.gameObject.SetActive(true);
        // The scale is set directly to 1, the size a finished animation would leave.
        ScaleAnimationController.transform.localScale = new Vector3(1, 1, 1);
    }

    public void StarAnimation()
    {
        ScaleAnimationController.gameObject.SetActive(true);
        ScaleAnimationController.Launch();
		NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_45", 0.0f, 1.0f);
    }
}
