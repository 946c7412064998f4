using System.Timers;

namespace coLinuxManager
{
	/// <summary>
	/// Abstraction of the .NET Timer class.
	/// </summary>
	public class LinuxManagerTimer
	{
		private FormMain objLinuxManager;
		private System.Timers.Timer objTimer;
		private int intInterval = 3000; // default of 3 seconds
		private string strName = "";

		public LinuxManagerTimer(FormMain linuxManager)
		{
			objLinuxManager = linuxManager;
			objTimer = new System.Timers.Timer();
			objTimer.Elapsed += new ElapsedEventHandler(TimerElapsed);
			objTimer.Enabled = false;
			// Reads the property, so the timer starts with the 3000 ms default.
			objTimer.Interval = Interval;
		}

		public int Interval 
		{
			get
			{
				return intInterval;
			}
			set
			{
				intInterval = value;
				// Non-positive values are stored but not passed to the timer, which would reject
				// them; Interval can then report a value the timer is not using.
				if (objTimer != null && value > 0)
				{
					objTimer.Interval = value;
				}
			}
		}

		public string Name
		{
			get
			{
				return strName;
			}
			set
			{
				strName = value;
			}
		}
		
		public void StartTimer()
		{
			// Setting Enabled restarts the countdown from the full interval.
			objTimer.Enabled=true;
		}

		public void StopTimer()
		{
			objTimer.Enabled=false;
		}
		
		// This method is called every time the polling interval of the timer elapses.
		private void TimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Raised on a thread-pool thread, not the UI thread, so ElapsedCheck runs off the
			// form's thread.
			objLinuxManager.ElapsedCheck();
		}
	}
}
