/*
 * A wizard page where the user picks a paper width and a column count for the printer it was
 * given, storing each choice as a list index in the shared Printer object. The previous page
 * supplies itself through SetForm and its data through SetData before this form loads. Next opens
 * the detail page modally and hides this page meanwhile. Back returns the data to the previous
 * page and shows it again. Closing without Back also closes the previous page, and an OK result
 * copies the edited data onto it first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.PointOfService;
using System.Runtime.InteropServices;
using System.Threading;

namespace ConfigurationUtility
{
    public partial class PaperModel : Form
    {
        /// <summary>
        /// Load replaces this with the previous page's Printer, and the combo handlers write the
        /// chosen width and column indexes straight into it.
        /// </summary>
        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        private DetailSettings Detail = null;
        /// <summary>
        /// Stays true unless the user presses Back; FormClosing reads it to decide whether the
        /// previous page closes as well.
        /// </summary>
        private bool BFinished = true;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount( IntPtr hMenu );

        public const int SC_MINIMIZE = 0xF020;  // 最小化
        public const int SC_MAXIMIZE = 0xF030;  // 最大化
        public const int SC_MOVE =     0xF010;  // 移動
        public const int SC_SIZE =     0xF000;  // サイズ変更
        public const int SC_CLOSE =    0xF060;  // 閉じる
        public const int SC_SEPARATOR= 0xF00F;
        public const int SC_RESTORE =  0xF120;  // 元に戻す
        public const int MF_BYCOMMAND = 0x00000000;

        /// <summary>
        /// Must be set through SetForm before the form loads, because Load, Back and FormClosing
        /// all use it.
        /// </summary>
        private PrinterModel FormParent;
        /// <summary>
        /// Drawer count carried between pages: SetData sets it, the detail page updates it after
        /// Next, and Back passes it on.
        /// </summary>
        private int Numdrawer;
        private ContextMenu contextMenu;

        public PaperModel()
        {
            InitializeComponent();
            this.ShowInTaskbar = false; 

            this.contextMenu = new ContextMenu(this);
            
            // Reading Handle creates the window if needed, so the system menu can be edited inside
            // the constructor. The position-based removal uses the item count read before any
            // removal. The command-based removals then take out minimize, maximize, size and
            // restore.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);

            Int32 menuItemCount = GetMenuItemCount(hMenu);

            // (menuItemCount-2)番目の項目を位置指定で削除する (MF_BYPOSITION | MF_REMOVE)
            RemoveMenu(hMenu, (uint)(menuItemCount - 2), 0x1400 );
            RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND );
            RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND );
            RemoveMenu(hMenu, SC_SIZE,     MF_BYCOMMAND );
            RemoveMenu(hMenu, SC_RESTORE,  MF_BYCOMMAND );
        }

        ~PaperModel()
        {
        }

        private void PaperModel_Load(object sender, EventArgs e)
        {
            // Opens at the previous page's position, so the pages appear to replace each other in
            // place.
            this.DesktopLocation = FormParent.Location;

            // The previous page's Printer wins over any Printer passed in through SetData.
            this.Printer = FormParent.Printer;

            int lang = ConfigurationUtility.GetUserDefaultLangID();

            // 0x411 is the Japanese language ID; any other user language keeps the English
            // designer texts.
            if (lang == 0x411)
            {
                this.Text = Japanese.Common_AddPrinterForm;
                lbPrinterType.Text = Japanese.PaperModel_lbPrinterType;
                lbPaperWidth.Text = Japanese.PaperModel_lbPaperWidth;
                lbMaxCols.Text = Japanese.PaperModel_lbMaxCols;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;
            }

            cbPaperWidth.Items.Clear();
            cbMaxCols.Items.Clear();

            // The first model group offers two widths and the second offers four; a model in
            // neither group leaves the list empty.
            if(Printer.CompareKeyModel("CT-S310") || Printer.CompareKeyModel("CT-S310II") || Printer.CompareKeyModel("CT-S401"))
            {
                cbPaperWidth.Items.Add("58");
                cbPaperWidth.Items.Add("80");
            }
            else if (Printer.CompareKeyModel("CT-S601") || Printer.CompareKeyModel("CT-S651") || Printer.CompareKeyModel("CT-S801") || Printer.CompareKeyModel("CT-S851") || Printer.CompareKeyModel("CT-S2000"))
            {
                cbPaperWidth.Items.Add("58");
                cbPaperWidth.Items.Add("60");
                cbPaperWidth.Items.Add("80");
                cbPaperWidth.Items.Add("83");
            }

            // PaperModel and Column are list indexes, not widths, so they must fall inside the
            // lists built here. Setting SelectedIndex from code raises no
            // SelectionChangeCommitted, so the column list is filled explicitly before its index
            // is restored. Example: index 1 in the first group selects "80", AddMaxCols adds 42
            // and 48, and Column 1 selects 48.
            cbPaperWidth.SelectedIndex = Printer.PaperModel;
            this.AddMaxCols();
            cbMaxCols.SelectedIndex = Printer.Column;


        }

        /// <summary>
        /// Runs on a worker thread. It sleeps for the given milliseconds, then marshals
        /// SetOpacityZero onto the UI thread through Invoke, because the form may only be changed
        /// there.
        /// </summary>
        private void WaitSecondOpacityZero(object wait)
        {
            Thread.Sleep((int)wait);
            this.Invoke(new DelegateSetOpacity(SetOpacityZero));
        }

        private delegate void DelegateSetOpacity();

        private void SetOpacityZero()
        {
            Opacity = 0;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Hands the position, data and drawer count back to the previous page and makes it
            // visible again. Clearing BFinished keeps FormClosing from closing that page too.
            this.FormParent.SetLocation(this.Location);
            FormParent.Opacity = 1;
            FormParent.SetData(this.FirstDrawer, this.SecondDrawer, this.Printer, this.POSDevice, Numdrawer);
            BFinished = false;
            this.Close();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // The detail page gets the same data objects and registers this page as its parent.
            this.Detail = new DetailSettings();
            this.Detail.SetData(this.FirstDrawer, this.SecondDrawer, this.Printer, this.POSDevice, Numdrawer);
            this.Detail.SetForm(this);

            // With a wait of 0 the Invoke is queued at once. It runs when the UI thread pumps
            // messages, which happens inside ShowDialog, so this page turns fully transparent
            // while the detail page is open.
            Thread waitControl = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
            waitControl.Start(0);

            this.Detail.ShowDialog();

            // Opacity is back at 1 only if it was restored while the detail page was open; focus
            // then returns to the width list.
            if (Opacity == 1)
            {
                cbPaperWidth.Focus();
            }

            // Keeps the drawer count chosen on the detail page for a later Back or Next, then
            // disposes the detail form.
            this.Numdrawer = Detail.GetNumDrawer();
            this.Detail.Dispose();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A new width invalidates the column choice. The column list is rebuilt for that width,
        /// and the stored index is reset to 0 to match the first entry that AddMaxCols selects.
        /// </summary>
        private void cbPaperWidth_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Printer.PaperModel = cbPaperWidth.SelectedIndex;
            this.AddMaxCols();
            Printer.Column = 0;
        }

        private void cbMaxCols_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Printer.Column = cbMaxCols.SelectedIndex;
        }

        /// <summary>
        /// Builds the column choices from the selected width's text, so a width must already be
        /// selected. Example: "58" gives 30 and 32 when the printer matches the first model key
        /// checked here, otherwise 30, 32 and 35.
        /// </summary>
        private void AddMaxCols()
        {
            string paperWidth = "";

            paperWidth = cbPaperWidth.SelectedItem.ToString();

            cbMaxCols.Items.Clear();

            if (paperWidth == "58")
            {
                if (Printer.CompareKeyModel("CT-S310"))
                {
                    cbMaxCols.Items.Add("30");
                    cbMaxCols.Items.Add("32");
                }
                else
                {
                    cbMaxCols.Items.Add("30");
                    cbMaxCols.Items.Add("32");
                    cbMaxCols.Items.Add("35");
                }

            }
            else if (paperWidth == "60")
            {
                cbMaxCols.Items.Add("36");
            }
            else if (paperWidth == "83")
            {
                cbMaxCols.Items.Add("53");
            }
            else if (paperWidth == "80")
            {
                cbMaxCols.Items.Add("42");
                cbMaxCols.Items.Add("48");
            }
            else if (paperWidth == "82.5")
            {
                cbMaxCols.Items.Add("55");
            }
            else if (paperWidth == "112")
            {
                cbMaxCols.Items.Add("60");
                cbMaxCols.Items.Add("69");
            }
            else if (paperWidth == "57.5")
            {
                cbMaxCols.Items.Add("25");
                cbMaxCols.Items.Add("27");
            }
            else if (paperWidth == "69.5")
            {
                cbMaxCols.Items.Add("30");
                cbMaxCols.Items.Add("32");
            }
            else if (paperWidth == "76.2")
            {
                cbMaxCols.Items.Add("33");
                cbMaxCols.Items.Add("35");
            }
            cbMaxCols.SelectedIndex = 0;
        }

        /// <summary>
        /// Must run before Next, since Next forwards these fields to the detail page.
        /// </summary>
        public void SetData(
            DrawerData firstDrawer
            , DrawerData secondDrawer
            , PrinterData printerData
            , POSDeviceList posDevice
            , int numDrawer)
        {
            this.Printer = printerData;
            this.FirstDrawer = firstDrawer;
            this.SecondDrawer = secondDrawer;
            this.POSDevice = posDevice;
            this.Numdrawer = numDrawer;
            return;
        }

        public void SetForm(PrinterModel parentForm)
        {
            FormParent = parentForm;
        }

        /// <summary>
        /// Enables the previous page and then closes it.
        /// </summary>
        public void ParentClose()
        {
            FormParent.Enabled = true;
            FormParent.Close();
        }

        public void SetLocation(Point childLocation)
        {
            this.Location = childLocation;
        }

        /// <summary>
        /// On an OK result, the edited printer and drawer data and the OK result are copied onto
        /// the previous page for its caller. Unless Back was pressed, that page is closed as well.
        /// </summary>
        private void PaperModel_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                FormParent.DialogResult = DialogResult.OK;
                FormParent.Printer = this.Printer;
                FormParent.FirstDrawer = this.FirstDrawer;
                FormParent.SecondDrawer = this.SecondDrawer;
            }

            if (BFinished)
            {
                this.ParentClose();
            }
        }

        public int GetNumDrawer()
        {
            return this.Numdrawer;
        }

        /// <summary>
        /// Messages the contextMenu helper reports as handled skip default processing; all others
        /// go to the base window procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (!this.contextMenu.AddDialogMenuProc(ref m))
            {
                base.WndProc(ref m);
            }

        }

    }
}
