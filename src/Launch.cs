/*
 * Runs a tray-only application that periodically logs in through a hidden browser form to read the
 * day's earnings, then raises alerts as goals are passed. Load builds the settings dialog and the
 * browser form and fires an update at once. Each update starts a login and enables a 20-second
 * poll that copies the scraped amount. Each accepted amount is checked against five saved goal
 * thresholds, which can show the amount window, send an email or play a sound, and it may be
 * posted to an earnings board. Per-goal flags stop a goal firing twice until the amount drops or
 * settings are saved.
 */
using System;
using System.Drawing; //Needed for manipulating the icon
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Net.NetworkInformation;

namespace mshtml_automation_demo
{
	public class Launch : System.Windows.Forms.Form
	{
		#region Local Properties ////////////////////////////////////////////////////////////////

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Drives the login cycle: every 20 minutes when online, or every 20 seconds while the
		/// connectivity check fails.
		/// </summary>
		private System.Windows.Forms.Timer timUpdateAmount;
		private System.Windows.Forms.Timer timPopup;
		/// <summary>
		/// Polls GetAmount every 20 seconds after a login starts, and disables itself once it has
		/// read a result.
		/// </summary>
		private System.Windows.Forms.Timer timCheckForUpdatedAmount;
		public frmEditSettings EditSettings;
		private System.Windows.Forms.NotifyIcon nfyLaunch;
		private System.Windows.Forms.ContextMenuStrip cmNotify;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuShowEarnings;
		private System.Windows.Forms.ToolStripMenuItem adsenseLoginToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem homePageToolStripMenuItem;

		/// <summary>
		/// Hidden browser form that performs the login and scraping. It must exist before the first
		/// update tick runs.
		/// </summary>
		public MainForm GetAmount;
		/// <summary>
		/// Latest amount as text. It falls back to LastAmount's string when scraping fails or the
		/// value doesn't parse.
		/// </summary>
		public string Amount;
		/// <summary>
		/// Previous accepted amount. A smaller new amount is treated as a new day and clears the
		/// goal flags.
		/// </summary>
		public float LastAmount;
		/// <summary>
		/// Stays false until the first successful read, so the popup timer and the double-click
		/// show nothing before then.
		/// </summary>
		public bool AllowedToShowAmountYN;
		/// <summary>
		/// One flag for each of the five goals, set when that goal is first exceeded so it fires
		/// only once per day.
		/// </summary>
		public bool[] blGoalPassed = new bool[5];

		#endregion


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Code ///////////////////////////////////////////////////////////////
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Launch));
			this.timUpdateAmount = new System.Windows.Forms.Timer(this.components);
			this.timPopup = new System.Windows.Forms.Timer(this.components);
			this.timCheckForUpdatedAmount = new System.Windows.Forms.Timer(this.components);
			this.nfyLaunch = new System.Windows.Forms.NotifyIcon(this.components);
			this.cmNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuShowEarnings = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.adsenseLoginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.homePageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmNotify.SuspendLayout();
			this.SuspendLayout();
			// 
			// timUpdateAmount
			// 
			this.timUpdateAmount.Interval = 1200000;
			this.timUpdateAmount.Tick += new System.EventHandler(this.timUpdateAmount_Tick);
			// 
			// timPopup
			// 
			this.timPopup.Interval = 1750000;
			this.timPopup.Tick += new System.EventHandler(this.timPopup_Tick);
			// 
			// timCheckForUpdatedAmount
			// 
			this.timCheckForUpdatedAmount.Interval = 20000;
			this.timCheckForUpdatedAmount.Tick += new System.EventHandler(this.timCheckForUpdatedAmount_Tick);
			// 
			// nfyLaunch
			// 
			this.nfyLaunch.BalloonTipText = "Please wait whilst data is retrieved from Adsense";
			this.nfyLaunch.ContextMenuStrip = this.cmNotify;
			this.nfyLaunch.Icon = ((System.Drawing.Icon)(resources.GetObject("nfyLaunch.Icon")));
			this.nfyLaunch.Text = "Adsense-Alert";
			this.nfyLaunch.Visible = true;
			this.nfyLaunch.DoubleClick += new System.EventHandler(this.nfyLaunch_DoubleClick);
			// 
			// cmNotify
			// 
			this.cmNotify.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.cmNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuShowEarnings,
            this.settingsToolStripMenuItem,
            this.adsenseLoginToolStripMenuItem,
            this.homePageToolStripMenuItem,
            this.exitToolStripMenuItem});
			this.cmNotify.Name = "cmNotify";
			this.cmNotify.ShowImageMargin = false;
			this.cmNotify.Size = new System.Drawing.Size(143, 114);
			// 
			// menuShowEarnings
			// 
			this.menuShowEarnings.Name = "menuShowEarnings";
			this.menuShowEarnings.Size = new System.Drawing.Size(142, 22);
			this.menuShowEarnings.Text = "Show Earnings...";
			this.menuShowEarnings.Visible = false;
			this.menuShowEarnings.Click += new System.EventHandler(this.nfyLaunch_DoubleClick);
			// 
			// settingsToolStripMenuItem
			// 
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			this.settingsToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
			this.settingsToolStripMenuItem.Text = "Settings...";
			this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
			// 
			// adsenseLoginToolStripMenuItem
			// 
			this.adsenseLoginToolStripMenuItem.Name = "adsenseLoginToolStripMenuItem";
			this.adsenseLoginToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
			this.adsenseLoginToolStripMenuItem.Text = "Adsense Login...";
			this.adsenseLoginToolStripMenuItem.Click += new System.EventHandler(this.adsenseLoginToolStripMenuItem_Click);
			// 
			// homePageToolStripMenuItem
			// 
			this.homePageToolStripMenuItem.Name = "homePageToolStripMenuItem";
			this.homePageToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
			this.homePageToolStripMenuItem.Text = "Home Page...";
			this.homePageToolStripMenuItem.Click += new System.EventHandler(this.homePageToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// Launch
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Launch";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Launch";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Load += new System.EventHandler(this.Launch_Load);
			this.cmNotify.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		// The main entry point for the application.
		[STAThread]
		static void Main() 
		{
			// The form itself stays minimized, borderless and out of the taskbar; only the tray
			// icon and its menu are shown.
			Application.Run(new Launch());
		}

		#endregion

        public Launch()
        {
            InitializeComponent();
        }

		private void Launch_Load(object sender, System.EventArgs e)
		{
			this.AllowedToShowAmountYN = false;
			this.menuShowEarnings.Visible=false;
			this.Amount="0";
			this.LastAmount=0;
			EditSettings = new frmEditSettings();
			// GetAmount is created before the direct tick call below, because that tick calls
			// GetAmount.btnLogin_Click.
			this.GetAmount = new MainForm(); //Create GetAmount object	
			// Runs the first update immediately instead of waiting 20 minutes for the timer.
			this.timUpdateAmount_Tick(null,null);					
			this.timUpdateAmount.Enabled = true;
			this.timPopup.Enabled=true;
		}


		private void timUpdateAmount_Tick(object sender, System.EventArgs e)
		{
			if (IsConnected())
			{
				// Restores the normal 20-minute interval after an offline period shortened it.
				timUpdateAmount.Interval = 1200000;
				HandleSettings settings=new HandleSettings();
				settings.LoadSettings();
				// No login starts without a non-empty FName and a PWord, so the check timer stays
				// off and Amount stays "0".
				if (!settings.xRow.IsFNameNull() && !settings.xRow.IsPWordNull() && settings.xRow.FName!="")
				{
					nfyLaunch.Text = "Please wait whilst data is retrieved from Adsense";
					this.GetAmount.Task = 1;  // 1 is login sequence		
					this.GetAmount.btnLogin_Click(null,null);
					this.timCheckForUpdatedAmount.Enabled=true;
				}
			}
			else
			{
				// While offline, retries every 20 seconds rather than waiting a full cycle.
				timUpdateAmount.Interval = 20000;
			}
		}

		public static bool IsConnected()
		{ 
			// Connectivity is judged by whether this one request gets a response within 5 seconds.
			// Any exception counts as offline.
			System.Uri Url = new System.Uri("http://www.microsoft.com");
			System.Net.WebRequest WebRequest;
			WebRequest = System.Net.WebRequest.Create(Url);
			System.Net.WebResponse Response;
			try
			{
				WebRequest.Timeout = 5000;
				Response = WebRequest.GetResponse();
				Response.Close();
				WebRequest = null;
				return true;
			}
			catch (Exception ex)
			{
				// An HTTP error status still carries a response; closing it frees its connection.
				(ex as System.Net.WebException)?.Response?.Close();
				WebRequest = null;
				return false;
			}
		}

		private void timPopup_Tick(object sender, EventArgs e)
		{
			ShowAmountForm();
		}

		private void timCheckForUpdatedAmount_Tick(object sender, System.EventArgs e)
		{
			// blSuccess is set by btnLogin_Click when navigation starts, so this reads MyAmount as
			// it stands at this tick.
			if (this.GetAmount.blSuccess==true)
			{
				this.Amount = this.GetAmount.MyAmount;
                // update systray tooltip
                nfyLaunch.Text = "$" + Amount;

				this.timCheckForUpdatedAmount.Enabled=false;
				this.AllowedToShowAmountYN = true;
				this.menuShowEarnings.Visible=true;
                // check that amount is for real
                try
                {
                    // The parse result is discarded. It only tests whether the scraped text is a
                    // number such as "12.34" rather than "error".
                    float.Parse(this.Amount);
                }
                catch
                {
                    nfyLaunch.Text = "Adsense unavailable OR wrong login details supplied";
                    this.Amount = this.LastAmount.ToString();
                }
				// "0" is skipped, which covers both the initial value and LastAmount 0 restored
				// after a failed parse.
				if (this.Amount!="0")
				{
					// check if money less than previous amount (daybreak!)
					// if so reset all goals
					if ((float.Parse(this.Amount) < this.LastAmount))
					{
						for (int x=0;x<5;x++)
						{
							blGoalPassed[x]=false;
						}
					}

					CheckForGoals();
					// Stored only after CheckForGoals, so the next tick compares against this
					// amount.
					LastAmount = float.Parse(this.Amount);
					HandleSettings settings=new HandleSettings();
					settings.LoadSettings();
					try
					{
						// Each field is Base64-encoded before posting. Any failure while posting
						// is swallowed so alerts continue.
						if (settings.xRow.TakePart)
						{
							Post.DoPost.PostSubmitter post = new Post.DoPost.PostSubmitter();
							post.Url = "http://www.earningsboard.example/AdsenseUpdate.aspx";
							post.PostItems.Add("email", base64Encode(settings.xRow.FName));
							post.PostItems.Add("link",base64Encode(settings.xRow.YourURL));
							post.PostItems.Add("text",base64Encode(settings.xRow.YourLinkText));
							post.PostItems.Add("amount",base64Encode(this.Amount));
							post.Type = Post.DoPost.PostSubmitter.PostTypeEnum.Post; 
							post.Post();
						}
					}
					catch
					{
					}
				}
			}
			else
			{
				this.Amount=this.LastAmount.ToString();
			}
		}	
		
		/// <summary>
		/// UTF-8 bytes to Base64. For example, "12.34" becomes "MTIuMzQ=".
		/// </summary>
		public string base64Encode(string data)
		{
			try
			{
				// A null data throws in GetBytes, and the error is rethrown as a plain
				// Exception.
				byte[] encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
				string encodedData = Convert.ToBase64String(encData_byte);
				return encodedData;
			}
			catch(Exception ex)
			{
				throw new Exception("Error in base64Encode" + ex.Message);
			}
		}

		private void nfyLaunch_DoubleClick(object sender, System.EventArgs e)
		{
			ShowAmountForm();
		}

		private void ShowAmountForm()
		{
			if (AllowedToShowAmountYN)	
			{
				// A new window is built on each call with the current Amount prefixed by "$".
				frmShowAmount frmShowAmt=new frmShowAmount();
				frmShowAmt.lblAmount.Text="$"+this.Amount;
				if (frmShowAmt.Visible==false)
				{
					frmShowAmt.Show();
				}
				frmShowAmt = null;			
			}
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void settingsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The Visible check avoids calling ShowDialog on a dialog already open. Only an OK
			// result resets state.
			if (!this.EditSettings.Visible && this.EditSettings.ShowDialog()==DialogResult.OK)
			{
				// reset everything back to start!
				nfyLaunch.Text="Please wait whilst data is retrieved from Adsense";
				AllowedToShowAmountYN = false;
				menuShowEarnings.Visible =false;
				for (int x=0;x<5;x++)
				{
					blGoalPassed[x]=false;
				}
				// Clears the display state and goal flags, then logs in again at once with the
				// saved settings.
				this.timUpdateAmount_Tick(null,null);
			}
		}

		private void CheckForGoals()
		{	// Put goals,sounds,popups and emails in a string array	
			bool GoalPopup = false;
			bool GoalEmail = false;
			int GoalPassed = -1;
			float CurrentAmount = float.Parse(this.Amount);
			HandleSettings settings=new HandleSettings();
			settings.LoadSettings();

			// An empty or null goal gets a huge placeholder threshold that the amount never
			// exceeds, so unset goals don't fire.
			string[] Goals = {"","","","",""};
			string[] Sounds = {"","","","",""};
			bool[] Popups = {false,false,false,false,false};
			bool[] Emails = {false,false,false,false,false};

			// Add Goals 
			if (!settings.xRow.IsGoal1Null())
			{
				if (settings.xRow.Goal1=="")
				{
					Goals[0]="9999999";
				}
				else
				{
					Goals[0]=settings.xRow.Goal1;
				}
			}
			else
			{
				Goals[0]="9999999";
			}
			if (!settings.xRow.IsGoal2Null())
			{
				if (settings.xRow.Goal2=="")
				{
					Goals[1]="99999999";
				}
				else
				{
					Goals[1]=settings.xRow.Goal2;
				}
			}
			else
			{
				Goals[1]="99999999";
			}
			if (!settings.xRow.IsGoal3Null())
			{
				if (settings.xRow.Goal3=="")
				{
					Goals[2]="999999999";
				}
				else
				{
					Goals[2]=settings.xRow.Goal3;
				}
			}
			else
			{
				Goals[2]="999999999";
			}
			if (!settings.xRow.IsGoal4Null())
			{
				if (settings.xRow.Goal4=="")
				{
					Goals[3]="9999999999";
				}
				else
				{
					Goals[3]=settings.xRow.Goal4;
				}
			}
			else
			{
				Goals[3]="9999999999";
			}
			if (!settings.xRow.IsGoal5Null())
			{
				if (settings.xRow.Goal5=="")
				{
					Goals[4]="99999999999";
				}
				else
				{
					Goals[4]=settings.xRow.Goal5;
				}
			}
			else
			{
				Goals[4]="99999999999";
			}

			// Add Sounds
			if (!settings.xRow.IsSound1Null())
			{
				Sounds[0] = settings.xRow.Sound1;
			}
			else
			{
				Sounds[0] = "";
			}	
			if (!settings.xRow.IsSound2Null())
			{
				Sounds[1] = settings.xRow.Sound2;
			}
			else
			{
				Sounds[1] = "";
			}		
			if (!settings.xRow.IsSound3Null())
			{
				Sounds[2] = settings.xRow.Sound3;
			}
			else
			{
				Sounds[2] = "";
			}
			if (!settings.xRow.IsSound4Null())
			{
				Sounds[3] = settings.xRow.Sound4;
			}
			else
			{
				Sounds[3] = "";
			}	
			if (!settings.xRow.IsSound5Null())
			{
				Sounds[4] = settings.xRow.Sound5;
			}
			else
			{
				Sounds[4] = "";
			}	

			// Add Popup flags
			if (!settings.xRow.IsPopup1Null())
			{
				Popups[0] = settings.xRow.Popup1;
			}
			if (!settings.xRow.IsPopup2Null())
			{
				Popups[1] = settings.xRow.Popup2;
			}
			if (!settings.xRow.IsPopup3Null())
			{
				Popups[2] = settings.xRow.Popup3;
			}
			if (!settings.xRow.IsPopup4Null())
			{
				Popups[3] = settings.xRow.Popup4;
			}
			if (!settings.xRow.IsPopup5Null())
			{
				Popups[4] = settings.xRow.Popup5;
			}
	
			// Add Email flags
			if (!settings.xRow.IsEmail1Null())
			{
				Emails[0] = settings.xRow.Email1;
			}
			if (!settings.xRow.IsEmail2Null())
			{
				Emails[1] = settings.xRow.Email2;
			}
			if (!settings.xRow.IsEmail3Null())
			{
				Emails[2] = settings.xRow.Email3;
			}
			if (!settings.xRow.IsEmail4Null())
			{
				Emails[3] = settings.xRow.Email4;
			}
			if (!settings.xRow.IsEmail5Null())
			{
				Emails[4] = settings.xRow.Email5;
			}

			// Cycle through goals
			// then act accordingly
			for (int x=0;x<5;x++)
			{
				// Goals fire on a strictly greater amount. Example: amount 12.5 with goals "5" and
				// "10" unflagged marks both, and GoalPassed ends at 1.
				if ((blGoalPassed[x]==false) && (CurrentAmount > float.Parse(Goals[x])))
				{
					GoalPassed = x;						
					if (Popups[x])
					{
						GoalPopup = true;
					}
					if (Emails[x])
					{
						GoalEmail=true;
					}
					blGoalPassed[x]=true;
				}
			}

			// At most one popup and one email are sent per check, however many goals passed
			// together.
			if (GoalPopup)
			{
				ShowAmountForm();
			}

			if (GoalEmail)
			{
				Emailing.SendAlert(settings.xRow.EmailAlert,"$" + this.Amount);
			}

			// Only the sound of the highest goal passed in this check plays, and only if its file
			// exists and ends in .wav.
			if (GoalPassed > -1)
			{
				if (Sounds[GoalPassed] !="")
				{
					if (System.IO.File.Exists(Sounds[GoalPassed])==true)
					{
						string strFileExtension = System.IO.Path.GetExtension( Sounds[GoalPassed] );
						if (strFileExtension.ToLower() == ".wav")
						{
							WAVSounds.PlaySound(Sounds[GoalPassed], 0, 0);								
						}
					}
				}
			}
		}

		private void adsenseLoginToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string Link = "http://www.google.com/adsense";
			System.Diagnostics.Process.Start( Link );
		}

		private void homePageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string Link = "http://www.goalnotifier.example/adsense-alert";
			System.Diagnostics.Process.Start( Link );
		}
	}
}
