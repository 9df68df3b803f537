/*
 * Drives the new-character screen. A random avatar is generated for the chosen gender and
 * previewed through PrefabAvatarController. The create button checks the typed name, then sends
 * the name, gender and avatar string to the game connection's SecurityService. On success the
 * shared account in PlayerContext and AccountPrefs is updated and a scene is loaded. Test buttons
 * let each avatar part be stepped through by number, rendering from counters instead of the random
 * string. Switching gender stores the current avatar, so each gender keeps its own until it is
 * regenerated.
 */
#region

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using UnityEngine;

#endregion

public class CreateCharacter  : MonoBehaviour  {
    public WBUIImageButton MaleButton;
    public WBUIImageButton FameleButton;
    public WBUIImageButton GenerationButton;
    public UIInput Input;
    public WBUIImageButton CreateButton;
    /// <summary>
    /// Avatar strings kept for each gender while the other gender is shown. Empty means none has
    /// been generated yet, which makes the gender switch call Generation.
    /// </summary>
    private string RndAvatarMale;
    private string RndAvatarFemale;
    /// <summary>
    /// The avatar string currently shown and the one sent on create. Its seven colon-separated
    /// fields come from PrefabAvatarController.Generation.
    /// </summary>
    private string RndAvatar;
    public PrefabAvatarController PrefabAvatarController;

    public GameObject buttonBackground;
    public GameObject labelBackground;
    /// <summary>
    /// Each count field is a 1-based part index for the test buttons. It stays at 0 until the first
    /// test click sets all of them to 1.
    /// </summary>
    private int countBackground;
    public GameObject buttonBase;
    public GameObject labelBase;
    private int countBase;

    
    public GameObject buttonHair;
    public GameObject labelHair;
    private int countHair;

    public GameObject buttonDevice;
    public GameObject labelDevice;
    private int countDevice;


    public GameObject buttonFace;
    public GameObject labelFace;
    private int countFace;


    public GameObject buttonShoulder;
    public GameObject labelShoulder;
    private int countShoulder;

    public GameObject EnabledMale;
    public GameObject EnabledFemale;

    /// <summary>
    /// False until the first test-button click. Once true, switching to female redraws the preview
    /// from the counters instead of the random avatar.
    /// </summary>
    private bool isActiveTest = false;

    private bool isMale = true;

    /// <summary>
    /// Both stores must be empty before the first switch, so that OnClickFamele sees a zero length
    /// and generates a female avatar.
    /// </summary>
    private void Start() {

        RndAvatarFemale = string.Empty; 
        RndAvatarMale = string.Empty;
        RndAvatar = PrefabAvatarController.Generation(isMale);
        PrefabAvatarController.Init(RndAvatar, PrefabAvatarController.enumAvatar.BIG);

        EnabledFemale.SetActive(false);
        EnabledMale.SetActive(true);

        UIEventListener.Get(MaleButton.gameObject).onClick = OnClickMale;
        UIEventListener.Get(FameleButton.gameObject).onClick = OnClickFamele;
        UIEventListener.Get(CreateButton.gameObject).onClick = OnCreateButton;
        UIEventListener.Get(GenerationButton.gameObject).onClick = OnGenerateButton;

            // Passes the field itself, so the equality check in OnClickTestSystem lands in the
            // background branch.
            UIEventListener.Get(buttonBackground).onClick = delegate(GameObject go) {
                    OnClickTestSystem(buttonBackground);
            };
            UIEventListener.Get(buttonBase).onClick = OnClickTestSystem;

            UIEventListener.Get(buttonHair).onClick = OnClickTestSystem;
            UIEventListener.Get(buttonDevice).onClick = OnClickTestSystem;
            UIEventListener.Get(buttonFace).onClick = OnClickTestSystem;
            UIEventListener.Get(buttonShoulder).onClick = OnClickTestSystem;
            isActiveTest = false;

        Input.defaultText = Localization.Localize("colonist_name");

        setupPrefferedName();
    }

    private void setupPrefferedName() {
        var prefname = TempStorage.Get_PrefferedNameForNewCharacter();
        if (!string.IsNullOrEmpty(prefname)) {
            Input.text = prefname;
        }
    }

    /// <summary>
    /// Each branch advances one counter and wraps it back to 1 once it passes its maximum.
    /// Background and base use counts from AvatarInformation, with base depending on the current
    /// gender; the other parts use a fixed 5. Example: countDevice goes from 5 to 6, then wraps to
    /// 1, and the label reads "device 1". A null argument matches no branch and only redraws with
    /// the current counters.
    /// </summary>
    private void OnClickTestSystem(GameObject go) {


        if (go == buttonBackground)
        {
            countBackground++;

            if (countBackground > AvatarInformation.CountBackground())
                countBackground = 1;
            labelBackground.GetComponent<UILabel>().text = "background " + countBackground;
        }
        if (go == buttonBase)
        {
            countBase++;
            int maxTypes;

            if (isMale)
                maxTypes = AvatarInformation.GetCountType("male");
            else
                maxTypes = AvatarInformation.GetCountType("female");

            if (countBase > maxTypes)
                countBase = 1;

            labelBase.GetComponent<UILabel>().text = "base " + countBase;
        }

        if (go == buttonDevice)
        {
            countDevice++;

            if (countDevice > 5)
                countDevice = 1;

            labelDevice.GetComponent<UILabel>().text = "device " + countDevice;
        }

        if (go == buttonFace)
        {
            countFace++;

            if (countFace > 5)
                countFace = 1;

            labelFace.GetComponent<UILabel>().text = "face " + countFace;
        }

        if (go == buttonHair)
        {
            countHair++;

            if (countHair > 5)
                countHair = 1;

            labelHair.GetComponent<UILabel>().text = "hair " + countHair;
        }

        if (go == buttonShoulder)
        {
            countShoulder++;

            if (countShoulder > 5)
                countShoulder = 1;

            labelShoulder.GetComponent<UILabel>().text = "shoudler " + countShoulder;
        }

        // The first click sets every counter to 1, so all parts start from their first variant.
        // Gender is passed as 1 for male and 0 for female.
        if (!isActiveTest)
        {
            isActiveTest = true;
            countBackground = countBase = countDevice = countFace = countHair = countShoulder = 1;
            PrefabAvatarController.Init(isMale ? 1 : 0, countBackground, countBase, countFace, countDevice, countHair, countShoulder);
        }
        else
        {
            PrefabAvatarController.Init(isMale ? 1 : 0, countBackground, countBase, countFace, countDevice, countHair, countShoulder);
        }
    }

    /// <summary>
    /// Replaces the current gender's avatar with a new random one. The other gender's stored avatar
    /// is left as it is.
    /// </summary>
    private void OnGenerateButton(GameObject go) {
        RndAvatar = PrefabAvatarController.Generation(isMale);
        PrefabAvatarController.Init(RndAvatar, PrefabAvatarController.enumAvatar.BIG);
    }

    /// <summary>
    /// Names must be 1 to 12 characters. An empty name and an over-long name each show their own
    /// localized warning, and nothing is sent. The server receives gender as 0 for male and 1 for
    /// female, the reverse of the gender field in the avatar string.
    /// </summary>
    private void OnCreateButton(GameObject go) {

        if (Input.text.Length <= 0) {
            MsgBox.ShowWarn(null, Localization.Localize("personalization_message_name"), MsgBoxButtons.OK, null, MaskMode.FULL);
        } else if (Input.text.Length > 12) {
            MsgBox.ShowWarn(null, Localization.Localize("personalization_message_long_name"), MsgBoxButtons.OK, null, MaskMode.FULL);
        } else {
            SecurityService sec = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).SecurityService;
            sec.WakeUpUser(Input.text, (byte) (isMale ? 0 : 1), RndAvatar, OnWakeUpUserChanged, OnWakeUpUserChangeError);
        }

    }

    /// <summary>
    /// The error text from the server is not shown; every failure shows the same localized warning.
    /// </summary>
    private void OnWakeUpUserChangeError(string s) {
        MsgBox.ShowWarn(null, Localization.Localize("personalization_message_not_found"), MsgBoxButtons.OK, null, MaskMode.FULL);
    }
    
    /// <summary>
    /// Copies the accepted name and avatar into the shared account and saves it before leaving the
    /// scene. Unless the tutorial step is TUTORIAL_OFF, the tutorial is reset and marked active,
    /// which loads the "Movie" scene. Otherwise the scene named by Startup.LoadLevelAfterAuth is
    /// loaded.
    /// </summary>
    void OnWakeUpUserChanged() {
        var acc = PlayerContext.Account;
        acc.NickName = Input.text;
        acc.AvatarId = RndAvatar;
        AccountPrefs.SetAccount(acc);
        PlayerContext.Account = acc;

        if (Net.Galreto.Warbots.Context.StepToTutorial != TutorialSteps.TUTORIAL_OFF)
        {
            Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().ResetTutorial();
            Net.Galreto.Warbots.Context.IsActiveTutorial = true;
        }

        if (Net.Galreto.Warbots.Context.IsActiveTutorial)
        {
            Application.LoadLevel("Movie");
        }
        else
        {
            Debug.LogError("Startup.LoadLevelAfterAuth := " + Startup.LoadLevelAfterAuth);
            Application.LoadLevel(Startup.LoadLevelAfterAuth);
        }
    }

    /// <summary>
    /// Returns early when already female, so repeated clicks don't overwrite the stored avatar. The
    /// male avatar is saved and the female one is restored or generated. If test mode is on, the
    /// preview is then redrawn from the counters with the new gender.
    /// </summary>
    private void OnClickFamele(GameObject go) {

        if (isMale == false)
            return;

        isMale = false;
        EnabledMale.SetActive(false);
        EnabledFemale.SetActive(true);
        RndAvatarMale = RndAvatar;
        RndAvatar = RndAvatarFemale;
        if (RndAvatar.Length <= 0) {
            RndAvatar = PrefabAvatarController.Generation(isMale);
        }

        PrefabAvatarController.Init(RndAvatar, PrefabAvatarController.enumAvatar.BIG);


        if (isActiveTest)
        {
            OnClickTestSystem(null);
        }
    }

    /// <summary>
    /// Mirrors OnClickFamele, except that it does not redraw from the test counters.
    /// </summary>
    private void OnClickMale(GameObject go) {

        if (isMale)
            return;

        isMale = true;
        EnabledMale.SetActive(true);
        EnabledFemale.SetActive(false);
        RndAvatarFemale = RndAvatar;
        RndAvatar = RndAvatarMale;
        if (RndAvatar.Length <= 0) {
            RndAvatar = PrefabAvatarController.Generation(isMale);
        }

        PrefabAvatarController.Init(RndAvatar, PrefabAvatarController.enumAvatar.BIG);
    }

    private void Update() {
    }
    
}
