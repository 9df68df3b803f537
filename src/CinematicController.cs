/*
 * Plays a cut-scene: it fades to cover the screen, swaps to a focus camera aimed at a target, lets
 * that camera zoom and hold, then fades again and swaps back. Init starts the sequence. The fade
 * and focus controllers report back through the callbacks wired in Start, so Start must run first.
 * After the final fade-out, Processing is cleared and the callback receives the action id passed
 * to Init.
 */
using UnityEngine;
using System;

public class CinematicController : MonoBehaviour {

    // Froms
    public GameObject ObjectFadeScreen;
    public Camera MainCamera;
    public Camera FocusCamera;

    public BattleGuiController BattleGuiController;
    public Vector3 MainCameraPos;

    // Target to focus
    public GameObject Target;

    //Variables internal
    private bool IsMainCamera;
    enum EnumCinematic { INIT, FOCUS, FINISH };
    EnumCinematic IsStep;
    public bool Processing = false;
    Action<string> _callBackFinish;

    string _actionId;

    // Use this for initialization
	void Start () {
        IsMainCamera = true;


        FocusCamera.GetComponent<CinematicFocusCameraController>().OnAction = OnCompleteFocus;
        
        ObjectFadeScreen.GetComponent<CinematicFadeController>().OnAction = OnCompleteFade;
        ObjectFadeScreen.GetComponent<CinematicFadeController>().Init();
        NGUITools.SetActive(ObjectFadeScreen, false);
	}

    public void Init(GameObject target, string actionId, Action<string> callBackFinish)
    {
        NGUITools.SetActive(ObjectFadeScreen, true);
        ObjectFadeScreen.GetComponent<CinematicFadeController>().FadeIn();
        FocusCamera.GetComponent<CinematicFocusCameraController>().Init(target.transform);
        IsStep = EnumCinematic.INIT;
        Processing = true;
        _callBackFinish = callBackFinish;
        _actionId = actionId;

    }

    void OnCompleteFocus()
    {
        ObjectFadeScreen.GetComponent<CinematicFadeController>().FadeIn();
    
    }
    void OnCompleteFade(bool IsFade)
    {
        if (IsFade)
        {
            ObjectFadeScreen.GetComponent<CinematicFadeController>().FadeOut();
            // A completed fade-in means the screen is fully covered, so the camera swap below
            // happens out of sight while FadeOut reveals the new view.
            if (IsStep == EnumCinematic.INIT)
            {
                IsStep = EnumCinematic.FOCUS;
            }
            else if(IsStep == EnumCinematic.FOCUS)
            {
                IsStep = EnumCinematic.FINISH;
            }
            // IsMainCamera flips on each pass, so the first pass goes from the main camera to the
            // focus camera and the second goes back again.
            SwitchCamera(!IsMainCamera);
        }
        else
        {
            // After the first fade-out the focus camera starts zooming; when it finishes it calls
            // OnCompleteFocus, which fades in for the second pass.
            if (IsStep == EnumCinematic.FOCUS)
            {
                FocusCamera.GetComponent<CinematicFocusCameraController>().ToWork();
            }
            else if (IsStep == EnumCinematic.FINISH)
            {
                NGUITools.SetActive(this.ObjectFadeScreen, false);
                this.Processing = false;
                _callBackFinish(_actionId);
            }
        }
    }

    void SwitchCamera(bool IsSwitchToMainCamera)
    {
        IsMainCamera = IsSwitchToMainCamera;
        if (IsSwitchToMainCamera)
        {
            MainCamera.transform.localPosition = MainCameraPos;
            NGUITools.SetActive(MainCamera.gameObject, true);
            BattleGuiController.SetActiveGui(true);
            NGUITools.SetActive(FocusCamera.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(MainCamera.gameObject, false);
            BattleGuiController.SetActiveGui(false);
            // The main camera's position is saved before it is moved onto the focus camera's local
            // position, so the switch back restores the original spot.
            MainCameraPos = MainCamera.transform.localPosition;
            NGUITools.SetActive(FocusCamera.gameObject, true);
            MainCamera.transform.localPosition = FocusCamera.transform.localPosition;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
