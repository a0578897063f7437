/*
 * Keeps the client in step with the server clock and offers a simple stopwatch, all through one
 * lazily created shared instance. Init must run first. It records the server time and the offset
 * between that time and the local clock. The other time methods add this offset to local times or
 * compare against the stored server time. The stopwatch uses its own fields and works without
 * Init.
 */
using UnityEngine;
using System;

public class TimeData
{
    private static TimeData _instance;

    private DateTime m_dtmServerTime;
    private TimeSpan m_tmsDifferenceTime;

    private bool m_bInit = false;
    
    private DateTime m_beginTime;
	private bool m_isBeginStopWatch;

    private TimeSpan m_elapsedSpan = new TimeSpan(0);

    public TimeData() 
    {
    }

    public static TimeData Instance
    {
        get
        {
            if( _instance == null )
            {
                _instance = new TimeData();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Example: a server time of 12:00 while the local clock reads 11:58 gives an offset of +2
    /// minutes, which later revisions add.
    /// </summary>
    public void Init( DateTime _dtmServerTime )
    {
        m_bInit = true;

        m_dtmServerTime = _dtmServerTime;
        m_tmsDifferenceTime = _dtmServerTime - DateTime.Now;
        Debug.Log("ServerTime - : " + _dtmServerTime + " LocalTime - : " + DateTime.Now + " DifferenceTime - : " + m_tmsDifferenceTime );//< 디버그용 로그
    }

    // 이전 리뷰 시간에서 주기 시간이 지났으면 true를 넘겨주는 함수
	public bool IsMarketRevieTime( int _nCycleTime, DateTime _dtmPrevReviewTime )
    {
        // Only logs when Init has not run; the method then goes on with a zero offset and a
        // default server time.
        if(!m_bInit){ Debug.LogError("ERROR: ServerTime is Null"); }

        DateTime dtmRevisionPrevReviewTime;
        // The previous review time is shifted by the offset and measured against the present
        // server time estimated from the local clock; with a 24-hour cycle, a review 25 hours
        // before that server time returns true.
        ReviseStandardTime(_dtmPrevReviewTime, out dtmRevisionPrevReviewTime);
        DateTime dtmRevisionNowTime;
        ReviseStandardTime(out dtmRevisionNowTime);

        //시간 경과로 인한 갱신
        if((dtmRevisionNowTime - dtmRevisionPrevReviewTime).TotalHours >= _nCycleTime)
        {
            return true;
        }

        return false;
    }

    // 현재 시간을 서버시간으로 보정
    private void ReviseStandardTime(out DateTime _dtmOut)
    {
        // Current local time plus the Init offset, giving an estimate of the server's present
        // time.
        _dtmOut = DateTime.Now.Add(m_tmsDifferenceTime);
        Debug.Log("RevisionTime - : " + _dtmOut + "LocalTime - : " + DateTime.Now + " DifferenceTime - : " + m_tmsDifferenceTime );//< 디버그용 로그
    }
    
    // 서버에서 보내준 시간을 인풋으로 받아서 시간 보정 _dtmInput
    private void ReviseStandardTime( DateTime _dtmLocalTime, out DateTime _dtmOut )
    {
        _dtmOut = _dtmLocalTime.Add(m_tmsDifferenceTime);
        Debug.Log("RevisionTime - : " + _dtmOut + "LocalTime - : " + _dtmLocalTime + " DifferenceTime - : " + m_tmsDifferenceTime );//< 디버그용 로그
    }

	// 서버 시간(12시간) 에 따른 이벤트 남은 시간(24시간) 확인 함수(서버 시간이 12시간 이므로 나누기 2해줘야한다.)
    // 12:00 PM ~ 12:00 AM - 1스템프
    // 12:00 AM ~ 12:00 PM - 2스템프
    public int RemainingTime( DateTime _dateTimeAtServer )
    {
        // 기준시간과 지속되는 시간의 차 == 얼마만큼의 간격
        TimeSpan span = _dateTimeAtServer - m_dtmServerTime;
        // Whole hours since the server time stored at Init; the cast truncates, so 11.9 hours
        // counts as 11.
        int nUseHour = (int)span.TotalHours;

        // 음수의 값이 나오면 0을 반환
        if( nUseHour < 0 )
        {
            return 0;
        }

        // Traced: 30 hours gives nPass12H 2 and nPass1H 1; 2 is even, so 1 is returned. 40 hours
        // gives 3 and 1; 3 is odd, so 2 is returned.
        int nPass12H = nUseHour / 12;
        int nPass1H = nUseHour / 12 / 2;

        // 남은 시간을 리턴( 짝수 일때는 홀수 시간의 끝자락 시간이므로 1을 빼줌 )
        int nRemainingHour = ( nPass12H % 2 == 0 ) ? nPass1H : nPass1H + 1;
        return nRemainingHour;
    }

    public void BeginStopwatch()
    {
        // A second Begin while running keeps the first start time.
        if (m_isBeginStopWatch)
            return;

        m_isBeginStopWatch = true;
        m_beginTime = DateTime.Now;
    }

    public void EndStopwatch()
    {
        if (m_isBeginStopWatch == false)
            return;

        m_isBeginStopWatch = false;
        // The span is measured with DateTime.Now, so a change to the device clock during timing
        // shifts the result.
        long ticks = DateTime.Now.Ticks - m_beginTime.Ticks;
        m_elapsedSpan = new TimeSpan(ticks);
    }

    public TimeSpan GetElapsedTimeSpan()
    {
        // Returns zero while timing is in progress and before the first End; otherwise returns the
        // span of the last completed Begin/End pair.
        if (m_isBeginStopWatch == true)
            return new TimeSpan(0);

        return m_elapsedSpan;
    }
}
