/*
 * A dialog that edits every settings column through controls whose names, after a three-letter
 * prefix, equal a column name. Each time the dialog becomes visible it reloads the file and copies
 * each matching column into its control; OK copies the controls back and saves. CheckBoxes map to
 * bool columns and other controls to text, so a new setting needs a column and a control named to
 * match.
 */
using System;
using System.Windows.Forms;

namespace mshtml_automation_demo
{
	/// <summary>
	/// The Settings... dialog. Each control whose name after its three-letter prefix is a settings
	/// column shows that column; OK saves them all through HandleSettings.
	/// </summary>
	public class frmEditSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtPWord;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtGoal1;
		private System.Windows.Forms.TextBox txtSound1;
		private System.Windows.Forms.CheckBox chkPopup1;
		private System.Windows.Forms.CheckBox chkEmail1;
		private System.Windows.Forms.TextBox txtGoal2;
		private System.Windows.Forms.TextBox txtSound2;
		private System.Windows.Forms.CheckBox chkPopup2;
		private System.Windows.Forms.CheckBox chkEmail2;
		private System.Windows.Forms.TextBox txtGoal3;
		private System.Windows.Forms.TextBox txtSound3;
		private System.Windows.Forms.CheckBox chkPopup3;
		private System.Windows.Forms.CheckBox chkEmail3;
		private System.Windows.Forms.TextBox txtGoal4;
		private System.Windows.Forms.TextBox txtSound4;
		private System.Windows.Forms.CheckBox chkPopup4;
		private System.Windows.Forms.CheckBox chkEmail4;
		private System.Windows.Forms.TextBox txtGoal5;
		private System.Windows.Forms.TextBox txtSound5;
		private System.Windows.Forms.CheckBox chkPopup5;
		private System.Windows.Forms.CheckBox chkEmail5;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtEmailAlert;
		private System.Windows.Forms.CheckBox chkTakePart;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtYourURL;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtYourLinkText;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Its xRow is set only by the load in VisibleChanged, and btnOK_Click relies on that.
		/// </summary>
		private HandleSettings Settings = new HandleSettings();

		public frmEditSettings()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtFName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPWord = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtGoal1 = new System.Windows.Forms.TextBox();
			this.txtSound1 = new System.Windows.Forms.TextBox();
			this.chkPopup1 = new System.Windows.Forms.CheckBox();
			this.chkEmail1 = new System.Windows.Forms.CheckBox();
			this.txtGoal2 = new System.Windows.Forms.TextBox();
			this.txtSound2 = new System.Windows.Forms.TextBox();
			this.chkPopup2 = new System.Windows.Forms.CheckBox();
			this.chkEmail2 = new System.Windows.Forms.CheckBox();
			this.txtGoal3 = new System.Windows.Forms.TextBox();
			this.txtSound3 = new System.Windows.Forms.TextBox();
			this.chkPopup3 = new System.Windows.Forms.CheckBox();
			this.chkEmail3 = new System.Windows.Forms.CheckBox();
			this.txtGoal4 = new System.Windows.Forms.TextBox();
			this.txtSound4 = new System.Windows.Forms.TextBox();
			this.chkPopup4 = new System.Windows.Forms.CheckBox();
			this.chkEmail4 = new System.Windows.Forms.CheckBox();
			this.txtGoal5 = new System.Windows.Forms.TextBox();
			this.txtSound5 = new System.Windows.Forms.TextBox();
			this.chkPopup5 = new System.Windows.Forms.CheckBox();
			this.chkEmail5 = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtEmailAlert = new System.Windows.Forms.TextBox();
			this.chkTakePart = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtYourURL = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtYourLinkText = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(115, 18);
			this.label1.Text = "Adsense user name";
			// 
			// txtFName
			// 
			this.txtFName.Location = new System.Drawing.Point(130, 12);
			this.txtFName.Name = "txtFName";
			this.txtFName.Size = new System.Drawing.Size(260, 20);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 41);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(115, 18);
			this.label2.Text = "Password";
			// 
			// txtPWord
			// 
			this.txtPWord.Location = new System.Drawing.Point(130, 38);
			this.txtPWord.Name = "txtPWord";
			this.txtPWord.Size = new System.Drawing.Size(260, 20);
			this.txtPWord.PasswordChar = '*';
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 66);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(85, 18);
			this.label3.Text = "Daily goals ($)";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(100, 66);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(180, 18);
			this.label4.Text = "Sound (.wav file)";
			// 
			// txtGoal1
			// 
			this.txtGoal1.Location = new System.Drawing.Point(12, 86);
			this.txtGoal1.Name = "txtGoal1";
			this.txtGoal1.Size = new System.Drawing.Size(80, 20);
			// 
			// txtSound1
			// 
			this.txtSound1.Location = new System.Drawing.Point(100, 86);
			this.txtSound1.Name = "txtSound1";
			this.txtSound1.Size = new System.Drawing.Size(180, 20);
			// 
			// chkPopup1
			// 
			this.chkPopup1.Location = new System.Drawing.Point(290, 86);
			this.chkPopup1.Name = "chkPopup1";
			this.chkPopup1.Size = new System.Drawing.Size(55, 20);
			this.chkPopup1.Text = "Popup";
			// 
			// chkEmail1
			// 
			this.chkEmail1.Location = new System.Drawing.Point(345, 86);
			this.chkEmail1.Name = "chkEmail1";
			this.chkEmail1.Size = new System.Drawing.Size(60, 20);
			this.chkEmail1.Text = "E-mail";
			// 
			// txtGoal2
			// 
			this.txtGoal2.Location = new System.Drawing.Point(12, 112);
			this.txtGoal2.Name = "txtGoal2";
			this.txtGoal2.Size = new System.Drawing.Size(80, 20);
			// 
			// txtSound2
			// 
			this.txtSound2.Location = new System.Drawing.Point(100, 112);
			this.txtSound2.Name = "txtSound2";
			this.txtSound2.Size = new System.Drawing.Size(180, 20);
			// 
			// chkPopup2
			// 
			this.chkPopup2.Location = new System.Drawing.Point(290, 112);
			this.chkPopup2.Name = "chkPopup2";
			this.chkPopup2.Size = new System.Drawing.Size(55, 20);
			this.chkPopup2.Text = "Popup";
			// 
			// chkEmail2
			// 
			this.chkEmail2.Location = new System.Drawing.Point(345, 112);
			this.chkEmail2.Name = "chkEmail2";
			this.chkEmail2.Size = new System.Drawing.Size(60, 20);
			this.chkEmail2.Text = "E-mail";
			// 
			// txtGoal3
			// 
			this.txtGoal3.Location = new System.Drawing.Point(12, 138);
			this.txtGoal3.Name = "txtGoal3";
			this.txtGoal3.Size = new System.Drawing.Size(80, 20);
			// 
			// txtSound3
			// 
			this.txtSound3.Location = new System.Drawing.Point(100, 138);
			this.txtSound3.Name = "txtSound3";
			this.txtSound3.Size = new System.Drawing.Size(180, 20);
			// 
			// chkPopup3
			// 
			this.chkPopup3.Location = new System.Drawing.Point(290, 138);
			this.chkPopup3.Name = "chkPopup3";
			this.chkPopup3.Size = new System.Drawing.Size(55, 20);
			this.chkPopup3.Text = "Popup";
			// 
			// chkEmail3
			// 
			this.chkEmail3.Location = new System.Drawing.Point(345, 138);
			this.chkEmail3.Name = "chkEmail3";
			this.chkEmail3.Size = new System.Drawing.Size(60, 20);
			this.chkEmail3.Text = "E-mail";
			// 
			// txtGoal4
			// 
			this.txtGoal4.Location = new System.Drawing.Point(12, 164);
			this.txtGoal4.Name = "txtGoal4";
			this.txtGoal4.Size = new System.Drawing.Size(80, 20);
			// 
			// txtSound4
			// 
			this.txtSound4.Location = new System.Drawing.Point(100, 164);
			this.txtSound4.Name = "txtSound4";
			this.txtSound4.Size = new System.Drawing.Size(180, 20);
			// 
			// chkPopup4
			// 
			this.chkPopup4.Location = new System.Drawing.Point(290, 164);
			this.chkPopup4.Name = "chkPopup4";
			this.chkPopup4.Size = new System.Drawing.Size(55, 20);
			this.chkPopup4.Text = "Popup";
			// 
			// chkEmail4
			// 
			this.chkEmail4.Location = new System.Drawing.Point(345, 164);
			this.chkEmail4.Name = "chkEmail4";
			this.chkEmail4.Size = new System.Drawing.Size(60, 20);
			this.chkEmail4.Text = "E-mail";
			// 
			// txtGoal5
			// 
			this.txtGoal5.Location = new System.Drawing.Point(12, 190);
			this.txtGoal5.Name = "txtGoal5";
			this.txtGoal5.Size = new System.Drawing.Size(80, 20);
			// 
			// txtSound5
			// 
			this.txtSound5.Location = new System.Drawing.Point(100, 190);
			this.txtSound5.Name = "txtSound5";
			this.txtSound5.Size = new System.Drawing.Size(180, 20);
			// 
			// chkPopup5
			// 
			this.chkPopup5.Location = new System.Drawing.Point(290, 190);
			this.chkPopup5.Name = "chkPopup5";
			this.chkPopup5.Size = new System.Drawing.Size(55, 20);
			this.chkPopup5.Text = "Popup";
			// 
			// chkEmail5
			// 
			this.chkEmail5.Location = new System.Drawing.Point(345, 190);
			this.chkEmail5.Name = "chkEmail5";
			this.chkEmail5.Size = new System.Drawing.Size(60, 20);
			this.chkEmail5.Text = "E-mail";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 221);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(115, 18);
			this.label5.Text = "Alert e-mail address";
			// 
			// txtEmailAlert
			// 
			this.txtEmailAlert.Location = new System.Drawing.Point(130, 218);
			this.txtEmailAlert.Name = "txtEmailAlert";
			this.txtEmailAlert.Size = new System.Drawing.Size(260, 20);
			// 
			// chkTakePart
			// 
			this.chkTakePart.Location = new System.Drawing.Point(12, 244);
			this.chkTakePart.Name = "chkTakePart";
			this.chkTakePart.Size = new System.Drawing.Size(300, 20);
			this.chkTakePart.Text = "Take part in the earnings board";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(12, 273);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(115, 18);
			this.label6.Text = "Your URL";
			// 
			// txtYourURL
			// 
			this.txtYourURL.Location = new System.Drawing.Point(130, 270);
			this.txtYourURL.Name = "txtYourURL";
			this.txtYourURL.Size = new System.Drawing.Size(260, 20);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(12, 299);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(115, 18);
			this.label7.Text = "Your link text";
			// 
			// txtYourLinkText
			// 
			this.txtYourLinkText.Location = new System.Drawing.Point(130, 296);
			this.txtYourLinkText.Name = "txtYourLinkText";
			this.txtYourLinkText.Size = new System.Drawing.Size(260, 20);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(234, 330);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(315, 330);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Text = "Cancel";
			// 
			// frmEditSettings
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(402, 365);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtFName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtPWord);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtGoal1);
			this.Controls.Add(this.txtSound1);
			this.Controls.Add(this.chkPopup1);
			this.Controls.Add(this.chkEmail1);
			this.Controls.Add(this.txtGoal2);
			this.Controls.Add(this.txtSound2);
			this.Controls.Add(this.chkPopup2);
			this.Controls.Add(this.chkEmail2);
			this.Controls.Add(this.txtGoal3);
			this.Controls.Add(this.txtSound3);
			this.Controls.Add(this.chkPopup3);
			this.Controls.Add(this.chkEmail3);
			this.Controls.Add(this.txtGoal4);
			this.Controls.Add(this.txtSound4);
			this.Controls.Add(this.chkPopup4);
			this.Controls.Add(this.chkEmail4);
			this.Controls.Add(this.txtGoal5);
			this.Controls.Add(this.txtSound5);
			this.Controls.Add(this.chkPopup5);
			this.Controls.Add(this.chkEmail5);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtEmailAlert);
			this.Controls.Add(this.chkTakePart);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtYourURL);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtYourLinkText);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEditSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Adsense-Alert Settings";
			this.VisibleChanged += new System.EventHandler(this.frmEditSettings_VisibleChanged);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void frmEditSettings_VisibleChanged(object sender, EventArgs e)
		{
			// Shows the saved values each time the dialog opens; a null shows as blank.
			if (Visible)
			{
				Settings.LoadSettings();
				foreach (Control control in Controls)
				{
					// label1 gives el1 and btnOK gives OK; neither matches a column, so labels and
					// buttons are skipped.
					string column = control.Name.Substring(3);
					if (Settings.xRow.Table.Columns.Contains(column))
					{
						// A null column reads as DBNull, which both as casts turn into null, so
						// the control shows blank or unchecked.
						if (control is CheckBox)
						{
							((CheckBox)control).Checked = Settings.xRow[column] as bool? ?? false;
						}
						else
						{
							control.Text = Settings.xRow[column] as string ?? "";
						}
					}
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			foreach (Control control in Controls)
			{
				string column = control.Name.Substring(3);
				if (Settings.xRow.Table.Columns.Contains(column))
				{
					if (control is CheckBox)
					{
						Settings.xRow[column] = ((CheckBox)control).Checked;
					}
					else
					{
						// A text box always writes a string, empty when blank, so after the first
						// OK its column is no longer null.
						Settings.xRow[column] = control.Text;
					}
				}
			}
			// Cancel skips this, and the next opening reloads the file, so unsaved edits are lost.
			Settings.SaveSettings();
		}
	}
}
