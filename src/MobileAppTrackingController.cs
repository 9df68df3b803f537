/*
 * Keeps one tracking object alive across scene loads. A later copy destroys itself in Awake before
 * any binding call. The first copy passes the id, key and package name to MATBinding and then
 * measures a session.
 */
using UnityEngine;

public class MobileAppTrackingController : MonoBehaviour {


	private string MAT_ADVERTISER_ID = "YOUR_ADVERTISER_ID";
	private string MAT_CONVERSION_KEY = "YOUR_CONVERSION_KEY";
	private string MAT_PACKAGE_NAME = "net.galreto.warbotsonline";

	private static MobileAppTrackingController instance = null;
	public static MobileAppTrackingController Instance { get { return instance; } }

	void Awake()
	{
		if (instance) {
					DestroyImmediate (gameObject);
					return;
				}
		instance = this;
		DontDestroyOnLoad (gameObject);
		Debug.Log ("MobileAppTracking Started");
		
		MATBinding.Init (MAT_ADVERTISER_ID, MAT_CONVERSION_KEY); 
		MATBinding.SetPackageName (MAT_PACKAGE_NAME); 

		MATBinding.MeasureSession();
	}
	// Use this for initialization
	void Start () {
		}
	
	// Update is called once per frame
	void Update () {
	
	}
}
