/*
 * Lets a scene be started directly instead of through the usual startup. When Context.ServiceGO is
 * null, Awake copies the inspector settings into static fields, sets IsTinyStart, records the open
 * scene's name and loads "_Start". Otherwise it does nothing. The static copies outlive the scene
 * change that destroys this component.
 */
using UnityEngine;

public class TinyStart : MonoBehaviour
{
    public static bool IsTinyStart = false;
    public static string LevelName = "Bridge";

    public static SupportLanguage _SupportLanguage;
    public static IPToConnections _StartingHost;
    public static TutorialSteps _StepToTutorial;
    public static bool _DownloadingFile;

    public int Port = 9933;
    public static int _Port = 9933;

    public SupportLanguage StartingLanguage;
    public IPToConnections StartingHost = IPToConnections.dev_warbotsonline_com;
    public TutorialSteps StepToTutorial;
    public bool DownloadingFile = false;
    public bool AuthIsNeeded = true;
    public static bool _AuthIsNeeded = true;
    public float GlobalDisplayRatio = -1;
    public static float _GlobalDisplayRatio = -1;

    void Awake()
    {
        if (Net.Galreto.Warbots.Context.ServiceGO == null)
        {
            IsTinyStart = true;
            // Records the name of the scene that was open when this ran.
            LevelName = Application.loadedLevelName;

            _StartingHost = StartingHost;
            _StepToTutorial = StepToTutorial;
            _SupportLanguage = StartingLanguage;
            _Port = Port;
            _AuthIsNeeded = AuthIsNeeded;
            _DownloadingFile = DownloadingFile;
            _GlobalDisplayRatio = GlobalDisplayRatio;

            Application.LoadLevel("_Start");
        }
    }

}
