using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConfigurationUtility
{
    /// <summary>
    /// Last page of the Add New Cash Drawer Wizard. Finish sets OK, which each page hands up the chain
    /// in its FormClosing, so the main window adds the drawers. Opened by
    /// AddNewDrawer (no drawer), FirstDrawerSettings (one) or SecondDrawerSettings (two).
    /// </summary>
    public partial class FinishDrawer : Form
    {
        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        /// <summary>
        /// The page that opened this one; SetForm sets exactly one of these.
        /// </summary>
        public AddNewDrawer FormParentN;
        public FirstDrawerSettings FormParent1;
        public SecondDrawerSettings FormParent2;
        /// <summary>
        /// True means closing this form also closes the parent in FormClosing. Only Back clears it.
        /// </summary>
        private bool BFinished = true;
        private ContextMenu contextMenu;

        public FinishDrawer()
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

        ~FinishDrawer()
        {
        }

        /// <summary>
        /// The page that opened this one, whichever it is.
        /// </summary>
        private Form FormParent
        {
            get
            {
                if (FormParent2 != null)
                    return FormParent2;
                if (FormParent1 != null)
                    return FormParent1;
                return FormParentN;
            }
        }

        /// <summary>
        /// SetForm must have been called before the form is shown.
        /// </summary>
        private void FinishDrawer_Load(object sender, EventArgs e)
        {
            DesktopLocation = FormParent.Location;

            int langID = ConfigurationUtility.GetUserDefaultLangID();
            if (langID == 1041)
            {
                this.Text = Japanese.FinishDrawer_Form;
                lbFinishDrawer1.Text = Japanese.FinishDrawer_lbFinishDrawer1;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnFinish.Text = Japanese.Common_btnFinish;
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (FormParent2 != null)
            {
                FormParent2.SetLocation(Location);
                FormParent2.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
            }
            else if (FormParent1 != null)
            {
                FormParent1.SetLocation(Location);
                FormParent1.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
            }
            else
            {
                FormParentN.SetLocation(Location);
                FormParentN.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
            }
            FormParent.Opacity = 1;
            // Cleared before Close, so FormClosing leaves the parent open.
            BFinished = false;
            Close();
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            // FormClosing hands OK to the parent, and every page up the chain does the same.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        public void SetData(DrawerData firstDrawer, DrawerData secondDrawer, PrinterData printerData, POSDeviceList posDevice)
        {
            Printer = printerData;
            FirstDrawer = firstDrawer;
            SecondDrawer = secondDrawer;
            POSDevice = posDevice;
        }

        public void SetForm(AddNewDrawer parentForm)
        {
            FormParentN = parentForm;
        }

        public void SetForm(FirstDrawerSettings parentForm)
        {
            FormParent1 = parentForm;
        }

        public void SetForm(SecondDrawerSettings parentForm)
        {
            FormParent2 = parentForm;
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
        /// An OK result passes the data and OK to the parent; AddNewDrawer has no closing handler
        /// of its own, so its result is set here. Every close except Back also closes the parent,
        /// which ends the wizard.
        /// </summary>
        private void FinishDrawer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (FormParent2 != null)
                {
                    FormParent2.DialogResult = DialogResult.OK;
                    FormParent2.Printer = Printer;
                    FormParent2.FirstDrawer = FirstDrawer;
                    FormParent2.SecondDrawer = SecondDrawer;
                }
                else if (FormParent1 != null)
                {
                    FormParent1.DialogResult = DialogResult.OK;
                    FormParent1.Printer = Printer;
                    FormParent1.FirstDrawer = FirstDrawer;
                    FormParent1.SecondDrawer = SecondDrawer;
                }
                else
                {
                    FormParentN.DialogResult = DialogResult.OK;
                    FormParentN.Printer = Printer;
                    FormParentN.FirstDrawer = FirstDrawer;
                    FormParentN.SecondDrawer = SecondDrawer;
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
