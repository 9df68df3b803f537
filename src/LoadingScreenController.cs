/*
 * Keeps one loading overlay alive across scene loads. Awake keeps the first instance, destroys
 * later copies and starts hidden. Show turns it on with text from LoadingScreenInformation, Hide
 * turns it off, and Update spins ImageProgressBar while the object is active.
 */
using System.Collections;
using Net.Galreto.Warbots.Information;
using UnityEngine;

public class LoadingScreenController : MonoBehaviour
{
    public GameObject ImageProgressBar;
    public UILabel Text;
	public static LoadingScreenController  Instance
    {
        get { return _instance; }
    }

    private LoadingScreenController()
    {
    }
    private static LoadingScreenController _instance = null;
    public void Awake()
    {
        // A duplicate from a reloaded scene destroys itself, so Instance keeps pointing at the one
        // that survived.
        if (_instance!=null && _instance!=this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        Hide();
    }
    void Start()
    {

    }

    public void Show()
    {
        NGUITools.SetActive(gameObject,true);
        Text.text = LoadingScreenInformation.GetLoadingText();
    }
    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

	private void LoadingLevel ()
	{
		DontDestroyOnLoad(this);
		print("Loading...");
		StartCoroutine(InitLoadingScene("Level1"));
		print("Loading complete");

	}
	/// <summary>
	/// Loads the level additively at low background priority and turns the bar each frame until it
	/// is done. Update turns it too, so during this load the bar spins at about 100 degrees per
	/// second.
	/// </summary>
	private IEnumerator InitLoadingScene (string nameLevel)
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		var async = Application.LoadLevelAdditiveAsync(nameLevel);
		while (!async.isDone)
		{
			Debug.Log(Time.time + " progress: " + async.progress);
			Vector3 angle = ImageProgressBar.transform.localEulerAngles;
			angle.z += Time.deltaTime * 50;
			ImageProgressBar.transform.localEulerAngles = angle;

			yield return null;
		}
	}

	void Update ()
	{
        if (ImageProgressBar==null)
        {
            return;
        }
		// Turns the bar 50 degrees per second about z, scaled by frame time so the speed does not
		// depend on frame rate.
		Vector3 angle = ImageProgressBar.transform.localEulerAngles;
		angle.z += Time.deltaTime * 50;
		ImageProgressBar.transform.localEulerAngles = angle;
	}
}
