/*
 * A small always-on-top window whose lblAmount fills it in large bold green text; callers set that
 * label's text.
 */
using System;
using System.Windows.Forms;

namespace mshtml_automation_demo
{
	/// <summary>
	/// The earnings window. Launch fills lblAmount with "$" and the amount before showing it.
	/// </summary>
	public class frmShowAmount : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label lblAmount;

		public frmShowAmount()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblAmount = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblAmount
			// 
			this.lblAmount.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblAmount.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
			this.lblAmount.ForeColor = System.Drawing.Color.Green;
			this.lblAmount.Name = "lblAmount";
			this.lblAmount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmShowAmount
			// 
			this.ClientSize = new System.Drawing.Size(220, 80);
			this.Controls.Add(this.lblAmount);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmShowAmount";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Today's Adsense earnings";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
