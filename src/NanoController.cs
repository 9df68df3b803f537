/*
 * Regenerates a nano unit counter locally. Init sets the maximum, the current amount and the
 * per-second rate. Update then adds the rate once per elapsed second up to the maximum while
 * counting down the time to full. Each tick writes the count and the remaining time to two labels
 * and stores the truncated count on the player account. TimerNano moves on y between 0 and -42
 * with SmoothDamp, toward a target that Init and the fill logic set.
 */
using UnityEngine;
using System;

public class NanoController : MonoBehaviour {

	private const float downToTimerNano = -42f;

	public GameObject TimerNano;
	public UILabel NanoCounter;
	public UILabel NanoTimer;

	private double _maxNano;
	private double _currentNano;
	private double _nanoPerSec;
	private long _nanoTimeToRest;
	private int _stateTimer;

	private float _currentPosition;
	private float _targetPosition;
	private float _velocityPosition;

	void Start () {
		// All three are set to 1 so that Update treats the counter as full before Init. Init also
		// reads a _maxNano of 1 as not yet initialised.
		_maxNano = _currentNano = _nanoPerSec = 1;
		_nanoTimeToRest = 0;
	}

	private float timer = 0.0f;
	void Update () {
		_currentPosition = Mathf.SmoothDamp(_currentPosition, _targetPosition, ref _velocityPosition, 0.1f);
		var lPosition = TimerNano.transform.localPosition;
		lPosition.y = _currentPosition;
		TimerNano.transform.localPosition = lPosition;

		if (_currentNano >= _maxNano)
		{
			// When full, the timer is sent toward 0 unless it already sits at -42 within
			// float.Epsilon.
			if (Mathf.Abs(_currentPosition-downToTimerNano) > float.Epsilon)
				_targetPosition = 0f;
			return;
		}

		timer += Time.deltaTime;
		if (timer >= 1f) 
		{
			// Subtracting one second keeps the remainder, so a long frame doesn't lose time.
			--timer;
			
			_currentNano = Math.Min(_currentNano + _nanoPerSec, _maxNano);
			Net.Galreto.Warbots.PlayerContext.Account.NanoBotUnitsCount = (long) _currentNano;

			_nanoTimeToRest -= 1*1000;
			if (_nanoTimeToRest <= 0)
			{
				_nanoTimeToRest = 0;
				
				_currentPosition = downToTimerNano;
				_targetPosition = 0f;
			}

			UpdateTextNano();
			UpdateTextTimer();
		}
	}

	public void Init(double maxNano, double currentNano, double nanoPerSec)
	{
		// Time to full, truncated to whole milliseconds. Example: max 100, current 90 and rate 3
		// give 10 / 3 ≈ 3.33 s, stored as 3333.
		double restTimeSec = (float.Epsilon + maxNano - currentNano)/nanoPerSec;
		double restTimeMillisec = restTimeSec * 1000;

		// True when the timer rests at 0, Init has run before, and the new values aren't full. In
		// that case the timer slides from 0 to -42; otherwise a non-full counter snaps to -42.
		bool filled = Math.Abs (_targetPosition) < float.Epsilon && _maxNano != 1 && maxNano > currentNano;

		_maxNano = maxNano;
		_currentNano = currentNano;
		_nanoPerSec = nanoPerSec;
		_nanoTimeToRest = (long) (restTimeMillisec);

		if (filled) 
		{
			_currentPosition = 0f;
			_targetPosition = downToTimerNano;
		}
		else if (maxNano > currentNano)
		{
			_currentPosition = downToTimerNano;
			_targetPosition = downToTimerNano;
			_velocityPosition = 1f;
			TimerNano.transform.localPosition = new Vector3(0f, downToTimerNano, 0f);
		}

		UpdateTextNano();
		UpdateTextTimer();
	}

	public void UpdateTextNano()
	{
		NanoCounter.text = string.Format (string.Empty + (long)_currentNano + " / " + (long)_maxNano);
	}

	public void UpdateTextTimer()
	{
		NanoTimer.text = WARTools.TimeToString(_nanoTimeToRest, false);
	}
}
