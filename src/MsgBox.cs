/*
 * Shows a modal message box in its own scene. A static Show call stores a MsgBoxValue in the
 * shared static Value and loads the "MsgBox" scene additively. The MsgBox component in that scene
 * reads Value in Start and sets the message, icon, title, buttons and mask from it, then wires the
 * click handlers. The positive button passes true to the stored callback; the negative and exit
 * buttons pass false. Each handler calls the callback at most once and then destroys the box.
 * Value is read only in Start, so a second Show before that Start runs replaces the first box's
 * data.
 */
using UnityEngine; 

	


/// <summary>
/// Settings carried from the static Show helpers to the MsgBox instance in the loaded scene. Any
/// field left unset keeps its default, and ShowTitle defaults to true.
/// </summary>
public class MsgBoxValue {
	public string Title;
	public string PositiveButtonMessage;
	public string NegativeButtonMessage;
	public MsgBoxButtons Buttons;
	public MsgBoxType Type;
	public string Message;
	/// <summary>
	/// Receives true from the positive button and false from the negative or exit button.
	/// </summary>
	public System.Action<bool> OnSubmit;
	public MaskMode MaskMode;
	/// <summary>
	/// When false, Start does not write the Title label at all, so it keeps whatever text the scene
	/// gives it.
	/// </summary>
	public bool ShowTitle = true;
}

public class MsgBox : MonoBehaviour {

	/// <summary>
	/// Shared hand-off slot written by Show and read by Start. It is not cleared after use, so it
	/// keeps the most recent value.
	/// </summary>
	static MsgBoxValue Value;
	
	//controls
	public GameObject PositiveBtn;
	public GameObject NegativeBtn;
	public GameObject ExitBtn;
	public GameObject TitleObj;
	public UISprite Icon;
	public GameObject MaskInner;
	public GameObject MaskFull;
	
	//lables
	public UILabel Title;
	public UILabel Message;

	/// <summary>
	/// Instance copy of the callback, so that clearing it after the first click does not depend on
	/// the shared static Value.
	/// </summary>
	private System.Action<bool> _onSubmit;

	private void Start () {
		// If no Show happened first, the box stays with its scene defaults and no click handlers
		// are attached.
		if (Value == null) {
			Debug.LogError("Not Avaible DATA MESSAGE BOX");
			return;
		}
		
		_onSubmit = Value.OnSubmit;

		Message.text = Value.Message;

		string iconSpriceName = null;
		string titleName = null;

		// A Type that matches none of the cases leaves both the icon sprite name and the default
		// title null. ERROR deliberately reuses the "INFO" title key and differs from INFO only in
		// its icon and sound.
		switch (Value.Type) {
			
		case MsgBoxType.INFO:
			iconSpriceName = "icon_info_00";
			titleName = Localization.Localize("INFO");
			break;
			
			
		case MsgBoxType.WARN:
			iconSpriceName = "icon_warning_00";
			titleName = Localization.Localize("WARNING");
			NewSoundManager.SoundsManager.Instance.AddSound(Net.Galreto.Warbots.Context.ServiceGO, "BUTTON_SOUND_ID_2", 0, 1f);
			break;
		
		case MsgBoxType.ERROR:
			iconSpriceName = "icon_error_00";
			titleName = Localization.Localize("INFO");
			NewSoundManager.SoundsManager.Instance.AddSound(Net.Galreto.Warbots.Context.ServiceGO, "BUTTON_SOUND_ID_2", 0, 1f);
			break;
		}
		
		// A non-empty custom Title replaces the localized type title. For example, a WARN box with
		// Title "Delete?" shows "Delete?", while one with Title "" shows the localized "WARNING".
		if (Value.ShowTitle) {
			if (!string.IsNullOrEmpty(Value.Title)) {
				titleName = Value.Title;
			}
			Title.text = titleName;
		}
		
		Icon.spriteName = iconSpriceName;	
		// Resizes the icon to the native size of the sprite that was just assigned.
		Icon.MakePixelPerfect();
		
		switch (Value.Buttons) {
		
		case MsgBoxButtons.OK:
			InitButton(PositiveBtn, "OK");

			NGUITools.SetActiveSelf(PositiveBtn, true);
			NGUITools.SetActiveSelf(NegativeBtn, false);
			break;
			
		case MsgBoxButtons.OK_CANCEL:
			InitButton(PositiveBtn, "OK");
			InitButton(NegativeBtn, "CANCEL");

			NGUITools.SetActiveSelf(PositiveBtn, true);
			NGUITools.SetActiveSelf(NegativeBtn, true);
			break;

		case MsgBoxButtons.ACCEPT_CANCEL:
			InitButton(PositiveBtn, "ACCEPT");
			InitButton(NegativeBtn, "CANCEL");
			
			NGUITools.SetActiveSelf(PositiveBtn, true);
			NGUITools.SetActiveSelf(NegativeBtn, true);
			break;
			
		case MsgBoxButtons.YES_NO:
			InitButton(PositiveBtn, "YES");
			InitButton(NegativeBtn, "NO");

			NGUITools.SetActiveSelf(PositiveBtn, true);
			NGUITools.SetActiveSelf(NegativeBtn, true);
			break;
			
		// In CUSTOM mode each button is shown only when its text is non-null. The text is used as
		// a localization key, not as literal text.
		case MsgBoxButtons.CUSTOM:
			if (Value.PositiveButtonMessage != null) {
				InitButton(PositiveBtn, Value.PositiveButtonMessage);
				NGUITools.SetActiveSelf(PositiveBtn, true);
			}
			else {
				NGUITools.SetActiveSelf(PositiveBtn, false);
			}

			if (Value.NegativeButtonMessage != null) {
				InitButton(NegativeBtn, Value.NegativeButtonMessage);
				NGUITools.SetActiveSelf(NegativeBtn, true);
			}
			else {
				NGUITools.SetActiveSelf(NegativeBtn, false);
			}
			break;
		}
		
		// MaskMode values not listed here leave the mask objects in their scene state.
		switch (Value.MaskMode) {
			
		case MaskMode.FULL:
			NGUITools.SetActiveSelf(MaskFull, true);
			break;
			
		case MaskMode.INNER:
			NGUITools.SetActiveSelf(MaskFull, true);
			break;
		}

		// Handlers are attached even to buttons that were hidden above, so a hidden button does no
		// harm but still has a handler.
		UIEventListener.Get(PositiveBtn).onClick = OnPositive;
		UIEventListener.Get(NegativeBtn).onClick = OnNegative;
		UIEventListener.Get(ExitBtn).onClick = Exit;
		// While the box is open, the chat controller on the service object, if there is one, is
		// deactivated.
		if (Net.Galreto.Warbots.Context.ServiceGO.GetComponent<ChatsManager>() != null && 
			Net.Galreto.Warbots.Context.ServiceGO.GetComponent<ChatsManager>().ChatController != null)
				Net.Galreto.Warbots.Context.ServiceGO.GetComponent<ChatsManager>().ChatController.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the key on the first UILocalize found under the button, inactive children included, and
	/// re-localizes it. It throws if the button has no UILocalize.
	/// </summary>
	private void InitButton(GameObject btn, string locKey) {
		UILocalize loc = btn.GetComponentsInChildren<UILocalize>(true)[0];
		loc.key = locKey;
		loc.Localize();
	}

	// Short

	public static void ShowInfo(string message, MsgBoxButtons buttons = MsgBoxButtons.OK, System.Action<bool> onSubmit = null) {
		// Type and MaskMode keep their enum defaults here, and the title comes from the type
		// unless one is given.
		Show(new MsgBoxValue() {
			Message = message,
			OnSubmit = onSubmit,
			Buttons = buttons
		});
	}
	
	/// <summary>
	/// Error variant that also enables the full-screen mask.
	/// </summary>
	public static void ShowError(string message, MsgBoxButtons buttons = MsgBoxButtons.OK, System.Action<bool> onSubmit = null) {
		Show(new MsgBoxValue() {
			Type = MsgBoxType.ERROR,
			Message = message,
			OnSubmit = onSubmit,
			Buttons = buttons,
			MaskMode = MaskMode.FULL
		});
	}

	public static void ShowInfo(string title, string message, MsgBoxButtons buttons, System.Action<bool> onSubmit) {
		Show(new MsgBoxValue() {
			Message = message,
			OnSubmit = onSubmit,
			Buttons = buttons,
			Title = title,
		});
	}

	/// <summary>
	/// The only helper that lets the caller choose the mask mode.
	/// </summary>
	public static void ShowWarn(string title, string message, MsgBoxButtons buttons, System.Action<bool> onSubmit, MaskMode mMode) {
		Show(new MsgBoxValue() {
			Type = MsgBoxType.WARN,
			Message = message,
			OnSubmit = onSubmit,
			Buttons = buttons,
			Title = title,
			MaskMode = mMode
		});
	}

	public static void ShowError(string title, string message, MsgBoxButtons buttons, System.Action<bool> onSubmit) {
		Show(new MsgBoxValue() {
			Type = MsgBoxType.ERROR,
			Message = message,
			OnSubmit = onSubmit,
			Buttons = buttons,
			Title = title,
		});
	}
	
	/// <summary>
	/// buttonMessage becomes the positive button's localization key, but it is used only when
	/// buttons is CUSTOM. In that case the negative button stays hidden because its text is null.
	/// </summary>
	public static void ShowError(string title, string message, string buttonMessage, MsgBoxButtons buttons, System.Action<bool> onSubmit) {
		Show(new MsgBoxValue() {
			Type = MsgBoxType.ERROR,
			Message = message,
			Title = title,
			PositiveButtonMessage = buttonMessage,
			Buttons = buttons,
			OnSubmit = onSubmit,
		});
	}
	
	// Switching
	public static void Show(MsgBoxValue value)
    {
   		// Value must be stored before the scene loads, because the new MsgBox's Start reads it.
   		// The additive load keeps the current scene's objects.
   		Value = value;
        Application.LoadLevelAdditive("MsgBox");
    }

	private void Destroy() {		
		// The object is deactivated first and then destroyed immediately, so no further clicks
		// reach it this frame.
		NGUITools.SetActive(gameObject, false);
		NGUITools.SetActiveSelf(gameObject, false);
		NGUITools.DestroyImmediate(gameObject);
	}
	
	// Callbacls
	
	private void Exit(GameObject go) {
		// Exit is handled like the negative button: the callback receives false.
		if (_onSubmit != null) {
			_onSubmit(false);
			_onSubmit = null;
		}
		Destroy();
	}
	
	private void OnPositive(GameObject go) {
		if (_onSubmit != null) {
			_onSubmit(true);
			// Clearing the callback guarantees it runs at most once, even if another click
			// arrives.
			_onSubmit = null;
		}
		Destroy();
	}
	
	private void OnNegative(GameObject go) {
		if (_onSubmit != null) {
			_onSubmit(false);
			_onSubmit = null;
		}
		Destroy();
	}
	
}
