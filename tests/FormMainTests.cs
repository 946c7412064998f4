namespace coLinuxManager.Tests
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using Xunit;

	// Forms share one UI thread under Mono: no test runs beside another.
	[CollectionDefinition("Forms", DisableParallelization = true)]
	public class FormsCollection {}

	[Collection("Forms")]
	public class FormMainTests
	{
		[Fact]
		public void MainOpensTheMainWindowAndShowsItsErrorsInOneBlock()
		{
			string strTitle = null;
			string strCaption = null;
			Form objMain = null;
			Form objBox = null;
			EventHandler objIdle = delegate
			{
				if (objMain == null && Application.OpenForms.Count > 0)
				{
					objMain = Application.OpenForms[0];
					strTitle = objMain.Text;
					// An error raised in one of the window's events, as a dialog's link raises it.
					PaintEventHandler objThrow = null;
					objThrow = delegate
					{
						objMain.Paint -= objThrow;
						throw new LinuxManagerException("Failed to launch Internet Explorer.");
					};
					objMain.Paint += objThrow;
					objMain.Invalidate();
				}
				else if (Application.OpenForms.Count > 1)
				{
					// The message box: the error reached the one handler and the program goes on.
					objBox = Application.OpenForms[1];
					strCaption = objBox.Text;
					objBox.Close();
				}
				else if (strCaption != null && !objBox.Modal)
				{
					// Only once the box's own loop has returned: closed inside it, the main window
					// would leave Application.Run waiting.
					objMain.Close();
				}
			};
			Application.Idle += objIdle;
			try
			{
				typeof(FormMain).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			}
			finally
			{
				Application.Idle -= objIdle;
			}
			Assert.Equal("coLinux Manager", strTitle);
			Assert.Equal("coLinux Manager", strCaption);
		}

		[Fact]
		public void TimerShowsWhetherCoLinuxIsRunning()
		{
			string strDaemon = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/colinux-daemon");
			FormMain objForm = new FormMain();
			objForm.Show();
			Process objDaemon = Process.Start(strDaemon);
			try
			{
				Assert.Equal("coLinux is running", WaitForStatus(objForm, "coLinux is running"));
			}
			finally
			{
				objDaemon.Kill();
				objDaemon.WaitForExit();
			}
			Assert.Equal("coLinux is not running", WaitForStatus(objForm, "coLinux is not running"));
			objForm.Close();
		}

		// Pumps the form's messages until its status reads strWanted or ten seconds pass.
		private static string WaitForStatus(Form objForm, string strWanted)
		{
			Control objStatus = objForm.Controls["lblStatus"];
			DateTime dtmEnd = DateTime.Now.AddSeconds(10);
			while (objStatus.Text != strWanted && DateTime.Now < dtmEnd)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			return objStatus.Text;
		}
	}
}
