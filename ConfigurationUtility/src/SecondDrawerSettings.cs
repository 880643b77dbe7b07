/*
 * Runs the second cash drawer page of a setup wizard. The page shows and edits the device name,
 * signal length and pin 3 settings of a SecondDrawer record, and passes the shared records on to
 * the next page. The caller must supply the parent page, the records and the wizard mode through
 * SetForm, SetData and GetNextPage before the form loads, because Load reads all of them. Control
 * edits write straight into SecondDrawer. Back returns the records to the parent page, Next checks
 * the name for duplicates and opens a finish page, and any other close also closes the parent. The
 * Paint handler trims the name to fit the text box width, sharing caret and length state with
 * TextChanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.PointOfService;

namespace ConfigurationUtility
{
    public partial class SecondDrawerSettings : Form
    {
        #region WinAPI
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd,
                   bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(
                      IntPtr hMenu,
                      uint uPosition,
                      uint uFlags);

        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        /// <summary>
        /// Menu command identifiers passed with MF_BYCOMMAND to RemoveMenu in the constructor.
        /// </summary>
        public const int SC_MINIMIZE = 0xF020;  // windows XP
        public const int SC_MAXIMIZE = 0xF030;  // windows XP
        public const int SC_MOVE = 0xF010;  // windows XP 
        public const int SC_SIZE = 0xF000;  // windows XP
        public const int SC_CLOSE = 0xF060;  // windows XP
        public const int SC_SEPARATOR = 0xF00F;  // windows XP
        public const int SC_RESTORE = 0xF120;
        public const int MF_BYCOMMAND = 0x00000000;
        #endregion

        #region memberVal
        /// <summary>
        /// Previous wizard page: Back hands the records back to it, and every other close of this
        /// page closes it too.
        /// </summary>
        public FirstDrawerSettings FormParent;
        public FinishDialog FinishPrinter;
        public FinishDrawer FinishDraw;
        /// <summary>
        /// Chooses between the printer-wizard key form Key_n.CD2 with FinishDialog, and the plain
        /// Key.CD2 form with FinishDrawer.
        /// </summary>
        public bool PrintWizard;
        private ContextMenu contextMenu;
        public int SetPage;
        /// <summary>
        /// TextChanged keeps this equal to the name box text; Back and Next read this field, not
        /// the box.
        /// </summary>
        public string LogicalName;
        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        #endregion

        #region privateVal
        /// <summary>
        /// Stays true on every close except Back, so FormClosing then also closes the parent page.
        /// </summary>
        private bool BFinished = true;
        /// <summary>
        /// Text lengths before and after the last edit; Paint compares them to tell whether the
        /// name grew and by how many characters.
        /// </summary>
        private int oldlen = 0;
        private int newlen = 0;
        /// <summary>
        /// Set while Paint rewrites the text, so that TextChanged leaves the saved caret position
        /// in start alone.
        /// </summary>
        private bool myTextChange = false;
        /// <summary>
        /// Caret position after the user's last edit; Paint deletes characters just before it.
        /// </summary>
        private int start = -1;
        #endregion

        public SecondDrawerSettings()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            contextMenu = new ContextMenu(this);

            // Reading Handle creates the window, so its system menu can be edited here.
            IntPtr sysMenu = GetSystemMenu(this.Handle, false);

            int cnt = GetMenuItemCount(sysMenu);

            // Removes by position the item second from the end of the system menu, then removes
            // the minimize, maximize, size and restore commands by command id.
            RemoveMenu(sysMenu, (uint)(cnt - 2), 0x1400);

            RemoveMenu(sysMenu, SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(sysMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            RemoveMenu(sysMenu, SC_SIZE, MF_BYCOMMAND);
            RemoveMenu(sysMenu, SC_RESTORE, MF_BYCOMMAND);

            PrintWizard = false;

            SetPage = 0;

            // Both stay disabled until chkPin3_CheckedChanged sees CapStatus 1. Load raises that
            // event only when the box actually turns on, so with CapStatus 0 these lines are what
            // keep the buttons off.
            rdHigh.Enabled = false;
            rdLow.Enabled = false;
        }
        ~SecondDrawerSettings()
        {
        }

        /// <summary>
        /// Needs FormParent, POSDevice and SecondDrawer already set. Each assignment to a control
        /// here raises its change handler, so the loaded values are also written back into
        /// SecondDrawer.
        /// </summary>
        private void SecondDrawerSettings_Load(object sender, EventArgs e)
        {
            int iIndex = 0;
            string strBuff = null;

            int lLangId = ConfigurationUtility.GetUserDefaultLangID();

            // 0x0411 is the Japanese language id; other languages keep the English designer text.
            if (lLangId == 0x0411)
            {
                this.Text = Japanese.SecondDrawerSettings_Form;
                lbSecondDrawerSettings.Text = Japanese.SecondDrawerSettings_lbSecondDrawerSettings;
                lbLogicalName.Text = Japanese.Common_lbLogicalName;
                lbSignalTime.Text = Japanese.Common_lbSignalTime;
                chkPin3.Text = Japanese.Common_chkPin3;
                lbPin3StatusofDrawerOpend.Text = Japanese.Common_lbPin3StatusofDrawerOpend;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;

            }
            //Set Location
            this.DesktopLocation = FormParent.Location;
            //set data
            Printer = FormParent.Printer;


            // Key of this printer's second drawer. For printer key P that is number 2 in the
            // printer wizard, this gives P_2.CD2; otherwise it gives P.CD2.
            string foundkey = "";
            int pos = 0;
            if (this.PrintWizard==true)
            {
                pos = POSDevice.IsPrinterNumber(Printer);
                foundkey = Printer.Key + "_" + pos.ToString() + ".CD2";
            }
            else
            {
                foundkey = Printer.Key + ".CD2";
            }

            DrawerData obj = POSDevice.GetSelectedDrawer(foundkey);


            // An existing drawer under this key replaces SecondDrawer. The box gets the last
            // logical name stored for that drawer, or the key when that leaves the box empty.
            if (obj != null) //if the printer is UsedDrawer
            {
                SecondDrawer = obj;
                //set LogicalPrinter
                IEnumerator ien7 = POSDevice.DrawerList.GetEnumerator();
                while (ien7.MoveNext())
                {
                    obj = ien7.Current as DrawerData;

                    if (obj.Key == foundkey)
                    {
                        IEnumerator ienLogicalDev = (obj.LogicalDrawer as IEnumerable).GetEnumerator();

                        while (ienLogicalDev.MoveNext())
                        {
                            // Each pass overwrites the box, so only the last name in the list
                            // remains.
                            txtLogicalName.Text = ienLogicalDev.Current as string;
                        }
                        if (txtLogicalName.Text == "")
                            txtLogicalName.Text = foundkey;
                    }
                }
            }
            else
            {
                // With no stored drawer, the last name from an earlier visit is kept; otherwise
                // the key is offered as the default.
                if (SecondDrawer.LogicalDrawer.Count != 0)//retain the previous device name
                {
                    IEnumerator ien7 = (SecondDrawer.LogicalDrawer as IEnumerable).GetEnumerator();
                    while (ien7.MoveNext())
                    {
                        txtLogicalName.Text = ien7.Current as string;
                    }
                }
                else
                {
                    if (this.PrintWizard == true)
                    {
                        pos = POSDevice.IsPrinterNumber(Printer);
                        txtLogicalName.Text = Printer.Key + "_" + pos.ToString() + ".CD2";
                    }
                    else
                        txtLogicalName.Text = Printer.Key + ".CD2";
                }
            }
            //add combobox items
            cbSignalTime.Items.Clear();
            // Values 1 to 8, shown in units of 100 ms by the label next to the box.
            cbSignalTime.Items.Add("1");
            cbSignalTime.Items.Add("2");
            cbSignalTime.Items.Add("3");
            cbSignalTime.Items.Add("4");
            cbSignalTime.Items.Add("5");
            cbSignalTime.Items.Add("6");
            cbSignalTime.Items.Add("7");
            cbSignalTime.Items.Add("8");

            int nVal = 0;

            // Finds OnTime among the items, so OnTime 5 selects index 4. A value outside 1 to 8
            // falls back to index 0, and that selection change then writes 1 into OnTime.
            nVal = SecondDrawer.OnTime;
            IEnumerator ien = cbSignalTime.Items.GetEnumerator();
            while (ien.MoveNext())
            {
                strBuff = ien.Current as string;

                if (strBuff == nVal.ToString())
                {
                    cbSignalTime.SelectedIndex = iIndex;
                    break;
                }
                iIndex++;
            }

            if (cbSignalTime.SelectedIndex == -1)
                cbSignalTime.SelectedIndex = 0;

            // Checking the box raises chkPin3_CheckedChanged, which enables the radio buttons.
            if (SecondDrawer.CapStatus == 1)//enable
            {
                chkPin3.Checked = true;
            }
            else//disable
            {
                chkPin3.Checked = false;
            }

            // Setting a radio button raises its handler, which stores the same Pin3 value back.
            if (SecondDrawer.Pin3 == 1)//high
            {
                rdHigh.Checked = true;
            }
            else //low
            {
                rdLow.Checked = true;
            }
        }
        private delegate void DelegateSetOpacity();

        /// <summary>
        /// Runs on a worker thread. After the given delay it uses Invoke to hide this page on the
        /// UI thread. That thread is blocked in ShowDialog of the finish page, so the call is
        /// handled by that dialog's message loop.
        /// </summary>
        private void WaitSecondOpacityZero(object wait)
        {
            Thread.Sleep((int)wait);
            this.Invoke(new DelegateSetOpacity(SetOpacityZero));
        }

        private void SetOpacityZero()
        {
            this.Opacity = 0;
        }

        /// <summary>
        /// Validates the name, stores it and returns to FirstDrawerSettings without closing that
        /// page.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {

            // Only the emptiness test trims; the stored name keeps any spaces as typed.
            string s = this.LogicalName;
            s = s.Trim();


            int lLangId = ConfigurationUtility.GetUserDefaultLangID();


            if (s == "")
            {
                switch (lLangId)
                {
                    case 0x0411:        //Japanese
                        MessageBox.Show("エラー - デバイス名を入力してください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;

                    case 0x0409:        //US_English
                    default:
                        MessageBox.Show("Error - Empty device name is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
                txtLogicalName.Focus();
                // None keeps the page open so the name can be fixed; neither Back nor Next carries
                // a DialogResult in the designer.
                this.DialogResult = DialogResult.None;
            }
            else
            {
                //Set SecondDrawer data
                if (SecondDrawer.LogicalDrawer.Count != 0)
                {
                    // Replaces the last name rather than appending, so repeated visits keep one
                    // name: a list holding A becomes B when B is typed.
                    SecondDrawer.LogicalDrawer.RemoveAt(SecondDrawer.LogicalDrawer.Count - 1);
                }
                SecondDrawer.LogicalDrawer.Add(LogicalName);

                //Set location
                FormParent.SetLocation(this.Location);
                //set multi(data)
                FormParent.Opacity = 1;
                // Hands the records back and makes the parent visible again; BFinished false stops
                // FormClosing from closing the parent.
                FormParent.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                BFinished = false;
                this.Close();
            }
        }

        /// <summary>
        /// Checks the name against existing devices and against the names already chosen in this
        /// wizard, then stores it and opens the finish page that matches the wizard mode.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            string s = this.LogicalName;
            s = s.Trim();
            //検索　重複チェック
            int retStatus = 0;
            string strBuff = "";


            int lLangId = ConfigurationUtility.GetUserDefaultLangID();


            if (s == "")
            {
                switch (lLangId)
                {
                    case 0x0411:        //Japanese
                        MessageBox.Show("エラー - デバイス名を入力してください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;

                    case 0x0409:        //US_English
                    default:
                        MessageBox.Show("Error - Empty device name is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
                txtLogicalName.Focus();
            }
            else
            {
                // A name already registered as a printer or drawer is accepted only if it equals
                // the last name of the drawer stored under this page's key, so re-editing that
                // drawer may keep its own name. With no such drawer, strBuff stays empty and any
                // registered match is refused.
                if (POSDevice.IsLogicalPrinterExist(LogicalName, ref retStatus) != null ||
                    POSDevice.IsLogicalDrawerExist(LogicalName, ref retStatus) != null)  //Same key available
                {
                    string foundkey = "";
                    int pos = 0;
                    if (this.PrintWizard == true)
                    {
                        pos = POSDevice.IsPrinterNumber(Printer);
                        foundkey = Printer.Key + "_" + pos.ToString() + ".CD2";
                    }
                    else
                    {
                        foundkey = Printer.Key + ".CD2";
                    }

                    DrawerData obj = POSDevice.GetSelectedDrawer(foundkey);
                    if (obj != null)
                    {
                        //set LogicalPrinter
                        IEnumerator ien7 = POSDevice.DrawerList.GetEnumerator();
                        while (ien7.MoveNext())
                        {
                            obj = ien7.Current as DrawerData;

                            if (obj.Key == foundkey)
                            {
                                IEnumerator ienLogicalDev = (obj.LogicalDrawer as IEnumerable).GetEnumerator();

                                while (ienLogicalDev.MoveNext())
                                {
                                    strBuff = ienLogicalDev.Current as string;
                                }
                            }
                        }
                    }
                    if (LogicalName != strBuff)
                    {

                        switch (lLangId)
                        {
                            case 0x0411:        //Japanese
                                MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;

                            case 0x0409:        //US_English
                            default:
                                MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                        }
                        txtLogicalName.Focus();
                        return;
                    }

                }
                //重複チェック終わり
                IEnumerator ien5 = (Printer.LogicalPrinter as IEnumerable).GetEnumerator();
                while (ien5.MoveNext())
                {
                    strBuff = ien5.Current as string;
                    if (strBuff == LogicalName)
                    {

                        switch (lLangId)
                        {
                            case 0x0411:        //Japanese
                                MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;

                            case 0x0409:        //US_English
                            default:
                                MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                        }
                        txtLogicalName.Focus();
                        return;
                    }
                }
                IEnumerator ien6 = (FirstDrawer.LogicalDrawer as IEnumerable).GetEnumerator();
                while (ien6.MoveNext())
                {
                    strBuff = ien6.Current as string;
                    if (strBuff == LogicalName)
                    {

                        switch (lLangId)
                        {
                            case 0x0411:        //Japanese
                                MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;

                            case 0x0409:        //US_English
                            default:
                                MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                        }
                        txtLogicalName.Focus();
                        return;
                    }
                }


                //Set SecondDrawer data
                if (SecondDrawer.LogicalDrawer.Count != 0)
                {
                    // Same replacement of the last name as in Back.
                    SecondDrawer.LogicalDrawer.RemoveAt(SecondDrawer.LogicalDrawer.Count - 1);
                }
                SecondDrawer.LogicalDrawer.Add(LogicalName);

                //Set DeviceName
                SecondDrawer.ServiceObjectName = "CTCashDrawer2";

                if (this.PrintWizard == true)
                {
                    //Set Finish Page data
                    FinishPrinter = new FinishDialog();

                    FinishPrinter.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                    FinishPrinter.SetForm(this);

                    //Set Finish Page visual
                    Thread thWait = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));

                    thWait.Start(0);

                    FinishPrinter.ShowDialog();
                    FinishPrinter.Dispose();
                    // Focus returns to the name box only if the page is fully visible again after
                    // the finish page closes.
                    if (this.Opacity == 1)
                        this.txtLogicalName.Focus();
                }
                else
                {
                    //Set Finish Page data
                    FinishDraw = new FinishDrawer();

                    FinishDraw.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                    FinishDraw.SetForm(this);

                    //Set Finish Page visual
                    Thread thWait = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));

                    thWait.Start(0);

                    FinishDraw.ShowDialog();
                    FinishDraw.Dispose();
                    if (this.Opacity == 1)
                        this.txtLogicalName.Focus();
                }
            }
        }

        /// <summary>
        /// BFinished is still true here, so FormClosing also closes the parent page.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cbSignalTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The items are all digit strings, so Parse yields a value from 1 to 8.
            SecondDrawer.OnTime = Int32.Parse(cbSignalTime.SelectedItem.ToString());
        }

        /// <summary>
        /// CapStatus 1 enables the High/Low choice; Pin3 keeps its value while the buttons are
        /// disabled.
        /// </summary>
        private void chkPin3_CheckedChanged(object sender, EventArgs e)
        {

            if (chkPin3.Checked == true)//enable
            {
                SecondDrawer.CapStatus = 1;
            }
            else//disable
            {
                SecondDrawer.CapStatus = 0;
            }

            if (SecondDrawer.CapStatus != 1)
            {
                rdHigh.Enabled = false;
                rdLow.Enabled = false;
            }
            else
            {
                rdHigh.Enabled = true;
                rdLow.Enabled = true;
            }
        }

        /// <summary>
        /// Runs whenever Checked changes on this button and stores 1 for high.
        /// </summary>
        private void rdHigh_CheckedChanged(object sender, EventArgs e)
        {
            SecondDrawer.Pin3 = 1;
        }

        /// <summary>
        /// Runs whenever Checked changes on this button and stores 0 for low.
        /// </summary>
        private void rdLow_CheckedChanged(object sender, EventArgs e)
        {
            SecondDrawer.Pin3 = 0;
        }

        /// <summary>
        /// Must be called before the form is shown, because Load and the button handlers
        /// dereference these fields.
        /// </summary>
        public void SetData(DrawerData firstDrawer, DrawerData secondDrawer, PrinterData printerData, POSDeviceList posDevice)
        {
            this.Printer = printerData;
            this.FirstDrawer = firstDrawer;
            this.SecondDrawer = secondDrawer;
            this.POSDevice = posDevice;
        }

        public void SetForm(FirstDrawerSettings parentForm)
        {
            this.FormParent = parentForm;
        }

        /// <summary>
        /// Sets the wizard mode that Load and Next read.
        /// </summary>
        public void GetNextPage(int bSetpage, bool bPrinterWizard)
        {
            this.SetPage = bSetpage;
            this.PrintWizard = bPrinterWizard;
        }

        /// <summary>
        /// Re-enables the parent before closing it.
        /// </summary>
        public void ParentClose()
        {
            FormParent.Enabled = true;
            FormParent.Close();
        }

        public void SetLocation(System.Drawing.Point childLocation)
        {
            this.Location = childLocation;
        }

        /// <summary>
        /// With DialogResult OK, the records are copied to the parent and the parent is marked OK
        /// too. After that, the parent is closed on every path except Back.
        /// </summary>
        private void SecondDrawerSettings_FormClosing(object sender, FormClosingEventArgs e)
        {

            if (this.DialogResult == DialogResult.OK)
            {
                FormParent.DialogResult = DialogResult.OK;
                FormParent.Printer = this.Printer;
                FormParent.FirstDrawer = this.FirstDrawer;
                FormParent.SecondDrawer = this.SecondDrawer;

            }
            if (BFinished == true)
                ParentClose();
        }

        /// <summary>
        /// The custom menu handler sees each message first; default processing runs only when it
        /// returns false.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (contextMenu.AddDialogMenuProc(ref m) == false)
                base.WndProc(ref m);
        }

        /// <summary>
        /// Every text change updates newlen and LogicalName, whether it comes from typing, from
        /// Load or from Paint trimming.
        /// </summary>
        private void txtLogicalName_TextChanged(object sender, EventArgs e)
        {
            // The caret is saved only for user edits, not while Paint is rewriting the text.
            if (myTextChange == false)
                start = txtLogicalName.SelectionStart;
            this.btnNext.Focus();
            this.txtLogicalName.Focus();
            newlen = txtLogicalName.Text.Length;
            this.LogicalName = txtLogicalName.Text;
        }

        /// <summary>
        /// Keeps the name narrow enough to fit the box, allowing 2 pixels of slack.
        /// </summary>
        private void SecondDrawerSettings_Paint(object sender, PaintEventArgs e)
        {
            int l = txtLogicalName.Width;
            Font ft = this.txtLogicalName.Font;

            int i = 0;
            SizeF szf;

            while (true)
            {

                szf = e.Graphics.MeasureString(txtLogicalName.Text, ft);
                if (szf.Width - 2.0 <= l)
                {
                    break; //文字数OK
                }


                // oldlen is 0 on the first paint or after the box was emptied, and an edit that
                // did not lengthen the name added nothing to take back. Characters are then
                // dropped from the end.
                if (0 == oldlen || newlen <= oldlen)
                {
                    // Drops the last character until the measured width fits.
                    while (true)
                    {
                        szf = e.Graphics.MeasureString(txtLogicalName.Text, ft);

                        if (szf.Width - 2.0 <= l)
                        {
                            break; //文字数OK
                        }
                        //文字数が特に超えてる
                        txtLogicalName.Text = txtLogicalName.Text.Remove(txtLogicalName.Text.Length - 1);
                    }
                }
                else
                {
                    // The name grew by k characters since the last paint; for example, oldlen 10
                    // and newlen 14 give k = 4. Up to k characters just before the caret are
                    // removed, and removal stops once the text fits.
                    myTextChange = true;
                    int k = newlen - oldlen;
                    //文字数が少し超えてる
                    for (i = 1; !(i > k); i++)
                    {
                        // Removes the character at index start - 1; with the caret at 7, that is
                        // index 6, then 5, and so on.
                        txtLogicalName.Text = txtLogicalName.Text.Substring(0, start - 1)
                            + txtLogicalName.Text.Substring(start, txtLogicalName.Text.Length-start);
                        start--;
                        // If k removals are not enough, TextChanged has made newlen equal to
                        // oldlen, so the next pass of the outer loop trims from the end instead.
                        oldlen = txtLogicalName.Text.Length;
                        szf = e.Graphics.MeasureString(txtLogicalName.Text, ft);

                        if (szf.Width - 2.0 <= l)
                        {
                            break; //文字数OK
                        }
                    }
                    myTextChange = false;
                    txtLogicalName.SelectionStart = start;
                    txtLogicalName.SelectionLength = 0;
                }
            }
            // Saved so the next paint can measure how much the following edit added.
            oldlen = txtLogicalName.Text.Length;
        }
    }
}
