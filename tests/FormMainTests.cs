namespace coLinuxManager.Tests
{
	using System;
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
	}
}
