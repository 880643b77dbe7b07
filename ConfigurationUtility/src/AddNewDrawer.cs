/*
 * Runs the first page of a wizard that attaches cash drawers to a POS printer. Before the form is
 * shown, the caller supplies the printer list, drawer records, device list and parent form through
 * SetData, SetDrawers and SetForm. Load uses them to fill the printer choice and preselect the
 * drawer count, and the combo box and radio buttons keep PrinterID and Numdrawer current while the
 * user edits. Next copies the chosen printer key into both drawer records, commits the count to
 * NumSetDrawer, and opens either the finish page or the first drawer settings page modally, hiding
 * this form while that page is up.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.PointOfService;
using ConfigurationUtility.Properties;

namespace ConfigurationUtility
{
    public class AddNewDrawer : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        public AddNewDrawer()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // NumSetDrawer is the committed count that Load turns into a radio selection, so a
            // fresh form preselects No Cash Drawer.
            this.NumSetDrawer = 0;
            this.ShowInTaskbar = false;

            contextMenu = new ContextMenu(this);

            // Display minimum close button and Title bar only
            IntPtr hMenu = GetSystemMenu(this.Handle, false);
            // The item count is read before any removal, so position count - 2 refers to the
            // untouched system menu; the later removals by command ID do not depend on positions.
            int count = GetMenuItemCount(hMenu);
            RemoveMenu(hMenu, (uint)(count - 2), 0x1400);
            // Prohibit maximize and minimize operations here. 
            RemoveMenu(hMenu, SC_MINIMIZE, 0);
            RemoveMenu(hMenu, SC_MAXIMIZE, 0);
            // Prohibit Restore and Resize operations from the menu.
            RemoveMenu(hMenu, SC_SIZE, 0);          // Resize operation from the menu
            RemoveMenu(hMenu, SC_RESTORE, 0);       // Restore operation from the menu
        }

        ~AddNewDrawer()
        {
        }

        /// <summary>
        /// System-menu command IDs, passed to RemoveMenu with flags 0 (MF_BYCOMMAND) so that they
        /// name items by command rather than by position.
        /// </summary>
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_MOVE = 0xF010;
        public const int SC_SIZE = 0xF000;
        public const int SC_CLOSE = 0xF060;
        public const int SC_SEPARATOR = 0xF00F;
        public const int SC_RESTORE = 0xF120;
        public const int MF_BYCOMMAND = 0x0000;

        /// <summary>
        /// GetSystemMenu with bRevert false returns the window's own copy of the system menu, so
        /// these removals affect only this form.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        /// <summary>
        /// Its logical printer names fill the combo box; SetDrawers must supply it before Load,
        /// which enumerates it without a null check.
        /// </summary>
        public List<PrinterData> PrinterList;
        /// <summary>
        /// Starts as the value given to SetData and is replaced in Next by the PrinterList entry
        /// whose Key matches the chosen printer.
        /// </summary>
        public PrinterData Printer = null;
        /// <summary>
        /// Drawer records shared with the caller and with the following pages; Next writes the
        /// chosen PrinterID into both before passing them on.
        /// </summary>
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        /// <summary>
        /// Maps a logical printer name to its PrinterData for the combo handler and for Next, so
        /// SetData must have set it before Load selects an entry.
        /// </summary>
        public POSDeviceList POSDevice = null;
        public FirstDrawerSettings CashDrawer1 = null;
        public SecondDrawerSettings CashDrawer2 = null;
        public FinishDrawer FinishDraw = null;
        public ConfigurationUtility FormParent;
        /// <summary>
        /// Numdrawer follows the radio buttons live and is what GetNumDrawer returns, while
        /// NumSetDrawer changes only in Next; the two can differ between Load and the next click of
        /// Next.
        /// </summary>
        public int NumSetDrawer;
        public int Numdrawer;
        /// <summary>
        /// Key of the selected printer: SetDrawers passes it in to preselect the combo box, and
        /// every later combo selection change rewrites it.
        /// </summary>
        public string PrinterID;

        private ContextMenu contextMenu;
        private Label lbAddDrawer1;
        private Label lbAddDevice;
        private Label lbAddDrawer2;
        private ComboBox cbPrinters;
        private RadioButton rdNoDrawer;
        private RadioButton rdOneDrawer;
        private RadioButton rdTwoDrawer;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;

        private void AddNewDrawer_Load(object sender, EventArgs e)
        {
            IEnumerator enumPrinterList = null;
            int index = 0;

            // Centering needs FormParent from SetForm. For example, a parent at X 100 that is 800
            // wide, with this form 700 wide, gives X = 100 + (800 - 700) / 2 = 150; this also
            // overrides any earlier SetLocation.
            StartPosition = FormStartPosition.Manual;
            Location = new System.Drawing.Point(
                FormParent.Location.X + (FormParent.Width - Width) / 2,
                FormParent.Location.Y + (FormParent.Height - Height) / 2);

            // 0x0411 is the Japanese language ID; only then do the Japanese resource strings
            // replace the designer's English texts.
            int localeWord = ConfigurationUtility.GetUserDefaultLangID();
            if (localeWord == 0x0411)
            {
                this.Text = Japanese.Common_AddDrawerForm;
                this.lbAddDrawer1.Text = Japanese.Common_lbAddDrawer1;
                this.lbAddDevice.Text = Japanese.Common_lbAddDevice;
                this.lbAddDrawer2.Text = Japanese.Common_lbAddDrawer2;
                this.rdNoDrawer.Text = Japanese.Common_rdNoDrawer;
                this.rdOneDrawer.Text = Japanese.Common_rdOneDrawer;
                this.rdTwoDrawer.Text = Japanese.Common_rdTwoDrawer;
                this.btnBack.Text = Japanese.Common_btnBack;
                this.btnCancel.Text = Japanese.Common_btnCancel;
                this.btnNext.Text = Japanese.Common_btnNext;
            }

            // Any count other than 0 or 1 selects the two-drawer option. Checking a button here
            // also fires its CheckedChanged handler, which writes the same value back to
            // Numdrawer.
            Numdrawer = NumSetDrawer;
            //Check the option that determines the number of cash drawers
            if (Numdrawer == 0)
            {
                this.rdNoDrawer.Checked = true;
            }
            else if (Numdrawer == 1)
            {
                this.rdOneDrawer.Checked = true;
            }
            else
            {
                this.rdTwoDrawer.Checked = true;
            }

            // Flattens every logical name of every printer into one list in PrinterList order, so
            // a combo index is not a PrinterList index.
            cbPrinters.Items.Clear();

            PrinterData prnData = new PrinterData();
            enumPrinterList = this.PrinterList.GetEnumerator();
            while (enumPrinterList.MoveNext())
            {
                prnData = enumPrinterList.Current as PrinterData;
                IEnumerator enumLP = prnData.LogicalPrinter.GetEnumerator();

                while (enumLP.MoveNext())
                {
                    string name = enumLP.Current as string;
                    cbPrinters.Items.Add(name);
                }
            }

            // Initially display the printer the cash drawer belongs to.
            if (this.PrinterID != null)
            {
                // The same boxed List enumerator is rewound for a second pass over PrinterList.
                enumPrinterList.Reset();

                string strName = null;
                while (enumPrinterList.MoveNext())
                {
                    prnData = enumPrinterList.Current as PrinterData;
                    if (this.PrinterID == prnData.Key)
                    {
                        IEnumerator enumLP = prnData.LogicalPrinter.GetEnumerator();

                        // Each name of the matching printer overwrites index, so its last name
                        // wins; for example, names at combo positions 2 and 3 leave index 3. A
                        // name not in the combo gives -1.
                        while (enumLP.MoveNext())
                        {
                            strName = enumLP.Current as string;
                            index = cbPrinters.Items.IndexOf(strName);
                        }
                    }
                }
            }

            // A null PrinterID, no matching key or a -1 lookup all select the first entry, so the
            // combo must hold at least one name. The selection change raises SelectedIndexChanged,
            // which refreshes PrinterID through POSDevice.
            if (index == -1) index = 0;
            cbPrinters.SelectedIndex = index;
        }

        /// <summary>
        /// Runs on a worker thread. After the given milliseconds it hands SetOpacityZero to the UI
        /// thread through Invoke, because form properties belong to the owning thread; the call is
        /// serviced by the modal page's message loop, so this form goes transparent while that page
        /// shows.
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
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            string name = "";
            int index = 0;

            // Obtain the selected printer name and look up its printer data.
            name = cbPrinters.Text;
            // DropDownList style keeps the text to a listed name; the returned record's Key
            // becomes PrinterID.
            PrinterData prnData = POSDevice.IsLogicalPrinterExist(name, ref index);
            this.PrinterID = prnData.Key;

            // Stops at the entry with the same key; if none matches, Printer is left at the last
            // entry.
            IEnumerator printerEnum = this.PrinterList.GetEnumerator();
            while (printerEnum.MoveNext())
            {
                Printer = printerEnum.Current as PrinterData;
                if (prnData.Key == this.Printer.Key)
                {
                    break;
                }
            }

            // Both records are tagged with the printer whatever drawer count is chosen.
            FirstDrawer.PrinterID = this.PrinterID;
            SecondDrawer.PrinterID = this.PrinterID;

            // Each branch commits the count to both fields, hands the shared records and this form
            // to the next page, starts the zero-delay opacity thread, then blocks in ShowDialog
            // until that page closes and disposes it.
            if (rdNoDrawer.Checked)
            {
                Numdrawer = 0;
                NumSetDrawer = Numdrawer;

                FinishDraw = new FinishDrawer();
                FinishDraw.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                FinishDraw.SetForm(this);

                Thread t = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
                t.Start(0);

                FinishDraw.ShowDialog();
                FinishDraw.Dispose();
            }
            else if (rdOneDrawer.Checked)
            {
                Numdrawer = 1;
                NumSetDrawer = Numdrawer;

                CashDrawer1 = new FirstDrawerSettings();
                CashDrawer1.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                CashDrawer1.SetForm(this);
                // Receives the same number as Numdrawer: 1 here, 2 in the two-drawer branch.
                CashDrawer1.GetNextPage(1, false);

                Thread t = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
                t.Start(0);

                CashDrawer1.ShowDialog();
                CashDrawer1.Dispose();
            }
            else if (rdTwoDrawer.Checked)
            {
                Numdrawer = 2;
                NumSetDrawer = Numdrawer;

                CashDrawer1 = new FirstDrawerSettings();
                CashDrawer1.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice);
                CashDrawer1.SetForm(this);
                CashDrawer1.GetNextPage(2, false);

                Thread t = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
                t.Start(0);

                CashDrawer1.ShowDialog();
                CashDrawer1.Dispose();
            }
        }

        /// <summary>
        /// Closing leaves Numdrawer and NumSetDrawer as they were, so GetNumDrawer still reports
        /// the last radio choice.
        /// </summary>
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

        public int GetNumDrawer()
        {
            return Numdrawer;
        }

        /// <summary>
        /// Keeps PrinterID in step with the combo without waiting for Next; it also runs for Load's
        /// initial selection.
        /// </summary>
        private void cbPrinters_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = "";
            int index = 0;

            // Obtain the selected printer name and look up its printer data.
            name = cbPrinters.Text;
            PrinterData prnData = POSDevice.IsLogicalPrinterExist(name, ref index);
            this.PrinterID = prnData.Key;
        }

        /// <summary>
        /// CheckedChanged fires for the button being cleared as well as the one being set, so the
        /// Checked test lets only the newly selected button write Numdrawer.
        /// </summary>
        private void rdNoDrawer_CheckedChanged(object sender, EventArgs e)
        {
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must run before Load: printerList feeds the combo box, and printerID1 picks its initial
        /// entry, with null meaning the first entry.
        /// </summary>
        public void SetDrawers(List<PrinterData> printerList, string printerID1)
        {
            PrinterID = printerID1;
            PrinterList = printerList;
        }

        public void SetForm(ConfigurationUtility parentForm)
        {
            FormParent = parentForm;
        }

        /// <summary>
        /// Takes lasting effect only after Load, because Load recenters the form over FormParent.
        /// </summary>
        public void SetLocation(Point childLocation)
        {
            this.Location = childLocation;
        }

        /// <summary>
        /// Next is the AcceptButton and Cancel the CancelButton, so Enter and Esc map to them; Back
        /// starts disabled; the DropDownList combo refuses free text.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbAddDrawer1 = new System.Windows.Forms.Label();
            this.lbAddDevice = new System.Windows.Forms.Label();
            this.lbAddDrawer2 = new System.Windows.Forms.Label();
            this.cbPrinters = new System.Windows.Forms.ComboBox();
            this.rdNoDrawer = new System.Windows.Forms.RadioButton();
            this.rdOneDrawer = new System.Windows.Forms.RadioButton();
            this.rdTwoDrawer = new System.Windows.Forms.RadioButton();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbAddDrawer1
            // 
            this.lbAddDrawer1.AutoSize = true;
            this.lbAddDrawer1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAddDrawer1.Location = new System.Drawing.Point(62, 54);
            this.lbAddDrawer1.Name = "lbAddDrawer1";
            this.lbAddDrawer1.Size = new System.Drawing.Size(111, 13);
            this.lbAddDrawer1.TabIndex = 0;
            this.lbAddDrawer1.Text = "Add new cash drawer";
            // 
            // lbAddDevice
            // 
            this.lbAddDevice.AutoSize = true;
            this.lbAddDevice.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAddDevice.Location = new System.Drawing.Point(82, 95);
            this.lbAddDevice.Name = "lbAddDevice";
            this.lbAddDevice.Size = new System.Drawing.Size(182, 13);
            this.lbAddDevice.TabIndex = 1;
            this.lbAddDevice.Text = "Please choose the device to connect";
            // 
            // lbAddDrawer2
            // 
            this.lbAddDrawer2.AutoSize = true;
            this.lbAddDrawer2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAddDrawer2.Location = new System.Drawing.Point(82, 156);
            this.lbAddDrawer2.Name = "lbAddDrawer2";
            this.lbAddDrawer2.Size = new System.Drawing.Size(194, 13);
            this.lbAddDrawer2.TabIndex = 2;
            this.lbAddDrawer2.Text = "Please choose number of cash drawers";
            // 
            // cbPrinters
            // 
            this.cbPrinters.DropDownHeight = 107;
            this.cbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrinters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbPrinters.FormattingEnabled = true;
            this.cbPrinters.IntegralHeight = false;
            this.cbPrinters.Location = new System.Drawing.Point(172, 121);
            this.cbPrinters.Name = "cbPrinters";
            this.cbPrinters.Size = new System.Drawing.Size(150, 21);
            this.cbPrinters.TabIndex = 3;
            this.cbPrinters.SelectedIndexChanged += new System.EventHandler(this.cbPrinters_SelectedIndexChanged);
            // 
            // rdNoDrawer
            // 
            this.rdNoDrawer.AutoSize = true;
            this.rdNoDrawer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdNoDrawer.Location = new System.Drawing.Point(200, 181);
            this.rdNoDrawer.Name = "rdNoDrawer";
            this.rdNoDrawer.Size = new System.Drawing.Size(103, 17);
            this.rdNoDrawer.TabIndex = 4;
            this.rdNoDrawer.TabStop = true;
            this.rdNoDrawer.Text = "N&o Cash Drawer";
            this.rdNoDrawer.UseVisualStyleBackColor = true;
            this.rdNoDrawer.CheckedChanged += new System.EventHandler(this.rdNoDrawer_CheckedChanged);
            // 
            // rdOneDrawer
            // 
            this.rdOneDrawer.AutoSize = true;
            this.rdOneDrawer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdOneDrawer.Location = new System.Drawing.Point(200, 206);
            this.rdOneDrawer.Name = "rdOneDrawer";
            this.rdOneDrawer.Size = new System.Drawing.Size(96, 17);
            this.rdOneDrawer.TabIndex = 5;
            this.rdOneDrawer.TabStop = true;
            this.rdOneDrawer.Text = "&1 Cash Drawer";
            this.rdOneDrawer.UseVisualStyleBackColor = true;
            this.rdOneDrawer.CheckedChanged += new System.EventHandler(this.rdOneDrawer_CheckedChanged);
            // 
            // rdTwoDrawer
            // 
            this.rdTwoDrawer.AutoSize = true;
            this.rdTwoDrawer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdTwoDrawer.Location = new System.Drawing.Point(200, 231);
            this.rdTwoDrawer.Name = "rdTwoDrawer";
            this.rdTwoDrawer.Size = new System.Drawing.Size(96, 17);
            this.rdTwoDrawer.TabIndex = 6;
            this.rdTwoDrawer.TabStop = true;
            this.rdTwoDrawer.Text = "&2 Cash Drawer";
            this.rdTwoDrawer.UseVisualStyleBackColor = true;
            this.rdTwoDrawer.CheckedChanged += new System.EventHandler(this.rdTwoDrawer_CheckedChanged);
            // 
            // btnBack
            // 
            this.btnBack.Enabled = false;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 7;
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
            this.btnNext.TabIndex = 8;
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
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AddNewDrawer
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.rdTwoDrawer);
            this.Controls.Add(this.rdOneDrawer);
            this.Controls.Add(this.rdNoDrawer);
            this.Controls.Add(this.cbPrinters);
            this.Controls.Add(this.lbAddDrawer2);
            this.Controls.Add(this.lbAddDevice);
            this.Controls.Add(this.lbAddDrawer1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddNewDrawer";
            this.Text = "Add New Cash Drawer Wizard";
            this.Load += new System.EventHandler(this.AddNewDrawer_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
