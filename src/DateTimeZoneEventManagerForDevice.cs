/*
 * Runs daily time windows. Each DateTimeZoneEventData holds a start time and a length, and fires
 * its StartEvent once when a check finds the clock inside the window. It fires its EndEvent once
 * when a later check finds the clock past the end after a start, then moves the window to the next
 * day. The singleton MonoBehaviour keeps a list of these entries keyed by m_Id; once
 * StartCheckInvokeEvent is called, a coroutine calls CheckInvokeEvent on each entry, one per
 * frame, then waits m_Interval seconds and repeats. Times are kept as separate year, month, day,
 * hour and minute fields and brought into range by adding them to DateTime's minimum value, so
 * hours past 23 roll into the next day. Events fire only when a check runs, so a window that opens
 * and closes between two checks fires nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DateTimeZoneEventManagerForDevice : MonoBehaviour
{
	/// <summary>
	/// Single live instance, set by the first Awake through CheckInstance or found lazily by
	/// GetInstance.
	/// </summary>
	private static DateTimeZoneEventManagerForDevice m_Instance;
	/// <summary>
	/// Handle of the running check loop, kept so StopCheckInvokeEvent can stop it; stopping does
	/// not clear it.
	/// </summary>
	private Coroutine m_CoCheckInvokeEvent = null;

	[System.Serializable]
	public class DateTimeZoneEventData
	{
		enum InvokeType
		{
            // 前回実行時刻から指定した経過時間後に連続して呼び続ける
			Continuation,
		}

		private InvokeType m_Type = InvokeType.Continuation;
		/// <summary>
		/// Key used by Add and Remove; a new entry with the same id replaces the old one.
		/// </summary>
		public string m_Id = string.Empty;
		/// <summary>
		/// Plain bundle of fields; sums of them may be out of range for a while and are brought
		/// back into range by adding them to a DateTime.
		/// </summary>
		[System.Serializable]
		public class DateTimeData
		{
			public int m_Year = 0;
			public int m_Month = 0;
			public int m_Day = 0;
			public int m_Hour = 0;
			public int m_Minute = 0;
			public DateTimeData()
			{
				this.m_Year = 0;
				this.m_Month = 0;
				this.m_Day = 0;
				this.m_Hour = 0;
				this.m_Minute = 0;
			}

			public DateTimeData(int year, int month, int day, int hour, int minute)
			{
				this.m_Year = year;
				this.m_Month = month;
				this.m_Day = day;
				this.m_Hour = hour;
				this.m_Minute = minute;
			}
		}
        /// <summary>
        /// m_InvokedStartEvent records that StartEvent fired in the current window; EndEvent fires
        /// only when it is set.
        /// </summary>
        private bool m_InvokedStartEvent = false;
        private bool m_InvokedEndEvent = false;
		private DateTimeData m_StartTime = new DateTimeData();
        private DateTimeData m_EndTime = new DateTimeData();
        /// <summary>
        /// Length of the window; only hour and minute are set, and its date fields stay 0, so
        /// adding it changes the date only through hour or minute overflow.
        /// </summary>
        private DateTimeData m_ElapsedTime = new DateTimeData();
		private DateTimeZoneEvent m_StartEvent = new DateTimeZoneEvent();
		private DateTimeZoneEvent m_EndEvent = new DateTimeZoneEvent();
        
        /// <summary>
        /// Matches the date of new DateTime() (year 1, month 1, day 1, 00:00); subtracting it from
        /// each field gives the offset to add to that minimum value.
        /// </summary>
        static private DateTimeData m_InitDateTime = new DateTimeData(1,1,1,0,0);

        /// <summary>
        /// Hour and minute must be set before CheckYesterday, which fills in the date and the end
        /// time. Example: start 18:00 with 12 hours elapsed, run at 03:00, keeps yesterday 18:00 to
        /// today 06:00 because that window still contains now.
        /// </summary>
        public void Init( int startTime_hour , int startTime_minute,  int elapsedTime_hour , int elapsedTime_minute  )
        {
            m_Type = InvokeType.Continuation;

            SetStartTime( startTime_hour , startTime_minute );
            SetElapsedTime(elapsedTime_hour,elapsedTime_minute);
            CheckYesterday();
        }

        public void SetStartTime(int hour , int minute )
        {
            m_StartTime.m_Hour = hour;
            m_StartTime.m_Minute = minute;
        }

        public void SetElapsedTime(int hour , int minute )
        {
            m_ElapsedTime.m_Hour = hour;
            m_ElapsedTime.m_Minute = minute;
        }

        public DateTimeZoneEvent StartEvent
		{ get { return m_StartEvent; } }

        public DateTimeZoneEvent EndEvent
		{ get { return m_EndEvent; } }


		private void InvokeStartEvent()
        {
            m_StartEvent.Invoke();
        }

		private void InvokeEndEvent()
        {
            m_EndEvent.Invoke();
        }


		/// <summary>
		/// イベントが実行可能か判別する
		/// </summary>
		public void CheckInvokeEvent()
		{
			// 「収集開始時刻」 <= 現在時刻 の場合
			if( DateTime.Compare( DateTime.Now , new DateTime( m_StartTime.m_Year  , m_StartTime.m_Month , m_StartTime.m_Day , m_StartTime.m_Hour , m_StartTime.m_Minute ,0 ) ) >= 0 )
            {
                // 「収集終了時刻」 <= 現在時刻 の場合
                if( DateTime.Compare( DateTime.Now , new DateTime( m_EndTime.m_Year , m_EndTime.m_Month , m_EndTime.m_Day , m_EndTime.m_Hour , m_EndTime.m_Minute ,0 ) ) >= 0 )
                {
                    // 前回、StartEventが呼ばれていた場合
                    if( m_InvokedStartEvent == true )
                    {
                        m_InvokedEndEvent = true;
                        InvokeEndEvent();
                    }

                    // Clearing both flags lets the next window fire its StartEvent again.
                    m_InvokedStartEvent = false;
                    m_InvokedEndEvent = false;

                    // The next window starts today at the same hour and minute if it has not
                    // ended yet, otherwise tomorrow, based on the current date.
                    UpdateStartTimeYearAndMonthAndDay( 0 );
                    UpdateFindEndTimeFromElapsedTime();
                    if( DateTime.Compare( DateTime.Now , new DateTime( m_EndTime.m_Year , m_EndTime.m_Month , m_EndTime.m_Day , m_EndTime.m_Hour , m_EndTime.m_Minute ,0 ) ) >= 0 )
                    {
                        // Example: a 12:00 window of 6 hours checked at 19:00 ends at 18:00 today,
                        // so the start moves to tomorrow 12:00 and the end to tomorrow 18:00.
                        UpdateStartTimeYearAndMonthAndDay( 1 );
                        UpdateFindEndTimeFromElapsedTime();
                    }
                }
                else
                {
                    // 前回、StartEventが呼ばれていない場合
                    if( m_InvokedStartEvent == false )
                    {
                        // Set before invoking, so StartEvent fires once per window however many
                        // checks fall inside it.
                        m_InvokedStartEvent = true;
                        InvokeStartEvent();
                    }
                }
            }
            else
            // 「収集開始時刻」 <= 現在時刻 でない場合
            {
            }
        }
        /// <summary>
        /// Replaces only the start's date and keeps its hour and minute; addDays counts from today,
        /// not from the old start.
        /// </summary>
        private void UpdateStartTimeYearAndMonthAndDay(int addDays = 0)
        {
            DateTime datetime = DateTime.Now;
            datetime = datetime.AddDays( addDays );

            m_StartTime.m_Year = datetime.Year;
            m_StartTime.m_Month = datetime.Month;
            m_StartTime.m_Day = datetime.Day;
        }
        /// <summary>
        /// Tries the window that began yesterday first, so a window crossing midnight that still
        /// covers now is kept; otherwise the start moves to today.
        /// </summary>
        private void CheckYesterday()
        {
            DateTime datetime = DateTime.Now;
            datetime = datetime.AddDays( -1 );

            m_StartTime.m_Year = datetime.Year;
            m_StartTime.m_Month = datetime.Month;
            m_StartTime.m_Day = datetime.Day;
            
            UpdateFindEndTimeFromElapsedTime();

            DateTime tempDateTime = new DateTime();
            // Adds each field's offset from year 1, month 1, day 1 to the minimum DateTime, so an
            // out-of-range hour or minute carries into the date; for example, hour 24 becomes
            // 00:00 of the next day.
            tempDateTime = tempDateTime.AddYears( m_StartTime.m_Year - m_InitDateTime.m_Year );
            tempDateTime = tempDateTime.AddMonths( m_StartTime.m_Month - m_InitDateTime.m_Month );
            tempDateTime = tempDateTime.AddDays( m_StartTime.m_Day - m_InitDateTime.m_Day );
            tempDateTime = tempDateTime.AddHours( m_StartTime.m_Hour - m_InitDateTime.m_Hour );
            tempDateTime = tempDateTime.AddMinutes( m_StartTime.m_Minute - m_InitDateTime.m_Minute );
            
                m_StartTime.m_Year = tempDateTime.Year;
                m_StartTime.m_Month = tempDateTime.Month;
                m_StartTime.m_Day = tempDateTime.Day;
                m_StartTime.m_Hour = tempDateTime.Hour;
                m_StartTime.m_Minute = tempDateTime.Minute;

            DateTime endTempDateTime = new DateTime();
            endTempDateTime = endTempDateTime.AddYears( m_EndTime.m_Year - m_InitDateTime.m_Year );
            endTempDateTime = endTempDateTime.AddMonths( m_EndTime.m_Month - m_InitDateTime.m_Month );
            endTempDateTime = endTempDateTime.AddDays( m_EndTime.m_Day - m_InitDateTime.m_Day );
            endTempDateTime = endTempDateTime.AddHours( m_EndTime.m_Hour - m_InitDateTime.m_Hour );
            endTempDateTime = endTempDateTime.AddMinutes( m_EndTime.m_Minute - m_InitDateTime.m_Minute );
            
                m_EndTime.m_Year = endTempDateTime.Year;
                m_EndTime.m_Month = endTempDateTime.Month;
                m_EndTime.m_Day = endTempDateTime.Day;
                m_EndTime.m_Hour = endTempDateTime.Hour;
                m_EndTime.m_Minute = endTempDateTime.Minute;

            // The window moves to today only when both yesterday's start and its end are already
            // past.
            if( DateTime.Compare( DateTime.Now , tempDateTime ) > 0 )
            {
                if( DateTime.Compare( DateTime.Now , endTempDateTime ) > 0 )
                {
                    UpdateStartTimeYearAndMonthAndDay( 0 );
                    UpdateFindEndTimeFromElapsedTime();
                }
            }

        }



        // 開始時刻と経過時間から終了時刻を求める
        public void UpdateFindEndTimeFromElapsedTime()
        {
            // Adds start and length field by field, then brings the sum into range. Example: start
            // on day D at 18:00 plus 12 hours gives hour 30, which AddHours(30) turns into day D+1
            // at 06:00.
            DateTimeData tempTime = new DateTimeData();
            tempTime.m_Year = m_StartTime.m_Year + m_ElapsedTime.m_Year;
            tempTime.m_Month = m_StartTime.m_Month + m_ElapsedTime.m_Month;
            tempTime.m_Day = m_StartTime.m_Day + m_ElapsedTime.m_Day;
            tempTime.m_Hour = m_StartTime.m_Hour + m_ElapsedTime.m_Hour;
            tempTime.m_Minute = m_StartTime.m_Minute + m_ElapsedTime.m_Minute;
            
            DateTime tempDateTime = new DateTime();
            
            tempDateTime = tempDateTime.AddYears( tempTime.m_Year - m_InitDateTime.m_Year );
            tempDateTime = tempDateTime.AddMonths( tempTime.m_Month - m_InitDateTime.m_Month );
            tempDateTime = tempDateTime.AddDays( tempTime.m_Day - m_InitDateTime.m_Day );
            tempDateTime = tempDateTime.AddHours( tempTime.m_Hour - m_InitDateTime.m_Hour );
            tempDateTime = tempDateTime.AddMinutes( tempTime.m_Minute - m_InitDateTime.m_Minute );
            
            tempTime.m_Year = tempDateTime.Year;
            tempTime.m_Month = tempDateTime.Month;
            tempTime.m_Day = tempDateTime.Day;
            tempTime.m_Hour = tempDateTime.Hour;
            tempTime.m_Minute = tempDateTime.Minute;

            // The start time is left unchanged; only the end is replaced.
            m_EndTime = tempTime;
        }
	}

	/// <summary>
	/// Seconds between passes over the list; each pass also spends one frame per entry and one
	/// extra frame.
	/// </summary>
	[SerializeField]
	private float m_Interval = 60.0f;

	/// <summary>
	/// Entries are checked in list order; Add moves a replaced entry to the end.
	/// </summary>
	private List<DateTimeZoneEventData> m_EventDataList = new List<DateTimeZoneEventData>();

	#region Undestroyable
	/// <summary>
	/// Returns the cached instance or searches the scene for one; if none exists it logs, calls
	/// Debug.Break, which pauses the editor, and returns null.
	/// </summary>
	public static DateTimeZoneEventManagerForDevice GetInstance()
	{
		if ( m_Instance == null )
		{
			m_Instance = GameObject.FindObjectOfType( typeof( DateTimeZoneEventManagerForDevice ) ) as DateTimeZoneEventManagerForDevice;
			if ( m_Instance == null )
			{
				Debug.Log( typeof( DateTimeZoneEventManagerForDevice ) + "存在しない" );
				Debug.Break();
			}
		}
		return m_Instance;
	}

	/// <summary>
	/// The first instance to wake becomes the singleton; any later one removes only this component,
	/// not its GameObject, and returns false.
	/// </summary>
	bool CheckInstance()
	{
		if ( m_Instance == null )
		{
			m_Instance = this;
			return true;
		}
		else if ( m_Instance == this )
		{
			return true;
		}
		Destroy( this );
		return false;
	}

	void Awake()
	{
		CheckInstance();
	}
	#endregion Undestroyable

	/// <summary>
	/// A matching m_Id is replaced by removing the old entry and appending data, and the loop
	/// breaks at once because going on with the foreach after changing the list would throw.
	/// Changing the list while the check loop is paused inside its foreach makes that loop throw
	/// when it resumes, so HomeScene_BGManager stops the loop before adding.
	/// </summary>
	public void Add( DateTimeZoneEventData data )
	{
		bool flag = false;

		foreach( DateTimeZoneEventData eventData in m_EventDataList )
		{
			if( eventData.m_Id == data.m_Id )
			{
                Debug.Log( "時限処理登録 : 識別IDが重複しているのでデータを上書きする" );

                m_EventDataList.Remove( eventData );

				m_EventDataList.Add( data );
				flag = true;
				break;
			}
		}
		if ( flag == false )
		{
			m_EventDataList.Add( data );
		}
	}

	/// <summary>
	/// Drops every entry with this id; matching none is fine. The same rule about the paused check
	/// loop applies.
	/// </summary>
	public void Remove( string id )
	{
		m_EventDataList.RemoveAll( eventData => eventData.m_Id == id );
	}

	/// <summary>
	/// Yields a frame before each entry, so N entries take N frames, then waits interval seconds
	/// and one more frame; it runs until stopped.
	/// </summary>
	IEnumerator CoCheckInvokeEvent( float interval )
	{
		for( ; ; )
		{
			foreach( DateTimeZoneEventData enumEventDataList in m_EventDataList )
			{
                yield return null;

				enumEventDataList.CheckInvokeEvent();
			}

            // 一定間隔で監視
            yield return new WaitForSeconds( interval );
            yield return null;
		}
	}

    /// <summary>
    /// Each call starts another loop and keeps only the newest handle, so the old loop should be
    /// stopped first, as CoInit in HomeScene_BGManager does.
    /// </summary>
    public void StartCheckInvokeEvent()
	{
        m_CoCheckInvokeEvent = StartCoroutine( CoCheckInvokeEvent( m_Interval ) );
	}

    public void StopCheckInvokeEvent()
	{
        // 時刻監視コルーチンを止める
        if( m_CoCheckInvokeEvent != null )
        {
            StopCoroutine( m_CoCheckInvokeEvent );
        }
    }
}
