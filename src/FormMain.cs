namespace coLinuxManager
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms;

	/// <summary>
	/// The main window: shows whether coLinux is running and opens the settings.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btnSettings;
		private LinuxManagerTimer objTimer;
		private System.ComponentModel.Container components = null;

		public FormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			objTimer = new LinuxManagerTimer(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.btnSettings = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(16, 16);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(200, 24);
			this.lblStatus.TabIndex = 0;
			this.lblStatus.Text = "Checking coLinux...";
			// 
			// btnSettings
			// 
			this.btnSettings.Location = new System.Drawing.Point(16, 48);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.TabIndex = 1;
			this.btnSettings.Text = "Settings";
			this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
			// 
			// FormMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(232, 85);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnSettings,
																		  this.lblStatus});
			this.Name = "FormMain";
			this.Text = "coLinux Manager";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(FormMain.Application_ThreadException);
			Application.Run(new FormMain());
		}

		// The one block that catches the program's errors, LinuxManagerException among them:
		// the user is told and the program goes on.
		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.Message, "coLinux Manager");
		}

		private void FormMain_Load(object sender, System.EventArgs e)
		{
			objTimer.StartTimer();
		}

		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// No tick may reach a closed window.
			objTimer.StopTimer();
		}

		// Called by LinuxManagerTimer on a thread-pool thread every time its polling interval
		// elapses; the label is set on the form's own thread.
		public void ElapsedCheck()
		{
			string strStatus = "coLinux is not running";
			if (Process.GetProcessesByName("colinux-daemon").Length > 0)
			{
				strStatus = "coLinux is running";
			}
			this.BeginInvoke(new MethodInvoker(delegate { lblStatus.Text = strStatus; }));
		}

		private void btnSettings_Click(object sender, System.EventArgs e)
		{
			FormSettings objSettings = new FormSettings();
			objSettings.ShowDialog(this);
			objSettings.Dispose();
		}
	}
}
