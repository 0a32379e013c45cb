/*
 * Drives the sample About form through its controls: each test builds it with Program.CreateAbout,
 * keeps its licence in a fresh temporary directory, clicks controls by name, and lists the modal
 * windows a click opens. Environment variables supply the owner name, mail accounts and browser
 * log, and a local Python site behind the default web proxy answers version checks. Because these
 * settings are process-wide, parallel test runs are disabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SolbeVio.Tiers;
using SolbeVio.Tiers.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolbeVio.Tiers.Tests
{
	public class AboutTests : IDisposable
	{
		/// <summary>
		/// The message expected whenever the version check gets no answer, for an unknown product
		/// or a stopped site.
		/// </summary>
		const string Failed = "SolbeVioSofts: Failed update application version from SolbeVioSoft site";
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own directory and no
		/// licence file carries over.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public AboutTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		string License { get { return Path.Combine(dir, "Sample.lic"); } }

		About Open(string productName = "Sample", string version = "1.0.0")
		{
			About about = Program.CreateAbout(productName, version, License);
			about.Show();
			return about;
		}

		static T Find<T>(Control parent, string name) where T : Control
		{
			// Single throws unless exactly one control in the whole tree has the name, so a
			// renamed or duplicated control fails at once.
			return (T)parent.Controls.Find(name, true).Single();
		}

		static void Click(Control control)
		{
			// OnClick is protected, so it is called through reflection; this raises Click on
			// controls such as PictureButton that have no PerformClick.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		// Runs click and answers each modal window it opens: a message box is listed as
		// "caption: text" and closed; a dialog is listed by its title and handed to dialog.
		static List<string> Answer(Action click, Action<Form> dialog = null)
		{
			List<string> seen = new List<string>();
			List<Form> answered = new List<Form>();
			// A Forms timer ticks on the UI thread inside the modal loop that click starts, so it
			// can see and close windows before click returns.
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
					{
						if (!form.Modal || answered.Contains(form))
						{
							continue;
						}
						answered.Add(form);
						// The private field msgbox_text tells a message box apart from other modal
						// forms; a form without it is handled as a dialog.
						FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						if (text != null)
						{
							seen.Add(form.Text + ": " + text.GetValue(form));
							form.Close();
						}
						else
						{
							seen.Add(form.Text);
							// BeginInvoke runs dialog later on the UI thread, outside this loop
							// over OpenForms; without dialog the form is simply closed.
							form.BeginInvoke(new Action(() => (dialog ?? (f => f.Close()))(form)));
						}
					}
				};
				timer.Start();
				click();
			}
			return seen;
		}

		static void AssertTrial(About about)
		{
			Label comment = Find<Label>(about, "tbLicenseComment");
			Assert.Equal(">>>This is an unregistred version<<<", comment.Text);
			Assert.Equal(Color.Red, comment.ForeColor);
			Assert.Equal("TRIAL VERSION", Find<Label>(about, "lbLicenseState").Text);
			Assert.Contains(Find<Button>(about, "btnRegistration"), Find<Panel>(about, "panel3").Controls.Cast<Control>());
		}

		[Theory]
		[InlineData("picBtnEmail")]
		[InlineData("linkLbEmail")]
		public void EmailSupportComposesToTheFirstAccountOrSaysThereIsNone(string control)
		{
			TextWriter stdout = Console.Out;
			StringWriter compose = new StringWriter();
			Console.SetOut(compose);
			try
			{
				using (About about = Open())
				{
					// Set after Open: the second click on the same form sees the cleared value, so
					// the accounts are read at each click.
					Environment.SetEnvironmentVariable("POCKETOUTLOOK_ACCOUNTS", "Work;Home");
					Assert.Empty(Answer(() => Click(Find<Control>(about, control))));
					Assert.Equal("Account: Work\nTo: support@vendor.example\nSubject: SolbeVioSofts - Sample-1.0.0\nBody: Sample-1.0.0\n", compose.ToString());

					compose.GetStringBuilder().Clear();
					Environment.SetEnvironmentVariable("POCKETOUTLOOK_ACCOUNTS", null);
					Assert.Equal(new[] { "SolbeVioSofts: You have not a valid mail account" }, Answer(() => Click(Find<Control>(about, control))));
					Assert.Equal("", compose.ToString());
				}
			}
			finally
			{
				Console.SetOut(stdout);
			}
		}

		[Theory]
		[InlineData("picBtnHome", "http://www.vendor.example")]
		[InlineData("linkLabel1", "http://www.vendor.example")]
		[InlineData("picBtnDownload", "http://www.vendor.example/tiers/download.php?file=Sample.CAB")]
		public void VendorPagesOpenInTheBrowser(string control, string url)
		{
			string log = Path.Combine(dir, "iexplore.log");
			// IEXPLORE_LOG names the file each opened URL is expected to be written to, ending in
			// a newline.
			Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
			using (About about = Open())
			{
				Click(Find<Control>(about, control));
			}
			// The log is written outside the click, so the test polls up to 100 times at 100 ms,
			// about ten seconds, for a complete line.
			for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).EndsWith("\n")); i++)
			{
				Thread.Sleep(100);
			}
			Assert.Equal(url + "\n", File.ReadAllText(log));
		}

		[Theory]
		[InlineData(null)]
		[InlineData("not a licence")]
		public void WithoutAValidLicenceAboutShowsTheTrial(string licence)
		{
			if (licence != null)
			{
				File.WriteAllText(License, licence);
			}
			using (About about = Open())
			{
				AssertTrial(about);
			}
		}

		[Fact]
		public void RegistrationRefusesAWrongSerialAndCancelLeavesTheTrial()
		{
			// The dialog shows this owner name after the SMP- prefix that CreateAbout sets.
			Environment.SetEnvironmentVariable("OWNER_NAME", "Alice");
			using (About about = Open())
			{
				string name = null;
				List<string> seen = Answer(() => Find<Button>(about, "btnRegistration").PerformClick(), dialog =>
				{
					name = Find<Label>(dialog, "lbName").Text;
					Find<TextBox>(dialog, "tbSerial").Text = "00-11-22-33-44-55-66-77";
					Find<Button>(dialog, "btnRegister").PerformClick();
					// The refused serial leaves the dialog open, so Cancel is needed to end its
					// modal loop.
					Find<Button>(dialog, "btnCancel").PerformClick();
				});
				// The dialog is listed by its title, the product name, and the refusal message box
				// then uses that title as its caption.
				Assert.Equal(new[] { "Sample", "Sample: The serial is not valid for SMP-Alice" }, seen);
				Assert.Equal("SMP-Alice", name);
				Assert.False(File.Exists(License));
				AssertTrial(about);
			}
		}

		[Fact]
		public void RegistrationWithAnEmptyOwnerNameOpensNoDialog()
		{
			Environment.SetEnvironmentVariable("OWNER_NAME", null);
			using (About about = Open())
			{
				Assert.Equal(new[] { "ERROR: Owner name is empty. Please open Start Menu/Settings and set the Owner information." },
					Answer(() => Find<Button>(about, "btnRegistration").PerformClick()));
			}
		}

		List<string> CheckVersion(string productName, string version)
		{
			using (About about = Open(productName, version))
			{
				return Answer(() => about.Menu.MenuItems[0].PerformClick());
			}
		}

		[Fact]
		public void CheckVersionAsksTheVendorSite()
		{
			// vendor_site.py runs from the test output directory and prints the port it listens on
			// as its first line.
			Process site = Process.Start(new ProcessStartInfo("python3", "vendor_site.py 0")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
			});
			try
			{
				// Every web request goes through the local site as a proxy, so the vendor's
				// address is answered locally.
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + site.StandardOutput.ReadLine());
				Assert.Equal(new[] { "SolbeVioSofts: You have the last version 1.0.0" }, CheckVersion("Sample", "1.0.0"));
				Assert.Equal(new[] { "SolbeVioSofts: New release v1.0.0 is available" }, CheckVersion("Sample", "0.9"));
				Assert.Equal(new[] { Failed }, CheckVersion("Unknown", "1.0.0"));
				Assert.Empty(CheckVersion("", "1.0.0"));
			}
			finally
			{
				site.Kill();
				site.WaitForExit();
			}
			// The proxy still points at the stopped site's port, so even the known product now
			// fails.
			Assert.Equal(new[] { Failed }, CheckVersion("Sample", "1.0.0"));
		}
	}
}
