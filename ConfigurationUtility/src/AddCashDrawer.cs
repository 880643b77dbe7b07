using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ConfigurationUtility
{
    /// <summary>
    /// Add New Printer Wizard step that picks the number of cash drawers (0, 1 or 2) on the new
    /// printer. It is opened by Interface (USB, LPT), NetworkSettings (NET) or SerialSettings
    /// (COM), and opens FirstDrawerSettings, or FinishDialog when no drawer is chosen.
    /// </summary>
    public partial class AddCashDrawer : Form
    {
        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        public FirstDrawerSettings CashDrawer1 = null;
        public FinishDialog FinishPrinter = null;
        /// <summary>
        /// The page that opened this one; SetForm sets exactly one of these.
        /// </summary>
        public Interface FormParentI;
        public NetworkSettings FormParentN;
        public SerialSettings FormParentS;
        /// <summary>
        /// Number of drawers chosen; read back by the page that opened this one through
        /// GetNumDrawer after ShowDialog returns.
        /// </summary>
        private int Numdrawer;
        /// <summary>
        /// True means closing this form also closes the parent in FormClosing. Only Back clears it.
        /// </summary>
        private bool BFinished = true;
        private ContextMenu contextMenu;

        private delegate void DelegateSetOpacity();

        public AddCashDrawer()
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

        ~AddCashDrawer()
        {
        }

        /// <summary>
        /// The page that opened this one, whichever of the three it is.
        /// </summary>
        private Form FormParent
        {
            get
            {
                if (FormParentS != null)
                    return FormParentS;
                if (FormParentN != null)
                    return FormParentN;
                return FormParentI;
            }
        }

        /// <summary>
        /// SetForm and SetData must have been called before the form is shown.
        /// </summary>
        private void AddCashDrawer_Load(object sender, EventArgs e)
        {
            DesktopLocation = FormParent.Location;

            int langID = ConfigurationUtility.GetUserDefaultLangID();
            if (langID == 1041)
            {
                this.Text = Japanese.Common_AddPrinterForm;
                lbAddDrawer1.Text = Japanese.Common_lbAddDrawer1;
                lbAddDrawer2.Text = Japanese.Common_lbAddDrawer2;
                rdNoDrawer.Text = Japanese.Common_rdNoDrawer;
                rdOneDrawer.Text = Japanese.Common_rdOneDrawer;
                rdTwoDrawer.Text = Japanese.Common_rdTwoDrawer;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;
            }

            // Any count other than 0 or 1 selects the two-drawer option.
            if (Numdrawer == 0)
            {
                rdNoDrawer.Checked = true;
            }
            else if (Numdrawer == 1)
            {
                rdOneDrawer.Checked = true;
            }
            else
            {
                rdTwoDrawer.Checked = true;
            }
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
            if (FormParentS != null)
            {
                FormParentS.SetLocation(Location);
                FormParentS.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            }
            else if (FormParentN != null)
            {
                FormParentN.SetLocation(Location);
                FormParentN.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            }
            else
            {
                FormParentI.SetLocation(Location);
                FormParentI.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            }
            FormParent.Opacity = 1;
            // Cleared before Close, so FormClosing leaves the parent open.
            BFinished = false;
            Close();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Thread waitThread;

            if (Numdrawer == 0)
            {
                FinishPrinter = new FinishDialog();
                FinishPrinter.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                FinishPrinter.SetForm(this);
                waitThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
                waitThread.Start(0);
                FinishPrinter.ShowDialog();
                FinishPrinter.Dispose();
            }
            else
            {
                // FirstDrawerSettings reads the count back through GetNumDrawer to decide whether
                // the second drawer page follows.
                CashDrawer1 = new FirstDrawerSettings();
                CashDrawer1.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                CashDrawer1.SetForm(this);
                CashDrawer1.GetNextPage(Numdrawer, true);
                waitThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
                waitThread.Start(0);
                CashDrawer1.ShowDialog();
                CashDrawer1.Dispose();
            }
            if (Opacity == 1)
            {
                btnNext.Focus();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void rdNoDrawer_CheckedChanged(object sender, EventArgs e)
        {
            // Only the button turning on writes the count.
            if (rdNoDrawer.Checked)
            {
                Numdrawer = 0;
            }
        }

        private void rdOneDrawer_CheckedChanged(object sender, EventArgs e)
        {
            if (rdOneDrawer.Checked)
            {
                Numdrawer = 1;
            }
        }

        private void rdTwoDrawer_CheckedChanged(object sender, EventArgs e)
        {
            if (rdTwoDrawer.Checked)
            {
                Numdrawer = 2;
            }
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
            FormParentI = parentForm;
        }

        public void SetForm(NetworkSettings parentForm)
        {
            FormParentN = parentForm;
        }

        public void SetForm(SerialSettings parentForm)
        {
            FormParentS = parentForm;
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
        private void AddCashDrawer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (FormParentS != null)
                {
                    FormParentS.DialogResult = DialogResult.OK;
                    FormParentS.Printer = Printer;
                    FormParentS.FirstDrawer = FirstDrawer;
                    FormParentS.SecondDrawer = SecondDrawer;
                }
                else if (FormParentN != null)
                {
                    FormParentN.DialogResult = DialogResult.OK;
                    FormParentN.Printer = Printer;
                    FormParentN.FirstDrawer = FirstDrawer;
                    FormParentN.SecondDrawer = SecondDrawer;
                }
                else
                {
                    FormParentI.DialogResult = DialogResult.OK;
                    FormParentI.Printer = Printer;
                    FormParentI.FirstDrawer = FirstDrawer;
                    FormParentI.SecondDrawer = SecondDrawer;
                }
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
