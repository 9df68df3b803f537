using Net.Galreto.Warbots.Logger;
using UnityEngine;

namespace Net.Galreto.Warbots.Server
{
    /// <summary>
    /// After the game connection is dropped: shows the error if asked, remembers the level the
    /// player was on and logs in again through the "Enter" level, or through the server picker
    /// (which then loads "Enter") when the backdoor's SelectServer button dropped it with
    /// "Disconnection". PreloadingController, seeing State == Connecting, then loads
    /// NameSceneLoading instead of the usual first level.
    /// </summary>
    public class DisconnectionManager : MonoBehaviour
    {
        public enum stateProgress
        {
            Connect,
            Connecting,
        }

        private const string LoginLevel = "Enter";
        private const string ServerSelectionLevel = "ServerSelection";

        public stateProgress State { get; set; }

        public string NameSceneLoading;

        public void Disconnect(bool showDialogError, string error)
        {
            Log.Info("disconnected on '{0}' ({1}), dialog: {2}", Application.loadedLevelName, error, showDialogError);
            Remember();
            if (showDialogError)
            {
                MsgBox.ShowError(Localization.Localize("CONNECTION_LOST"), MsgBoxButtons.OK, ok => Reconnect(LoginLevel));
            }
            else
            {
                Reconnect(error == "Disconnection" ? ServerSelectionLevel : LoginLevel);
            }
        }

        public void ConnectionToNewServer()
        {
            Log.Info("reconnecting to {0}:{1}", Context.DefaultConnectionSettings.Host, Context.DefaultConnectionSettings.Port);
            Remember();
            Reconnect(LoginLevel);
        }

        // A loss during the login itself (or a second loss before the player is back) keeps the
        // level remembered before.
        private void Remember()
        {
            string level = Application.loadedLevelName;
            if (State == stateProgress.Connecting || level == LoginLevel || level == "_Start")
            {
                return;
            }
            NameSceneLoading = level;
            State = stateProgress.Connecting;
        }

        private void Reconnect(string level)
        {
            // A null account makes the login flow sign in again.
            PlayerContext.Account = null;
            Application.LoadLevel(level);
        }
    }
}
