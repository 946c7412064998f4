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
		public void MainOpensTheMainWindow()
		{
			string strTitle = null;
			EventHandler objIdle = delegate
			{
				if (Application.OpenForms.Count > 0)
				{
					Form objForm = Application.OpenForms[0];
					strTitle = objForm.Text;
					objForm.Close();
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
