/*
 * Fills one daily gift tile with its day, count and icon, and plays a looping completion effect
 * once GiftComplete is called. GiftComplete switches on the completed look, captures the stamp's
 * base scale and sets the state that Update reads. The flash's alpha climbs from 0 to 1 over one
 * second and falls back over the next, repeating every two seconds. Meanwhile the stamp's scale
 * runs a one-way shrink-then-settle sequence.
 */
using Net.Galreto.Warbots;
using UnityEngine;

public class GiftPrefabController : MonoBehaviour {
    public UISprite BackgroundFlash;

    public UISprite Background;

    public UISprite Image;

    public UISprite CompleteImage;

    public UILabel Count;

    public UILabel Name;

    private bool IsNowCompleteAnimation = false;

    private float Alpha = 0;

    private int StateAlpha;

    private Vector3 ConstScale = Vector3.zero;

    private float localScale = 1f;

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Fills the tile for one day. The icon is one of four sprite names picked by image % 4, so 5
    /// gives the second. An image of -1 hides the icon, and a count of -1 hides the count label.
    /// isComplete shows the finished look at once, without animation.
    /// </summary>
    public void Init(int day, int image, int count, bool isComplete) {
        string[] imageName = new string[]{
            "resourses_premium_00",
            "resourses_ore_00",
            "resourses_gas_00",
            "box",
        };
        Name.text = day + " " + Localization.Localize("GIFT_WINDOW_DAY");
        Count.text = string.Empty + count;

        if (count == -1) {
            Count.gameObject.SetActive(false);
        }

        if (image != -1) {
            Image.spriteName = imageName[(image % 4)];
        } else {
            Image.gameObject.SetActive(false);
        }

        if (isComplete) {
            Background.spriteName = "complete02";
            CompleteImage.gameObject.SetActive(true);
        }
    }

    

	// Update is called once per frame
	void Update () {
        if (IsNowCompleteAnimation) {
            Alpha += Time.deltaTime;
            if (Alpha > 2) {
                Alpha -= 2;
            }

            float a = Alpha;
            if (Alpha > 1) {
                a = 2 - Alpha;
            }
            BackgroundFlash.color = new Color(1, 1, 1, a);

            // Scale phases: state 0 shrinks the stamp at 2 per second from 1.8 to 0.7, taking
            // about 0.55 s. State 1 grows it at 5 per second back to 1, taking about 0.06 s. State
            // 2 leaves it alone, and -2 skips scaling while the flash keeps pulsing.
            if (StateAlpha == -2) {
                return;
            }
            if (StateAlpha == 0) {
                localScale -= Time.deltaTime * 2;
                if (localScale < 0.7f) {
                    localScale = 0.7f;
                    StateAlpha = 1;
                }
                CompleteImage.transform.localScale = ConstScale * localScale;
            } else if (StateAlpha == 1) {
                localScale += Time.deltaTime * 5;
                if (localScale > 1f) {
                    localScale = 1f;
                    StateAlpha = 2;
                }
                CompleteImage.transform.localScale = ConstScale * localScale;
            }
        }
	}

    public void GiftComplete() {
        IsNowCompleteAnimation = true;
        Alpha = 0;

        Background.spriteName = "complete02";
        CompleteImage.gameObject.SetActive(true);

        localScale = 1.8f;

        // Each later frame multiplies this captured base instead of the current scale, so the
        // factors do not compound.
        ConstScale = CompleteImage.transform.localScale;
        CompleteImage.transform.localScale = ConstScale * localScale;

        BackgroundFlash.gameObject.SetActive(true);
        BackgroundFlash.color = new Color(1, 1, 1, 0);

        StateAlpha = 0;
    }
}
