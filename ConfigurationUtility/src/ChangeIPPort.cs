/*
 * Shows a printer's IPv4 address as four octet text boxes plus a port box, and writes the edited
 * values back into the printer data when OK succeeds. The caller hands in the printer data and the
 * owner form through SetData or SetPrinterData and SetForm before the dialog loads. Load then
 * centres the dialog on the owner, switches captions to Japanese when needed, and splits the
 * stored address into the boxes. Each octet box pairs three handlers: KeyDown snapshots the text
 * and moves between boxes, TextChanged reverts bad input, clamps values and auto-advances, and
 * KeyPress drops spaces. OK normalizes the octets and checks the port before storing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Timers;

namespace ConfigurationUtility
{
	/// <summary>
	/// Dialog for editing the printer's IP address and port number.
	/// </summary>
	public class ChangeIPPort : System.Windows.Forms.Form
	{
		/// <summary>
		/// System-menu command IDs passed to RemoveMenu in the constructor; MF_BYCOMMAND makes
		/// RemoveMenu read its second argument as one of these IDs.
		/// </summary>
		public const int SC_MINIMIZE=0xF020;
		public const int SC_MAXIMIZE=0xF030;
		public const int SC_MOVE=0xF010;
		public const int SC_SIZE=0xF000;
		public const int SC_CLOSE = 0xF060;
		public const int SC_RESTORE = 0xF120;
		public const int MF_BYCOMMAND= 0X00000000;    
		[DllImport("user32.dll",CharSet = CharSet.Auto)]   
		static extern IntPtr GetSystemMenu(IntPtr hWnd,Boolean bRevert);   
		[DllImport("user32.dll",CharSet = CharSet.Auto)]   
		static extern Boolean RemoveMenu(IntPtr hMenu,UInt32 uPosition,UInt32 uFlags);
		[DllImport("user32.dll",CharSet = CharSet.Auto)]   
		static extern int GetMenuItemCount(IntPtr hMenu);

		private System.Windows.Forms.Label lbIPAddr;
		private System.Windows.Forms.Label lbPortNo;
		private System.Windows.Forms.TextBox txtPortNo;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel pIPAddr;
		
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtIPAddr4;
		private System.Windows.Forms.TextBox txtIPAddr3;
		private System.Windows.Forms.TextBox txtIPAddr2;
		private System.Windows.Forms.TextBox txtIPAddr1;

		/// <summary>
		/// Data being edited; the constructor's default instance is replaced by SetData or
		/// SetPrinterData. Load reads it and a successful OK writes into it.
		/// </summary>
		private PrinterData Printer;
		/// <summary>
		/// Owner form used only to centre the dialog in Load; SetForm must be called before the
		/// dialog is shown, because Load dereferences it.
		/// </summary>
		private ConfigurationUtility FormParent;
		/// <summary>
		/// Text of each octet box as it was at its last KeyDown; the matching TextChanged handler
		/// restores it when the new text is not an unsigned number.
		/// </summary>
		private string KeyDowntxt1;
		private string KeyDowntxt2;
		private string KeyDowntxt3;
		private string KeyDowntxt4;
		/// <summary>
		/// Same snapshot for the port box, taken in txtPortNo_KeyDown and restored by
		/// txtPortNo_TextChanged.
		/// </summary>
		private string KeyDowntxtNo;

		/// <summary>
		/// Helper that sees every window message first in WndProc; messages it reports as handled
		/// skip default processing.
		/// </summary>
		ContextMenu contextMenu;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ChangeIPPort()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Keeps the dialog off the taskbar so that only the owner window appears there.
			ShowInTaskbar = false;

			contextMenu = new ContextMenu(this);
			// Trims the window menu: the first removal addresses an item by its offset from the
			// item count (count-2), and the rest remove minimize, maximize, size and restore by
			// command ID. Return values are assigned but not checked.
			IntPtr hmenu = GetSystemMenu(this.Handle,false);
			int count = GetMenuItemCount(hmenu);
			bool success = RemoveMenu(hmenu,(uint)count-2,0x1400);   
			success = RemoveMenu(hmenu,SC_MINIMIZE,MF_BYCOMMAND);
			success = RemoveMenu(hmenu,SC_MAXIMIZE,MF_BYCOMMAND);
			success = RemoveMenu(hmenu,SC_SIZE,0);
			success = RemoveMenu(hmenu,SC_RESTORE,0);  

			// Placeholder so Printer is never null before a caller supplies the real data.
			Printer = new PrinterData();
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
			lbIPAddr = new System.Windows.Forms.Label();
			lbPortNo = new System.Windows.Forms.Label();
			txtPortNo = new System.Windows.Forms.TextBox();
			btnOk = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			pIPAddr = new System.Windows.Forms.Panel();
			label5 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			txtIPAddr4 = new System.Windows.Forms.TextBox();
			txtIPAddr3 = new System.Windows.Forms.TextBox();
			txtIPAddr2 = new System.Windows.Forms.TextBox();
			txtIPAddr1 = new System.Windows.Forms.TextBox();
			pIPAddr.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbIPAddr
			// 
			lbIPAddr.AutoSize = true;
			lbIPAddr.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lbIPAddr.Location = new System.Drawing.Point(32, 56);
			lbIPAddr.Name = "lbIPAddr";
			lbIPAddr.Size = new System.Drawing.Size(59, 13);
			lbIPAddr.TabIndex = 0;
			lbIPAddr.Text = "IP Address";
			// 
			// lbPortNo
			// 
			lbPortNo.AutoSize = true;
			lbPortNo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lbPortNo.Location = new System.Drawing.Point(32, 108);
			lbPortNo.Name = "lbPortNo";
			lbPortNo.Size = new System.Drawing.Size(67, 13);
			lbPortNo.TabIndex = 0;
			lbPortNo.Text = "Port Number";
			// 
			// txtPortNo
			// 
			txtPortNo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			txtPortNo.Location = new System.Drawing.Point(104, 105);
			txtPortNo.MaxLength = 5;
			txtPortNo.Name = "txtPortNo";
			txtPortNo.Size = new System.Drawing.Size(40, 21);
			txtPortNo.TabIndex = 1;
			txtPortNo.TextChanged += new System.EventHandler(txtPortNo_TextChanged);
			txtPortNo.KeyDown += new KeyEventHandler(txtPortNo_KeyDown);
			// 
			// btnOk
			// 
			btnOk.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			btnOk.Location = new System.Drawing.Point(120, 180);
			btnOk.Name = "btnOk";
			btnOk.Size = new System.Drawing.Size(76, 23);
			btnOk.TabIndex = 3;
			btnOk.Text = "&Ok";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new System.EventHandler(btnOk_Click);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			btnCancel.Location = new System.Drawing.Point(204, 180);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(76, 23);
			btnCancel.TabIndex = 4;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new System.EventHandler(btnCancel_Click);
			// 
			// pIPAddr
			// 
			pIPAddr.BackColor = System.Drawing.Color.White;
			pIPAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			pIPAddr.Controls.Add(label5);
			pIPAddr.Controls.Add(label4);
			pIPAddr.Controls.Add(label3);
			pIPAddr.Controls.Add(txtIPAddr4);
			pIPAddr.Controls.Add(txtIPAddr3);
			pIPAddr.Controls.Add(txtIPAddr2);
			pIPAddr.Controls.Add(txtIPAddr1);
			pIPAddr.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			pIPAddr.Location = new System.Drawing.Point(104, 52);
			pIPAddr.Name = "pIPAddr";
			pIPAddr.Size = new System.Drawing.Size(152, 23);
			pIPAddr.TabIndex = 0;
			pIPAddr.Leave += new System.EventHandler(pIPAddr_Leave);
			// 
			// label5
			// 
			label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			label5.Location = new System.Drawing.Point(104, 3);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(10, 14);
			label5.TabIndex = 11;
			label5.Text = ".";
			// 
			// label4
			// 
			label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			label4.Location = new System.Drawing.Point(72, 3);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(10, 14);
			label4.TabIndex = 10;
			label4.Text = ".";
			// 
			// label3
			// 
			label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			label3.Location = new System.Drawing.Point(40, 3);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(10, 14);
			label3.TabIndex = 9;
			label3.Text = ".";
			// 
			// txtIPAddr4
			// 
			txtIPAddr4.BorderStyle = System.Windows.Forms.BorderStyle.None;
			txtIPAddr4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			txtIPAddr4.Location = new System.Drawing.Point(110, 3);
			txtIPAddr4.MaxLength = 3;
			txtIPAddr4.Name = "txtIPAddr4";
			txtIPAddr4.Size = new System.Drawing.Size(26, 14);
			txtIPAddr4.TabIndex = 3;
			txtIPAddr4.TabStop = false;
			txtIPAddr4.Text = "0";
			txtIPAddr4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			txtIPAddr4.TextChanged += new System.EventHandler(txtIPAddr4_TextChanged);
			txtIPAddr4.KeyDown += new System.Windows.Forms.KeyEventHandler(txtIPAddr4_KeyDown);
			txtIPAddr4.KeyPress += new KeyPressEventHandler(txtIPAddr4_KeyPress);
			// 
			// txtIPAddr3
			// 
			txtIPAddr3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			txtIPAddr3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			txtIPAddr3.Location = new System.Drawing.Point(78, 3);
			txtIPAddr3.MaxLength = 3;
			txtIPAddr3.Name = "txtIPAddr3";
			txtIPAddr3.Size = new System.Drawing.Size(26, 14);
			txtIPAddr3.TabIndex = 2;
			txtIPAddr3.TabStop = false;
			txtIPAddr3.Text = "0";
			txtIPAddr3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			txtIPAddr3.TextChanged += new EventHandler(txtIPAddr3_TextChanged);
			txtIPAddr3.KeyDown += new System.Windows.Forms.KeyEventHandler(txtIPAddr3_KeyDown);
			txtIPAddr3.KeyPress += new KeyPressEventHandler(txtIPAddr3_KeyPress);
			// 
			// txtIPAddr2
			// 
			txtIPAddr2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			txtIPAddr2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			txtIPAddr2.Location = new System.Drawing.Point(46, 3);
			txtIPAddr2.MaxLength = 3;
			txtIPAddr2.Name = "txtIPAddr2";
			txtIPAddr2.Size = new System.Drawing.Size(26, 14);
			txtIPAddr2.TabIndex = 1;
			txtIPAddr2.TabStop = false;
			txtIPAddr2.Text = "0";
			txtIPAddr2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			txtIPAddr2.TextChanged += new System.EventHandler(txtIPAddr2_TextChanged);
			txtIPAddr2.KeyDown += new System.Windows.Forms.KeyEventHandler(txtIPAddr2_KeyDown);
			txtIPAddr2.KeyPress += new KeyPressEventHandler(txtIPAddr2_KeyPress);
			// 
			// txtIPAddr1
			// 
			txtIPAddr1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			txtIPAddr1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			txtIPAddr1.Location = new System.Drawing.Point(14, 3);
			txtIPAddr1.MaxLength = 3;
			txtIPAddr1.Name = "txtIPAddr1";
			txtIPAddr1.Size = new System.Drawing.Size(26, 14);
			txtIPAddr1.TabIndex = 1;
			txtIPAddr1.Text = "0";
			txtIPAddr1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			txtIPAddr1.TextChanged += new System.EventHandler(txtIPAddr1_TextChanged);
			txtIPAddr1.KeyDown += new System.Windows.Forms.KeyEventHandler(txtIPAddr1_KeyDown);
			txtIPAddr1.KeyPress += new KeyPressEventHandler(txtIPAddr1_KeyPress);
			// 
			// ChangeIPPort
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 216);
			this.Controls.Add(pIPAddr);
			this.Controls.Add(btnCancel);
			this.Controls.Add(btnOk);
			this.Controls.Add(txtPortNo);
			this.Controls.Add(lbPortNo);
			this.Controls.Add(lbIPAddr);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeIPPort";
			this.Text = "Network Settings";
			this.Load += new System.EventHandler(this.ChangeIPPort_Load);
			pIPAddr.ResumeLayout(false);
			pIPAddr.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		~ChangeIPPort()
		{
		}

		/// <summary>
		/// Fills the controls from Printer when the dialog opens; FormParent and Printer must
		/// already be set.
		/// </summary>
		private void ChangeIPPort_Load(object sender, System.EventArgs e)
		{
			int i;
			bool Result;
			int ii;
			string[] delimstr = {"."};
			string[] txtIPAddrList = {"0","0","0","0"};

			// Centres on the owner. Example: owner at X=100 with width 600 and dialog width 300
			// gives X = 100 + (600-300)/2 = 250.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Location = new System.Drawing.Point(FormParent.Location.X + (FormParent.Width - this.Width) / 2,
				FormParent.Location.Y + (FormParent.Height - this.Height) / 2);

			string Ipaddr = Printer.IP_Addr;
			string Portno = Printer.PortNo;

			// LCID 1041 is Japanese; every other language keeps the designer's English captions.
			if (ConfigurationUtility.GetUserDefaultLangID() == 1041)
			{	//Japanese Display
				this.Text = Japanese.ChangeIPPort_Form;
				lbIPAddr.Text = Japanese.Common_lbIPAddr;
				lbPortNo.Text = Japanese.Common_lbPortNo;
				btnOk.Text = Japanese.Common_btnOk;
				btnCancel.Text = Japanese.Common_btnCancel;
			}

			txtPortNo.Text = Portno;
			txtIPAddrList = Ipaddr.Split(delimstr, StringSplitOptions.None);
			if (txtIPAddrList.Length < 4)
				txtIPAddrList = new string[] {"0","0","0","0"};

			Result = false;
			for (i = 0; i < 4; i++)
			{
				Result = int.TryParse(txtIPAddrList[i], out ii);
				if (Result == false)
				{
					txtIPAddrList[0] = "0";
					txtIPAddrList[1] = "0";
					txtIPAddrList[2] = "0";
					txtIPAddrList[3] = "0";
					break;
				}
				else if (ii > 255)
				{
					txtIPAddrList[0] = "0";
					txtIPAddrList[1] = "0";
					txtIPAddrList[2] = "0";
					txtIPAddrList[3] = "0";
					break;
				}
			}
			
			// Assigning Text here fires each box's TextChanged handler, which applies the same
			// numeric checks used while typing.
			txtIPAddr1.Text = txtIPAddrList[0];
			txtIPAddr2.Text = txtIPAddrList[1];
			txtIPAddr3.Text = txtIPAddrList[2];
			txtIPAddr4.Text = txtIPAddrList[3];
		}
		public void SetPrinterData(PrinterData printData)
		{
			Printer = printData;
		}

		/// <summary>
		/// Runs the panel's Leave normalization first, so the joined address uses trimmed octets
		/// such as "7" instead of "007".
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			pIPAddr_Leave(sender,e);

			string Ipaddr;
			string Portno;
			int langID;

			Ipaddr = txtIPAddr1.Text + "." + txtIPAddr2.Text + "." + txtIPAddr3.Text + "." + txtIPAddr4.Text;
			Portno = txtPortNo.Text;

			langID = ConfigurationUtility.GetUserDefaultLangID();

			// The empty check must come first because the || short-circuits and uint.Parse is
			// never reached for "". The port box only keeps unsigned digits and holds at most 5
			// characters, so values from 65536 to 99999 are what this rejects.
			if ((Portno == "") || (uint.Parse(Portno) > 65535))
			{
				switch (langID)
				{
					case 1041:  //Japanese
						MessageBox.Show(@"ポート番号を正しく入力して下さい", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						break;

					default:
						MessageBox.Show("Error - PortNo is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						break;
				}
				// On a bad port the dialog stays open with focus back on the port box, and Printer
				// is left unchanged.
				txtPortNo.Focus();
			}
			else
			{

				// Only this branch updates Printer and sets DialogResult.OK; every other way of
				// closing leaves the data as it was.
				Printer.IP_Addr = Ipaddr;
				Printer.PortNo = Portno;
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		
		/// <summary>
		/// The button's DialogResult is Cancel, so a modal caller receives Cancel here, and Escape
		/// does the same through CancelButton.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// An empty box is allowed while typing and is turned into "0" later by pIPAddr_Leave. For
		/// a valid number above 255, typing "300" becomes "255" with the caret at the start. Three
		/// digits with the caret at the end move focus to box 2. For non-numeric text, typing "a"
		/// after "12" gives "12a" with the caret at 3, which is restored to "12" with the caret at
		/// 2. Setting Text re-enters this handler, but by then the text is valid.
		/// </summary>
		private void txtIPAddr1_TextChanged(object sender, System.EventArgs e)
		{
			if (txtIPAddr1.Text == "") return;
			
			uint ii;
			int iSelStart;
			bool Result = uint.TryParse(txtIPAddr1.Text,out ii);
			if (Result)
			{
				if (ii > 255)
				{
					ii = 255;
					txtIPAddr1.Text = ii.ToString();
					txtIPAddr1.SelectionStart = 0;
					txtIPAddr1.Focus();
				}
				else if ((txtIPAddr1.TextLength >= 3) && (txtIPAddr1.SelectionStart == txtIPAddr1.TextLength))
				{
					txtIPAddr2.Focus();
					txtIPAddr2.SelectionStart = 0;
				}
			}else{
				iSelStart = txtIPAddr1.SelectionStart;
				txtIPAddr1.Text = KeyDowntxt1;
				txtIPAddr1.SelectionStart = iSelStart -1;
			}	
		}

		/// <summary>
		/// Same rules as box 1, auto-advancing to box 3 after three digits with the caret at the
		/// end.
		/// </summary>
		private void txtIPAddr2_TextChanged(object sender, System.EventArgs e)
		{
			if (txtIPAddr2.Text == "") return;
			
			uint ii;
			int iSelStart;
			bool Result = uint.TryParse(txtIPAddr2.Text, out ii);
			if (Result)
			{
				if (ii > 255)
				{
					ii = 255;
					txtIPAddr2.Text = ii.ToString();
					txtIPAddr2.SelectionStart = 0;
					txtIPAddr2.Focus();
				}
				else if ((txtIPAddr2.TextLength >= 3) && (txtIPAddr2.SelectionStart == txtIPAddr2.TextLength))
				{
					txtIPAddr3.Focus();
					txtIPAddr3.SelectionStart = 0;
				}
			}else{
				iSelStart = txtIPAddr2.SelectionStart;
				txtIPAddr2.Text = KeyDowntxt2;
				txtIPAddr2.SelectionStart = iSelStart -1;
			}	
		}

		/// <summary>
		/// Same rules as box 1, auto-advancing to box 4.
		/// </summary>
		private void txtIPAddr3_TextChanged(object sender, System.EventArgs e)
		{
			if (txtIPAddr3.Text == "") return;
			
			uint ii;
			int iSelStart;
			bool Result = uint.TryParse(txtIPAddr3.Text, out ii);
			if (Result)
			{
				if (ii > 255)
				{
					ii = 255;
					txtIPAddr3.Text = ii.ToString();
					txtIPAddr3.SelectionStart = 0;
					txtIPAddr3.Focus();
				}
				else if ((txtIPAddr3.TextLength >= 3) && (txtIPAddr3.SelectionStart == txtIPAddr3.TextLength))
				{
					txtIPAddr4.Focus();
					txtIPAddr4.SelectionStart = 0;
				}
			}else{
				iSelStart = txtIPAddr3.SelectionStart;
				txtIPAddr3.Text = KeyDowntxt3;
				txtIPAddr3.SelectionStart = iSelStart -1;
			}	
		}

		/// <summary>
		/// Same clamp and revert rules as the other octet boxes, but with no auto-advance because
		/// this is the last octet.
		/// </summary>
		private void txtIPAddr4_TextChanged(object sender, System.EventArgs e)
		{
			if (txtIPAddr4.Text == "") return;
			
			uint ii;
			int iSelStart;
			bool Result = uint.TryParse(txtIPAddr4.Text, out ii);
			if (Result)
			{
				if (ii > 255)
				{
					ii = 255;
					txtIPAddr4.Text = ii.ToString();
					txtIPAddr4.SelectionStart = 0;
					txtIPAddr4.Focus();
				}

			}else{
				iSelStart = txtIPAddr4.SelectionStart;
				txtIPAddr4.Text = KeyDowntxt4;
				txtIPAddr4.SelectionStart = iSelStart -1;
			}	
		}

		/// <summary>
		/// The snapshot must be taken before the key changes the text, since TextChanged reverts to
		/// it. Right arrow with the caret at the end of the text moves to the start of box 2. Box 1
		/// has no Left or Backspace handling because there is no box before it.
		/// </summary>
		private void txtIPAddr1_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDowntxt1 = txtIPAddr1.Text;

			int i = txtIPAddr1.TextLength;
			if (i == 0)
			{
				if (e.KeyCode == Keys.Right)
				{
					txtIPAddr2.Focus();
					txtIPAddr2.SelectionStart = 0;
					txtIPAddr2.SelectionLength = 0;
				}
			}
			else if (i == 1)
			{
				if (txtIPAddr1.SelectionStart == 1)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = 0;
						txtIPAddr2.SelectionLength = 0;
					}
				}
			}
			else if (i == 2)
			{
				if (txtIPAddr1.SelectionStart == 2)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = 0;
						txtIPAddr2.SelectionLength = 0;
					}
				}
			}
			else
			{
				if (txtIPAddr1.SelectionStart == 3)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = 0;
						txtIPAddr2.SelectionLength = 0;
					}
				}
			}
			// Space after some digits with nothing selected jumps to box 2 and selects its
			// contents; the space character itself is discarded in KeyPress.
			if ((txtIPAddr1.SelectionStart != 0) && (txtIPAddr1.SelectedText.Length == 0) && (e.KeyCode == Keys.Space))
			{
				txtIPAddr2.Focus();
				txtIPAddr2.SelectAll();
			}
				
		}

		/// <summary>
		/// Right arrow at the end moves to box 3, and Left arrow at position 0 moves to the end of
		/// box 1. Backspace at position 0 with no selection deletes box 1's last character and
		/// moves the caret there, so "192" becomes "19" with the caret at 2.
		/// </summary>
		private void txtIPAddr2_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDowntxt2 = txtIPAddr2.Text;

			int i = txtIPAddr2.TextLength;
			if (i == 0)
			{
				if (e.KeyCode == Keys.Right)
				{
					txtIPAddr3.Focus();
					txtIPAddr3.SelectionStart = 0;
					txtIPAddr3.SelectionLength = 0;
				} 
				else if (e.KeyCode == Keys.Left)
				{
					txtIPAddr1.Focus();
					txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
					txtIPAddr1.SelectionLength = 0;
				} 
				else if (e.KeyCode == Keys.Back)
				{
					if (txtIPAddr2.SelectedText.Length == 0)
					{
						if (txtIPAddr1.TextLength != 0) 
							txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength -1);

						txtIPAddr1.Focus();
						txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
						txtIPAddr1.SelectionLength = 0;
					}
				}
			}
			else if (i == 1)
			{
				if (txtIPAddr2.SelectionStart == 1)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = 0;
						txtIPAddr3.SelectionLength = 0;
					} 
				}
				else if (txtIPAddr2.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr1.Focus();
						txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
						txtIPAddr1.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr2.SelectedText.Length == 0)
						{
							if (txtIPAddr1.TextLength != 0) 
								txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);

							txtIPAddr1.Focus();
							txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
							txtIPAddr1.SelectionLength = 0;
						}
					}
				}
			}
			else if (i == 2)
			{
				if (txtIPAddr2.SelectionStart == 2)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = 0;
						txtIPAddr3.SelectionLength = 0;
					} 
				}
				else if (txtIPAddr2.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr1.Focus();
						txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
						txtIPAddr1.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr2.SelectedText.Length == 0)
						{
							if (txtIPAddr1.TextLength != 0) 
								txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);

							txtIPAddr1.Focus();
							txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
							txtIPAddr1.SelectionLength = 0;
						}
					}
				}
			}
			else
			{
				if (txtIPAddr2.SelectionStart == 3)
				{
					// With three digits, Space at the end also jumps to box 3 here. The Space
					// check after this block then fires as well, so box 3 ends up fully selected.
					if ((e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Space))
					{
						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = 0;
						txtIPAddr3.SelectionLength = 0;
					}
				}
				else if (txtIPAddr2.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr1.Focus();
						txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
						txtIPAddr1.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr2.SelectedText.Length == 0)
						{
							if (txtIPAddr1.TextLength != 0) 
								txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);

							txtIPAddr1.Focus();
							txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
							txtIPAddr1.SelectionLength = 0;
						}
					}
				}
			}
			if ((txtIPAddr2.SelectionStart != 0) && (txtIPAddr2.SelectedText.Length == 0) && (e.KeyCode == Keys.Space))
			{
				txtIPAddr3.Focus();
				txtIPAddr3.SelectAll();
			}
		}

		/// <summary>
		/// Mirrors box 2's navigation, treating box 2 as the previous box and box 4 as the next.
		/// </summary>
		private void txtIPAddr3_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDowntxt3 = txtIPAddr3.Text;

			int i = txtIPAddr3.TextLength;
			if (i == 0)
			{
				if (e.KeyCode == Keys.Right)
				{
					txtIPAddr4.Focus();
					txtIPAddr4.SelectionStart = 0;
					txtIPAddr4.SelectionLength = 0;
				} 
				else if (e.KeyCode == Keys.Left)
				{
					txtIPAddr2.Focus();
					txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
					txtIPAddr2.SelectionLength = 0;
				} 
				else if (e.KeyCode == Keys.Back)
				{
					if (txtIPAddr3.SelectedText.Length == 0)
					{
						if (txtIPAddr2.TextLength != 0) 
							txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength -1);

						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
						txtIPAddr2.SelectionLength = 0;
					}
				}
			}
			else if (i == 1)
			{
				if (txtIPAddr3.SelectionStart == 1)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr4.Focus();
						txtIPAddr4.SelectionStart = 0;
						txtIPAddr4.SelectionLength = 0;
					} 
				}
				else if (txtIPAddr3.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
						txtIPAddr2.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr3.SelectedText.Length == 0)
						{
							if (txtIPAddr2.TextLength != 0) 
								txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength - 1);

							txtIPAddr2.Focus();
							txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
							txtIPAddr2.SelectionLength = 0;
						}
					}
				}
			}
			else if (i == 2)
			{
				if (txtIPAddr3.SelectionStart == 2)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr4.Focus();
						txtIPAddr4.SelectionStart = 0;
						txtIPAddr4.SelectionLength = 0;
					} 
				}
				else if (txtIPAddr3.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
						txtIPAddr2.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr3.SelectedText.Length == 0)
						{
							if (txtIPAddr2.TextLength != 0) 
								txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength - 1);

							txtIPAddr2.Focus();
							txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
							txtIPAddr2.SelectionLength = 0;
						}
					}
				}
			}
			else
			{
				if (txtIPAddr3.SelectionStart == 3)
				{
					if (e.KeyCode == Keys.Right)
					{
						txtIPAddr4.Focus();
						txtIPAddr4.SelectionStart = 0;
						txtIPAddr4.SelectionLength = 0;
					}
				}
				else if (txtIPAddr3.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr2.Focus();
						txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
						txtIPAddr2.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr3.SelectedText.Length == 0)
						{
							if (txtIPAddr2.TextLength != 0) 
								txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength -1);

							txtIPAddr2.Focus();
							txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
							txtIPAddr2.SelectionLength = 0;
						}
					}
				}
			}
			if ((txtIPAddr3.SelectionStart != 0) && (txtIPAddr3.SelectedText.Length == 0) && (e.KeyCode == Keys.Space))
			{
				txtIPAddr4.Focus();
				txtIPAddr4.SelectAll();
			}
		}

		/// <summary>
		/// As the last box, only Left arrow and Backspace at position 0 are handled, both going
		/// back to box 3. Right arrow and Space have nothing to move to.
		/// </summary>
		private void txtIPAddr4_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDowntxt4 = txtIPAddr4.Text;

			int i = txtIPAddr4.TextLength;
			if (i == 0)
			{
				if (e.KeyCode == Keys.Left)
				{
					txtIPAddr3.Focus();
					txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
					txtIPAddr3.SelectionLength = 0;
				} 
				else if (e.KeyCode == Keys.Back)
				{
					if (txtIPAddr4.SelectedText.Length == 0)
					{
						if (txtIPAddr3.TextLength != 0) 
							txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);

						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
						txtIPAddr3.SelectionLength = 0;
					}
				}
			}
			else if (i == 1)
			{
				if (txtIPAddr4.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
						txtIPAddr3.SelectionLength = 0;
					} 
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr4.SelectedText.Length == 0)
						{
							if (txtIPAddr3.TextLength != 0) 
								txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength -1);

							txtIPAddr3.Focus();
							txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
							txtIPAddr3.SelectionLength = 0;
						}
					}
				}
			}
			else if (i == 2)
			{	
				if (txtIPAddr4.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
						txtIPAddr3.SelectionLength = 0;
					}
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr4.SelectedText.Length == 0)
						{
							if (txtIPAddr3.TextLength != 0) 
								txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);

							txtIPAddr3.Focus();
							txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
							txtIPAddr3.SelectionLength = 0;
						}
					}
				}
			}
			else
			{
				if (txtIPAddr4.SelectionStart == 0)
				{
					if (e.KeyCode == Keys.Left)
					{
						txtIPAddr3.Focus();
						txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
						txtIPAddr3.SelectionLength = 0;
					}
					else if (e.KeyCode == Keys.Back)
					{
						if (txtIPAddr4.SelectedText.Length == 0)
						{
							if (txtIPAddr3.TextLength != 0) 
								txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);

							txtIPAddr3.Focus();
							txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
							txtIPAddr3.SelectionLength = 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Marking the space handled keeps it out of the text, while KeyDown still sees it and uses
		/// it to jump to the next box.
		/// </summary>
		private void txtIPAddr1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ' )
				e.Handled = true;
		}

		private void txtIPAddr2_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ' )
				e.Handled = true;
		}

		private void txtIPAddr3_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ' )
				e.Handled = true;
		}

		private void txtIPAddr4_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ' )
				e.Handled = true;
		}

		/// <summary>
		/// Runs when focus leaves the address panel and at the start of OK. For each octet, empty
		/// becomes "0" and leading zeros are stripped: "000" gives "0", "007" gives "7", "010"
		/// gives "10", and "05" gives "5".
		/// </summary>
		private void pIPAddr_Leave(object sender, System.EventArgs e)
		{
			if (txtIPAddr1.Text == "") 
				txtIPAddr1.Text = "0";
			else if ((txtIPAddr1.TextLength == 3) && 
				(txtIPAddr1.Text.Substring(0, 2) == "00")) 
				txtIPAddr1.Text = txtIPAddr1.Text.Substring(2, 1);
			else if ((txtIPAddr1.TextLength == 3) && 
				(txtIPAddr1.Text.Substring(0, 1) == "0")) 
				txtIPAddr1.Text = txtIPAddr1.Text.Substring(1, 2);
			else if ((txtIPAddr1.TextLength == 2) && 
				(txtIPAddr1.Text.Substring(0, 1) == "0")) 
				txtIPAddr1.Text = txtIPAddr1.Text.Substring(1, 1);

			if (txtIPAddr2.Text == "") 
				txtIPAddr2.Text = "0";
			else if ((txtIPAddr2.TextLength == 3) && 
				(txtIPAddr2.Text.Substring(0, 2) == "00")) 
				txtIPAddr2.Text = txtIPAddr2.Text.Substring(2, 1);
			else if ((txtIPAddr2.TextLength == 3) && 
				(txtIPAddr2.Text.Substring(0, 1) == "0")) 
				txtIPAddr2.Text = txtIPAddr2.Text.Substring(1, 2);
			else if ((txtIPAddr2.TextLength == 2) && 
				(txtIPAddr2.Text.Substring(0, 1) == "0")) 
				txtIPAddr2.Text = txtIPAddr2.Text.Substring(1, 1);
	 
			if (txtIPAddr3.Text == "") 
				txtIPAddr3.Text = "0";
			else if ((txtIPAddr3.TextLength == 3) && 
				(txtIPAddr3.Text.Substring(0, 2) == "00")) 
				txtIPAddr3.Text = txtIPAddr3.Text.Substring(2, 1);
			else if ((txtIPAddr3.TextLength == 3) && 
				(txtIPAddr3.Text.Substring(0, 1) == "0")) 
				txtIPAddr3.Text = txtIPAddr3.Text.Substring(1, 2);
			else if ((txtIPAddr3.TextLength == 2) && 
				(txtIPAddr3.Text.Substring(0, 1) == "0")) 
				txtIPAddr3.Text = txtIPAddr3.Text.Substring(1, 1);
	
			if (txtIPAddr4.Text == "") 
				txtIPAddr4.Text = "0";
			else if ((txtIPAddr4.TextLength == 3) && 
				(txtIPAddr4.Text.Substring(0, 2) == "00")) 
				txtIPAddr4.Text = txtIPAddr4.Text.Substring(2, 1);
			else if ((txtIPAddr4.TextLength == 3) && 
				(txtIPAddr4.Text.Substring(0, 1) == "0")) 
				txtIPAddr4.Text = txtIPAddr4.Text.Substring(1, 2);
			else if ((txtIPAddr4.TextLength == 2) && 
				(txtIPAddr4.Text.Substring(0, 1) == "0")) 
				txtIPAddr4.Text = txtIPAddr4.Text.Substring(1, 1);
		}

		/// <summary>
		/// Only rejects non-numeric text by restoring the KeyDown snapshot with the caret moved
		/// back one; the range check against 65535 happens in btnOk_Click.
		/// </summary>
		private void txtPortNo_TextChanged(object sender, System.EventArgs e)
		{
			if (txtPortNo.Text == "") return;
			
			uint ii;
			int iSelStart;
			bool Result = uint.TryParse(txtPortNo.Text, out ii);
			if (Result == false)
			{
				iSelStart = txtPortNo.SelectionStart;
				txtPortNo.Text = KeyDowntxtNo;
				txtPortNo.SelectionStart = iSelStart -1;
			}	
		}

		private void txtPortNo_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDowntxtNo = txtPortNo.Text;
		}

		/// <summary>
		/// Must be called before showing the dialog, since Load reads the owner's location and
		/// size.
		/// </summary>
		public void SetForm(ConfigurationUtility parentForm)
		{
			FormParent = parentForm;
		}

		/// <summary>
		/// Has the same effect as SetPrinterData; either one must run before Load, which reads
		/// Printer.
		/// </summary>
		public void SetData(PrinterData printer)
		{
			Printer = printer;
		}

		/// <summary>
		/// Default window processing runs only when the helper does not report the message as
		/// handled.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (!contextMenu.WindowMenuProc(ref m))
				base.WndProc(ref m);
		}
	}
}
