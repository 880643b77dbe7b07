/*
 * Shows a fixed dialog with the product name and the assembly's version, and strips the minimize,
 * maximize, size and restore commands from its system menu. The owner must pass itself through
 * SetForm before showing the dialog, because Load centres it on that form. Ok, Enter and Escape
 * all close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ConfigurationUtility
{
	/// <summary>
	/// About dialog: the product name and version.
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		#region SystemMenu
		[DllImport("user32.dll")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("user32.dll")]
		private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

		[DllImport("user32.dll")]
		private static extern int GetMenuItemCount(IntPtr hMenu);

		public const int SC_MINIMIZE = 0xF020;
		public const int SC_MAXIMIZE = 0xF030;
		public const int SC_SIZE = 0xF000;
		public const int SC_RESTORE = 0xF120;
		public const int MF_BYCOMMAND = 0;
		#endregion

		private ConfigurationUtility FormParent;
		private System.Windows.Forms.Label lbProductName;
		private System.Windows.Forms.Label lbVersion;
		private System.Windows.Forms.Button btnOk;
		private System.ComponentModel.IContainer components = null;

		public AboutBox()
		{
			InitializeComponent();
			this.ShowInTaskbar = false;

			// The item count is read before anything is removed, so the removal by position at
			// count - 2 refers to the untouched menu. The four removals by command that follow do
			// not depend on positions.
			IntPtr hMenu = GetSystemMenu(this.Handle, false);
			int cnt = GetMenuItemCount(hMenu);
			RemoveMenu(hMenu, (uint)(cnt - 2), 0x1400);
			RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_SIZE, MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);
		}

		private void AboutBox_Load(object sender, System.EventArgs e)
		{
			this.StartPosition = FormStartPosition.Manual;
			// Centres on the parent, so SetForm must be called before the dialog is shown.
			this.Location = new System.Drawing.Point(FormParent.Location.X + (FormParent.Width - this.Width) / 2, FormParent.Location.Y + (FormParent.Height - this.Height) / 2);

			// Only the caption and the Ok text are localised. Both labels keep their designer
			// text.
			if (ConfigurationUtility.GetUserDefaultLangID() == 0x0411)
			{
				this.Text = Japanese.AboutBox_Form;
				btnOk.Text = Japanese.Common_btnOk;
			}

			lbVersion.Text = "Version " + typeof(AboutBox).Assembly.GetName().Version;
		}

		public void SetForm(ConfigurationUtility parentForm)
		{
			this.FormParent = parentForm;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbProductName = new System.Windows.Forms.Label();
			this.lbVersion = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbProductName
			// 
			this.lbProductName.AutoSize = true;
			this.lbProductName.Location = new System.Drawing.Point(30, 24);
			this.lbProductName.Name = "lbProductName";
			this.lbProductName.TabIndex = 0;
			this.lbProductName.Text = "POS for .NET Configuration Utility";
			// 
			// lbVersion
			// 
			this.lbVersion.AutoSize = true;
			this.lbVersion.Location = new System.Drawing.Point(30, 52);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.TabIndex = 1;
			this.lbVersion.Text = "Version";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(200, 90);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "&Ok";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// AboutBox
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnOk;
			this.ClientSize = new System.Drawing.Size(292, 126);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lbVersion);
			this.Controls.Add(this.lbProductName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.Text = "About Configuration Utility";
			this.Load += new System.EventHandler(this.AboutBox_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
