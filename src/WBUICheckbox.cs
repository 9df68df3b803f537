/*
 * A checkbox that can act as a radio button and can carry a close button. State changes go through
 * Set, which unchecks sibling boxes sharing radioButtonRoot, swaps the background sprite, calls
 * OnStateChangeHandle and sends a message to eventReceiver; SetCheckedManual does the same without
 * any notifications. Before Start both only record the value as the starting state, which Start
 * then applies with notifications. With AutoCheked off, clicks only report the requested state to
 * OnStateChangeHandle and leave the box for its owner to set.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/WB Checkbox")]
public class WBUICheckbox : MonoBehaviour {
    /// <summary>
    /// Refers to the box whose change is being broadcast, only while Set sends its notifications;
    /// null otherwise.
    /// </summary>
    public static WBUICheckbox current;

    public delegate void OnStateChange(string id, bool state);

    public OnStateChange OnStateChangeHandle;

    public delegate void OnCloseClicked(string id);

    public OnCloseClicked OnCloseClickedHandle;

    public UISprite Background;

    public string NormalSprite;

    public string CheckSprite;

    public string PressSprite;

    public bool Closeable;

    public GameObject CloseButton;

    public GameObject Label;

    public String Id;

    public bool startsChecked = true;

    public UnityEngine.Animation checkAnimation;

    public bool DontOff;

    public Transform radioButtonRoot;
    public bool optionCanBeNone = false;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";


    [SerializeField, HideInInspector]
    bool option = false;

    bool mStarted = false;
    bool mChecked = true;
    Transform mTrans;
    public bool AutoCheked = true;

    /// <summary>
    /// Whether the radio button is currently checked.
    /// </summary>

    public bool isChecked {
        get { return mChecked; }
        // After Start, unchecking a radio button is ignored unless optionCanBeNone is set, so one
        // option in a group stays checked; checking always goes through.
        set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
    }

    /// <summary>
    /// Works like Set but raises no handler or message and leaves current alone, so owners can
    /// change the state without getting their own callbacks back. Siblings are still unchecked
    /// through Set, which does notify for them.
    /// </summary>
    public void SetCheckedManual(bool state) {
        if (!mStarted) {
            mChecked = state;
            startsChecked = state;

            if (CheckSprite != null)
            {
                Background.spriteName = startsChecked ? CheckSprite : NormalSprite;
            }
        }
        else if (mChecked != state) {
            // Ignore the unchecking state if we're working with a radio button
            if (radioButtonRoot != null && state) {
                WBUICheckbox[] boxes = radioButtonRoot.GetComponentsInChildren<WBUICheckbox>(true);

                for (int i = 0, imax = boxes.Length; i < imax; ++i) {
                    WBUICheckbox cb = boxes[i];

                    if (cb != this && cb.radioButtonRoot == radioButtonRoot) {
                        cb.Set(false);
                    }
                }
            }

            // Save the state
            mChecked = state;

            if (CheckSprite != null)
                Background.spriteName = mChecked ? CheckSprite : NormalSprite;

            // Play the checkmark animation if necessary
            if (checkAnimation != null) {
                ActiveAnimation.Play(checkAnimation, state ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
            }
        }
    }
	
	void Awake () {
		mTrans = transform;
		
		if (CheckSprite != null)
		        Background.spriteName = startsChecked ? CheckSprite : NormalSprite;

        // The hidden option flag turns on radio behaviour with the parent as the group root, and
        // is cleared so this runs only once.
        if (option) {
            option = false;
            if (radioButtonRoot == null)
                radioButtonRoot = mTrans.parent;
        }
	}

    void Start () {
        if (eventReceiver == null) eventReceiver = gameObject;
        // mChecked is inverted first so that Set sees a change and applies visuals, notifications
        // and animation for the starting state.
        mChecked = !startsChecked;

        // Update the visuals
        mStarted = true;
        Set(startsChecked);

        // SetCloseable ignores calls that do not change Closeable, so the flag is cleared first to
        // force the label shift and button activation when the button starts hidden.
        if (Closeable && CloseButton != null && !CloseButton.activeSelf)
        {
            this.Closeable = false;
            this.SetCloseable(true);
        }

        if (CloseButton != null)
        {
            // Only the first UIEventListener found under the close button, inactive ones included,
            // gets the handler.
            CloseButton.GetComponentsInChildren<UIEventListener>(true)[0].onClick = OnCloseHandler;
        }

    }

    void OnClick () {
        if (AutoCheked)
        {
            // Going through isChecked means a checked radio button that is clicked again stays
            // checked.
            if (enabled)isChecked = !isChecked;
        } 
        else if(OnStateChangeHandle !=null && enabled){
            // Reports the toggled state without changing it.
            OnStateChangeHandle(Id, !isChecked);
        }
    }

    void OnPress(bool press)
    {
        if (press == true)
        {
            this.Background.spriteName = PressSprite;
        }
        else
        {
            // Releasing a press restores the sprite that matches the current state.
            this.Background.spriteName = isChecked ? CheckSprite : NormalSprite;
        }
    }
    void Set (bool state) {
        if (!mStarted) {
            mChecked = state;
            startsChecked = state;

            if (CheckSprite != null)
            {
                Background.spriteName = startsChecked ? CheckSprite : NormalSprite;
            }
        }
        else if (mChecked != state) {
            // Ignore the unchecking state if we're working with a radio button
            if (radioButtonRoot != null && state) {
                // Inactive boxes are included, but only those registered to the same root are
                // cleared.
                WBUICheckbox[] boxes = radioButtonRoot.GetComponentsInChildren<WBUICheckbox>(true);

                for (int i = 0, imax = boxes.Length; i < imax; ++i) {
                    WBUICheckbox cb = boxes[i];

                    if (cb != this && cb.radioButtonRoot == radioButtonRoot) {
                        cb.Set(false);
                    }
                }
            }

            // Save the state
            mChecked = state;

            if (CheckSprite != null)
                Background.spriteName = mChecked ? CheckSprite : NormalSprite;

            // If there is a target specified, we want to send the event notification directly to it
            current = this;

            if(OnStateChangeHandle != null) OnStateChangeHandle(Id, mChecked);

            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);

            current = null;

            // Play the checkmark animation if necessary
            if (checkAnimation != null) {
                ActiveAnimation.Play(checkAnimation, state ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
            }
        }
    }

    public void SetCloseable(bool state)
    {
        if (state != this.Closeable && CloseButton != null)
        {
            this.Closeable = state;
            var pos = Label.transform.localPosition;
            // The label moves left by half the close button's collider width when the button
            // appears and back by the same amount when it hides; a width of 40 shifts it 20 units.
            pos += Vector3.left * (this.CloseButton.GetComponent<WBUISizeCollider>().ColliderTarget.transform.localScale.x / 2f) * (state ? 1 : -1);
            Label.transform.localPosition = pos;
            NGUITools.SetActiveSelf(CloseButton, state);
        }

    }

    public void OnCloseHandler(GameObject go)
    {
        if (OnCloseClickedHandle != null)
        {
            OnCloseClickedHandle(Id);
        }
    }



}
