using System;
using System.IO;
using System.Windows.Forms;
using mshtml_automation_demo;
using Xunit;

namespace Tests
{
	public class LaunchTests : IClassFixture<StandIns>
	{
		private readonly StandIns standIns;

		public LaunchTests(StandIns standIns)
		{
			this.standIns = standIns;
		}

		/// <summary>Creates Launch as Main does and runs its Load (through Show).</summary>
		private static Launch Started()
		{
			Launch launch = new Launch();
			// Show creates the form and raises Load, so the settings are read before a test looks
			// at GetAmount.
			launch.Show();
			return launch;
		}

		private static void Account(SettingsRow row, string password)
		{
			row.FName = StandIns.User;
			row.PWord = password;
		}

		/// <summary>Waits for the sign-in page and the page that answers it (or for the given count of
		/// pages), then runs Launch's check.</summary>
		private static void Fetch(Launch launch, int count = 2)
		{
			int pages = 0;
			// Each DocumentComplete from MainForm's browser counts one page, and Wait pumps
			// messages so these events can fire.
			StandIns.Field<AxSHDocVw.AxWebBrowser>(launch.GetAmount, "axWebBrowser1").DocumentComplete += delegate { pages++; };
			StandIns.Wait(() => pages == count);
			StandIns.Call(launch, "timCheckForUpdatedAmount_Tick");
		}

		/// <summary>Loads a page with the given body into MainForm's browser at the step that reads
		/// the earnings page, then runs Launch's check.</summary>
		private static void Read(Launch launch, string body)
		{
			string page = Path.GetTempFileName();
			File.WriteAllText(page, "<html><body>" + body + "</body></html>");
			// Set before navigating so the loaded page is handled at that step.
			launch.GetAmount.Task = 2;
			// Navigate2 takes every argument by ref as an object, so the URL and the unused slots
			// need variables.
			object url = new Uri(page).AbsoluteUri, none = null;
			StandIns.Field<AxSHDocVw.AxWebBrowser>(launch.GetAmount, "axWebBrowser1").Navigate2(ref url, ref none, ref none, ref none, ref none);
			// Only the local page loads here, so one completed document is awaited.
			Fetch(launch, 1);
			File.Delete(page);
		}

		/// <summary>Opens Settings... from Launch's menu and, once the dialog is up, answers it.</summary>
		private static void OpenSettings(Launch launch, Action<Control.ControlCollection> answer)
		{
			EventHandler fill = null;
			fill = delegate
			{
				// Unhooks itself first so the answer runs on the first idle pass only, not on
				// every later one.
				Application.Idle -= fill;
				answer(launch.EditSettings.Controls);
			};
			Application.Idle += fill;
			StandIns.Call(launch, "settingsToolStripMenuItem_Click");
		}

		private static string SettingsFile
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "Adsense-Alert", "Settings.xml"); }
		}

		/// <summary>Sets the amount that MainForm read, then runs Launch's check.</summary>
		private static void Check(Launch launch, string amount)
		{
			launch.GetAmount.MyAmount = amount;
			launch.GetAmount.blSuccess = true;
			StandIns.Call(launch, "timCheckForUpdatedAmount_Tick");
		}

		[Fact]
		public void StartsWithNoSettingsAndSignsInNowhere()
		{
			// Deleting the settings folder leaves no account, so no sign-in starts and the task
			// stays at 0.
			StandIns.Save(null);
			Launch launch = Started();
			Assert.Equal(0, launch.GetAmount.Task);
			Assert.False(launch.AllowedToShowAmountYN);
		}

		[Fact]
		public void SettingsDialogOkSavesAndStartsFetch()
		{
			StandIns.Save(null);
			Launch launch = Started();
			OpenSettings(launch, controls =>
			{
				controls["txtFName"].Text = StandIns.User;
				controls["txtPWord"].Text = StandIns.Password;
				controls["txtGoal2"].Text = "5";
				((CheckBox)controls["chkEmail2"]).Checked = true;
				((Button)controls["btnOK"]).PerformClick();
			});

			// Reloads from disk through a fresh HandleSettings, so the asserts check what OK wrote
			// rather than what the dialog holds.
			HandleSettings settings = new HandleSettings();
			settings.LoadSettings();
			Assert.Equal(StandIns.User, settings.xRow.FName);
			Assert.Equal(StandIns.Password, settings.xRow.PWord);
			Assert.Equal("5", settings.xRow.Goal2);
			Assert.True(settings.xRow.Email2);
			Assert.False(settings.xRow.Popup2);
			// The password must come back from the file without appearing in it as plain text.
			Assert.DoesNotContain(StandIns.Password, File.ReadAllText(SettingsFile));
			Assert.Equal(1, launch.GetAmount.Task);
		}

		[Fact]
		public void SettingsDialogCancelSavesNothing()
		{
			// Saves a row so the file exists and can be compared byte for byte after Cancel.
			StandIns.Save(row => row.FName = "");
			string before = File.ReadAllText(SettingsFile);
			Launch launch = Started();
			OpenSettings(launch, controls =>
			{
				controls["txtFName"].Text = StandIns.User;
				((Button)controls["btnCancel"]).PerformClick();
			});
			Assert.Equal(before, File.ReadAllText(SettingsFile));
			Assert.Equal(0, launch.GetAmount.Task);
		}

		[Fact]
		public void FetchShowsTheServedAmount()
		{
			StandIns.Save(row => Account(row, StandIns.Password));
			Launch launch = Started();
			Fetch(launch);
			Assert.Equal(StandIns.Amount, launch.Amount);
			Assert.Equal("$" + StandIns.Amount, StandIns.Field<NotifyIcon>(launch, "nfyLaunch").Text);
			Assert.True(launch.AllowedToShowAmountYN);

			// A page without the marker, or with no '&' after the amount, is no reading.
			foreach (string body in new[] { "<p>Try later</p>", "<span style=\"color: green; \">$1234567890123456789.00&nbsp;USD</span>" })
			{
				Read(launch, body);
				Assert.Equal(StandIns.Amount, launch.Amount);
				Assert.Equal("Adsense unavailable OR wrong login details supplied", StandIns.Field<NotifyIcon>(launch, "nfyLaunch").Text);
			}
		}

		[Fact]
		public void FetchWithWrongPasswordKeepsTheLastAmount()
		{
			StandIns.Save(row => Account(row, "wrong"));
			Launch launch = Started();
			// With the wrong password no amount is read, so the shown Amount falls back to this
			// LastAmount, giving "5".
			launch.LastAmount = 5;
			Fetch(launch);
			Assert.Equal("5", launch.Amount);
			Assert.Equal("Adsense unavailable OR wrong login details supplied", StandIns.Field<NotifyIcon>(launch, "nfyLaunch").Text);
		}

		[Fact]
		public void SendAlertDeliversThroughTheMailExchanger()
		{
			Assert.True(Emailing.SendAlert("boss@alerts.test", "$9.50"));
			StandIns.Wait(() => standIns.Printed("to=boss@alerts.test subject=Goal Reached, You've Made $9.50 so far today"));
			Assert.False(Emailing.SendAlert("boss@nomx.test", "$9.50"));
		}

		[Fact]
		public void GoalsPassAboveTheirFigureAndRearmOnALowerAmount()
		{
			StandIns.Save(row =>
			{
				row.Goal1 = "3";
				row.Goal2 = "5";
				row.Goal3 = "10";
				row.Email2 = true;
				row.EmailAlert = "goals@alerts.test";
			});
			Launch launch = Started();
			// With goals 3, 5 and 10, reading 5 passes only goal 1, because a goal needs an amount
			// above its figure.
			Check(launch, "5");
			Assert.Equal(new[] { true, false, false, false, false }, launch.blGoalPassed);
			// 7 passes goal 2 as well, and Email2 makes that send a mail with the amount.
			Check(launch, "7");
			Assert.Equal(new[] { true, true, false, false, false }, launch.blGoalPassed);
			StandIns.Wait(() => standIns.Printed("to=goals@alerts.test subject=Goal Reached, You've Made $7 so far today"));
			// 4 is below goal 2's figure of 5, so goal 2 re-arms while goal 1 stays passed.
			Check(launch, "4");
			Assert.Equal(new[] { true, false, false, false, false }, launch.blGoalPassed);
		}

		[Fact]
		public void TakingPartPostsTheFieldsToTheBoard()
		{
			StandIns.Save(row =>
			{
				row.FName = "poster@alerts.test";
				row.TakePart = true;
				row.YourURL = "http://my.site.test/";
				row.YourLinkText = "My site";
			});
			Launch launch = Started();
			// Check alone triggers the post, and the board line echoes the saved fields and the
			// amount read.
			Check(launch, "8.25");
			StandIns.Wait(() => standIns.Printed("board: email=poster@alerts.test link=http://my.site.test/ text=My site amount=8.25"));
		}
	}
}
