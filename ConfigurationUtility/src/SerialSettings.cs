using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ConfigurationUtility
{
    /// <summary>
    /// Add New Printer Wizard step for a COM printer: baud rate, parity and handshake, with the
    /// same choices the main window offers. Opened by Interface; opens AddCashDrawer.
    /// </summary>
    public partial class SerialSettings : Form
    {
        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        public AddCashDrawer Drawer = null;
        /// <summary>
        /// Must be set through SetForm before the form is shown.
        /// </summary>
        public Interface FormParent;
        /// <summary>
        /// True means closing this form also closes the parent in FormClosing. Only Back clears it.
        /// </summary>
        private bool BFinished = true;
        private int Numdrawer;
        private ContextMenu contextMenu;

        private delegate void DelegateSetOpacity();

        public SerialSettings()
        {
            InitializeComponent();
            ShowInTaskbar = false;

            contextMenu = new ContextMenu(this);

            // The count is read before anything is removed; the removal by position runs first.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);
            int count = GetMenuItemCount(hMenu);
            // MF_BYPOSITION | MF_REMOVE
            RemoveMenu(hMenu, (uint)(count - 2), 0x1400);
            RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_SIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);
        }

        ~SerialSettings()
        {
        }

        /// <summary>
        /// Needs FormParent and FormParent.Printer set beforehand. Setting the selections raises
        /// the change handlers, which write the shown values back into Printer.
        /// </summary>
        private void SerialSettings_Load(object sender, EventArgs e)
        {
            DesktopLocation = FormParent.Location;
            Printer = FormParent.Printer;

            int langID = ConfigurationUtility.GetUserDefaultLangID();
            if (langID == 1041)
            {
                this.Text = Japanese.Common_AddPrinterForm;
                lbSerialSettings.Text = Japanese.SerialSettings_lbSerialSettings;
                lbBaudRate.Text = Japanese.Common_lbBaudRate;
                lbParity.Text = Japanese.Common_lbParity;
                lbHandShake.Text = Japanese.Common_lbHandShake;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;
            }

            // As the main window's list: CT-S310 stops at 38400; the other models go to 115200.
            cbBaudRate.Items.Clear();
            cbBaudRate.Items.Add("1200");
            cbBaudRate.Items.Add("2400");
            cbBaudRate.Items.Add("4800");
            cbBaudRate.Items.Add("9600");
            cbBaudRate.Items.Add("19200");
            cbBaudRate.Items.Add("38400");
            if (!Printer.CompareKeyModel("CT-S310"))
            {
                cbBaudRate.Items.Add("57600");
                cbBaudRate.Items.Add("115200");
            }

            // Parity and handshake are stored as the list position.
            cbParity.Items.Clear();
            cbParity.Items.Add("None");
            cbParity.Items.Add("Odd");
            cbParity.Items.Add("Even");

            cbHandShake.Items.Clear();
            cbHandShake.Items.Add("DTR/DSR");
            cbHandShake.Items.Add("Xon/Xoff");

            // A rate not in the list falls back to the first entry.
            cbBaudRate.SelectedIndex = cbBaudRate.FindStringExact(Printer.BaudRate.ToString());
            if (cbBaudRate.SelectedIndex == -1)
            {
                cbBaudRate.SelectedIndex = 0;
            }
            cbParity.SelectedIndex = Printer.Parity;
            cbHandShake.SelectedIndex = Printer.HandShake;
        }

        private void cbBaudRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            Printer.BaudRate = int.Parse(cbBaudRate.SelectedItem.ToString());
        }

        private void cbParity_SelectedIndexChanged(object sender, EventArgs e)
        {
            Printer.Parity = cbParity.SelectedIndex;
        }

        private void cbHandShake_SelectedIndexChanged(object sender, EventArgs e)
        {
            Printer.HandShake = cbHandShake.SelectedIndex;
        }

        /// <summary>
        /// Runs on a worker thread; Invoke moves the Opacity change to the UI thread.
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

        private void btnBack_Click(object sender, EventArgs e)
        {
            FormParent.SetLocation(Location);
            FormParent.Opacity = 1;
            FormParent.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            // Cleared before Close, so FormClosing leaves the parent open.
            BFinished = false;
            Close();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Drawer = new AddCashDrawer();
            Drawer.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            Drawer.SetForm(this);
            Thread waitThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
            waitThread.Start(0);
            Drawer.ShowDialog();
            if (Opacity == 1)
            {
                cbBaudRate.Focus();
            }
            // Kept so that a later Back or Next passes on the drawer count the drawer step ended
            // with.
            Numdrawer = Drawer.GetNumDrawer();
            Drawer.Dispose();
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

        public void SetForm(Interface parentForm)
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

        public int GetNumDrawer()
        {
            return Numdrawer;
        }

        /// <summary>
        /// An OK result passes the data to the parent. Every close except Back also closes the
        /// parent, which ends the wizard.
        /// </summary>
        private void SerialSettings_FormClosing(object sender, FormClosingEventArgs e)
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

        protected override void WndProc(ref Message m)
        {
            if (!contextMenu.AddDialogMenuProc(ref m))
            {
                base.WndProc(ref m);
            }
        }
    }
}
