/*
 * Presents one wizard step that lets the user pick a printer port and routes to the next step by
 * the port's name. On load it fills the list from POSDevice, preselects the printer's current port
 * and writes each selection into the shared PrinterData. Next opens SerialSettings,
 * NetworkSettings or AddCashDrawer modally, passing the same drawer, printer and device objects
 * plus the drawer count. A background thread fades this form out while the child dialog is open.
 * Back hands everything to the parent and reopens it; any other close also closes the parent,
 * copying results when DialogResult is OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace ConfigurationUtility
{
	public class Interface : Form
	{
		/// <summary>
		/// Window-menu command identifiers passed to RemoveMenu with MF_BYCOMMAND, which removes an
		/// item by its command ID rather than by its position.
		/// </summary>
		public const int SC_MINIMIZE = 61472;
		public const int SC_MAXIMIZE = 61488;
		public const int SC_MOVE = 61456;
		public const int SC_SIZE = 61440;
		public const int SC_CLOSE = 61536;
		public const int SC_SEPARATOR = 61455;
		public const int SC_RESTORE = 61728;
		public const int MF_BYCOMMAND = 0;

		private Label lbInterface1;
		private ComboBox cbPort;
		private Button btnBack;
		private Button btnNext;
		private Button btnCancel;
		public List<string> PortList;
		public DetailSettings FormParent;
		private int Numdrawer;
		private ContextMenu contextMenu;

		private IContainer components = null;
		public PrinterData Printer = null;
		public DrawerData FirstDrawer = null;
		public DrawerData SecondDrawer = null;
		public POSDeviceList POSDevice = null;
		public SerialSettings SerialPort = null;
		public AddCashDrawer Drawer = null;
		public NetworkSettings Network = null;
		/// <summary>
		/// Cleared only by Back; while it stays true, closing this form also closes FormParent.
		/// </summary>
		private bool BFinished = true;

		private delegate void DelegateSetOpacity();

		[DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("user32.dll", EntryPoint = "RemoveMenu")]
		private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

		[DllImport("user32.dll", EntryPoint = "GetMenuItemCount")]
		private static extern int GetMenuItemCount(IntPtr hMenu);

		public Interface()
		{
			InitializeComponent();
			ShowInTaskbar = false;
			contextMenu = new ContextMenu(this);

			// Reading Handle creates the window if needed. The position-based removal comes first,
			// before other removals shift positions; in the standard window menu the item at count
			// - 2 is the separator above Close. After the command removals, Move and Close remain.
			IntPtr hMenu = GetSystemMenu(this.Handle, false);
			int count = GetMenuItemCount(hMenu);
			// MF_BYPOSITION | MF_REMOVE
			RemoveMenu(hMenu, (uint)(count - 2), 0x1400);
			RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_SIZE, MF_BYCOMMAND);
			RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);
		}

		~Interface()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			lbInterface1 = new Label();
			cbPort = new ComboBox();
			btnBack = new Button();
			btnNext = new Button();
			btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lbInterface1
			// 
			lbInterface1.AutoSize = true;
			lbInterface1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			lbInterface1.Location = new Point(62, 54);
			lbInterface1.Name = "lbInterface1";
			lbInterface1.Size = new Size(115, 13);
			lbInterface1.TabIndex = 0;
			lbInterface1.Text = "Please select the port:";
			// 
			// cbPort
			// 
			cbPort.DropDownHeight = 107;
			cbPort.DropDownStyle = ComboBoxStyle.DropDownList;
			cbPort.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			cbPort.FormattingEnabled = true;
			cbPort.IntegralHeight = false;
			cbPort.Location = new Point(186, 76);
			cbPort.Name = "cbPort";
			cbPort.Size = new Size(138, 21);
			cbPort.Sorted = true;
			cbPort.TabIndex = 1;
			cbPort.SelectedIndexChanged += new EventHandler(cbPort_SelectedIndexChanged);
			// 
			// btnBack
			// 
			btnBack.DialogResult = DialogResult.None;
			btnBack.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			btnBack.Location = new Point(392, 312);
			btnBack.Name = "btnBack";
			btnBack.Size = new Size(88, 23);
			btnBack.TabIndex = 2;
			btnBack.Text = "< &Back";
			btnBack.UseVisualStyleBackColor = true;
			btnBack.Click += new EventHandler(btnBack_Click);
			// 
			// btnNext
			// 
			btnNext.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			btnNext.Location = new Point(480, 312);
			btnNext.Name = "btnNext";
			btnNext.Size = new Size(88, 23);
			btnNext.TabIndex = 3;
			btnNext.Text = "&Next >";
			btnNext.UseVisualStyleBackColor = true;
			btnNext.Click += new EventHandler(btnNext_Click);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			btnCancel.Location = new Point(582, 312);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(88, 23);
			btnCancel.TabIndex = 4;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			// 
			// Interface
			// 
			AcceptButton = btnNext;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(679, 348);
			this.Controls.Add(btnCancel);
			this.Controls.Add(btnNext);
			this.Controls.Add(btnBack);
			this.Controls.Add(cbPort);
			this.Controls.Add(lbInterface1);
			this.Font = new Font("Tahoma", 8.25F);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			this.Name = "Interface";
			this.Text = "Add New Printer Wizard";
			Load += new EventHandler(Interface_Load);
			FormClosing += new FormClosingEventHandler(Interface_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// SetForm and SetData must have run first, since FormParent and POSDevice are used
		/// directly. Printer is replaced with the parent's object, so the port chosen here lands in
		/// the parent's PrinterData.
		/// </summary>
		private void Interface_Load(object sender, EventArgs e)
		{
			int index = 0;

			DesktopLocation = FormParent.Location;
			Printer = FormParent.Printer;

			// 1041 is the Windows language identifier for Japanese; any other language keeps the
			// English texts set in InitializeComponent.
			int langID = ConfigurationUtility.GetUserDefaultLangID();
			if (langID == 1041)
			{
				this.Text = Japanese.Common_AddPrinterForm;
				lbInterface1.Text = Japanese.Interface_lbInterface1;
				btnBack.Text = Japanese.Common_btnBack;
				btnCancel.Text = Japanese.Common_btnCancel;
				btnNext.Text = Japanese.Common_btnNext;
			}

			cbPort.Items.Clear();
			PortList = POSDevice.GetPortList();
			foreach (string port in PortList)
			{
				cbPort.Items.Add(port);
			}

			// Because cbPort is sorted, the index is counted over the sorted items, not over
			// PortList's order.
			foreach (object item in cbPort.Items)
			{
				string port = item as string;
				if (port == Printer.Port)
				{
					cbPort.SelectedIndex = index;
					break;
				}
				index++;
			}

			// No item equals the printer's current port, so the first one is chosen. Assigning
			// SelectedIndex raises SelectedIndexChanged, which writes that port into Printer.Port.
			// An empty port list makes this assignment throw.
			if (cbPort.SelectedIndex == -1)
			{
				cbPort.SelectedIndex = 0;
			}
		}

		private void cbPort_SelectedIndexChanged(object sender, EventArgs e)
		{
			Printer.Port = cbPort.SelectedItem.ToString();
		}

		/// <summary>
		/// Runs on a worker thread: after sleeping the given milliseconds, it uses Invoke so that
		/// Opacity is set on the UI thread that owns the form.
		/// </summary>
		private void WaitSecondOpacityZero(object wait)
		{
			Thread.Sleep((int)wait);
			this.Invoke(new DelegateSetOpacity(SetOpacityZero));
		}

		private void SetOpacityZero()
		{
			Opacity = 0;
		}

		/// <summary>
		/// Restores the parent's position and visibility and hands it the shared objects. It also
		/// clears BFinished so that FormClosing leaves the parent open.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			FormParent.SetLocation(Location);
			FormParent.Opacity = 1;
			FormParent.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
			BFinished = false;
			Close();
		}

		/// <summary>
		/// Routes by substring of the chosen port: a name containing "COM", such as "COM1", opens
		/// SerialSettings. One containing "NET" opens NetworkSettings, and anything else, such as
		/// "LPT1:", goes straight to AddCashDrawer. The thread started with 0 hides this form as
		/// soon as possible while the modal child is shown.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			string port = "";
			port = cbPort.SelectedItem.ToString();
			Thread waitThread;

			if (port.Contains("COM"))
			{
				SerialPort = new SerialSettings();
				SerialPort.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
				SerialPort.SetForm(this);
				waitThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
				waitThread.Start(0);
				SerialPort.ShowDialog();
				if (Opacity == 1)
				{
					cbPort.Focus();
				}
				// Copied back from the child so a later Back passes the current drawer count to
				// the parent.
				Numdrawer = SerialPort.GetNumDrawer();
				SerialPort.Dispose();
			}
			else if (port.Contains("NET"))
			{
				Network = new NetworkSettings();
				Network.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
				Network.SetForm(this);
				waitThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
				waitThread.Start(0);
				Network.ShowDialog();
				if (Opacity == 1)
				{
					cbPort.Focus();
				}
				Numdrawer = Network.GetNumDrawer();
				Network.Dispose();
			}
			else
			{
				Drawer = new AddCashDrawer();
				Drawer.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
				Drawer.SetForm(this);
				waitThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
				waitThread.Start(0);
				Drawer.ShowDialog();
				if (Opacity == 1)
				{
					cbPort.Focus();
				}
				Numdrawer = Drawer.GetNumDrawer();
				Drawer.Dispose();
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		public void SetData(DrawerData firstDrawer, DrawerData secondDrawer, PrinterData printerData, POSDeviceList posDevice, int numDrawer)
		{
			Printer = printerData;
			FirstDrawer = firstDrawer;
			SecondDrawer = secondDrawer;
			POSDevice = posDevice;
			Numdrawer = numDrawer;
		}

		public void SetForm(DetailSettings parentForm)
		{
			FormParent = parentForm;
		}

		public void ParentClose()
		{
			FormParent.Enabled = true;
			FormParent.Close();
		}

		public void SetLocation(Point childLocation)
		{
			Location = childLocation;
		}

		/// <summary>
		/// With an OK result, the edited objects are handed to the parent and its result is set to
		/// OK. Cancel, OK and the title-bar close all leave BFinished true and close the parent
		/// too; only Back skips that.
		/// </summary>
		private void Interface_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				FormParent.DialogResult = DialogResult.OK;
				FormParent.Printer = Printer;
				FormParent.FirstDrawer = FirstDrawer;
				FormParent.SecondDrawer = SecondDrawer;
			}

			if (BFinished)
			{
				ParentClose();
			}
		}

		public int GetNumDrawer()
		{
			return Numdrawer;
		}

		/// <summary>
		/// The context menu helper sees each message first; the default handling runs only when
		/// AddDialogMenuProc returns false.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (!contextMenu.AddDialogMenuProc(ref m))
			{
				base.WndProc(ref m);
			}
		}
	}
}
