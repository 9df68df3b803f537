using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Downloads one file at a time from mRootURL plus a file name and reports progress, text or error
/// through the callbacks.
/// </summary>
public class ServiceLoadingFile : MonoBehaviour
{
	private WWW www;
	// complete Loading
	public Action<string, string> OnLoadingComplete;
	// error while loading
	public Action<string> OnLoadingError;
	// progress load
	public Action<float> OnLoadingProgress;
	// root url to load file:
	// http://www./res/*version*/*file*.mat
	public string mRootURL;
	// base file name
	// http://www./res/*version*/*file*.mat
	// *file*
	public string mFileName;
	// flag what we are downloading right now
	public bool mStartLoading = false;

	public void SetRootURL(string root)
	{
		mRootURL = root;
	}


	public float Progress = 0;

	public bool IsFree()
	{
		return !mStartLoading;
	}

	public void RepeatDownLoad()
	{
		LoadFile(mFileName);
	}
	// start loading file by base file name
	public void LoadFile(string dir)
	{
		// The request URL is plain concatenation, so mRootURL must end with any separator needed.
		www = new WWW(mRootURL + dir);

		mFileName = dir;
		StartCoroutine(Loading());
		mStartLoading = true;
		TimeCount = 0.0f;
	}
	/// <summary>
	/// Seconds without progress from the coroutine; the coroutine resets it every frame while the
	/// request is running.
	/// </summary>
	private float TimeCount = 0.0f;
	public void Update()
	{
		// Progress is set to 2 after reaching 1 so the progress callback fires once at completion
		// and then stops until the next load.
		if(Progress <= 1.0f)
		{
			if(OnLoadingProgress != null)
			{
				OnLoadingProgress(Progress);	
			}
			if(Progress >= 1.0f)
			{
				Progress = 2.0f;
			}
		}

		if(mStartLoading && !www.isDone)
		{
			TimeCount += Time.deltaTime;

			// Disposes the request once 3 seconds pass with the counter not reset.
			if(TimeCount > 3.0f)
			{
				Debug.LogError("DISPOSE CONNECTION.");
				TimeCount = 0.0f;
				www.Dispose();
			}
		}
	}

	// loading coroutine
	public IEnumerator Loading()
	{
		while(!www.isDone)
		{
			TimeCount = 0;
			Progress = www.progress;
			yield return www.progress;
		}

		Progress = 1.0f;
		if(OnLoadingProgress != null)
			OnLoadingProgress(1.0f);	
		
		TimeCount = 0.0f;
		// Cleared before the callbacks so a handler can call LoadFile or RepeatDownLoad straight
		// away.
		mStartLoading = false;

		if(www.isDone)
		{
			if(www.error != null)
			{
				if(OnLoadingError != null)
					OnLoadingError(www.error);
			}
			else
			{
				// if there is no error then calling the event handler
				// if it exists
				if (OnLoadingComplete != null)
				{ 
					OnLoadingComplete(mFileName, www.text);
					mStartLoading = false;
				}
					 
			}
		}
		else
		{
			if(OnLoadingError != null)
				OnLoadingError(www.error);
		}
	}
}
