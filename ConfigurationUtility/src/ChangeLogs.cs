/*
 * Dialog that edits the log level, maximum log size and log file path of one printer or cash
 * drawer record. The caller passes the record in Printer or Drawer and picks one with
 * SetPrinterflg. It must also call SetForm and SetLogicalName before showing the dialog, because
 * the Load handler reads the parent's position, the flag and the record. Load copies the record
 * into the LogSize, LogFilePath and LogLevel fields and sets the check boxes, whose change
 * handlers then fill and enable the other controls. Later edits update those fields through the
 * text and check handlers, and only the OK handler writes them back into the record after
 * validating the size and path.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ConfigurationUtility
{
	/// <summary>
	/// Dialog for editing the log settings of a printer or cash drawer.
	/// </summary>
	public class ChangeLogs : System.Windows.Forms.Form
	{

		#region SystemMenu
        /// <summary>
        /// Win32 calls used by the constructor to strip entries from the window's system menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_MOVE = 0xF010;
        public const int SC_SIZE = 0xF000;
        public const int SC_CLOSE = 0xF060;
        public const int SC_RESTORE = 0xF120;
        public const int MF_BYCOMMAND = 0;
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lbChangeLogs1 = new System.Windows.Forms.Label();
            this.lbLogSize = new System.Windows.Forms.Label();
            this.lbLogFilePath = new System.Windows.Forms.Label();
            this.txtLogSize = new System.Windows.Forms.TextBox();
            this.txtLogFilePath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lbByte = new System.Windows.Forms.Label();
            this.openLogFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.chkLogOutput = new System.Windows.Forms.CheckBox();
            this.chkDetails = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(360, 184);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "&Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(448, 184);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lbChangeLogs1
            // 
            this.lbChangeLogs1.AutoSize = true;
            this.lbChangeLogs1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbChangeLogs1.Location = new System.Drawing.Point(26, 20);
            this.lbChangeLogs1.Name = "lbChangeLogs1";
            this.lbChangeLogs1.Size = new System.Drawing.Size(104, 13);
            this.lbChangeLogs1.TabIndex = 2;
            this.lbChangeLogs1.Text = "Output log Settings:";
            // 
            // lbLogSize
            // 
            this.lbLogSize.AutoSize = true;
            this.lbLogSize.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLogSize.Location = new System.Drawing.Point(60, 80);
            this.lbLogSize.Name = "lbLogSize";
            this.lbLogSize.Size = new System.Drawing.Size(50, 13);
            this.lbLogSize.TabIndex = 3;
            this.lbLogSize.Text = "Log Size:";
            // 
            // lbLogFilePath
            // 
            this.lbLogFilePath.AutoSize = true;
            this.lbLogFilePath.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLogFilePath.Location = new System.Drawing.Point(60, 130);
            this.lbLogFilePath.Name = "lbLogFilePath";
            this.lbLogFilePath.Size = new System.Drawing.Size(72, 13);
            this.lbLogFilePath.TabIndex = 4;
            this.lbLogFilePath.Text = "Log File Path:\r\n";
            // 
            // txtLogSize
            // 
            this.txtLogSize.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLogSize.Location = new System.Drawing.Point(80, 98);
            this.txtLogSize.MaxLength = 10;
            this.txtLogSize.Name = "txtLogSize";
            this.txtLogSize.Size = new System.Drawing.Size(67, 21);
            this.txtLogSize.TabIndex = 5;
            this.txtLogSize.TextChanged += new System.EventHandler(this.txtLogSize_TextChanged);
            this.txtLogSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtLogSize_KeyDown);
            // 
            // txtLogFilePath
            // 
            this.txtLogFilePath.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLogFilePath.Location = new System.Drawing.Point(80, 150);
            this.txtLogFilePath.Name = "txtLogFilePath";
            this.txtLogFilePath.Size = new System.Drawing.Size(381, 21);
            this.txtLogFilePath.TabIndex = 6;
            this.txtLogFilePath.TextChanged += new System.EventHandler(this.txtLogFilePath_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowse.Location = new System.Drawing.Point(476, 149);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(56, 23);
            this.btnBrowse.TabIndex = 7;
            this.btnBrowse.Text = "&Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lbByte
            // 
            this.lbByte.AutoSize = true;
            this.lbByte.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbByte.Location = new System.Drawing.Point(164, 102);
            this.lbByte.Name = "lbByte";
            this.lbByte.Size = new System.Drawing.Size(34, 13);
            this.lbByte.TabIndex = 8;
            this.lbByte.Text = "bytes";
            // 
            // openLogFileDialog
            // 
            this.openLogFileDialog.FileName = "openLogFileDialog";
            // 
            // chkLogOutput
            // 
            this.chkLogOutput.AutoSize = true;
            this.chkLogOutput.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkLogOutput.Location = new System.Drawing.Point(58, 48);
            this.chkLogOutput.Name = "chkLogOutput";
            this.chkLogOutput.Size = new System.Drawing.Size(80, 17);
            this.chkLogOutput.TabIndex = 9;
            this.chkLogOutput.Text = "Log &Output";
            this.chkLogOutput.UseVisualStyleBackColor = true;
            this.chkLogOutput.CheckedChanged += new System.EventHandler(this.chkLogOutput_CheckedChanged);
            // 
            // chkDetails
            // 
            this.chkDetails.AutoSize = true;
            this.chkDetails.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkDetails.Location = new System.Drawing.Point(166, 48);
            this.chkDetails.Name = "chkDetails";
            this.chkDetails.Size = new System.Drawing.Size(73, 17);
            this.chkDetails.TabIndex = 10;
            this.chkDetails.Text = "&Detail Log";
            this.chkDetails.UseVisualStyleBackColor = true;
            this.chkDetails.CheckedChanged += new System.EventHandler(this.chkDetails_CheckedChanged);
            // 
            // ChangeLogs
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(557, 217);
            this.Controls.Add(this.chkDetails);
            this.Controls.Add(this.chkLogOutput);
            this.Controls.Add(this.lbByte);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtLogFilePath);
            this.Controls.Add(this.txtLogSize);
            this.Controls.Add(this.lbLogFilePath);
            this.Controls.Add(this.lbLogSize);
            this.Controls.Add(this.lbChangeLogs1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeLogs";
            this.Text = "Log Settings";
            this.Load += new System.EventHandler(this.ChangeLogs_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		/// <summary>
		/// Designer container; InitializeComponent never assigns it, so it stays null and Dispose
		/// skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Member 
		private Button btnOk;
		private Button btnCancel;
		private Label lbChangeLogs1;
		private Label lbLogSize;
		private TextBox txtLogSize;
		private Button btnBrowse;
		private OpenFileDialog openLogFileDialog;
		
		// fields to set from/to outside
		private int LogLevel = 0;
		/// <summary>
		/// Working copies of the record's values; the check and text handlers keep them current and
		/// btnOk_Click writes them back.
		/// </summary>
		private string LogSize = "";
		private string LogFilePath = "";
		
		#region For phase6
		public PrinterData Printer = null;						// Value must be set in ConfigUtility forms.
		public DrawerData Drawer = null;						// Value must be set in ConfigUtility forms.

		private System.Windows.Forms.CheckBox chkLogOutput;
		private System.Windows.Forms.CheckBox chkDetails;
		private Label lbLogFilePath;
		private TextBox txtLogFilePath;
		private Label lbByte;
		public ConfigurationUtility FormParent = null;
		private bool Printerflg = false;
		/// <summary>
		/// Text of txtLogSize captured on each KeyDown, before the key changes it, so
		/// txtLogSize_TextChanged can roll back a non-numeric edit.
		/// </summary>
		private string KeyDowntxtSize = null;
		/// <summary>
		/// Logical name appended to the window title in Load.
		/// </summary>
		private string SelectedName = null;
		#endregion
		#endregion
		#region Constractor
		/// <summary>
		/// Constractor
		/// </summary>
		public ChangeLogs()
        {
			InitializeComponent();

            this.ShowInTaskbar = false;
		#region SystemMenu
            // Reading Handle forces the window handle to be created, so the system menu can be
            // fetched inside the constructor.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);

            int iMenuCount = GetMenuItemCount(hMenu);

            // The first removal picks its entry from the item count; the others remove minimize,
            // maximize, size and restore by command ID, so move and close stay on the menu.
            RemoveMenu(hMenu, (uint)(iMenuCount - 2), 0x1400);
            RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_SIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);
		#endregion
		}
		/// <summary>
		/// Destructor
		/// </summary>
        ~ChangeLogs()
        {
        }
		#endregion
		
		#region Initialize form
		/// <summary>
		/// Executed when loading form
		/// </summary>
		private void ChangeLogs_Load(object sender, System.EventArgs e)
		{
			// Center this form over the caller form
			this.StartPosition = FormStartPosition.Manual;		//start position becomes undesignated.
			// Centers on the parent, e.g. parent X 100 and width 800 with a dialog width of 560
			// gives X = 100 + 240 / 2 = 220; FormParent must already be set.
			this.Location = new Point(this.FormParent.Location.X + (this.FormParent.Width - this.Width) / 2, this.FormParent.Location.Y + (this.FormParent.Height - this.Height) / 2);

			// language setting (japanese)
			int id = ConfigurationUtility.GetUserDefaultLangID();
			if (id == 0x0411){

				this.Text = Japanese.ChangeLogs_Form;
				lbChangeLogs1.Text = Japanese.ChangeLogs_lbChangeLogs1;
				chkLogOutput.Text = Japanese.ChangeLogs_chkLogOutput;
				chkDetails.Text = Japanese.ChangeLogs_chkDetails;
				lbLogSize.Text = Japanese.ChangeLogs_lbLogSize;
				lbLogFilePath.Text = Japanese.ChangeLogs_lbLogFilePath;
				btnBrowse.Text = Japanese.Common_btnBrowse;
				btnOk.Text = Japanese.Common_btnOk;
				btnCancel.Text = Japanese.Common_btnCancel;

			}
			// Set control enable false 
			this.chkDetails.Enabled = false;
			// Size, path and browse stay disabled until chkLogOutput becomes checked, and its
			// handler enables them.
			this.txtLogSize.Enabled = false;
			this.txtLogFilePath.Enabled = false;
			this.btnBrowse.Enabled = false;

			// Set ChildForm title
			this.Text = this.Text + " - " + this.SelectedName;			
			// LogSize and LogFilePath must be loaded before the boxes change, because checking
			// chkLogOutput fires its handler, which copies these fields into the text boxes. Level
			// 9 means output with details and 11 means output without details. Any other value,
			// including unparsable text (TryParse leaves 0), shows logging off.
			if(this.Printerflg){
				this.LogSize = this.Printer.LogSize;
				this.LogFilePath = this.Printer.LogFilePath;
				Int32.TryParse(this.Printer.LogLevel, out this.LogLevel);
				switch(LogLevel){
					case 9:
						this.chkDetails.Enabled = true;
						// Checking fires chkLogOutput_CheckedChanged (LogLevel becomes 11), then
						// checking chkDetails fires its handler (LogLevel becomes 9), so this
						// order ends at 9.
						this.chkLogOutput.Checked = true;
						this.chkDetails.Checked = true;
						break;
					case 11:
						this.chkDetails.Enabled = true;
						this.chkLogOutput.Checked = true;
						this.chkDetails.Checked = false;
						break;
					case 10:
					default:
						this.chkDetails.Enabled = false;
						// The boxes start unchecked, so no handler fires and LogLevel keeps the
						// parsed value; e.g. 10 is written back unchanged if OK is pressed without
						// touching the boxes.
						this.chkLogOutput.Checked = false;
						this.chkDetails.Checked = false;
						break;
				}
			}else{
				// Same level mapping as the printer branch, applied to the drawer record.
				this.LogSize = this.Drawer.LogSize;
				this.LogFilePath = this.Drawer.LogFilePath;
				Int32.TryParse(this.Drawer.LogLevel, out this.LogLevel);
				switch (this.LogLevel){
					case 9:
						this.chkDetails.Enabled = true;
						this.chkLogOutput.Checked = true;
						this.chkDetails.Checked = true;
						break;
					case 11:
						this.chkDetails.Enabled = true;
						this.chkLogOutput.Checked = true;
						this.chkDetails.Checked = false;
						break;
					case 10:
					default:
						this.chkDetails.Enabled = false;
						this.chkLogOutput.Checked = false;
						this.chkDetails.Checked = false;
						break;
				}
			}
		}
		#endregion
		#region Eventhandlers
			
		/// <summary>
		/// Execute the processing related w/ change of
		/// 		the path to an log file.
		/// Opens a dialog when pressing browse button.
		/// Fills textbox w/ string which is the dialog return.
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// CheckFileExists is off so a file that does not exist yet can be chosen as the log
			// target.
			this.openLogFileDialog.Filter = "Log Files (*.txt)|*.txt||";
			this.openLogFileDialog.FilterIndex = 1;
			this.openLogFileDialog.CheckFileExists = false;
			string logPath = this.txtLogFilePath.Text;

			//Check if the initial directory is exists
			bool isDir = false;
			// An empty or malformed path either throws, and the exception is swallowed, or names
			// no existing directory; in both cases isDir stays false and the fallback below
			// applies.
			try
			{
				string initDir = Path.GetDirectoryName(logPath);
				isDir = Directory.Exists(initDir);
				
				if (isDir)
				{
					this.openLogFileDialog.InitialDirectory = initDir;
					this.openLogFileDialog.FileName = Path.GetFileName(logPath);
				}
			}
			catch
			{}
			//Set the default InitialDirectory and FileName
			if (!isDir)
			{
				String assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
				string curDir = Path.GetDirectoryName(assemblyPath);

				// The assembly directory is used only while no initial directory has been set, so
				// a directory from an earlier browse in this dialog is kept.
				if (this.openLogFileDialog.InitialDirectory == "")
				{
					this.openLogFileDialog.InitialDirectory = curDir;
					this.openLogFileDialog.FileName = "";
				}
			}

			if (this.openLogFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Setting the text fires txtLogFilePath_TextChanged, which stores it in
				// LogFilePath because the browse button is enabled only while output is checked.
				this.txtLogFilePath.Text = this.openLogFileDialog.FileName;
			}
		}
		/// <summary>
		/// Validates the log size and log file path and
		/// 		stores the settings in the printer or drawer data.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			int id = ConfigurationUtility.GetUserDefaultLangID();
			// The box allows ten digits, so values up to 9999999999 can arrive here; anything
			// above Int32.MaxValue (2147483647) is refused and the dialog stays open with the size
			// selected.
			if(this.LogSize != "" && Int64.Parse(this.LogSize) > Int32.MaxValue) {
				switch(id){
					case 0x0411:
						MessageBox.Show("ログサイズが最大値を超えています", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					default:
						MessageBox.Show("The size of the log file exceeds the maximum value.","ConfigurationUtility",MessageBoxButtons.OK,MessageBoxIcon.Error);
						break;
				}
				this.txtLogSize.SelectAll();
				this.txtLogSize.Focus();
			}else{
				// An empty path skips the directory check; any exception from the directory lookup
				// is reported as a path with invalid characters.
				try {
					if(this.LogFilePath != ""){
						String dirPath = Path.GetDirectoryName(this.LogFilePath);
						if (!Directory.Exists(dirPath))
						{
							switch(id){
								case 0x0411:
									MessageBox.Show("ディレクトリが存在しません", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
									break;
								default:
									MessageBox.Show("The directory doesn't exist.", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
									break;
							}
							this.txtLogFilePath.Focus();
							return;
						}
					}
				}catch {
					switch(id){
						case 0x0411:
							MessageBox.Show("パス名に使用できない文字が含まれています", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						default:
							MessageBox.Show("The character that cannot be used for the path name is included.", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
					}
					this.txtLogFilePath.Focus();
					return;
				}

				//Exist of an invalid characters in a file name
				//Judgement of an invalid name
				int pos = this.LogFilePath.LastIndexOf(Path.DirectorySeparatorChar);
				// With no separator, pos is -1 and the whole path is taken as the file name.
				string fileName = this.LogFilePath.Substring(pos + 1);	// Extract the file name
				string ext = Path.GetExtension(fileName);
				if (ext.Length > 0)
				{
					fileName = fileName.Replace(ext, "");				// if Log File has extension, remove it
				}
				char[] chars = Path.GetInvalidFileNameChars();
				if (fileName.IndexOfAny(chars) >= 0)
				{
					switch(id){
						case 0x0411:
							MessageBox.Show("ファイル名に使用できない文字が含まれています", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						default:
							MessageBox.Show("The character that cannot be used for the file name is included.", "ConfigurationUtility", MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
					}
					this.txtLogFilePath.Focus();
				}
				else
				{
					// Device names are compared case-insensitively with the name without
					// extension, so COM1 from the example above matches com1 and OK is refused.
					string[] reservedWords =
						{
							"con", "aux", "com1", "com2", "com3", "com4", "com5", "com6", "com7", "com8",
							"com9", "lpt1", "lpt2", "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9",
							"prn", "nul"
						};

					foreach(string word in reservedWords)
					{
						if (string.Equals(fileName, word, StringComparison.CurrentCultureIgnoreCase))
						{
							switch(id){
								case 0x0411:
									MessageBox.Show(fileName + "\r\nこのファイル名は予約デバイス名です\r\n別の名前を選んでください","ConfigurationUtility",MessageBoxButtons.OK,MessageBoxIcon.Warning);
									break;
								default:
									MessageBox.Show("'" + fileName + "'\r\nThis file name is a reserved device name.\r\nPlease choose another name.","ConfigurationUtility",MessageBoxButtons.OK,MessageBoxIcon.Warning);
									break;
							}
							this.txtLogFilePath.Focus();
							return;
						}
					}
					// The fields are copied into the selected record only after every check
					// passes; the level is stored as text.
					if (this.Printerflg)
					{
						this.Printer.LogSize = LogSize;
						this.Printer.LogFilePath = LogFilePath;
						this.Printer.LogLevel = LogLevel.ToString();

						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					else
					{
						this.Drawer.LogSize = LogSize;
						this.Drawer.LogFilePath = LogFilePath;
						this.Drawer.LogLevel = LogLevel.ToString();

						this.DialogResult = DialogResult.OK;
						this.Close();
					}
				}
			}
		}
		/// <summary>
		/// Closes the form without saving.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Printer and Drawer stay untouched, since only btnOk_Click writes to them.
			this.Close();
		}
		#endregion

		/// <summary>
		/// Keeps LogSize in step with the box and rejects non-numeric edits. If the new text fails
		/// Int64 parsing, it is replaced by the KeyDown snapshot and the caret moves back one:
		/// typing a after 12 gives 12a, which reverts to 12 with the caret at 2. Valid text is
		/// stored normalised, so 007 becomes 7.
		/// </summary>
		private void txtLogSize_TextChanged(object sender, System.EventArgs e)
		{
			// An empty box clears LogSize only while output is on, so the clear done when output
			// is turned off keeps the previous size.
			if(this.txtLogSize.Text == "") {
				if(this.chkLogOutput.Checked){
					this.LogSize = "";
				}
			}else{

				int SelLocation;
				long ret;		// return of TryParse
				bool sflg = Int64.TryParse(this.txtLogSize.Text, out ret);
				if(sflg == false ){
					SelLocation = this.txtLogSize.SelectionStart;
					this.txtLogSize.Text = this.KeyDowntxtSize;
					this.txtLogSize.SelectionStart = SelLocation - 1;
				}else{
					this.LogSize = ret.ToString();
				}
			}
		}

		private void txtLogSize_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{ 
			this.KeyDowntxtSize = this.txtLogSize.Text;
		}

		/// <summary>
		/// Turning output on restores the remembered size and path into the boxes and sets level
		/// 11. Turning it off clears and disables them and sets level 0, while the LogSize and
		/// LogFilePath fields keep their values for a later re-check.
		/// </summary>
		private void chkLogOutput_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkLogOutput.Checked)
			{
				this.chkDetails.Enabled = true;
				this.txtLogSize.Enabled = true;
				this.txtLogSize.Text = this.LogSize.ToString();

				this.btnBrowse.Enabled = true;
				this.txtLogFilePath.Enabled = true;
				this.txtLogFilePath.Text = LogFilePath;

				this.LogLevel = 11;
			}
			else
			{
				// Unchecking details first runs chkDetails_CheckedChanged, which leaves LogLevel
				// alone because output is already unchecked; the 0 below then applies.
				this.chkDetails.Checked = false;
				this.chkDetails.Enabled = false;
				this.txtLogSize.Enabled = false;
				this.txtLogSize.Text = "";

				this.btnBrowse.Enabled = false;
				this.txtLogFilePath.Enabled = false;
				this.txtLogFilePath.Text = "";

				this.LogLevel = 0;
			}
		}

		/// <summary>
		/// Detail on gives level 9; detail off falls back to 11 only while output is on, and
		/// otherwise leaves the 0 set by the output handler.
		/// </summary>
		private void chkDetails_CheckedChanged(object sender, System.EventArgs e)
		{
			
			if (this.chkDetails.Checked)
			{
				this.LogLevel = 9;
			}
			else
			{
				if (!this.chkDetails.Checked && this.chkLogOutput.Checked )
				{
					this.LogLevel = 11;
				}
			}
		}



		/// <summary>
		/// Edits are ignored while output is off, so the blanking done by
		/// chkLogOutput_CheckedChanged does not erase the remembered path.
		/// </summary>
		private void txtLogFilePath_TextChanged(object sender, System.EventArgs e)
		{
			if (this.chkLogOutput.Checked)
			{
				this.LogFilePath = this.txtLogFilePath.Text;
			}
		}

        /// <summary>
        /// Chooses whether Load and OK read and write Printer or Drawer; it must be called before
        /// the form loads.
        /// </summary>
        public void SetPrinterflg(bool flg)
        {
			Printerflg = flg;
        }

        public bool GetPrinterflg()
        {
            return Printerflg;
        }
		
        /// <summary>
        /// Receive the pointer of parent form when choosing setting information.
        /// </summary>
        /// <param name="parentForm"></param>
		public void SetForm(ConfigurationUtility parentForm)
		{
			FormParent = parentForm;
		}

        public void SetLogicalName(String logicalName)
        {
			SelectedName = logicalName;
        }
	}
}
