/*
 * Lets the user rename a device. The current name is shown read-only and also copied into an
 * editable box. OK accepts the new name only if it is not blank and is not already used by a
 * logical printer or drawer, unless it equals the original. Callers set the parent form, the
 * selected name and the device list through SetForm, SetSelectDevice and SetDeviceObj: Load reads
 * FormParent and SelectedDevice, and the OK handler reads POSDevice. The TextChanged and Paint
 * handlers share the caret and length fields, so Paint can cut text that overflows the editable
 * box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ConfigurationUtility
{
	/// <summary>
	/// Dialog for modifying the name of a device.
	/// </summary>
	public class AddDeviceName : System.Windows.Forms.Form
	{
		#region user32.dll functions
		[DllImport("user32.dll")]
		static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
		[DllImport("user32.dll")]
		static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
		[DllImport("user32.dll")]
		static extern int GetMenuItemCount (IntPtr hMenu); 
		#endregion
		#region fields
		//maximize button is disabled.
		public const int SC_MINIMIZE = (int)0xf020;
		public const int SC_MAXIMIZE = (int)0xf030;
		public const int SC_MOVE = 0xF010;
		//resize is disabled
		public const int SC_SIZE = (int)0xF000;
		public const int SC_CLOSE = (int)0xF060;
		public const int SC_RESTORE = (int)0xF120;
		/// <summary>
		/// MF_BYCOMMAND makes RemoveMenu treat its second argument as a command ID such as SC_SIZE
		/// rather than a menu index.
		/// </summary>
		public const int MF_BYCOMMAND = 0x00000000;
		#endregion

		/// <summary>
		/// oldlen is the text length Paint left last time, and newlen is the length at the latest
		/// TextChanged. Their difference tells Paint how many characters were just inserted.
		/// </summary>
		private int oldlen=0, newlen=0;
		/// <summary>
		/// Set while Paint edits the text itself, so TextChanged does not overwrite start with the
		/// caret positions those edits produce.
		/// </summary>
		private bool myTextChange =false;
		//position of the cursor for deletion of the word.
		private int start =-1;
		public string DeviceName;
		/// <summary>
		/// Holds the untrimmed editable text as of its last change.
		/// </summary>
		public string LogicalName;
		ContextMenu contextMenu;

		public POSDeviceList POSDevice;
		public string SelectedDevice;
		
		private ConfigurationUtility FormParent;
		private System.Windows.Forms.Label lbAddDeviceName1;
		private System.Windows.Forms.Label lbAddDeviceName2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtAddDeviceName;
		private System.Windows.Forms.TextBox txtModifyDeviceName;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region add device name class constructors
		public AddDeviceName()
		{
			InitializeComponent();
			this.ShowInTaskbar = false;
			contextMenu = new ContextMenu(this); 
			// With bRevert false, GetSystemMenu returns this window's own menu, so the removals
			// below change only this dialog.
			IntPtr hSysMenu = GetSystemMenu(this.Handle, false); 

			// number of menu items 
			int cnt = GetMenuItemCount(hSysMenu); 

			// separator above the close item remove (by position)
			RemoveMenu(hSysMenu, (uint)cnt-2, (uint)MF_BYCOMMAND | (uint)0x00001400);
			RemoveMenu(hSysMenu, (uint)SC_MINIMIZE, MF_BYCOMMAND); 
			RemoveMenu(hSysMenu, (uint)SC_MAXIMIZE, MF_BYCOMMAND); 
			// prevents resizing
			RemoveMenu(hSysMenu, (uint)SC_SIZE, MF_BYCOMMAND); 
			// restore menu remove
			RemoveMenu(hSysMenu, (uint)SC_RESTORE, MF_BYCOMMAND); 
		}
		~AddDeviceName()
		{

			SelectedDevice = null;
			
		}


		#endregion
		#region Add Device Name Load & Dispose method & Initalsize components
		private void AddDeviceName_Load(object sender, System.EventArgs e)
		{
			this.StartPosition = FormStartPosition.Manual;
			// Centres the dialog over the parent. For example, a parent at X=100 with width 500
			// and a dialog of width 300 gives X = 100 + (500-300)/2 = 200.
			this.Location= new System.Drawing.Point((FormParent.Location.X + ((FormParent.Width-this.Width)/2)), (FormParent.Location.Y + ((FormParent.Height-this.Height)/2)));
			int CountryCode = ConfigurationUtility.GetUserDefaultLangID();			

			// Only language ID 0x0411 swaps in the Japanese texts. Every other ID keeps the
			// designer's English texts.
			if (CountryCode == 0x0411)
			{
				this.Text = Japanese.AddDeviceName_Form;
				lbAddDeviceName1.Text = Japanese.AddDeviceName_lbAddDeviceName1;
				lbAddDeviceName2.Text = Japanese.Common_lbLogicalName;
				btnOK.Text = Japanese.Common_btnOk;
				btnCancel.Text = Japanese.Common_btnCancel;
			}

			
			// The read-only box keeps the original name for the duplicate check in btnAdd_Click.
			txtModifyDeviceName.Text = SelectedDevice;
			txtAddDeviceName.Text = SelectedDevice;
		}

		/// <summary>
		/// Supplies the list that btnAdd_Click queries for existing printer and drawer names. Set
		/// it before OK is clicked.
		/// </summary>
		public void SetDeviceObj(POSDeviceList list)
		{
			POSDevice = list;
		}

		/// <summary>
		/// Sets the name that Load copies into both boxes, so call this before the dialog loads.
		/// </summary>
		public void SetSelectDevice(string select)
		{
			SelectedDevice = select;
		}



		//handles the onTexts changed
		private void AddDeviceNameText_TextChanged(object sender, System.EventArgs e)
		{
		
			if(!myTextChange)
			{
				// Paint relies on start being the caret just after inserted text, so its own edits
				// must not move it.
				start = txtAddDeviceName.SelectionStart;
			}
			btnOK.Focus();
			txtAddDeviceName.Focus(); 
			
			newlen =  txtAddDeviceName.Text.Length;
			this.LogicalName = txtAddDeviceName.Text;
		}



		private void btnAdd_Click(object sender, System.EventArgs e)
		{
		
			string input = txtAddDeviceName.Text;
			input = input.Trim();
			int deviceIndex = 0;
			int CountryCode = ConfigurationUtility.GetUserDefaultLangID();


			// Blank or whitespace-only input shows an error and leaves the dialog open.
			if (input == "")
			{

				switch(CountryCode)
				{
					case 0x0411:	// Japanese
						MessageBox.Show("エラー - デバイス名を入力してください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					default:
						MessageBox.Show("Error - Empty device name is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
				}	
		
				txtAddDeviceName.Focus();				
				return;
			}
			
			// Keeping the original name is accepted, because a match is rejected only when the
			// text differs from the read-only box. deviceIndex is filled by the lookups but not
			// read here.
			if ((POSDevice.IsLogicalPrinterExist(txtAddDeviceName.Text, ref deviceIndex) != null || POSDevice.IsLogicalDrawerExist(txtAddDeviceName.Text, ref deviceIndex) != null) && txtAddDeviceName.Text != txtModifyDeviceName.Text)
			{
				switch(CountryCode)
				{
					case 0x0411:	// Japanese
						MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					default:
						MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
				}

				txtAddDeviceName.Focus();
				
			}
			else
			{
				// DialogResult is set before Close so the caller sees OK. Cancel returns Cancel
				// through the designer's btnCancel.DialogResult.
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}
		

		#region for closing the form

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion
		#region get parent handler
		/// <summary>
		/// Must be called before Load, which centres the dialog on this form.
		/// </summary>
		public void SetForm(ConfigurationUtility parentForm)
		{
			this.FormParent = parentForm;
		}
		#endregion
		protected override void WndProc(ref Message m)
		{
			// When the context menu helper reports that it handled the message, the base window
			// procedure is skipped.
			if (!contextMenu.WindowMenuProc(ref m))
			{
				// WM_CONTEXTMENU, handle by .NET Framework
				base.WndProc (ref m); 
			}
		}

		//The text of txtAddDeviceName is shortened until it fits the width of the text box.
		private void AddDeviceName_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			int pnlWidth = this.txtAddDeviceName.Width;
			System.Drawing.Font textfont = this.txtAddDeviceName.Font;
			int i =0;
			SizeF stringSizeF = new SizeF();

			// Each pass measures the whole text. The loop ends once the measured width minus 2
			// pixels fits within the box width.
			while(true)
			{
				//Gets the size of the text
				stringSizeF = e.Graphics.MeasureString(txtAddDeviceName.Text, textfont);

				// Check whether the size of the text exceeds the display area of the text box, or not
				if((stringSizeF.Width - 2) <= pnlWidth)
				{
					break;
				}

				// to handle the single and copy paste the string.
				if(oldlen == 0)
				{
					while(true)
					{
						stringSizeF = e.Graphics.MeasureString(txtAddDeviceName.Text, textfont);
						if((stringSizeF.Width - 2) <= pnlWidth)
						{
							break;					
						}

						//delete the string from the end
						txtAddDeviceName.Text = txtAddDeviceName.Text.Remove(txtAddDeviceName.Text.Length -1);
					}
					
				}
					// to handle the text string selected and pasted 		
				else
				{
	
					myTextChange = true;
					// count is the number of characters just inserted. Pasting 5 characters into
					// 20 gives 25-20=5, and characters just before the caret are removed, so the
					// paste loses its tail. On later outer passes newlen equals oldlen, so
					// characters are removed one at a time.
					int count = Math.Max(newlen - oldlen, 1);
					for(i=1; i<=count; i++)
					{
						// remove the characater from the current position.
						txtAddDeviceName.Text = txtAddDeviceName.Text.Substring(0, start-1) + txtAddDeviceName.Text.Substring(start, (txtAddDeviceName.Text.Length-start));
						start--;

						// get the no.of characters length in the text box
						oldlen = txtAddDeviceName.Text.Length;
						
						stringSizeF = e.Graphics.MeasureString(txtAddDeviceName.Text, textfont);
						if((stringSizeF.Width - 2) <= pnlWidth)
						{
							break;
						}
					}

					myTextChange = false;
								
					//set the cursor to the current position.
					txtAddDeviceName.SelectionStart = start;
					txtAddDeviceName.SelectionLength = 0;
					
				}

			}
			
			// get the no.of characters length in the text box
			oldlen = txtAddDeviceName.Text.Length;
		}


		/// <summary>
		/// Designer components are released only when disposing is true.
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
		private void InitializeComponent()
		{
			this.lbAddDeviceName1 = new System.Windows.Forms.Label();
			this.lbAddDeviceName2 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtAddDeviceName = new System.Windows.Forms.TextBox();
			this.txtModifyDeviceName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbAddDeviceName1
			// 
			this.lbAddDeviceName1.AutoSize = true;
			this.lbAddDeviceName1.Location = new System.Drawing.Point(36, 24);
			this.lbAddDeviceName1.Name = "lbAddDeviceName1";
			this.lbAddDeviceName1.Size = new System.Drawing.Size(183, 13);
			this.lbAddDeviceName1.TabIndex = 0;
			this.lbAddDeviceName1.Text = "The device name before modification";
			// 
			// lbAddDeviceName2
			// 
			this.lbAddDeviceName2.AutoSize = true;
			this.lbAddDeviceName2.Location = new System.Drawing.Point(36, 88);
			this.lbAddDeviceName2.Name = "lbAddDeviceName2";
			this.lbAddDeviceName2.Size = new System.Drawing.Size(149, 13);
			this.lbAddDeviceName2.TabIndex = 1;
			this.lbAddDeviceName2.Text = "Please enter the device name";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(120, 180);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(76, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&Ok";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(204, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(76, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtAddDeviceName
			// 
			this.txtAddDeviceName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtAddDeviceName.Location = new System.Drawing.Point(80, 114);
			this.txtAddDeviceName.MaxLength = 1000;
			this.txtAddDeviceName.Name = "txtAddDeviceName";
			this.txtAddDeviceName.Size = new System.Drawing.Size(111, 21);
			this.txtAddDeviceName.TabIndex = 5;
			this.txtAddDeviceName.WordWrap = false;
			this.txtAddDeviceName.TextChanged += new System.EventHandler(this.AddDeviceNameText_TextChanged);
			// 
			// txtModifyDeviceName
			// 
			this.txtModifyDeviceName.Location = new System.Drawing.Point(80, 50);
			this.txtModifyDeviceName.Name = "txtModifyDeviceName";
			this.txtModifyDeviceName.ReadOnly = true;
			this.txtModifyDeviceName.Size = new System.Drawing.Size(111, 21);
			this.txtModifyDeviceName.TabIndex = 6;
			// 
			// AddDeviceName
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 216);
			this.Controls.Add(this.txtModifyDeviceName);
			this.Controls.Add(this.txtAddDeviceName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lbAddDeviceName2);
			this.Controls.Add(this.lbAddDeviceName1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddDeviceName";
			this.Text = "Modify Device";
			this.Load += new System.EventHandler(this.AddDeviceName_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.AddDeviceName_Paint);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	
			

		#endregion
	}
}
