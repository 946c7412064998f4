/*
 * Loads two saved preferences from a per-user isolated-storage file named "coLinuxManager" into
 * the settings dialog, lets the user edit them, and writes them back when Ok is clicked. The file
 * holds two lines: the coLinux console path first, then the admin URL. The constructor runs
 * GetPreferences once, and a missing file just leaves both fields empty. Ok calls SetPreferences
 * and then closes the form, while Cancel closes without writing. The two link labels start a
 * browser process on a fixed address.
 */
namespace coLinuxManager
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO.IsolatedStorage;
	using System.IO;

	public class FormSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControlSettings;
		private System.Windows.Forms.TabPage tabPageSettings;
		private System.Windows.Forms.TabPage tabPageAboutcoLinux;
		private System.Windows.Forms.TabPage tabPageAbout;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblConsolePath;
		private System.Windows.Forms.Label lblAdminUrl;
		private System.Windows.Forms.TextBox txtConsolePath;
		private System.Windows.Forms.TextBox txtAdminUrl;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btnConsolePicker;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel linkCoLinux;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;

		public FormSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			try
			{
				// The returned flag is ignored here, because a missing preferences file only means
				// the text boxes keep their empty defaults.
				GetPreferences();
			}
			catch (Exception ex)
			{
				// Any failure other than a missing file or an isolated-storage error surfaces here,
				// wrapped, and aborts construction of the form.
				throw new LinuxManagerException("Unable to retreive user preferences", ex);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Component cleanup runs only on an explicit dispose, not from the finalizer path, and
			// it skips the step when no container was created.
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
			this.tabControlSettings = new System.Windows.Forms.TabControl();
			this.tabPageSettings = new System.Windows.Forms.TabPage();
			this.btnConsolePicker = new System.Windows.Forms.Button();
			this.txtAdminUrl = new System.Windows.Forms.TextBox();
			this.txtConsolePath = new System.Windows.Forms.TextBox();
			this.lblAdminUrl = new System.Windows.Forms.Label();
			this.lblConsolePath = new System.Windows.Forms.Label();
			this.tabPageAboutcoLinux = new System.Windows.Forms.TabPage();
			this.linkCoLinux = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.tabPageAbout = new System.Windows.Forms.TabPage();
			this.label3 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.tabControlSettings.SuspendLayout();
			this.tabPageSettings.SuspendLayout();
			this.tabPageAboutcoLinux.SuspendLayout();
			this.tabPageAbout.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlSettings
			// 
			this.tabControlSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.tabPageSettings,
																							  this.tabPageAboutcoLinux,
																							  this.tabPageAbout});
			this.tabControlSettings.Location = new System.Drawing.Point(8, 8);
			this.tabControlSettings.Name = "tabControlSettings";
			this.tabControlSettings.SelectedIndex = 0;
			this.tabControlSettings.Size = new System.Drawing.Size(280, 216);
			this.tabControlSettings.TabIndex = 0;
			this.tabControlSettings.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPageSettings
			// 
			this.tabPageSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.btnConsolePicker,
																						   this.txtAdminUrl,
																						   this.txtConsolePath,
																						   this.lblAdminUrl,
																						   this.lblConsolePath});
			this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
			this.tabPageSettings.Name = "tabPageSettings";
			this.tabPageSettings.Size = new System.Drawing.Size(272, 190);
			this.tabPageSettings.TabIndex = 0;
			this.tabPageSettings.Text = "Settings";
			// 
			// btnConsolePicker
			// 
			this.btnConsolePicker.Location = new System.Drawing.Point(232, 40);
			this.btnConsolePicker.Name = "btnConsolePicker";
			this.btnConsolePicker.Size = new System.Drawing.Size(32, 24);
			this.btnConsolePicker.TabIndex = 4;
			this.btnConsolePicker.Text = "...";
			this.btnConsolePicker.Click += new System.EventHandler(this.btnConsolePicker_Click);
			// 
			// txtAdminUrl
			// 
			this.txtAdminUrl.Location = new System.Drawing.Point(16, 112);
			this.txtAdminUrl.Name = "txtAdminUrl";
			this.txtAdminUrl.Size = new System.Drawing.Size(240, 20);
			this.txtAdminUrl.TabIndex = 3;
			this.txtAdminUrl.Text = "";
			// 
			// txtConsolePath
			// 
			this.txtConsolePath.Location = new System.Drawing.Point(16, 40);
			this.txtConsolePath.Name = "txtConsolePath";
			this.txtConsolePath.ReadOnly = true;
			this.txtConsolePath.Size = new System.Drawing.Size(208, 20);
			this.txtConsolePath.TabIndex = 2;
			this.txtConsolePath.Text = "";
			this.txtConsolePath.TextChanged += new System.EventHandler(this.txtConsolePath_TextChanged);
			// 
			// lblAdminUrl
			// 
			this.lblAdminUrl.Location = new System.Drawing.Point(16, 88);
			this.lblAdminUrl.Name = "lblAdminUrl";
			this.lblAdminUrl.Size = new System.Drawing.Size(136, 24);
			this.lblAdminUrl.TabIndex = 1;
			this.lblAdminUrl.Text = "coLinux Admin URL:";
			// 
			// lblConsolePath
			// 
			this.lblConsolePath.Location = new System.Drawing.Point(16, 16);
			this.lblConsolePath.Name = "lblConsolePath";
			this.lblConsolePath.Size = new System.Drawing.Size(128, 16);
			this.lblConsolePath.TabIndex = 0;
			this.lblConsolePath.Text = "Path to coLinux console:";
			// 
			// tabPageAboutcoLinux
			// 
			this.tabPageAboutcoLinux.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.linkCoLinux,
																							   this.label1});
			this.tabPageAboutcoLinux.Location = new System.Drawing.Point(4, 22);
			this.tabPageAboutcoLinux.Name = "tabPageAboutcoLinux";
			this.tabPageAboutcoLinux.Size = new System.Drawing.Size(272, 190);
			this.tabPageAboutcoLinux.TabIndex = 1;
			this.tabPageAboutcoLinux.Text = "About coLinux";
			// 
			// linkCoLinux
			// 
			this.linkCoLinux.Location = new System.Drawing.Point(16, 80);
			this.linkCoLinux.Name = "linkCoLinux";
			this.linkCoLinux.Size = new System.Drawing.Size(240, 16);
			this.linkCoLinux.TabIndex = 1;
			this.linkCoLinux.TabStop = true;
			this.linkCoLinux.Text = "http://www.colinux.org";
			this.linkCoLinux.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkCoLinux.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCoLinux_LinkClicked);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 56);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Cooperative Linux";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tabPageAbout
			// 
			this.tabPageAbout.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.label3,
																						this.linkLabel1,
																						this.label2});
			this.tabPageAbout.Location = new System.Drawing.Point(4, 22);
			this.tabPageAbout.Name = "tabPageAbout";
			this.tabPageAbout.Size = new System.Drawing.Size(272, 190);
			this.tabPageAbout.TabIndex = 2;
			this.tabPageAbout.Text = "About coLinux Manager";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 104);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(240, 24);
			this.label3.TabIndex = 2;
			this.label3.Text = "by Jordan Sample";
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(24, 80);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(232, 16);
			this.linkLabel1.TabIndex = 1;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.jordansample.example";
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(232, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "coLinux Manager";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(200, 232);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(16, 232);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
			// 
			// FormSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(298, 261);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOk,
																		  this.tabControlSettings});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormSettings";
			this.Text = "coLinux Manager Settings";
			this.tabControlSettings.ResumeLayout(false);
			this.tabPageSettings.ResumeLayout(false);
			this.tabPageAboutcoLinux.ResumeLayout(false);
			this.tabPageAbout.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}

		private void txtConsolePath_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void btnConsolePicker_Click(object sender, System.EventArgs e)
		{
			openFileDialog1 = new OpenFileDialog();
			
			openFileDialog1.Title        = "Select coLinux console";
			openFileDialog1.InitialDirectory = @"c:\";
			// Filter entries come in display|pattern pairs, so this string holds two choices:
			// "colinux-console-nt" matching colinux-console-nt.exe and "colinux-console-fltk"
			// matching colinux-console-fltk.exe.
			openFileDialog1.Filter       = "colinux-console-nt|colinux-console-nt.exe|colinux-console-fltk|colinux-console-fltk.exe";
			// FilterIndex is one-based, so 2 preselects the colinux-console-fltk.exe entry.
			openFileDialog1.FilterIndex  = 2;
			openFileDialog1.RestoreDirectory = true;

			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// The path box is read-only, so this picker is the only way the user can change
				// the console path.
				txtConsolePath.Text = openFileDialog1.FileName;
			}
		
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				SetPreferences();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
			finally
			{
				// Runs whether or not saving throws, so the dialog closes even when
				// HandleException rethrows the error.
				Close();
			}
		}

		private bool GetPreferences()
		{
			// Becomes true only after both lines have been read into the text boxes.
			bool blnReturn = false;
			IsolatedStorageFile isoFile = null;
			IsolatedStorageFileStream isoStream = null;

			try
			{
				// User, domain and assembly scope is the same isolation that GetUserStoreForDomain
				// uses when SetPreferences writes, so both methods address the same file.
				isoFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User | IsolatedStorageScope.Domain, null, null );
				// FileMode.Open throws FileNotFoundException or IsolatedStorageException when nothing
				// was saved yet; both are caught below so the dialog opens with empty fields.
				isoStream = new IsolatedStorageFileStream("coLinuxManager", FileMode.Open, FileAccess.Read, FileShare.Read);

				try
				{
					// Getting the handle only produces console output; any exception here is
					// printed and the read continues.
					IntPtr fileHandle = isoStream.Handle;
					Console.WriteLine("A pointer to a file handle has been obtained. " + fileHandle.ToString() + " " + fileHandle.GetHashCode());
				}
				catch (Exception ex)
				{
					Console.WriteLine("Expected exception");
					Console.WriteLine(ex);
				}
        
				StreamReader isoReader = new StreamReader(isoStream);

				//read each line and store it in a textbox
				txtConsolePath.Text = isoReader.ReadLine();
				// ReadLine returns null past the end of the stream, and a null Text shows as
				// empty. For example, a file with one line fills only the console path and leaves
				// the admin URL blank.
				txtAdminUrl.Text = isoReader.ReadLine();

				isoReader.Close();
				isoFile.Close();
				blnReturn = true;
			}
			catch (FileNotFoundException)
			{
			}
			catch (IsolatedStorageException)
			{
			}
			finally
			{
				// Closes the stream and store when a read fails as well.
				if (isoStream != null)
				{
					isoStream.Close();
				}
				if (isoFile != null)
				{
					isoFile.Close();
				}
			}
			return blnReturn;
		}

		private void SetPreferences()
		{
			try
			{
				IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain();

				// OpenOrCreate lets the first save create the file that GetPreferences later
				// opens.
				IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("coLinuxManager",
					FileMode.OpenOrCreate, FileAccess.Write, isoFile);
			
				StreamWriter isoWriter = new StreamWriter(isoStream);
				// This write order must match the read order in GetPreferences: path on the first
				// line, then the URL.
				isoWriter.WriteLine(txtConsolePath.Text);
				isoWriter.WriteLine(txtAdminUrl.Text);

				isoWriter.Close();
				isoFile.Dispose();
				isoFile.Close();
			}
			catch (IsolatedStorageException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private void HandleException(Exception ex)
		{
			throw ex;
		}


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			//just dont update the preferences and carry on like normal
			Close();
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Launch Internet Explorer and go to the author's home page.
			try
			{
				System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
				myProcess.EnableRaisingEvents = false;
				// The URL is passed as a command-line argument to the "iexplore" executable. If
				// the process cannot start, the error is wrapped in LinuxManagerException and
				// rethrown through HandleException.
				myProcess.StartInfo.FileName = "iexplore";
				myProcess.StartInfo.Arguments = "http://www.jordansample.example/index.php?p=54";
				myProcess.Start();
			}
			catch (Exception ex)
			{
				HandleException(new LinuxManagerException("Failed to launch Internet Explorer.", ex));
			}
		}

		private void linkCoLinux_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Launch Internet Explorer and go to the colinux.org home page.
			try
			{
				System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
				myProcess.EnableRaisingEvents=false;
				myProcess.StartInfo.FileName="iexplore";
				myProcess.StartInfo.Arguments="http://www.colinux.org";
				myProcess.Start();
			}
			catch (Exception ex)
			{
				HandleException(new LinuxManagerException("Failed to launch Internet Explorer.", ex));
			}
		}
	}
}
