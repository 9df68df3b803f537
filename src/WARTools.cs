/*
 * Shared helpers. SetActive hides objects by moving them far off along x and restoring their saved
 * local position later, without deactivating the GameObject. Other members build a salted SHA-256
 * credential hash, format millisecond durations as colon-separated text and toggle fullscreen.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using Net.Galreto.Warbots.Logger;
using System.Collections.Generic;

public static class WARTools
{
	public static void SetActive(GameObject go, bool state)
	{
		// The static list is created lazily here, so Activated and Deactivated rely on SetActive
		// being the entry point.
		if(mvObjectTranslate == null)
			mvObjectTranslate = new List<ObjectTranslate>();
		
		if(state)
		{
			Activated(go);
		}else
		{
			Deactivated(go);
		}
	}
	
	private static void Activated(GameObject go)
	{
		bool trobaAlguna = mvObjectTranslate.Exists(g => g.go == go);
		if(!trobaAlguna)
		{
			// An object with no saved position, because it was never hidden, is left untouched.
			return;
		}else
		{
			int indx = mvObjectTranslate.FindIndex(g => g.go == go);
			Vector3 pos = mvObjectTranslate[indx].position;
			go.transform.localPosition = pos;
			mvObjectTranslate.Remove(mvObjectTranslate[indx]);
		}
	}
	
	private static void Deactivated(GameObject go)
	{
		bool trobaAlguna = mvObjectTranslate.Exists(g => g.go == go);
		
		if(trobaAlguna)
		{
			// Hiding an already hidden object is ignored, which keeps the original position rather
			// than the off-screen one.
			return;
		}else
		{
			ObjectTranslate oT = new ObjectTranslate();
			
			oT.position = go.transform.localPosition;
			oT.go = go;		
			
			mvObjectTranslate.Add(oT);
			
			// Moved to x = 500000 to put it out of view while it stays active.
			go.transform.localPosition = new Vector3(500000,0,0);
		}		
	}

	#region private class

	private class ObjectTranslate
	{
		public GameObject go;
		public Vector3 position;	
	}

	#endregion

	static List<ObjectTranslate> mvObjectTranslate;
	
	
	//возвращает хэш от параметров
	public static string GetHASH64FromEMailAndPassword(string email, string password)
	{
		SHA256 sha = SHA256.Create();
		
		// The email is lowercased so differently cased addresses produce the same hash.
		string strHash = email.ToLower() + password + "PASSWORD_SALT_PLACEHOLDER";
		
		byte[] bytes = Encoding.UTF8.GetBytes(strHash);
		
		byte[] dataHashBytes = sha.ComputeHash(bytes);
		
		
		// Returns the Base64 text of the 32-byte SHA-256 digest, which is always 44 characters.
		string md5 = System.Convert.ToBase64String(dataHashBytes);
		
		return md5;
	}

	/// <summary>
	/// Leading units are dropped when zero and later units are zero-padded: 3725000 ms gives
	/// "1:02:05", 65000 gives "1:05" and 5000 gives "5". Without isNeedDay, days fold into hours,
	/// so 90061000 ms gives "25:01:01"; with it the result is "1:01:01:01".
	/// </summary>
	public static string TimeToString(long msec, bool isNeedDay)
	{

		System.TimeSpan timeSpan = System.TimeSpan.FromMilliseconds(msec);	
		string ret =  string.Empty;
		int hour = timeSpan.Hours;
		if(isNeedDay)
		{
			ret += string.Format("{0:D}:",timeSpan.Days);
		}else
		{
			hour += timeSpan.Days*24;
		}
		
		if(timeSpan.Days>0 && hour>0)
		{
			ret +=  string.Format("{0:D2}:",  hour);
		}else if(hour > 0)
		{
			ret +=  string.Format("{0:D}:",  hour);
		}
		
		if(timeSpan.Hours > 0 || timeSpan.Days>0)
		{
			if(timeSpan.Minutes > 0)
				ret += string.Format("{0:D2}:", timeSpan.Minutes);
		}else
		{
			
			if(timeSpan.Minutes > 0)
				ret +=  string.Format("{0:D}:",  timeSpan.Minutes);
		}


		if(timeSpan.Minutes > 0 || timeSpan.Hours > 0 || timeSpan.Days>0)
		{
			ret += string.Format("{0:D2}", timeSpan.Seconds);
		}else
		{

			ret +=  string.Format("{0:D}",  timeSpan.Seconds);
		}
		return ret;
	}

	public static void SetFullScreenOrNot()
	{
        bool fullAktiv = Screen.fullScreen;
        // Leaving fullscreen switches to a 950x640 window; entering it uses the display's current
        // resolution.
        int width = fullAktiv ? 950 : Screen.currentResolution.width;
        int height = fullAktiv ? 640 : Screen.currentResolution.height;
        Screen.SetResolution(width, height, !fullAktiv);


	}
}
