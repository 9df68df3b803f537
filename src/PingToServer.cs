/*
 * Pings the server's first resolved address every half second and reports the result as a colour
 * through onPingChange. Start resolves the host synchronously. If that gives no addresses, Update
 * retries asynchronously, and a coroutine polls each Ping until it completes.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using Net.Galreto.Warbots;

public class PingToServer : MonoBehaviour {
	// Use this for initialization

	private float timeToSendConst = 0.5f;
	private float timeToSend;
	private Color color;
	private bool pingInProgress;
	private IPAddress[] _addressesList;
	private volatile bool resolving;

	public System.Action<Color> onPingChange;
	void Start ()
	{

		color = Color.yellow;
		pingInProgress = false;
		_addressesList = Dns.GetHostAddresses(Startup.ServerUrl);
	}
	
	// Update is called once per frame
	
	void Update ()
	{

		// While a ping coroutine runs, the timer is frozen, so at most one ping is in flight.
		if (pingInProgress)
		{
			return;
		}
		timeToSend += Time.deltaTime;


		if(timeToSend > timeToSendConst)
		{
			timeToSend = 0;
			if (_addressesList != null && _addressesList.Length > 0)
			{
				pingInProgress = true;
				StartCoroutine(GetMyPing());
			}
			else if (!resolving)
			{
				resolving = true;
				// Resolution finishes on a callback thread, which is why resolving is volatile;
				// the flag stops a second lookup from starting before the first returns.
				Dns.BeginGetHostAddresses(Startup.ServerUrl, OnAddressesResolved, null);
			}
		}
	

	}

	/// <summary>
	/// A failed lookup is swallowed and leaves the address list as it was; clearing resolving lets
	/// the next interval try again.
	/// </summary>
	private void OnAddressesResolved(System.IAsyncResult result)
	{
		try
		{
			_addressesList = Dns.EndGetHostAddresses(result);
		}
		catch (System.Exception)
		{
		}
		resolving = false;
	}

	private IEnumerator GetMyPing()
	{
		Ping pinger = new Ping(_addressesList[0].ToString());

		while(!pinger.isDone)
		{
			yield return 0;
		}

		int ping = pinger.time;

		// Under 150 ms shows green and 150 to 300 ms shows yellow; a negative time, which Unity
		// reports for a failed ping, falls through to red.
		if(ping >= 0 && ping < 150)
		{
			color = Color.green;
		}else if(ping > 150 && ping < 300)
		{
			color = Color.yellow;
		}else
		{
			color = Color.red;
		}

		if(onPingChange != null)
			onPingChange(color);
		pinger.DestroyPing();
		pingInProgress = false;
	}
}
