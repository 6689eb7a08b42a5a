/*
 * Counts a TimeStamp up to a target or down to zero, moving only when the owner calls Update, and
 * raises OnTimeReached once when the limit is hit. The Start methods set the time, mode, target
 * and callback, then enable the timer; Finish disables the timer before firing the event.
 */
using UnityEngine;

namespace AwesomeEngine.Tools.Timing
{
	public class Timer
	{
#region Defines
		
		public enum TimeMode
		{
			/// <summary>
			/// The enum values also serve as the sign applied to each frame's elapsed time.
			/// </summary>
			CountUp = 1,
			CountDown = -1,
		}
		
		public delegate void TimeReachedHandler();
		public event TimeReachedHandler OnTimeReached;

#endregion
		
		private bool enabled;
		private TimeStamp timeStamp = new TimeStamp();
		private TimeReachedHandler callback;
		
#region Engine Properties
		
		public TimeMode timeMode { get; private set; }
		
		private int timeModeSign
		{
			get { return (int)timeMode; }
		}
		
		public float TargetTime { get; set; }
		
		/// <summary>
		/// Retrieves the written time
		/// </summary>
		public TimeStamp TimeStamp
		{
			get { return timeStamp; }
		}
		
		/// <summary>
		/// Enable / disable the timer
		/// </summary>
		/// <value>
		/// A <see cref="System.Boolean"/>
		/// </value>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				// Writes are ignored while the limit is already reached, so a finished timer stays
				// off until a Start call sets a fresh time.
				if(!IsTimeReached())
				{
					enabled = value;
				}
			}
		}
		
#endregion

#region Configuration		

		/// <summary>
		/// Starts the count-down timer with a preset time
		/// </summary>
		/// <param name="startTime">
		/// A <see cref="System.Single"/> - preset time
		/// </param>
		/// <param name="callback">
		/// A <see cref="TimeReachedHandler"/> - event to be called
		/// </param>
		public void StartCountDown(float startTime, TimeReachedHandler callback)
		{
			// Time and mode are set before Enabled because the setter checks IsTimeReached against
			// them; StartCountDown(0) therefore leaves the timer disabled, and the callback never
			// fires.
			timeStamp = new TimeStamp(startTime);
			timeMode = TimeMode.CountDown;
			OnTimeReached -= this.callback;
			this.callback = callback;
			OnTimeReached += callback;
			
			TargetTime = 0.0f;
			Enabled = true;
		}
		
		/// <summary>
		/// Starts a count-up timer until it reaches the predefined target time
		/// </summary>
		/// <param name="targetTime">
		/// A <see cref="System.Single"/> - time to reach
		/// </param>
		/// <param name="callback">
		/// A <see cref="TimeReachedHandler"/> - event to be called
		/// </param>
		public void StartCountUp(float targetTime, TimeReachedHandler callback)
		{
			timeStamp = new TimeStamp();
			timeMode = TimeMode.CountUp;
			OnTimeReached -= this.callback;
			this.callback = callback;
			OnTimeReached += callback;
			
			TargetTime = targetTime;
			Enabled = true;
		}

#endregion
		
		/// <summary>
		/// Removes the stored time
		/// </summary>
		public void Reset()
		{
			// Only the time is cleared; mode and target stay, so a count-down timer is at its
			// limit right after this.
			timeStamp = new TimeStamp();
		}
		
		/// <summary>
		/// Checks if the timer is enabled and iterates the stored time
		/// </summary>
		public void Update()
		{
			if(!Enabled)
			{
				return;
			}
			// Uses scaled frame time, so a count-down started at 3 reaches zero after about three
			// seconds of scaled game time.
			timeStamp.Seconds += timeModeSign * Time.deltaTime;
			
			if(IsTimeReached())
			{
				Finish();
			}
		}
		
		private bool IsTimeReached()
		{
			return (timeMode == TimeMode.CountDown && timeStamp.Seconds <= 0.0f) || (timeMode == TimeMode.CountUp && timeStamp.Seconds >= TargetTime);
		}
		
		private void Finish()
		{
			// The field is written directly because the Enabled setter would refuse once the limit
			// is reached.
			enabled = false;
			if(OnTimeReached != null)
			{
				OnTimeReached();
			}
		}
	}
}
