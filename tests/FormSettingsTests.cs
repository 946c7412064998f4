/*
 * Tests the settings dialog by finding its controls by name and clicking them, as a user would.
 * Each test starts and ends with the saved preferences deleted. Modal dialogs block the click that
 * opens them, so those tests read and close the dialog from Application.Idle handlers, which run
 * inside the dialog's own message loop. Links run with PATH pointed at a scratch directory, so a
 * script in it stands in for the browser.
 */
namespace coLinuxManager.Tests
{
	using System;
	using System.IO;
	using System.IO.IsolatedStorage;
	using System.Reflection;
	using System.Windows.Forms;
	using Xunit;

	/// <summary>
	/// Shares the "Forms" collection with FormMainTests, so none of these runs beside a main-window
	/// test.
	/// </summary>
	[Collection("Forms")]
	public class FormSettingsTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test begins with nothing saved.
		/// </summary>
		public FormSettingsTests()
		{
			DeletePreferences();
		}

		/// <summary>
		/// Runs after each test, so the fields one test saves never reach the next.
		/// </summary>
		public void Dispose()
		{
			DeletePreferences();
		}

		private static void DeletePreferences()
		{
			// FormSettings keeps its file in the store of its own assembly, not in this one's.
			IsolatedStorageFile isoTest = IsolatedStorageFile.GetUserStoreForDomain();
			// Pairing this domain's identity with the code base of FormSettings' assembly opens
			// the same User, Domain and Assembly store that the dialog writes to.
			IsolatedStorageFile isoFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, isoTest.DomainIdentity, new System.Security.Policy.Url(typeof(FormSettings).Assembly.CodeBase));
			// DeleteFile throws on a missing file, so the file is deleted only when present.
			if (isoFile.GetFileNames("coLinuxManager").Length > 0)
			{
				isoFile.DeleteFile("coLinuxManager");
			}
			isoFile.Close();
		}

		[Fact]
		public void SettingsButtonOpensTheDialogWithEmptyFieldsWhenNothingIsSaved()
		{
			Form objOwner = null;
			string strFields = null;
			// ShowDialog does not return until the dialog closes, so the dialog is read and
			// cancelled from here.
			EventHandler objIdle = delegate
			{
				foreach (Form objForm in Application.OpenForms)
				{
					if (objForm is FormSettings && objForm.Visible)
					{
						objOwner = objForm.Owner;
						// Joining with "|" gives exactly "|" when both fields are empty.
						strFields = Find(objForm, "txtConsolePath").Text + "|" + Find(objForm, "txtAdminUrl").Text;
						Click(objForm, "btnCancel");
						return;
					}
				}
			};
			FormMain objMain = new FormMain();
			objMain.Show();
			Application.Idle += objIdle;
			Click(objMain, "btnSettings");
			// Unhooked once Click returns, so no later test runs this handler.
			Application.Idle -= objIdle;
			objMain.Close();
			Assert.Same(objMain, objOwner);
			Assert.Equal("|", strFields);
		}

		[Fact]
		public void OkSavesBothFieldsAndCancelKeepsThem()
		{
			// The first form saves with OK. The second reloads the saved values and cancels an
			// edit. The third is never shown, so its check proves both that saved values load at
			// construction and that the cancelled edit was not kept.
			FormSettings objSettings = new FormSettings();
			objSettings.Show();
			Find(objSettings, "txtConsolePath").Text = "/opt/colinux/colinux-console-fltk.exe";
			Find(objSettings, "txtAdminUrl").Text = "http://localhost:8080/";
			Click(objSettings, "btnOk");
			Assert.False(objSettings.Visible);

			objSettings = new FormSettings();
			objSettings.Show();
			Assert.Equal("/opt/colinux/colinux-console-fltk.exe", Find(objSettings, "txtConsolePath").Text);
			Assert.Equal("http://localhost:8080/", Find(objSettings, "txtAdminUrl").Text);
			Find(objSettings, "txtAdminUrl").Text = "http://localhost:9090/";
			Click(objSettings, "btnCancel");
			Assert.False(objSettings.Visible);

			objSettings = new FormSettings();
			Assert.Equal("http://localhost:8080/", Find(objSettings, "txtAdminUrl").Text);
			objSettings.Dispose();
		}

		[Fact]
		public void ConsolePickerOffersFltkFirstAndFillsThePath()
		{
			// A real file is written, so the dialog has an existing path to accept.
			string strConsole = Path.Combine(Path.GetTempPath(), "colinux-console-fltk.exe");
			File.WriteAllText(strConsole, "");
			string strFilter = null;
			EventHandler objIdle = null;
			// The handler unhooks itself on its first match, so idle events raised while the
			// dialog closes do nothing.
			objIdle = delegate
			{
				foreach (Form objDialog in Application.OpenForms)
				{
					if (objDialog.Text == "Select coLinux console")
					{
						// Mono's file dialog: the filter box holds the two filters, the other
						// box the file name.
						Application.Idle -= objIdle;
						foreach (Control objControl in objDialog.Controls)
						{
							// The box with two items is the filter box; its Text is the filter
							// selected when the dialog opened.
							if (objControl is ComboBox && ((ComboBox)objControl).Items.Count == 2)
							{
								strFilter = objControl.Text;
							}
							else if (objControl is ComboBox)
							{
								objControl.Text = strConsole;
							}
						}
						foreach (Control objControl in objDialog.Controls)
						{
							// Clicking "Open" accepts the typed name and ends the dialog.
							if (objControl.Text == "Open")
							{
								((Button)objControl).PerformClick();
							}
						}
						return;
					}
				}
			};
			FormSettings objSettings = new FormSettings();
			objSettings.Show();
			Application.Idle += objIdle;
			Click(objSettings, "btnConsolePicker");
			Application.Idle -= objIdle;
			Assert.Equal("colinux-console-fltk", strFilter);
			Assert.Equal(strConsole, Find(objSettings, "txtConsolePath").Text);
			objSettings.Dispose();
			File.Delete(strConsole);
		}

		[Fact]
		public void LinksStartTheBrowserWithTheirAddress()
		{
			// The scratch directory holds a fake iexplore script that appends its first argument
			// to the file "opened".
			string strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string strOpened = Path.Combine(strDir, "opened");
			Directory.CreateDirectory(strDir);
			File.WriteAllText(Path.Combine(strDir, "iexplore"), "#!/bin/sh\necho \"$1\" >> " + strOpened + "\n");
			// The script must be executable to be found and run through PATH.
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(strDir, "iexplore")).WaitForExit();
			FormSettings objSettings = new FormSettings();
			ClickLinks(objSettings, strDir, "linkCoLinux", "linkLabel1");
			DateTime dtmEnd = DateTime.Now.AddSeconds(10);
			// Polls for up to ten seconds until there is one line for each of the two links.
			while ((!File.Exists(strOpened) || File.ReadAllLines(strOpened).Length < 2) && DateTime.Now < dtmEnd)
			{
				System.Threading.Thread.Sleep(50);
			}
			// Each link starts its own browser, so the two may answer in either order.
			string[] astrOpened = File.ReadAllLines(strOpened);
			Array.Sort(astrOpened);
			Assert.Equal(new string[] { "http://www.colinux.org", "http://www.jordansample.example/index.php?p=54" }, astrOpened);
			objSettings.Dispose();
			Directory.Delete(strDir, true);
		}

		[Fact]
		public void LinkWithNoBrowserRaisesLinuxManagerException()
		{
			FormSettings objSettings = new FormSettings();
			// This directory is never created, so no browser can be found through PATH.
			string strNoBrowser = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			LinuxManagerException objError = Assert.Throws<LinuxManagerException>(delegate { ClickLinks(objSettings, strNoBrowser, "linkCoLinux"); });
			Assert.Equal("Failed to launch Internet Explorer.", objError.Message);
			Assert.NotNull(objError.InnerException);
			objSettings.Dispose();
		}

		private static Control Find(Form objForm, string strName)
		{
			// Passing true searches nested containers as well; a missing name throws on the [0]
			// index.
			return objForm.Controls.Find(strName, true)[0];
		}

		private static void Click(Form objForm, string strName)
		{
			((Button)Find(objForm, strName)).PerformClick();
		}

		// Clicks the links as LinkLabel does itself, with strPath as the only PATH, and lets a
		// handler's exception through.
		private static void ClickLinks(Form objForm, string strPath, params string[] astrNames)
		{
			// PATH is restored in finally, so later tests see the original value.
			string strOldPath = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", strPath);
			try
			{
				foreach (string strName in astrNames)
				{
					LinkLabel objLink = (LinkLabel)Find(objForm, strName);
					// OnLinkClicked is protected, so reflection calls it with the link's first
					// entry and raises LinkClicked as a real click would.
					typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(objLink, new object[] { new LinkLabelLinkClickedEventArgs(objLink.Links[0]) });
				}
			}
			catch (TargetInvocationException ex)
			{
				// Reflection wraps a handler's exception; rethrowing the inner one lets
				// Assert.Throws see LinuxManagerException itself.
				throw ex.InnerException;
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", strOldPath);
			}
		}
	}
}
