/*
 * A wizard page that edits the first cash drawer of a printer: its device name, its signal length
 * (1 to 8, labelled in units of 100 ms), whether pin 3 is connected, and pin 3's open state. The
 * caller must call SetData, SetForm and GetNextPage before showing it, because Load reads the
 * parent form, POSDevice and FirstDrawer. Each control writes straight into FirstDrawer. Back
 * hands the data to the parent and closes this page only. Next checks the name, then opens the
 * finish page or the second-drawer page modally while hiding this one; any other close also closes
 * the parent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ConfigurationUtility
{
	/// <summary>
	/// Wizard page for the first cash drawer settings.
	/// </summary>
	public class FirstDrawerSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// The three user32 imports are used only by the constructor, to strip entries from the
		/// window's system menu.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint="GetSystemMenu")]
		private static extern System.IntPtr GetSystemMenu(System.IntPtr hWnd, bool bRevert);
		[System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint="RemoveMenu")]
		private static extern bool RemoveMenu(System.IntPtr hMenu, uint uPosition, uint uFlags);
		[System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint="GetMenuItemCount")]
		private static extern int GetMenuItemCount(System.IntPtr hMenu);

		// 特別なMenuID
		public const int SC_MINIMIZE =0xF020,// Minimize MenuID
			SC_MAXIMIZE=0xF030,// Maximize MenuID
			SC_MOVE=0xF010,// Move MenuID
			SC_SIZE=0xF000,// Size MenuID
			SC_CLOSE=0xF060,// Close MenuID
			SC_SEPARATOR=0xF00F,
			SC_RESTORE=0xF120;

		// 定数
		public const int MF_BYCOMMAND = 0x00000000;
		private System.Windows.Forms.Label lbFirstDrawerSettings;
		private System.Windows.Forms.Label lbSignalTime;
		private System.Windows.Forms.Label label3;		
		private System.Windows.Forms.Label lbPin3StatusofDrawerOpend;
		private System.Windows.Forms.ComboBox cbSignalTime;
		private System.Windows.Forms.CheckBox chkPin3;
		private System.Windows.Forms.RadioButton rdHigh;
		private System.Windows.Forms.RadioButton rdLow;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lbLogicalName;
		private System.Windows.Forms.TextBox txtLogicalName;
		
		/// <summary>
		/// Only one of FormParentC or FormParentN is used, chosen by PrintWizard; the other may
		/// stay null. The next three fields hold whichever child page Next opens.
		/// </summary>
		public AddCashDrawer FormParentC;
		public AddNewDrawer FormParentN;
		public FinishDialog FinishPrinter;
		public SecondDrawerSettings CashDrawer2;
		public FinishDrawer FinishDraw;

		/// <summary>
		/// WndProc offers every window message to this object before the default handling.
		/// </summary>
		private ContextMenu contextMenu;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public PrinterData Printer = null;
		public DrawerData FirstDrawer = null;
		public DrawerData SecondDrawer = null;
		public POSDeviceList PosDevice = null;		
		/// <summary>
		/// SetPage is passed back to AddCashDrawer.SetData when Back is pressed.
		/// </summary>
		private int SetPage;
		private bool PrintWizard = false;
		/// <summary>
		/// BFinished stays true unless Back was used, and FormClosing then closes the parent as
		/// well.
		/// </summary>
		private bool BFinished = true;
		/// <summary>
		/// LogicalName mirrors the text box and is refreshed by txtLogicalName_TextChanged; Back
		/// and Next validate this copy.
		/// </summary>
		private string LogicalName;
		private POSDeviceList POSDevice;	
		/// <summary>
		/// The next four fields are shared by TextChanged and Paint to trim an over-wide name: the
		/// length before and after an edit, a flag marking Paint's own edits, and the caret
		/// position.
		/// </summary>
		private int oldlen = 0;
		private int newlen = 0;
		private bool myTextChange = false;
		private int start = -1;


		public FirstDrawerSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.ShowInTaskbar = false;

			contextMenu = new ContextMenu(this);
            
			// Passing false returns the window's own menu, so the removals below affect this form.
			IntPtr hMenu = GetSystemMenu(this.Handle,false);
			int menuItemCount = GetMenuItemCount(hMenu);

			// Removes the item second from the end, addressed by position through the given flags,
			// before the command-ID removals change the count.
			RemoveMenu(hMenu, (uint)(menuItemCount - 2), 0x1400u); 
                    
			// Minimize, maximize, size and restore are removed by command ID; move and close stay
			// available.
			RemoveMenu(hMenu, SC_MINIMIZE , MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_MAXIMIZE , MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_SIZE , MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);

			PrintWizard = false;
			SetPage = 0;

			// The polarity buttons stay disabled until chkPin3 becomes checked; Load can enable
			// them through chkPin3_CheckedChanged.
			rdHigh.Enabled = false;
			rdLow.Enabled = false;			
		}

		~FirstDrawerSettings()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbFirstDrawerSettings = new System.Windows.Forms.Label();
			this.lbSignalTime = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lbPin3StatusofDrawerOpend = new System.Windows.Forms.Label();
			this.cbSignalTime = new System.Windows.Forms.ComboBox();
			this.chkPin3 = new System.Windows.Forms.CheckBox();
			this.rdHigh = new System.Windows.Forms.RadioButton();
			this.rdLow = new System.Windows.Forms.RadioButton();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lbLogicalName = new System.Windows.Forms.Label();
			this.txtLogicalName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbFirstDrawerSettings
			// 
			this.lbFirstDrawerSettings.AutoSize = true;
			this.lbFirstDrawerSettings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbFirstDrawerSettings.Location = new System.Drawing.Point(62, 54);
			this.lbFirstDrawerSettings.Name = "lbFirstDrawerSettings";
			this.lbFirstDrawerSettings.Size = new System.Drawing.Size(106, 13);
			this.lbFirstDrawerSettings.TabIndex = 0;
			this.lbFirstDrawerSettings.Text = "First drawer settings";
			// 
			// lbSignalTime
			// 
			this.lbSignalTime.AutoSize = true;
			this.lbSignalTime.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbSignalTime.Location = new System.Drawing.Point(130, 146);
			this.lbSignalTime.Name = "lbSignalTime";
			this.lbSignalTime.Size = new System.Drawing.Size(71, 13);
			this.lbSignalTime.TabIndex = 3;
			this.lbSignalTime.Text = "Signal Length";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(318, 146);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(69, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "(x 100) msec";
			// 
			// lbPin3StatusofDrawerOpend
			// 
			this.lbPin3StatusofDrawerOpend.AutoSize = true;
			this.lbPin3StatusofDrawerOpend.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbPin3StatusofDrawerOpend.Location = new System.Drawing.Point(130, 210);
			this.lbPin3StatusofDrawerOpend.Name = "lbPin3StatusofDrawerOpend";
			this.lbPin3StatusofDrawerOpend.Size = new System.Drawing.Size(153, 13);
			this.lbPin3StatusofDrawerOpend.TabIndex = 7;
			this.lbPin3StatusofDrawerOpend.Text = "Pin3 Status of Drawer Opened";
			// 
			// cbSignalTime
			// 
			this.cbSignalTime.DropDownHeight = 107;
			this.cbSignalTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSignalTime.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbSignalTime.FormattingEnabled = true;			
			this.cbSignalTime.IntegralHeight = false;
			this.cbSignalTime.Location = new System.Drawing.Point(218, 142);
			this.cbSignalTime.Name = "cbSignalTime";
			this.cbSignalTime.Size = new System.Drawing.Size(90, 21);
			this.cbSignalTime.TabIndex = 4;
			this.cbSignalTime.SelectedIndexChanged += new System.EventHandler(this.cbSignalTime_SelectedIndexChanged);
			// 
			// chkPin3
			// 
			this.chkPin3.AutoSize = true;
			this.chkPin3.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkPin3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkPin3.Location = new System.Drawing.Point(130, 178);
			this.chkPin3.Name = "chkPin3";
			this.chkPin3.Size = new System.Drawing.Size(101, 17);
			this.chkPin3.TabIndex = 6;
			this.chkPin3.Text = "Pin&3 Connected";
			this.chkPin3.UseVisualStyleBackColor = true;
			this.chkPin3.CheckedChanged += new System.EventHandler(this.chkPin3_CheckedChanged);
			// 
			// rdHigh
			// 
			this.rdHigh.AutoSize = true;
			this.rdHigh.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdHigh.Location = new System.Drawing.Point(260, 234);
			this.rdHigh.Name = "rdHigh";
			this.rdHigh.Size = new System.Drawing.Size(46, 17);
			this.rdHigh.TabIndex = 8;
			this.rdHigh.TabStop = true;
			this.rdHigh.Text = "&High";
			this.rdHigh.UseVisualStyleBackColor = true;
			this.rdHigh.CheckedChanged += new System.EventHandler(this.rdHigh_CheckedChanged);
			// 
			// rdLow
			// 
			this.rdLow.AutoSize = true;
			this.rdLow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdLow.Location = new System.Drawing.Point(260, 258);
			this.rdLow.Name = "rdLow";
			this.rdLow.Size = new System.Drawing.Size(44, 17);
			this.rdLow.TabIndex = 9;
			this.rdLow.TabStop = true;
			this.rdLow.Text = "&Low";
			this.rdLow.UseVisualStyleBackColor = true;
			this.rdLow.CheckedChanged += new System.EventHandler(this.rdLow_CheckedChanged);
			// 
			// btnBack
			// 
			this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnBack.Location = new System.Drawing.Point(392, 312);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(88, 23);
			this.btnBack.TabIndex = 10;
			this.btnBack.Text = "< &Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnNext.Location = new System.Drawing.Point(480, 312);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(88, 23);
			this.btnNext.TabIndex = 11;
			this.btnNext.Text = "&Next >";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(582, 312);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lbLogicalName
			// 
			this.lbLogicalName.AutoSize = true;
			this.lbLogicalName.Location = new System.Drawing.Point(130, 80);
			this.lbLogicalName.Name = "lbLogicalName";
			this.lbLogicalName.Size = new System.Drawing.Size(149, 13);
			this.lbLogicalName.TabIndex = 1;
			this.lbLogicalName.Text = "Please enter the device name";
			// 
			// txtLogicalName
			// 
			this.txtLogicalName.Location = new System.Drawing.Point(186, 104);
			this.txtLogicalName.Name = "txtLogicalName";
			this.txtLogicalName.Size = new System.Drawing.Size(111, 21);
			this.txtLogicalName.TabIndex = 2;
			this.txtLogicalName.TextChanged += new System.EventHandler(this.txtLogicalName_TextChanged);
			// 
			// FirstDrawerSettings
			// 
			this.AcceptButton = this.btnNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(679, 348);
			this.Controls.Add(this.txtLogicalName);
			this.Controls.Add(this.lbLogicalName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.rdLow);
			this.Controls.Add(this.rdHigh);
			this.Controls.Add(this.chkPin3);
			this.Controls.Add(this.cbSignalTime);
			this.Controls.Add(this.lbPin3StatusofDrawerOpend);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lbSignalTime);
			this.Controls.Add(this.lbFirstDrawerSettings);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FirstDrawerSettings";
			this.Text = "Add New Cash Drawer Wizard";
			this.Load += new System.EventHandler(this.FirstDrawerSettings_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FirstDrawerSettings_Paint);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FirstDrawerSettings_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fills the page from shared data. It needs GetNextPage to have set PrintWizard and
		/// SetForm to have set the matching parent.
		/// </summary>
		private void FirstDrawerSettings_Load(object sender, System.EventArgs e)
		{
			int i=0;
			string str=null;
			int langid = ConfigurationUtility.GetUserDefaultLangID();
			// Language ID 1041 switches the captions to the Japanese resource strings; any other
			// ID keeps the designer's English text.
			if(langid == 1041){
				this.Text = Japanese.Common_AddDrawerForm;
				lbFirstDrawerSettings.Text = Japanese.FirstDrawerSettings_lbFirstDrawerSettings ;
				lbLogicalName.Text = Japanese.Common_lbLogicalName;
				lbSignalTime.Text = Japanese.Common_lbSignalTime;
				chkPin3.Text = Japanese.Common_chkPin3;
				lbPin3StatusofDrawerOpend.Text = Japanese.Common_lbPin3StatusofDrawerOpend;
				btnBack.Text = Japanese.Common_btnBack;
				btnCancel.Text = Japanese.Common_btnCancel;
				btnNext.Text = Japanese.Common_btnNext;
			}
 
			// Takes the position and the printer from the parent, replacing any printer given to
			// SetData.
			if(PrintWizard){
				this.DesktopLocation = FormParentC.Location;
				Printer = FormParentC.Printer;
			}else{
				this.DesktopLocation = FormParentN.Location;
				Printer = FormParentN.Printer;
			}

			string key;
			int num;
			// Builds the drawer key. For example, printer key "P" with printer number 2 gives
			// "P_2.CD1" in the print wizard and "P.CD1" otherwise.
			if(PrintWizard){
				num = POSDevice.IsPrinterNumber(Printer);		
				key = Printer.Key + "_" + num.ToString()+ ".CD1";
			}else{
				key = Printer.Key + ".CD1";
			}

			// If a drawer with this key already exists, it replaces FirstDrawer. The name is the
			// last entry of the matching DrawerList item's LogicalDrawer, or the key itself if
			// that gives an empty box.
			DrawerData cddata = POSDevice.GetSelectedDrawer(key);

			if(cddata != null){
				FirstDrawer = cddata;
				foreach (DrawerData cditem in POSDevice.DrawerList)
				{
					if(cditem.Key == key)
					{                         
						foreach (string s1 in cditem.LogicalDrawer)
						{
							txtLogicalName.Text = s1;                            
						}
						if(txtLogicalName.Text == "")
							txtLogicalName.Text = key;
					}
				}                   
			}else{
				// Without a stored drawer, the last name in FirstDrawer is used, or the key built
				// as above if the list is empty.
				if(FirstDrawer.LogicalDrawer.Count != 0){
					foreach (string s1 in FirstDrawer.LogicalDrawer)
					{
						txtLogicalName.Text = s1;                            
					}
				}else{
					if(PrintWizard){
						num = POSDevice.IsPrinterNumber(Printer);
						txtLogicalName.Text = Printer.Key + "_" + num.ToString() + ".CD1";
					}else{
						txtLogicalName.Text = Printer.Key + ".CD1";
					}
				}
			}		

			cbSignalTime.Items.Clear();
			cbSignalTime.Items.Add("1");
			cbSignalTime.Items.Add("2");
			cbSignalTime.Items.Add("3");
			cbSignalTime.Items.Add("4");
			cbSignalTime.Items.Add("5");
			cbSignalTime.Items.Add("6");
			cbSignalTime.Items.Add("7");
			cbSignalTime.Items.Add("8");
 
            
			// Selects the item whose text equals OnTime. For example, OnTime 3 selects index 2.
			// With no match, such as OnTime 0, index 0 is chosen, and the SelectedIndexChanged
			// handler then writes 1 back into OnTime.
			int intTime = 0;
			intTime = FirstDrawer.OnTime;
			foreach(string tmp in cbSignalTime.Items)
			{
				str = tmp as string;
				if(str == intTime.ToString())
				{
					cbSignalTime.SelectedIndex = i;
					break;
				}
				i++;
			}
			if(cbSignalTime.SelectedIndex == -1)
				cbSignalTime.SelectedIndex = 0;
		
			// Setting Checked raises chkPin3_CheckedChanged when the value changes, and that
			// handler rewrites CapStatus and enables or disables the radio buttons.
			if(FirstDrawer.CapStatus == (int)ConstantsText.CapDrawer.CASH_SUE_DRAWERUPPER)
			{
				chkPin3.Checked = true;
			}
			else
			{
				chkPin3.Checked = false;
			}

			// A Pin3 value of 1 maps to High. Any other value maps to Low, and the Low handler
			// then stores 0.
			if(FirstDrawer.Pin3 == 1)
			{
				rdHigh.Checked = true;
			}
			else
			{
				rdLow.Checked = true;
			}
		}
		
		private delegate void DelegateSetOpacity();
		/// <summary>
		/// Runs on a worker thread. The sleep length arrives as a boxed int, and Invoke moves the
		/// opacity change onto the UI thread. That thread is then inside the child's ShowDialog,
		/// whose message loop services the call, so this page is hidden behind the child.
		/// </summary>
		private void WaitSecondOpacityZero(object wait)
		{
			Thread.Sleep((int)wait);
			this.Invoke(new DelegateSetOpacity(SetOpacityZero));
		}
		private void SetOpacityZero()
		{
			this.Opacity = 0.0;
		}

		/// <summary>
		/// Requires a non-blank name. It stores the name as this drawer's last logical name, makes
		/// the parent visible again with the current data, and closes with BFinished false so the
		/// parent stays open.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			string strLogical = LogicalName;
			strLogical = strLogical.Trim();
			int langid = ConfigurationUtility.GetUserDefaultLangID();

			if(strLogical == "")
			{
				if(langid == 1041){
					MessageBox.Show("エラー - デバイス名を入力してください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}else{
					MessageBox.Show("Error - Empty device name is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				txtLogicalName.Focus();
				// None keeps the page open until the name is fixed (btnBack carries no
				// DialogResult of its own).
				this.DialogResult = DialogResult.None;
			}
			else
			{
				// The last entry is replaced rather than added to, so repeated Back/Next trips do
				// not pile up names.
				if(FirstDrawer.LogicalDrawer.Count != 0)
					FirstDrawer.LogicalDrawer.RemoveAt(FirstDrawer.LogicalDrawer.Count - 1);

				FirstDrawer.LogicalDrawer.Add(LogicalName);
				// Only the AddCashDrawer parent also receives the page number.
				if(PrintWizard){
					FormParentC.SetLocation(this.Location);
					FormParentC.Opacity = 1.0;
					FormParentC.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, SetPage);
				}else{
					FormParentN.SetLocation(this.Location);
					FormParentN.Opacity = 1.0;
					FormParentN.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
				}

				BFinished = false;
				this.Close();
			}
		}

		/// <summary>
		/// Validates the name and then opens the next page modally. It returns early, leaving the
		/// page open, whenever the name is blank or already taken.
		/// </summary>
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			string strLogical = LogicalName;
			strLogical = strLogical.Trim();
			int langid = ConfigurationUtility.GetUserDefaultLangID();
 
			if(strLogical == "")
			{
				if(langid == 1041){
					MessageBox.Show("エラー - デバイス名を入力してください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}else
				{
					MessageBox.Show("Error - Empty device name is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				txtLogicalName.Focus();
			}else{
				int j = 0;
				string str = "";
			
				// The name clashes if any logical printer or drawer already uses it; the index
				// written into j is not used here.
				if(POSDevice.IsLogicalPrinterExist(LogicalName, ref j) != null ||	  
					POSDevice.IsLogicalDrawerExist(LogicalName, ref j) != null)
				{
					string key;
					int num;
					if(PrintWizard){
						num = POSDevice.IsPrinterNumber(Printer);		
						key = Printer.Key + "_" + num.ToString()+ ".CD1";
					}else{
						key = Printer.Key + ".CD1";
					}

					// A clash is allowed only when the name equals the last name stored for this
					// drawer's own key. For example, re-entering "Drawer1" for an existing "P.CD1"
					// named "Drawer1" passes. With no stored drawer, str stays "", so any clash is
					// rejected.
					DrawerData cddata = POSDevice.GetSelectedDrawer(key);
					if(cddata != null)
					{
						foreach (DrawerData cditem in POSDevice.DrawerList)
						{
							if(cditem.Key == key)
							{                         
								foreach (string s1 in cditem.LogicalDrawer)
								{
									str = s1;                            
								}
							}
						}                   
					}	
					if(LogicalName != str)
					{
						if(langid == 1041){
							MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}else
						{
							MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}						
						txtLogicalName.Focus();
						return;
					}
				}
    
				// The name also may not equal any logical name of this printer.
				str = "";
				foreach (string s1 in Printer.LogicalPrinter)
				{
					str = s1;
					if(str == LogicalName)
					{
						if(langid == 1041){
							MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}else
						{
							MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						txtLogicalName.Focus();
						return;
					}
				}


				if(FirstDrawer.LogicalDrawer.Count != 0)
					FirstDrawer.LogicalDrawer.RemoveAt(FirstDrawer.LogicalDrawer.Count - 1);

				FirstDrawer.LogicalDrawer.Add(LogicalName);
				// Every drawer configured on this page gets the same service object name.
				FirstDrawer.ServiceObjectName = "CTCashDrawer1";

				if(PrintWizard)
				{
					// With one drawer the finish page comes next; otherwise the second-drawer page
					// opens as page 2 of the print wizard.
					int iDrawer = FormParentC.GetNumDrawer();
					if(iDrawer == 1)
					{
						FinishPrinter = new FinishDialog();
						FinishPrinter.SetData(FirstDrawer,SecondDrawer,Printer, POSDevice);
						FinishPrinter.SetForm(this);

						// The thread is started before ShowDialog, so the opacity drop takes
						// effect once the modal loop is running.
						Thread thd = new Thread( new ParameterizedThreadStart( WaitSecondOpacityZero ));
						thd.Start(0);
						FinishPrinter.ShowDialog();
						FinishPrinter.Dispose();
						// Opacity is 1.0 here only if it was reset while the child was open; this
						// page is then visible again and focus returns to the name box.
						if(Opacity == 1.0){
							txtLogicalName.Focus();
						}
					}
					else
					{
						CashDrawer2 = new SecondDrawerSettings();
						CashDrawer2.SetData(FirstDrawer,SecondDrawer,Printer, POSDevice);
						CashDrawer2.SetForm(this);
						CashDrawer2.GetNextPage(2, true);

						Thread thd = new Thread( new ParameterizedThreadStart( WaitSecondOpacityZero ));
						thd.Start(0);
						CashDrawer2.ShowDialog();
						CashDrawer2.Dispose();
						if(Opacity == 1.0){
							txtLogicalName.Focus();
						}
					}
				}
				else
				{
					int iDrawer = FormParentN.GetNumDrawer();
					if(iDrawer == 1)
					{
						FinishDraw = new FinishDrawer();
						FinishDraw.SetData(FirstDrawer,SecondDrawer,Printer, POSDevice);
						FinishDraw.SetForm(this);

						Thread thd = new Thread( new ParameterizedThreadStart( WaitSecondOpacityZero ));
						thd.Start(0);
						FinishDraw.ShowDialog();
						FinishDraw.Dispose();
						if(Opacity == 1.0){
							txtLogicalName.Focus();
						}
					}
					else
					{
						CashDrawer2 = new SecondDrawerSettings();
						CashDrawer2.SetData(FirstDrawer,SecondDrawer,Printer, POSDevice);
						CashDrawer2.SetForm(this);
						CashDrawer2.GetNextPage(2, false);

						Thread thd = new Thread( new ParameterizedThreadStart( WaitSecondOpacityZero ));
						thd.Start(0);
						CashDrawer2.ShowDialog();
						CashDrawer2.Dispose();
						if(Opacity == 1.0){
							txtLogicalName.Focus();
						}
					}
				}				
			}
		}

		/// <summary>
		/// BFinished is still true, so FormClosing also closes the parent.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Must be called before the form is shown; Load later replaces Printer with the parent's
		/// printer.
		/// </summary>
		public void SetData(DrawerData firstDrawer, DrawerData secondDrawer, PrinterData printerData, POSDeviceList posDevice)
		{
			Printer = printerData;
			FirstDrawer = firstDrawer;
			SecondDrawer = secondDrawer;
			POSDevice = posDevice;
		}
     
		private void cbSignalTime_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stores the selected text as a number. For example, "4" becomes OnTime 4, which the
			// label shows as 400 ms.
			FirstDrawer.OnTime = int.Parse(cbSignalTime.SelectedItem.ToString());
		}

		/// <summary>
		/// A checked box means upper status, which is the only state that allows a pin 3 polarity
		/// choice.
		/// </summary>
		private void chkPin3_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkPin3.Checked)
				FirstDrawer.CapStatus = (int)ConstantsText.CapDrawer.CASH_SUE_DRAWERUPPER;
			else
				FirstDrawer.CapStatus = (int)ConstantsText.CapDrawer.CASH_SUE_DRAWERLOWER;

			if(FirstDrawer.CapStatus == (int)(ConstantsText.CapDrawer.CASH_SUE_DRAWERUPPER))
			{
				rdHigh.Enabled = true;
				rdLow.Enabled = true;
			}else{
				rdHigh.Enabled = false;
				rdLow.Enabled = false;
			}
		}

		private void rdHigh_CheckedChanged(object sender, System.EventArgs e)
		{
			FirstDrawer.Pin3 = 1;
		}

		private void rdLow_CheckedChanged(object sender, System.EventArgs e)
		{
			FirstDrawer.Pin3 = 0;
		}

		/// <summary>
		/// Records the page number and the parent type that Load, Back, Next and closing use.
		/// </summary>
		public void GetNextPage(int bSetPage, bool bPrintWizard)
		{
			SetPage = bSetPage;
			PrintWizard = bPrintWizard;
		}

		public void SetForm(AddCashDrawer parentForm)
		{
			FormParentC = parentForm;
		}
        
		public void SetForm(AddNewDrawer parentForm)
		{
			FormParentN = parentForm;
		}

		/// <summary>
		/// The parent is enabled again before it is asked to close.
		/// </summary>
		public void ParentClose()
		{
			if(PrintWizard){
				FormParentC.Enabled = true;
				FormParentC.Close();
			}else{
				FormParentN.Enabled = true;
				FormParentN.Close();
			}
		}

		public void SetLocation(System.Drawing.Point childLocation)
		{       
			this.Location = childLocation;
		}

		/// <summary>
		/// An OK result hands the edited data to the parent and gives the parent OK too; the parent
		/// is then closed unless Back cleared BFinished.
		/// </summary>
		private void FirstDrawerSettings_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(this.DialogResult == DialogResult.OK){
				if(PrintWizard){				
					FormParentC.DialogResult = DialogResult.OK;
					FormParentC.Printer = Printer;
					FormParentC.FirstDrawer = FirstDrawer;
					FormParentC.SecondDrawer = SecondDrawer;
				}else{					
					FormParentN.DialogResult = DialogResult.OK;
					FormParentN.Printer = Printer;
					FormParentN.FirstDrawer = FirstDrawer;
					FormParentN.SecondDrawer = SecondDrawer;
				}
			}
			if(BFinished)
			ParentClose();
		}

		protected override void WndProc(ref Message m)
		{
			// コンテキストメニューが起動しているか
			if(!contextMenu.AddDialogMenuProc(ref m))
			{
				base.WndProc(ref m);
			}
		}

		private void txtLogicalName_TextChanged(object sender, System.EventArgs e)
		{			
			// The caret is recorded only for user edits; Paint sets myTextChange while it trims,
			// so its own edits keep the recorded position.
			if(myTextChange == false)
			{
				start = txtLogicalName.SelectionStart;
			}
			btnNext.Focus();
			this.txtLogicalName.Focus();
			// newlen feeds Paint's comparison with oldlen to tell whether the last edit lengthened
			// the name.
			newlen = this.txtLogicalName.Text.Length;
			LogicalName = txtLogicalName.Text;			
		}

		/// <summary>
		/// Keeps the name's drawn width within the text box width plus 2 pixels. On the first fill
		/// (oldlen 0), or after an edit that did not lengthen the name, characters are cut from
		/// the end. After an edit, up to newlen - oldlen characters just before the caret are
		/// removed. For example, pasting 3 characters into a full box removes up to those 3 and
		/// moves the caret back.
		/// </summary>
		private void FirstDrawerSettings_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{			
			int miLength = txtLogicalName.Width;
			System.Drawing.Font fontData = txtLogicalName.Font;
			int count = 0;
			SizeF size = new SizeF();

			for(;;){
				size = e.Graphics.MeasureString(txtLogicalName.Text, fontData);
				// A width of up to 2 pixels past the box is still accepted.
				if(size.Width - 2.0 <= miLength)
					break;
	
				// The name did not grow or the box was just filled, so whole characters are cut
				// from the end until it fits.
				if(oldlen == 0 || newlen - oldlen <= 0){
					for(;;){					
						size = e.Graphics.MeasureString(txtLogicalName.Text, fontData);
						if(size.Width - 2.0 <= miLength)
							break;
						txtLogicalName.Text = txtLogicalName.Text.Remove(txtLogicalName.Text.Length - 1);
					}					
				}else{				
					myTextChange = true;
					int clen = newlen - oldlen;
					for(count = 1; count <=clen; count++){					
						// Drops the character just before the caret. For example, with start 10,
						// characters 0 to 8 are kept and index 9 is removed; the caret then moves
						// back one.
						txtLogicalName.Text = txtLogicalName.Text.Substring(0, (start - 1)) + txtLogicalName.Text.Substring(start, txtLogicalName.Text.Length - start);						
						start--;											
						oldlen = txtLogicalName.Text.Length;
						size = e.Graphics.MeasureString(txtLogicalName.Text, fontData);
						if(size.Width - 2.0 <= miLength)
							break;
					}
					// The caret is put back where the removal ended, with nothing selected.
					myTextChange = false;							
					txtLogicalName.SelectionStart = start;
					txtLogicalName.SelectionLength = 0;				
				}	
			}
			// Records the current length so the next edit can be compared against it.
			oldlen = txtLogicalName.Text.Length;
		}		
	}
}
