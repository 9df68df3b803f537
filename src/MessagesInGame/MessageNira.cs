/*
 * Drives a horizontally sliding message panel that shows queued text-and-avatar messages one at a
 * time. The panel has four states: CLOSE rests at MIN_POSITION, IN_OPEN slides right at speed
 * units per second, OPEN rests at MAX_POSITION, and IN_CLOSE slides back left. SetState snaps the
 * panel to the edge a state starts from, and Update animates the two moving states. Callers queue
 * messages through SetNextMessage. Next pops the head of mvFutureMessage, applies its text, voice,
 * custom time and icon, and starts opening. The end of a close calls Next again, and the end of an
 * open closes at once when more messages wait and no custom time is set, so a queue plays through
 * in order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MessagesInGame
{
    public class MessageNira : MonoBehaviour {

        private StateMessageNira eStateMessageNira;

        public float MAX_TIME_COUNTDOWN = 15f;

        public float MIN_POSITION = -755f;
        public GameObject Label;
        public GameObject Sprite;
        public UITexture Avatar;
        public float MAX_POSITION;

        private float CountDownTIme;
        /// <summary>
        /// Raised only when an opening slide reaches MAX_POSITION, and always with OPEN; no other
        /// transition in this class invokes it.
        /// </summary>
        public System.Action<StateMessageNira> OnStateMessageNira;

        public enum StateMessageNira {
            IN_OPEN,
            OPEN,
            IN_CLOSE,
            CLOSE
        }

        /// <summary>
        /// A value of -1 or less means the current message has no custom time. Only then may a
        /// finished opening turn straight round and close for the next queued message.
        /// </summary>
        private float CustomTime = - 1f;


        // Список сообщений для текущей выдаче.

        public List<_MessageNira> mvFutureMessage;

        // Use this for initialization
        void Start () {

            mvFutureMessage = new List<_MessageNira>();

            // CLOSE snaps the panel to MIN_POSITION and sets the closed arrow sprite.
            SetState(StateMessageNira.CLOSE);
            // Clicks anywhere on the panel object go to OnClicked.
            UIEventListener.Get(this.gameObject).onClick = OnClicked;
        }

        void OnClicked (GameObject go) {

            // Clicks act only in the two resting states, so a click during either slide does
            // nothing.
            if (eStateMessageNira == StateMessageNira.CLOSE) {
                // Opening a panel whose label is empty shows the fallback text id with the NIRA
                // avatar. Its custom time of -1 makes it behave like a message without a timer,
                // and SetText also plays the voice for that id.
                if (Label.GetComponent<UILabel>().text.Length <= 0) 
                {
                    SetText("No_new_msg_base");
                    SetCustomTime(- 1);
                    SetIcon("NIRA");
                }
                SetState(StateMessageNira.IN_OPEN);
            } else if (eStateMessageNira == StateMessageNira.OPEN) {
                SetState(StateMessageNira.IN_CLOSE);
            }
        }

        /// <summary>
        /// Slide speed in local units per second. For example, from -755 to a MAX_POSITION of 0
        /// takes 755 / 900 ≈ 0.84 s.
        /// </summary>
        float speed = 900;

        // Update is called once per frame
        void Update () {


            if (eStateMessageNira == StateMessageNira.IN_CLOSE) {

                CountDownTIme = 0;

                Vector3 lPosition = this.gameObject.transform.localPosition;
                lPosition.x -= Time.deltaTime * speed;
                
                // An overshoot is clamped to the edge. The state is assigned directly because the
                // position is written below anyway. Next may then start the next message, and its
                // SetState(IN_OPEN) leaves the panel at MIN_POSITION, which matches the clamp.
                if (lPosition.x < MIN_POSITION) {
                    lPosition.x = MIN_POSITION;
                    eStateMessageNira = StateMessageNira.CLOSE;
                    SetSprite();

                    Next();
                }   

                this.gameObject.transform.localPosition = lPosition;

            } else if (eStateMessageNira == StateMessageNira.IN_OPEN) {


                CountDownTIme = 0;

                Vector3 lPosition = this.gameObject.transform.localPosition;
                lPosition.x += Time.deltaTime * speed;
                
                if (lPosition.x > MAX_POSITION) {
                    lPosition.x = MAX_POSITION;
                    eStateMessageNira = StateMessageNira.OPEN;
                    SetSprite();

                    // Listeners hear OPEN before the panel may, in the same frame, start closing
                    // for a waiting message.
                    if (OnStateMessageNira != null)
                        OnStateMessageNira(StateMessageNira.OPEN);

                    // Есть куда перетосковаться дальше - закрываемся.
                    if (GotoNextMeessage () && CustomTime <= - 1f) {
                        SetState(StateMessageNira.IN_CLOSE);
                    }
                }   

                this.gameObject.transform.localPosition = lPosition;

            }
        }

        /// <summary>
        /// Stored as a float. -1 is the no-timer value that Update checks.
        /// </summary>
        public void SetCustomTime (int customTime) {
            CustomTime = customTime;
        }

        /// <summary>
        /// Always appends, so the same text id can be queued twice. CheckToNextMessage then decides
        /// whether to show it now or after the current slide.
        /// </summary>
        public void SetNextMessage (string Icon, string messageID, int customTime) {
            _MessageNira lMessageNira = new _MessageNira(){Icon = Icon, CustomTime = customTime, Text = messageID};
            mvFutureMessage.Add(lMessageNira);
            CheckToNextMessage();
        }

        /// <summary>
        /// Uses the NIRA avatar and skips the add when a queued message already has this text id.
        /// The message on screen is no longer in mvFutureMessage, so it can still be queued again.
        /// CheckToNextMessage runs even when nothing was added.
        /// </summary>
        public void SetNextMessage (string messageID, int customTime) {
            _MessageNira lMessageNira = new _MessageNira(){Icon = "NIRA", CustomTime = customTime, Text = messageID};
            _MessageNira findLMessageNira = mvFutureMessage.Find(g => g.Text == messageID);

            if (findLMessageNira == null)
                mvFutureMessage.Add(lMessageNira);

            CheckToNextMessage();
        }

        // Проверка на наличие обьектов в ремарах, для показа следующего объекта
        private void CheckToNextMessage () {
            // Nothing is done mid-slide. The end of IN_CLOSE calls Next, and the end of IN_OPEN
            // closes when the queue is non-empty, so the new message is picked up then.
            if (eStateMessageNira == StateMessageNira.IN_OPEN || eStateMessageNira == StateMessageNira.IN_CLOSE)
                return;
            
            // An open panel first slides closed, and Next runs when that slide ends. A closed
            // panel shows the head message at once.
            if (eStateMessageNira == StateMessageNira.OPEN) {
                SetState(StateMessageNira.IN_CLOSE);
            } else {
                Next ();
            }
        }

        // Переключение на следующее сообщение 
        private bool GotoNextMeessage ()
        {
            // Only reports whether at least one message is queued; it changes nothing.
            return mvFutureMessage.Count > 0 ? true : false;
        }

        private void Next ()
        {
            // An empty queue leaves the panel as it is. Example: A and B are queued with custom
            // time -1 while the panel is closed. A opens, and on reaching OPEN it closes at once
            // because B waits; then B opens.
            if (mvFutureMessage.Count > 0) {

                SetText(mvFutureMessage[0].Text);
                SetCustomTime(mvFutureMessage[0].CustomTime);
                SetIcon(mvFutureMessage[0].Icon);

                mvFutureMessage.RemoveAt(0);

                SetState(StateMessageNira.IN_OPEN);
            }
        }

        /// <summary>
        /// Plays the voice line for the id when the service object exists, then shows the Russian
        /// or English entry by Context.Language. An unknown id is logged and shown as the raw id.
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


        /// <summary>
        /// Snaps to the edge the state starts from or rests at: IN_OPEN and CLOSE go to
        /// MIN_POSITION, OPEN and IN_CLOSE to MAX_POSITION, and y and z are kept. Calling it with
        /// IN_OPEN on an open panel therefore jumps the panel left before the slide.
        /// </summary>
        public void SetState (StateMessageNira stateMessageNira) {
            eStateMessageNira = stateMessageNira;

            Vector3 lPosition = this.gameObject.transform.localPosition;

            switch (stateMessageNira) {
            case StateMessageNira.IN_OPEN:
            case StateMessageNira.CLOSE:
                this.gameObject.transform.localPosition = new Vector3(MIN_POSITION, lPosition.y, lPosition.z);
                break;
            case StateMessageNira.OPEN:
            case StateMessageNira.IN_CLOSE:
                this.gameObject.transform.localPosition = new Vector3(MAX_POSITION, lPosition.y, lPosition.z);
                break;

            }
            
            SetSprite ();
        }

        /// <summary>
        /// Uses the same pairing as SetState: message_arrow_01 for IN_OPEN and CLOSE,
        /// message_arrow_00 for OPEN and IN_CLOSE.
        /// </summary>
        void SetSprite () {
            switch (eStateMessageNira) {
            case StateMessageNira.IN_OPEN:
            case StateMessageNira.CLOSE:
                Sprite.GetComponent<UISprite>().spriteName = "message_arrow_01";
                break;
            case StateMessageNira.OPEN:
            case StateMessageNira.IN_CLOSE:
                Sprite.GetComponent<UISprite>().spriteName = "message_arrow_00";
                break;
            }
        }

        /// <summary>
        /// Looks up the avatar texture by icon id. Messages from the two-argument SetNextMessage
        /// use NIRA.
        /// </summary>
        void SetIcon(string icon) {
            Avatar.mainTexture = NpcXML.GetAvatarImageToId(icon);
        }
    }
}
