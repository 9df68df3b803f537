/*
 * Runs the dialog scene: Start wires the buttons, registers with the service object's
 * MainPanelObject and opens the window named in GameDialog.WindowId, or the inspector default.
 * InitDialog loads a window's data, places speaker avatars, appends localized text bubbles and
 * labels the buttons. A click either ends the dialog through the GameDialog callback and destroys
 * this object, or opens another window, at once or after echoing the answer and waiting a second.
 * Update scrolls the bubbles upward while Offset is positive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

public class GameDialogController : MonoBehaviour
{
    public GameObject Base;
    public GameObject BaseDialog;
    public GameObject PrefabAvatarPlayer;
    public GameObject PrefabAvatarAI;
    public GameObject PrefabDialogText;
    public GameObject Mask;

    /// <summary>
    /// These are the avatar slot positions. PositionDialog is the Y of a lone first bubble.
    /// </summary>
    private Vector3 LeftPositionAvatar = new Vector3(-750, 400, 0);
    private Vector3 RightPositionAvatar = new Vector3(550, 400, 0);
    private float PositionDialog = 380;

    public GameDialogButtonsController GameDialogButtonsController;

    private List<GameObject> mvAvatar;
    /// <summary>
    /// Bubbles in display order, top to bottom. AddNewDialog stacks each new one against the last,
    /// and Update scrolls them all.
    /// </summary>
    private List<GameObject> mvDialogs;

    public string WindowID = "555";

    private RootWindowXml WindowXml;
    /// <summary>
    /// Distance still to scroll; only positive values move anything.
    /// </summary>
    private float Offset;

    public GameObject mRightAvatar;
    public GameObject mLeftAvatar;

    /// <summary>
    /// Must run before InitDialog, which uses the lists created here.
    /// </summary>
    public void Init()
    {
        mvDialogs = new List<GameObject>();
        mvAvatar = new List<GameObject>();
        GameDialogButtonsController.Init();
        GameDialogButtonsController.OnClickButton = OnClickButton;
        AddGameDialogToListener(this);
    }

    /// <summary>
    /// Passing null unregisters. Without a service object holding a MainPanelObject, nothing
    /// happens.
    /// </summary>
    private void AddGameDialogToListener(GameDialogController gdc)
    {
        if (Context.ServiceGO != null
        && Context.ServiceGO.GetComponent<MainPanelObject>() != null)
        { Context.ServiceGO.GetComponent<MainPanelObject>().GameDialogController = gdc; }
    }

    // Use this for initialization
	void Start () 
    {
        Init();
        if (Application.loadedLevelName != "Battle")
            NGUITools.SetActive(Mask, false);
        Debug.Log("WindowID := " + GameDialog.WindowId);
        // A null or empty static id falls back to the inspector WindowID.
        if (GameDialog.WindowId != null && GameDialog.WindowId != String.Empty)
        {
            WindowID = GameDialog.WindowId;
            InitDialog(WindowID);
        }
        else
        {
            InitDialog(WindowID);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
	    // Scrolls at 200 units per second. At 50 frames per second every bubble moves up 4 units a
	    // frame, so an Offset of 100 lasts half a second.
	    if (Offset > 0 )
	    {
	        float amount = Time.deltaTime*200;

	        Offset -= amount;

	        if (Offset <= 0)
	        {
	            Offset = 0;
                amount = 0 - Offset;
	        }

           foreach (var go in mvDialogs)
	        {
               float posX = go.GetComponent<GameDialogTextController>().GetPositionX();
               float posY = go.transform.localPosition.y + amount;
               go.transform.localPosition = new Vector3(posX, posY, 0);
	        }
	    }

    }

    private void OnClickButton(GameDialogButtonsController.EnumButtons enumButtons)
    {

        // These stay empty strings if no button matches the slot. Being non-null, they then fit
        // neither branch below and the click does nothing.
        string questionId = string.Empty, answerId = string.Empty, command = string.Empty;

        foreach (var item in WindowXml.Buttons)
        {

            // The first match wins. Positions that GetTypeButton does not know count as right-top.
            if (GetTypeButton(item.Position) == enumButtons)
            {
                command = item.Answer_Id;
                questionId = item.Open_Window_Id;
                answerId = item.End_Dialog_Id;
                break;
            }
        }

        // An end id without a window id ends the dialog: unregister, pass the end id to the
        // callback, then destroy this object.
        if (questionId == null && answerId != null)
        {
            AddGameDialogToListener(null);
            SendServerAnswer(answerId);
            GameObject.DestroyObject(gameObject);
        }
        else if (questionId != null && answerId == null)
        {
            // hide opens the next window at once, without an answer bubble.
            if (command == "hide")
            {
                InitDialog(questionId);
                return;
            }
            //Добавили ответ на вопрос, надо ждать.
            AddNewDialog(GetTextLocalization(command), GameDialogTextController.TypeText.Answer);
            // Buttons are hidden for the wait so no click can start a second Wait. Clear in the
            // next InitDialog shows them again, unless that id is unknown.
            NGUITools.SetActive(GameDialogButtonsController.gameObject, false);
            StartCoroutine(Wait(1f, questionId));
        }
    }

    void SendServerAnswer(string answer)
    {
        Debug.Log("Answer Respondes := " + answer);
        // The callback gets the current window id plus the end id.
        if (GameDialog._onActionGameDialog != null)
        {
            GameDialog._onActionGameDialog(WindowID, answer);
        }
    }

    /// <summary>
    /// An unknown id returns with nothing changed. Command clear removes all bubbles first;
    /// otherwise new ones are appended. Only the slots this window lists end up with visible
    /// buttons.
    /// </summary>
    public void InitDialog(string IDDialog)
    {
        WindowXml = EntityWindowXML.GetText(IDDialog);

        if (WindowXml == null)
        {
            return;
        }

        bool clear = WindowXml.Command == "clear";

        Clear(clear);

        //Добавление иконок
        foreach (var IconXml in WindowXml.Icons)
        {
            GameObject go = null;

            if (IconXml.Id == "PLAYER")
            {
                go = NGUITools.AddChild(Base, PrefabAvatarPlayer);
                // Without an account, a fixed name and avatar id are used.
                if (PlayerContext.Account == null)
                {
                    go.GetComponent<GameDialogPlayerAvatarController>().Init("PLAYER\n<TRUE STORY>", "1:2:1:1:1:1:1");
                }
                else
                {
                    go.GetComponent<GameDialogPlayerAvatarController>().Init(PlayerContext.Account.NickName, PlayerContext.Account.AvatarId);
                }
                
            }
            else
            {
                // Icon id clear only empties its slot.
                if (IconXml.Id != "clear")
                {
                    go = NGUITools.AddChild(Base, PrefabAvatarAI);
                    go.GetComponent<GameDialogAIAvatarController>().Init(IconXml.Id, NpcXML.GetNameAvatar(IconXml.Id));
                }
            }

            // Positions other than right use the left slot, and a new avatar replaces the current
            // one.
            if (IconXml.Position == "right")
            {
                if (IconXml.Id == "clear" && mRightAvatar != null)
                {
                    UnityEngine.GameObject.Destroy(mRightAvatar);
                    mRightAvatar = null;
                }
                else
                {
                    if (mRightAvatar != null)
                    {
                        UnityEngine.GameObject.Destroy(mRightAvatar);
                        mRightAvatar = null;
                    }

                    if (go != null)
                    {
                        go.transform.localPosition = RightPositionAvatar;
                        mRightAvatar = go;
                    }
                }
            }
            else
            {
                if (IconXml.Id == "clear" && mLeftAvatar != null)
                {
                    UnityEngine.GameObject.Destroy(mLeftAvatar);
                    mLeftAvatar = null;
                }
                else
                {
                    if (mLeftAvatar != null)
                    {
                        UnityEngine.GameObject.Destroy(mLeftAvatar);
                    }

                    if (go != null)
                    {
                        go.transform.localPosition = LeftPositionAvatar;
                        mLeftAvatar = go;
                    }
                }
            }


        }

        //Добавление вопросов
        foreach (var QuestionXml in WindowXml.Questions)
        {
            // The question id doubles as the voice key.
            if (Context.ServiceGO != null)
            {
                Context.ServiceGO.GetComponent<ManagerNiraVoice>().PlaySound(QuestionXml.Id);

            }
            AddNewDialog(GetTextLocalization(QuestionXml.Id), GameDialogTextController.TypeText.Question);
        }

        //Заполнение кнопок
        foreach (var buttonWindowXml in WindowXml.Buttons)
        {
            // Labels come from each entry's Question_Id.
            GameDialogButtonsController.SetText(GetTypeButton(buttonWindowXml.Position), GetTextLocalization(buttonWindowXml.Question_Id));
        }
    }

    /// <summary>
    /// clearAll drops every bubble and any pending scroll. The buttons are reset either way.
    /// </summary>
    private void Clear(bool clearAll)
    {
        if (clearAll)
        {
            foreach (var item in mvDialogs)
            {
                GameObject.Destroy(item);
            }

            mvDialogs.Clear();
            Offset = 0;
        }
        NGUITools.SetActive(GameDialogButtonsController.gameObject, true);
        GameDialogButtonsController.HideAllButton();
    }

    /// <summary>
    /// Each bubble after the first sits 30 units below the previous one's bottom, and Offset is set
    /// to how far its own bottom lies below -130. Example: a previous bubble at y 0 with height 100
    /// puts the new one at -130. With height 80 its bottom is -210, so Offset is 80. A negative
    /// Offset means the bubble already fits.
    /// </summary>
    public void AddNewDialog(string text, GameDialogTextController.TypeText typeText)
    {
        int positionAdd = 30;
        GameObject go = NGUITools.AddChild(BaseDialog, PrefabDialogText);
        GameDialogTextController gdtc = go.GetComponent<GameDialogTextController>();
        gdtc.Init(text, typeText);
        mvDialogs.Add(go);

        if (mvDialogs.Count >= 2)
        {
            float posX = gdtc.GetPositionX();
            float posY = mvDialogs[mvDialogs.Count - 2].transform.localPosition.y;
            float heightPrevDialog = mvDialogs[mvDialogs.Count - 2].GetComponent<GameDialogTextController>().GetHeightDialog();


            posY = posY - heightPrevDialog - positionAdd;
            go.transform.localPosition = new Vector3(posX, posY, 0);

            float destinationY = go.transform.localPosition.y - gdtc.GetHeightDialog();

            Offset = -destinationY - 130;
        }
        else if (mvDialogs.Count == 1)
        {
            float posX = gdtc.GetPositionX();
            float posY = PositionDialog;
            go.transform.localPosition = new Vector3(posX, posY, 0);
        }
    }

    /// <summary>
    /// Returns Russian text when Context.Language is Russian, else English. An unknown id yields a
    /// fixed Russian not-found message.
    /// </summary>
    public static string GetTextLocalization(string id)
    {
        if (EntityWindowTextXml.GetText(id) != null)
        {
            return (Context.Language == SupportLanguage.Russian ? EntityWindowTextXml.GetText(id).Ru : EntityWindowTextXml.GetText(id).En);
        }
        else
        {
            return "нет текста с таким ID";
        }
     }
    
    /// <summary>
    /// Unknown or null positions map to right-top.
    /// </summary>
    private GameDialogButtonsController.EnumButtons GetTypeButton(String type)
    {
        if (type == "left_top")
        {
            return GameDialogButtonsController.EnumButtons.Left_Top_Button;
        }
        else if (type == "left_bottom")
        {
            return GameDialogButtonsController.EnumButtons.Left_Bottom_Button;
        }
        else if (type == "right_top")
        {
            return GameDialogButtonsController.EnumButtons.Right_Top_Button;
        }
        else if (type == "right_bottom")
        {
            return GameDialogButtonsController.EnumButtons.Right_Bottom_Button;
        }
        return GameDialogButtonsController.EnumButtons.Right_Top_Button;
    }

    /// <summary>
    /// Stops if this object is destroyed during the delay.
    /// </summary>
    IEnumerator Wait(float waitTime, string dialogID)
    {
        yield return new WaitForSeconds(waitTime);
        InitDialog(dialogID);
    }
}
