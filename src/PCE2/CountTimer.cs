/*
 * Frame-based timer that counts up from 0 or down from a target. It keeps an int frame count plus
 * a bit set holding the start, count-up, suspend and time-scale flags. The Init methods set the
 * direction and target and then call Reset, which restores the starting value and starts or stops
 * the timer. Update advances by timeFrame only while the timer is started and not suspended. A
 * count-down stops at 0, and a count-up stops at its target when one is set.
 */
using UnityEngine;

namespace PCE2
{
// カウントアップタイマー
public class CountTimer
{
	#region [member]

	private int m_timeCur;
	private int m_time;
	private uint m_flag;
	private float m_scaledFrame;

	#endregion
	#region [public]

	/// <summary>
	/// Both branches leave the timer stopped with a target of 0.
	/// </summary>
	public CountTimer(bool cntDown = false)
	{
		m_timeCur = 0;
		m_time = 0;
		m_flag = 0;

		if (cntDown) {
			InitCountDown(0, false);
		}
		else {
			InitCountUp(false);
		}
	}

	#endregion
	#region [private]

	private uint FLAG_START { get { return 0x01; } }
	private uint FLAG_COUNTUP { get { return 0x02; } }
	private uint FLAG_SUSPEND { get { return 0x04; } }
	private uint FLAG_TIMESCALE { get { return 0x08; } }

	#endregion

/// set
	public void SetTime(int time)
	{
		m_timeCur = time;
	}

/// get
	public int GetTime()
	{
		return m_timeCur;
	}
	
	// [sec]
	public float GetTimeInSec()
	{
		// Assumes 60 frames per second, so 90 frames give 1.5.
		return m_timeCur / 60f;
	}

	//
	public int GetTargetTime()
	{
		return m_time;
	}

/// state

	public bool IsStop()
	{
		return ((m_flag & FLAG_START) == 0);
	}

	public bool IsRunning()
	{
		return ! IsStop();
	}
	
	public bool IsCountUp()
	{
		return ((m_flag & FLAG_COUNTUP) != 0);
	}
	
	public bool IsSuspend()
	{
		return ((m_flag & FLAG_SUSPEND) != 0);
	}

/// utility
	
	// 0<=rate<=1
	public float GetTimeRate()
	{
		// A target of 0, as in a plain count-up, has no rate and reports 0.
		if (GetTargetTime() == 0) {
			return 0;
		}

		float ret = (float)GetTime() / (float)GetTargetTime();
		ret = Mathf.Clamp(ret, 0.0f, 1.0f);
		// Countdowns report the elapsed share too, so the rate rises from 0 to 1 as the time runs
		// down.
		return IsCountUp() ? ret : (1-ret);
	}
	
/// control

	public void Update(int timeFrame=1)
	{
		if (IsStop() || IsSuspend()) {
			return;
		}
		// A timer reset with TimeScaleMove advances by the stretched game time (slow motion, time stop).
		if ((m_flag & FLAG_TIMESCALE) != 0) {
			GlobalTimer gt = Singleton<GlobalTimer>.Instance;
			float dt = gt.GetDeltaTimeSec();
			// Fractional frames accumulate in m_scaledFrame. At half speed, two calls add 0.5 each
			// and advance 0 and then 1 frame. A zero delta falls back to unscaled frames.
			m_scaledFrame += dt > 0 ? timeFrame * gt.GetStretchedDeltaTimeSec() / dt : timeFrame;
			timeFrame = (int)m_scaledFrame;
			m_scaledFrame -= timeFrame;
		}

		if (IsCountUp()) {
			m_timeCur += timeFrame;
			
			// カウントアップで m_time!=0 を設定している場合はリミッタにする
			// チャレンジステージの制限時間に使用を想定
			if (m_time != 0 && m_timeCur >= m_time) {
				m_timeCur = m_time;
				Stop();
			}
		}
		else {
			m_timeCur -= timeFrame;

			if (m_timeCur <= 0) {
				m_timeCur = 0;
				Stop();
			}
		}
	}

	public void Start()
	{
		m_flag |= FLAG_START;
	}

	public void Stop()
	{
		m_flag &= ~FLAG_START;
	}

	public void Suspend()
	{
		m_flag |= FLAG_SUSPEND;
	}

	public void Resume()
	{
		m_flag &= ~FLAG_SUSPEND;
	}

	public void Reset(bool isStart=true, bool TimeScaleMove=false)
	{
		m_flag &= ~FLAG_SUSPEND;
		// The count-up flag is kept but the time-scale flag is replaced, so every Reset without
		// TimeScaleMove, including those called by the Init methods, turns scaling off.
		m_flag = TimeScaleMove ? (m_flag | FLAG_TIMESCALE) : (m_flag & ~FLAG_TIMESCALE);
		m_scaledFrame = 0;
		// A count-up restarts at 0 and a count-down at its target.
		m_timeCur = IsCountUp() ? 0 : m_time;

		if (isStart) {
			Start();
		}
		else {
			Stop();
		}
	}

	public void InitCountDown(int time, bool isStart=true)
	{
		m_flag &= ~FLAG_COUNTUP;
		m_time = time;
		Reset(isStart);
	}
	
	public void InitCountUp(bool isStart=true)
	{
		m_flag |= FLAG_COUNTUP;
		m_time = 0;
		Reset(isStart);
	}
	
	public void InitCountUp(int time, bool isStart=true)
	{
		m_flag |= FLAG_COUNTUP;
		m_time = time;
		Reset(isStart);
	}

}

}
