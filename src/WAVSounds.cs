using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using mshtml; // Microsoft mshtml library

namespace mshtml_automation_demo
{
	#region SoundEffects
    /// <summary>
    /// PlaySound comes from winmm.dll. With flags 0 the call returns only after the sound has
    /// finished playing.
    /// </summary>
    public class WAVSounds
    {
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern bool PlaySound(string file, int module, int flags);
    }
    #endregion

	#region MainForm
		/// <summary>
		/// Hidden browser host driven by Launch. Launch sets Task to 1 and calls btnLogin_Click, and
		/// each DocumentComplete then moves one step further.
		/// </summary>
		public class MainForm : System.Windows.Forms.Form
		{
			private AxSHDocVw.AxWebBrowser axWebBrowser1;	
			public int Task=0;
			private System.Windows.Forms.Button btnLogin;
			public string MyAmount;
			public bool blSuccess;
			private string Username;
			private string Password;
			private System.ComponentModel.Container components = null;

			public MainForm()
			{
				InitializeComponent();
			}			

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if( components != null )
						components.Dispose();
				}
				base.Dispose( disposing );
			}
			#region Windows Forms Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
				this.btnLogin = new System.Windows.Forms.Button();
				this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
				((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();
				this.SuspendLayout();
				// 
				// btnLogin
				// 
				this.btnLogin.Location = new System.Drawing.Point(51, 235);
				this.btnLogin.Name = "btnLogin";
				this.btnLogin.Size = new System.Drawing.Size(108, 34);
				this.btnLogin.TabIndex = 1;
				this.btnLogin.Text = "button1";
				this.btnLogin.UseVisualStyleBackColor = true;
				this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
				// 
				// axWebBrowser1
				// 
				this.axWebBrowser1.Enabled = true;
				this.axWebBrowser1.Location = new System.Drawing.Point(21, 12);
				this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser1.OcxState")));
				this.axWebBrowser1.Size = new System.Drawing.Size(429, 185);
				this.axWebBrowser1.TabIndex = 0;
				this.axWebBrowser1.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axWebBrowser1_DocumentComplete);
				// 
				// MainForm
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.ClientSize = new System.Drawing.Size(616, 382);
				this.Controls.Add(this.btnLogin);
				this.Controls.Add(this.axWebBrowser1);
				this.Name = "MainForm";
				this.Text = "Microsoft WebBrowser Automation";
				this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
				this.Load += new System.EventHandler(this.MainForm_Load);
				((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
				this.ResumeLayout(false);
			}
			#endregion

			private void MainForm_Load(object sender, System.EventArgs e)
			{
			}
		
			private void axWebBrowser1_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
			{
				HTMLDocument doc=(mshtml.HTMLDocument)axWebBrowser1.Document;
				HTMLInputElement txtLogin;
				HTMLInputElement txtPassword;
				// Task 1 fills in and submits the sign-in form, and 2 reads the earnings page. Any
				// other value ignores later page loads.
				switch (Task)
				{
					case 1 :		// login sequence
						txtLogin=(mshtml.HTMLInputElement)doc.all.item("Email",0);
						txtPassword=(mshtml.HTMLInputElement)doc.all.item("Passwd",0);
						txtLogin.value=this.Username;
						txtPassword.value=this.Password;
						mshtml.HTMLInputElement cmdLogin = (mshtml.HTMLInputElement)doc.all.item("null", 0);
						cmdLogin.click();
						Task++;
						break;
					case 2:
						String html = doc.body.innerHTML;
						html=html.ToLower();
						// A page that still contains "loadingdiv" is skipped, and the next
						// DocumentComplete tries again. So is a page without the "color: green"
						// marker, such as an error page, once MyAmount reads "error".
						if (html.IndexOf("color: green")<0)
						{
							this.MyAmount="error";
						}
						else if (html.IndexOf("loadingdiv")<0) 
						{
							// Takes 20 characters starting 15 past the marker. For example,
							// '>$12.34&nbsp;' loses '>$' below and is then cut at '&' to '12.34'.
							// Without an '&' within those 20 characters the amount reads "error".
							this.MyAmount=html.Substring(html.IndexOf("color: green")+15,20);
							if (this.MyAmount.IndexOf("$")>0)
							{
								this.MyAmount=this.MyAmount.Substring(2,this.MyAmount.Length-2);
							}
							this.MyAmount=this.MyAmount.IndexOf("&")<0 ? "error" : this.MyAmount.Substring(0,this.MyAmount.IndexOf("&"));
							Task++;
						}
						break;
				}
			}
			public void btnLogin_Click(object sender, System.EventArgs e)
			{
				// Set before navigating, so it only means navigation started. Launch may read
				// MyAmount before Task 2 has refreshed it.
				this.blSuccess=true;
				try
				{
					HandleSettings settings=new HandleSettings();
					settings.LoadSettings();
					if (!settings.xRow.IsFNameNull() && !settings.xRow.IsPWordNull())
					{
						Username = settings.xRow.FName;
						Password = settings.xRow.PWord;
						object Url = "https://www.google.com/accounts/ServiceLogin?service=adsense&hl=en-GB&ltmpl=login&ifr=true&passive=true&rm=hide&fpui=3&nui=15&alwf=true&continue=https%3A%2F%2Fwww.google.com%2Fadsense%2Fgaiaauth&followup=https%3A%2F%2Fwww.google.com%2Fadsense%2Fgaiaauth";
						object targetFrameName="";
						object o=0;
						axWebBrowser1.Navigate2(ref Url, ref o , ref o,  ref targetFrameName,  ref targetFrameName );
					}
					else
					{
						// "error" fails Launch's float.Parse, which then falls back to the last
						// amount.
						MyAmount="error";
					}
				}	
				catch	
				{
					this.blSuccess=false;
				}
			}
		}
		#endregion
}
