/*
 * Wraps a float number of seconds, formats it as mm:ss and orders timestamps by their seconds.
 */
using UnityEngine;

namespace AwesomeEngine.Tools.Timing
{
	
	public class TimeStamp : System.IComparable<TimeStamp>
	{
#region Constructors
		
		public TimeStamp() {}
		
		public TimeStamp(float seconds)
		{
			Seconds = seconds;
		}

#endregion

#region Engine Properties

		public float Seconds{ get; set; }
		
		/// <summary>
		/// Gets the total number of minutes
		/// </summary>
		public int Minutes
		{
			get { return SecondsToMinutes(Seconds); }
		}
		
		/// <summary>
		/// Formats seconds as a mm:ss time
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> - converted timestamp
		/// </returns>
		public static string FormatTime(float seconds)
		{
			int m = SecondsToMinutes(seconds);
			// Example: 125.7 seconds gives m = 2 and s = floor(5.7) = 5, so "02:05". Negative
			// values floor downward, so -5 gives m = -1 and s = 55, shown as "-01:55".
			int s = Mathf.FloorToInt(seconds - (m * 60));
			return string.Format("{0:00}:{1:00}", m, s);
		}
		
		/// <summary>
		/// Converts a seconds value to a total number of minutes
		/// </summary>
		/// <returns>
		/// A <see cref="System.Int32"/> - total number of minutes
		/// </returns>
		private static int SecondsToMinutes(float seconds)
		{
			return Mathf.FloorToInt(seconds / 60f);
		}
		
		public override string ToString ()
		{
			return FormatTime(Seconds);
		}
		
		public int CompareTo (TimeStamp other)
		{
			// Larger values sort first, so sorting a list puts the longest time at the front; a
			// null other throws.
			if(this.Seconds > other.Seconds)
			{
				return -1;
			}
			if(this.Seconds < other.Seconds)
			{
				return 1;
			}
			return 0;
		}

#endregion
	}
}
