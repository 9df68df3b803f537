/*
 * Runs a vertically sliding battle message dialog that keeps a history of shown messages and lets
 * the player page through it. The object switches itself off in Start, and SetNextMessage switches
 * it back on. Queued messages move from mvFutureMessage into mvCurrentMessage through Next, which
 * shows the newest one and opens the dialog if it is closed. Update slides between MIN_POSITION
 * and MAX_POSITION using the MessageNira states. While OPEN, it counts time to pull in the next
 * queued message or to close. The left and right buttons step through the history with
 * SetTextForIndex and lengthen the close delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MessagesInGame
{
    public class MessageNiraBattle : MonoBehaviour 
    {
        private MessageNira.StateMessageNira eStateMessageNira;

        /// <summary>
        /// Closed resting y. Opening decreases y until it reaches MAX_POSITION, and closing
        /// increases it back to this value.
        /// </summary>
        public float MIN_POSITION = -200f;

        /// <summary>
        /// Seconds an OPEN dialog without a custom time stays before closing itself.
        /// MAX_TIME_CURRENT holds the active limit, which becomes the 90-second user value after
        /// paging. It returns to 15 when Next shows a message or when the dialog times out.
        /// </summary>
        public float MAX_TIME_DEFAULT_COUNTDOWN = 15f;
        public float MAX_TIME_DEFAULT_COUNTDOWN_USER = 90f;
        public float MAX_TIME_CURRENT;

        public GameObject Label;
        public GameObject Arrow;

        public GameObject ArrowButton;
        public GameObject LeftButton;
        public GameObject RightButton;

        public UITexture Avatar;

        public GameObject MessageDialog;

        public float MAX_POSITION;

        /// <summary>
        /// Seconds spent OPEN since a message was last shown. It is reset whenever a message is
        /// displayed and on every frame of either slide.
        /// </summary>
        private float CountDownTime;
        public System.Action<MessageNira.StateMessageNira> OnStateMessageNira;

        /// <summary>
        /// Display time for the current message in seconds, compared with CountDownTime. -1 means
        /// MAX_TIME_CURRENT applies instead.
        /// </summary>
        private float CustomTime = - 1f;


        /// <summary>
        /// History of shown messages in arrival order. mIndexMessage selects the one on screen.
        /// </summary>
        public List<_MessageNira> mvCurrentMessage;

        private int mIndexMessage;

        // Список сообщений для текущей выдаче.

        public List<_MessageNira> mvFutureMessage;

        // Use this for initialization
        void Start () {

            mvFutureMessage = new List<_MessageNira>();

            mvCurrentMessage = new List<_MessageNira>();

            mIndexMessage = 0;

            MAX_TIME_CURRENT = MAX_TIME_DEFAULT_COUNTDOWN;

            // SetState(CLOSE) also hides MessageDialog and shrinks the arrow collider before the
            // object is switched off.
            SetState(MessageNira.StateMessageNira.CLOSE);

            // All three buttons share OnClicked, which tells them apart by the sender.
            UIEventListener.Get(ArrowButton).onClick = OnClicked;
            UIEventListener.Get(LeftButton).onClick = OnClicked;
            UIEventListener.Get(RightButton).onClick = OnClicked;

            this.gameObject.SetActive(false);
        }

        void OnClicked (GameObject go) {
            if (go == ArrowButton) {
                if (eStateMessageNira == MessageNira.StateMessageNira.CLOSE) {

                    SetState(MessageNira.StateMessageNira.IN_OPEN);

                } else if (eStateMessageNira == MessageNira.StateMessageNira.OPEN) {

                    SetState(MessageNira.StateMessageNira.IN_CLOSE);
                }
            } else if (go == LeftButton) {
                // SetTextForIndex clamps paging at either end and loads the message's own custom
                // time. CustomTime is cleared after that call, so a paged message stays for the
                // 90-second user limit instead.
                SetTextForIndex(mIndexMessage - 1);
                CustomTime = - 1;
                MAX_TIME_CURRENT = MAX_TIME_DEFAULT_COUNTDOWN_USER;
            } else if (go == RightButton) {
                SetTextForIndex(mIndexMessage + 1);
                CustomTime = - 1;
                MAX_TIME_CURRENT = MAX_TIME_DEFAULT_COUNTDOWN_USER;
            }
        }



        /// <summary>
        /// Units per second; for example, a 300-unit drop takes 0.5 s.
        /// </summary>
        float speed = 600;
        // Update is called once per frame
        void Update () {


            if (eStateMessageNira == MessageNira.StateMessageNira.IN_CLOSE) {

                CountDownTime = 0;

                Vector3 lPosition = this.gameObject.transform.localPosition;
                lPosition.y += Time.deltaTime * speed;

                // On reaching the closed edge, SetState(CLOSE) hides the dialog and shrinks the
                // collider. Next then reopens at once if a message was queued during the close.
                if (lPosition.y >= MIN_POSITION) {
                    lPosition.y = MIN_POSITION;
                    SetState(MessageNira.StateMessageNira.CLOSE);
                    SetArrowSprite();

                    Next ();
                }

                this.gameObject.transform.localPosition = lPosition;

            } else if (eStateMessageNira == MessageNira.StateMessageNira.IN_OPEN) {


                CountDownTime = 0;

                Vector3 lPosition = this.gameObject.transform.localPosition;
                lPosition.y -= Time.deltaTime * speed;

                // The state is assigned directly because SetState(IN_OPEN) already showed the
                // dialog and sized the collider for a non-closed state.
                if (lPosition.y <= MAX_POSITION) {
                    lPosition.y = MAX_POSITION;
                    eStateMessageNira = MessageNira.StateMessageNira.OPEN;
                    SetArrowSprite();

                    if (OnStateMessageNira != null)
                        OnStateMessageNira(MessageNira.StateMessageNira.OPEN);
                }   

                this.gameObject.transform.localPosition = lPosition;

            } else if (eStateMessageNira == MessageNira.StateMessageNira.OPEN) {

                // Only the OPEN state accumulates time; both slides reset the counter every frame.
                CountDownTime += Time.deltaTime;

                // With a custom time the message stays exactly that long. Then the next queued
                // message replaces it, or, if none waits, the dialog closes. Example: a CustomTime
                // of 3 shows the message for 3 s regardless of MAX_TIME_CURRENT.
                if (CustomTime > -1f) 
                {

                    if (CountDownTime >= CustomTime) 
                    {

                        MAX_TIME_CURRENT = MAX_TIME_DEFAULT_COUNTDOWN;

                        CountDownTime = 0;
                        CustomTime = -1f;

                        if (!Next()) {
                            SetState(MessageNira.StateMessageNira.IN_CLOSE);
                        }
                    }  
                } else {
                    // Without a custom time, any queued message replaces the current one on the
                    // next frame, even while the player is paging. Only with an empty queue does
                    // the 15- or 90-second limit close the dialog.
                    if (Next ()) {
                        return;
                    }

                    if (CountDownTime >= MAX_TIME_CURRENT) 
                    {

                        MAX_TIME_CURRENT = MAX_TIME_DEFAULT_COUNTDOWN;

                        CountDownTime = 0;
                        CustomTime = -1f;
                        SetState(MessageNira.StateMessageNira.IN_CLOSE);
                    }  
                }
            }
        }

        void SetArrowSprite () {
            switch (eStateMessageNira) {
            case MessageNira.StateMessageNira.IN_OPEN:
            case MessageNira.StateMessageNira.CLOSE:
                Arrow.GetComponent<UISprite>().spriteName = "message_arrow_01";
                break;
            case MessageNira.StateMessageNira.OPEN:
            case MessageNira.StateMessageNira.IN_CLOSE:
                Arrow.GetComponent<UISprite>().spriteName = "message_arrow_00";
                break;
            }
        }

        public void SetState (MessageNira.StateMessageNira stateMessageNira) {
            eStateMessageNira = stateMessageNira;

            Vector3 lPosition = this.gameObject.transform.localPosition;

            // The first pair, size (1,1,-10) centred at (0,-0.5,0), is applied only for CLOSE. The
            // larger size (7,5,-10) centred at (0,1.5,0) is set for every state, and CLOSE
            // overrides it below.
            Vector3 mainScaleButton = new Vector3(0f, -0.5f, 0f);
            Vector3 mainSizeButton = new Vector3(1f, 1f, -10f);

            Vector3 scaleButton = new Vector3(0f, 1.5f, 0f);
            Vector3 sizeButton = new Vector3(7f, 5f, -10f);
            ArrowButton.GetComponent<BoxCollider>().size = sizeButton;
            ArrowButton.GetComponent<BoxCollider>().center = scaleButton;

            // Same edge snapping as MessageNira, but on y: IN_OPEN and CLOSE go to MIN_POSITION,
            // OPEN and IN_CLOSE to MAX_POSITION.
            switch (stateMessageNira) {
            case MessageNira.StateMessageNira.IN_OPEN:
            case MessageNira.StateMessageNira.CLOSE:
                this.gameObject.transform.localPosition = new Vector3(lPosition.x, MIN_POSITION, lPosition.z);
                break;
            case MessageNira.StateMessageNira.OPEN:
            case MessageNira.StateMessageNira.IN_CLOSE:
                this.gameObject.transform.localPosition = new Vector3(lPosition.x, MAX_POSITION, lPosition.z);
                break;

            }

            // Only CLOSE hides MessageDialog. Every other state, IN_CLOSE included, keeps it
            // visible.
            if (stateMessageNira == MessageNira.StateMessageNira.CLOSE) {
                NGUITools.SetActive(MessageDialog, false);
                ArrowButton.GetComponent<BoxCollider>().size = mainSizeButton;
                ArrowButton.GetComponent<BoxCollider>().center = mainScaleButton;
            } else {
                NGUITools.SetActive(MessageDialog, true);
            }

            SetArrowSprite ();
        }

        // Переключение на следующее сообщение 
        private bool Next ()
        {
            // Moves the head of the queue to the end of the history and shows it, so the newest
            // message is always the last index. For example, with two messages in history, the
            // third becomes index 2 and the right button hides. Returns whether a message was
            // taken.
            if (mvFutureMessage.Count > 0) {

                _MessageNira lMessageNira = mvFutureMessage[0];
                mvCurrentMessage.Add(lMessageNira);
                mvFutureMessage.Remove(lMessageNira);
                SetTextForIndex(mvCurrentMessage.Count - 1);

                MAX_TIME_CURRENT = MAX_TIME_DEFAULT_COUNTDOWN;

                // Only a closed dialog is opened here. When OPEN the text changes in place, and
                // mid-slide the slide carries on.
                if (eStateMessageNira == MessageNira.StateMessageNira.CLOSE)
                    SetState(MessageNira.StateMessageNira.IN_OPEN);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Clamps the requested index into the history: below 0 becomes 0, and past the end becomes
        /// the last index. With an empty history the index ends at -1 and nothing is shown.
        /// </summary>
        private void SetTextForIndex (int index) {

            mIndexMessage = index;

            if (mIndexMessage < 0) {
                mIndexMessage = 0;
            } else if (mIndexMessage >= mvCurrentMessage.Count) {
                mIndexMessage = mvCurrentMessage.Count - 1;
            }

            if (mvCurrentMessage.Count <= 0)
                return;

            // Showing any message restarts the open timer.
            CountDownTime = 0;

            // With two or more messages, the right button hides on the last one and the left
            // button on the first. For example, index 0 of 3 shows only the right button. With a
            // single message both buttons hide.
            if (mvCurrentMessage.Count >= 2) {
                if (mIndexMessage >= mvCurrentMessage.Count - 1) {
                    NGUITools.SetActive (RightButton, false);
                    NGUITools.SetActive (LeftButton, true);
                } else if (mIndexMessage <= 0) {
                    NGUITools.SetActive (LeftButton, false);
                    NGUITools.SetActive (RightButton, true);
                } else {
                    NGUITools.SetActive (LeftButton, true);
                    NGUITools.SetActive (RightButton, true);
                }
            } else {
                NGUITools.SetActive (LeftButton, false);
                NGUITools.SetActive (RightButton, false);
            }

            // SetText plays the voice line each time, so paging back replays an older message's
            // audio.
            SetText(mvCurrentMessage[mIndexMessage].Text);
            SetCustomTime(mvCurrentMessage[mIndexMessage].CustomTime);
            SetIcon(mvCurrentMessage[mIndexMessage].Icon);
        }

        /// <summary>
        /// Plays the voice line, then shows the Russian or English text by Context.Language. An
        /// unknown id is logged and shown as the raw id.
        /// </summary>
        private void SetText (string windowID) {

            string message = string.Empty;

            if(Net.Galreto.Warbots.Context.ServiceGO != null){
                Net.Galreto.Warbots.Context.ServiceGO.GetComponent<ManagerNiraVoice>().PlaySound(windowID);
            }

            if (EntityWindowTextXml.GetText(windowID) != null) {

                if (Net.Galreto.Warbots.Context.Language == SupportLanguage.Russian)
                    message = EntityWindowTextXml.GetText(windowID).Ru;
                else
                    message = EntityWindowTextXml.GetText(windowID).En;

            } else {

                Debug.Log("Not Found Text");
                message = string.Empty + windowID;

            }

            Label.GetComponent<UILabel>().text = message;
        }

        void SetIcon(string icon) {
            Avatar.mainTexture = NpcXML.GetAvatarImageToId(icon);
        }

        public void SetCustomTime (int customTime) {
            CustomTime = customTime;
        }

        /// <summary>
        /// Always appends, and activates the object so Update runs. During IN_CLOSE the close
        /// finishes first and its Next shows this message. When CLOSE, the message shows now. When
        /// OPEN or IN_OPEN, the OPEN branch of Update picks it up.
        /// </summary>
        public void SetNextMessage (string Icon, string messageID, int customTime) {
            _MessageNira lMessageNira = new _MessageNira(){Icon = Icon, CustomTime = customTime, Text = messageID};
            mvFutureMessage.Add(lMessageNira);

            if (!this.gameObject.activeSelf) {
                this.gameObject.SetActive(true);
            }

            if (eStateMessageNira == MessageNira.StateMessageNira.IN_CLOSE)
                return;

            if (eStateMessageNira == MessageNira.StateMessageNira.CLOSE)
                Next ();

        }
    }
}
