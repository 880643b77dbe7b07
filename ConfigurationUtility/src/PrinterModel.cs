/*
 * Runs the "add new printer" wizard step. The user picks a printer model and names the device.
 * Before the form loads, SetData and SetForm must supply the shared printer, drawer and
 * device-list objects and the parent window. Load builds the model list from an .ini file next to
 * the executable, falling back to a built-in list, and proposes a name of the form model_number.
 * Next checks that the name is unique, fills the printer record with model-specific settings, and
 * opens PaperModel with the same shared objects. The paint handler trims the typed name so it
 * never grows wider than its text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.PointOfService;
using System.Configuration;
using System.Resources;
using System.Reflection;

namespace ConfigurationUtility
{
    public class PrinterModel : System.Windows.Forms.Form
    {
        /// <summary>
        /// System-menu command identifiers; the constructor passes some of them to RemoveMenu with
        /// MF_BYCOMMAND.
        /// </summary>
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_MOVE = 0XF010;
        public const int SC_SIZE = 0xF000;
        public const int SC_CLOSE = 0xF060;
        public const int SC_SEPARATOR = 0xF00F;
        public const int SC_RESTORE = 0xF120;
        public const int MF_BYCOMMAND = 0;

        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        public ConfigurationUtility FormParent;

        /// <summary>
        /// oldlen is the name length at the last paint and newlen is its length after the latest
        /// edit; Paint uses their difference to decide how many typed characters to take back.
        /// </summary>
        private int oldlen = 0;
        private int newlen = 0;
        /// <summary>
        /// True while Paint is changing the text itself, so that TextChanged keeps the caret
        /// position recorded before that change.
        /// </summary>
        private bool myTextChange = false;
        /// <summary>
        /// Comma-separated model list, taken from the .ini file or from Printer.Default.
        /// </summary>
        private string Printers;
        /// <summary>
        /// Caret index recorded on the last user edit; Paint removes characters just before it.
        /// </summary>
        private int start = -1;
        /// <summary>
        /// Set when code has just proposed a new name, so the next paint trims from the end rather
        /// than at the caret.
        /// </summary>
        private bool ChkLength = false;
        private ContextMenu contextMenu;
        private string LogicalName;

        /// <summary>
        /// Drawer count handed to PaperModel and read back from it after the dialog closes.
        /// </summary>
        public int Numdrawer = 0;

        public PaperModel Paper = null;

        private System.Windows.Forms.ComboBox cbPrinterModels;
        private System.Windows.Forms.Label lbPrinter;
        private System.Windows.Forms.Label lbPrinterModels;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lbLogicalName;
        private System.Windows.Forms.TextBox txtLogicalName;
        private System.ComponentModel.IContainer components = null;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        /// <summary>
        /// Reading this.Handle forces the window to be created so its system menu can be edited.
        /// RemoveMenu is first called on the entry at index MenuCount - 2 (for example, index 5
        /// when there are 7 entries). The minimize, maximize, size and restore commands are then
        /// removed by command ID.
        /// </summary>
        public PrinterModel()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            contextMenu = new ContextMenu(this);

            IntPtr DesktopMenu = GetSystemMenu(this.Handle, false);

            int MenuCount = GetMenuItemCount(DesktopMenu);
            RemoveMenu(DesktopMenu, (uint)(MenuCount - 2), 0x1400u);
            RemoveMenu(DesktopMenu, SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(DesktopMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            RemoveMenu(DesktopMenu, SC_SIZE, MF_BYCOMMAND);
            RemoveMenu(DesktopMenu, SC_RESTORE, MF_BYCOMMAND);
        }
        ~PrinterModel()
        {
        }

        /// <summary>
        /// Centers the form on FormParent, so SetForm must be called first. For example, a parent
        /// at X=100 with Width 800 and a child Width of 700 gives X = 100 + (800 - 700) / 2 = 150.
        /// </summary>
        private void PrinterModel_Load(object sender, EventArgs e)
        {
            StartPosition = FormStartPosition.Manual;
            Location = new Point(FormParent.Location.X + (FormParent.Width - Width) / 2,
                            FormParent.Location.Y + (FormParent.Height - Height) / 2);

            // 1041 is the Japanese Windows language ID; in that case the labels and the built-in
            // model list switch to Japanese resources.
            int lang = ConfigurationUtility.GetUserDefaultLangID();
            if (lang == 1041)
            {
                this.Text = Japanese.Common_AddPrinterForm;
                lbPrinter.Text = Japanese.PrinterModel_lbPrinter;
                lbPrinterModels.Text = Japanese.PrinterModel_lbPrinterModels;
                lbLogicalName.Text = Japanese.Common_lbLogicalName;

                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;
            }

            string[] value = new string[] { "CT-S310", "CT-S310II", "CT-S601", "CT-S651", "CT-S801", "CT-S851", "CT-S2000" };

            if (lang == 1041)
            {
                // The Japanese built-in list leaves out CT-S310II.
                value = new string[] { "CT-S310", "CT-S601", "CT-S651", "CT-S801", "CT-S851", "CT-S2000" };
            }

            Printer.Default = "";
            // Joins the array with commas and adds no trailing comma. For example, {"A","B"}
            // becomes "A,B": after "A", i=1 is less than 2, so a comma is added; after "B", i=2
            // and the loop breaks.
            for (int i = 0; ;)
            {
                Printer.Default += value[i++];
                if (i < value.Length)
                    Printer.Default += ",";
                else
                    break;
            }

            int LastIndexIni = -1;
            string IniFileName = null;
            // Scans only the top level of the executable's folder and takes the first file, in
            // GetFiles order, whose path contains ".ini" at an index above 1.
            string fullName = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            string path = Path.GetDirectoryName(fullName);
            string[] files = Directory.GetFiles(path, "*", SearchOption.TopDirectoryOnly);
            for (int i = 0; i < files.Length; i++)
            {
                LastIndexIni = files[i].LastIndexOf(".ini");
                if (LastIndexIni > 1)
                {
                    IniFileName = files[i];
                    break;
                }
            }
            StringBuilder buf = new StringBuilder(1024);
            // Reads key List in section Printers into a 1024-character buffer, with
            // Printer.Default as the default. A return value of 0 means no characters were copied,
            // so the built-in list is used.
            UInt32 ret = ConfigurationUtility.GetPrivateProfileString("Printers", "List", Printer.Default, buf, Convert.ToUInt32(buf.Capacity), IniFileName);
            Printers = buf.ToString();
            if (ret == 0)
            {
                Printers = Printer.Default;
            }

            //clear
            cbPrinterModels.Items.Clear();

            string[] separators = { "," };
            // RemoveEmptyEntries drops blanks, so "CT-S310,,CT-S601," yields two items.
            string[] words = Printers.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                cbPrinterModels.Items.Add(words[i]);
            }
            // Pre-selects the model already held by Printer. FindStringExact returns -1 when the
            // configured list lacks that model, and the check below then falls back to the first
            // item.
            if (Printer.CompareKeyModel("CT-S310"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S310");
            }
            else if (Printer.CompareKeyModel("CT-S310II"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S310II");
            }
            else if (Printer.CompareKeyModel("CT-S401"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S401");
            }
            else if (Printer.CompareKeyModel("CT-S601"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S601");
            }
            else if (Printer.CompareKeyModel("CT-S651"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S651");
            }
            else if (Printer.CompareKeyModel("CT-S801"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S801");
            }
            else if (Printer.CompareKeyModel("CT-S851"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S851");
            }
            else if (Printer.CompareKeyModel("CT-S2000"))
            {
                cbPrinterModels.SelectedIndex = cbPrinterModels.FindStringExact("CT-S2000");
            }
            else
            {
                cbPrinterModels.SelectedIndex = 0;
            }
            if (cbPrinterModels.SelectedIndex < 0)
            {
                cbPrinterModels.SelectedIndex = 0;
            }

            // Setting SelectedIndex above already raises SelectedIndexChanged, which produces the
            // same proposed name. Assigning txtLogicalName.Text raises TextChanged, which fills
            // LogicalName. For example, if IsPrinterNumber returns 2 for CT-S601, the name is
            // "CT-S601_2".
            Printer.Key = cbPrinterModels.SelectedItem.ToString();
            int number = POSDevice.IsPrinterNumber(Printer);
            txtLogicalName.Text = cbPrinterModels.SelectedItem.ToString() + "_" + number.ToString();
        }

        /// <summary>
        /// Runs on a worker thread. After sleeping for the given number of milliseconds, it uses
        /// Invoke to hide the form on the UI thread, because controls must only be touched from the
        /// thread that created them.
        /// </summary>
        private void WaitSecondOpacityZero(object wait)
        {
            Thread.Sleep((int)wait);
            this.Invoke(new DelegateSetOpacity(SetOpacityZero));
        }
        private delegate void DelegateSetOpacity();
        private void SetOpacityZero()
        {
            Opacity = 0.0;
        }
        private void back_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validates the name, fills Printer for the chosen model, and then shows the next wizard
        /// step modally. The form stays open, so returning from that step lands back here.
        /// </summary>
        private void next_Click(object sender, EventArgs e)
        {
            Printer.Key = cbPrinterModels.SelectedItem.ToString();
            // LogicalName is the raw text box content. Only the trimmed copy is tested for
            // emptiness; the untrimmed value is the one stored.
            String name = LogicalName;
            name = name.Trim();
            int index = 0;
            int lang = ConfigurationUtility.GetUserDefaultLangID();
            if (name == "")
            {
                if (lang == 1041)
                {
                    MessageBox.Show("エラー - デバイス名を入力してください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Error - Empty device name is not acceptable", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                txtLogicalName.Focus();
            }
            else if (POSDevice.IsLogicalPrinterExist(LogicalName, ref index) != null || POSDevice.IsLogicalDrawerExist(LogicalName, ref index) != null)
            {
                // Reached when the name exists in either the printer list or the drawer list, so
                // the two kinds of device share a single set of names.
                if (lang == 1041)
                {
                    MessageBox.Show("エラー - デバイス名は既に使われています \n 他の名前にしてください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Error - Device name is already exists.\n Add with different name.", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                txtLogicalName.Focus();
            }
            else
            {
                // Clearing first leaves LogicalPrinter holding exactly the one new name.
                if (Printer.LogicalPrinter.Count != 0)
                {
                    Printer.LogicalPrinter.Clear();
                }
                Printer.LogicalPrinter.Add(LogicalName);

                // Reset for every model; only the CT-S310II and CT-S401 branches set it to 1.
                // PaperModel is 1 for the CT-S310, CT-S310II and CT-S401 and 2 for the other
                // models.
                Printer.CheckResponse = 0;

                if (Printer.CompareKeyModel("CT-S310"))
                {
                    Printer.PrinterName = "CTS310.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS310POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 1;
                    Printer.Column = 1;
                }
                else if (Printer.CompareKeyModel("CT-S310II"))
                {
                    Printer.PrinterName = "CTS310II.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS310IIPOSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 1;
                    Printer.Column = 1;
                    Printer.CheckResponse = 1;
                }
                else if (Printer.CompareKeyModel("CT-S401"))
                {
                    Printer.PrinterName = "CTS401.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS401POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 1;
                    Printer.Column = 1;
                    Printer.CheckResponse = 1;
                }
                else if (Printer.CompareKeyModel("CT-S601"))
                {
                    Printer.PrinterName = "CTS601.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS601POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 2;
                    Printer.Column = 1;
                }
                else if (Printer.CompareKeyModel("CT-S651"))
                {
                    Printer.PrinterName = "CTS651.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS651POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 2;
                    Printer.Column = 1;
                }
                else if (Printer.CompareKeyModel("CT-S801"))
                {
                    Printer.PrinterName = "CTS801.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS801POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 2;
                    Printer.Column = 1;
                }
                else if (Printer.CompareKeyModel("CT-S851"))
                {
                    Printer.PrinterName = "CTS851.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS851POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 2;
                    Printer.Column = 1;
                }
                else if (Printer.Key == "CT-S2000")
                {
                    Printer.PrinterName = "CTS2000.CITIZEN.POSPrinter";
                    Printer.ServiceObjectName = "CTS2000POSPrinter";
                    SetDll("DALRATIX.dll");
                    Printer.PaperModel = 2;
                    Printer.Column = 1;
                }

                Paper = new PaperModel();
                Paper.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
                Paper.SetForm(this);
                // The thread is started with a wait of 0 just before ShowDialog blocks. Its Invoke
                // is therefore processed inside the dialog's message loop, making this form
                // invisible while PaperModel is shown.
                Thread workerThread = new Thread(WaitSecondOpacityZero);
                workerThread.Start(0);
                Paper.ShowDialog();
                // Focus goes back to the model list only if Opacity is 1.0 once the dialog has
                // closed.
                if (Opacity == 1.0)
                {
                    cbPrinterModels.Focus();
                }

                // Copies back the drawer count the next step may have changed, so this form's own
                // GetNumDrawer reports it to its caller.
                Numdrawer = Paper.GetNumDrawer();
                Paper.Dispose();
            }
        }

        /// <summary>
        /// Sets Printer.Service to the given DLL name inside the executable's folder.
        /// </summary>
        private void SetDll(string dll)
        {
            string fullName = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            string path = Path.GetDirectoryName(fullName);
            // The service DLL is expected next to this executable, for example
            // "<folder>\DALRATIX.dll".
            Printer.Service = path + "\\" + dll;
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Stores references rather than copies, so changes made by this form and by PaperModel are
        /// visible to the caller. This must be called before the form loads, because Load
        /// dereferences Printer and POSDevice.
        /// </summary>
        public void SetData(DrawerData firstDrawer, DrawerData secondDrawer, PrinterData printerData, POSDeviceList posDevice, int numDrawer)
        {
            Printer = printerData;
            FirstDrawer = firstDrawer;
            SecondDrawer = secondDrawer;
            POSDevice = posDevice;
            Numdrawer = numDrawer;
        }

        public int GetNumDrawer()
        {
            return Numdrawer;
        }

        public void SetForm(ConfigurationUtility parentForm)
        {
            FormParent = parentForm;
        }

        public void SetLocation(System.Drawing.Point childLocation)
        {
            this.Location = childLocation;
        }

        /// <summary>
        /// AddDialogMenuProc returns true for messages it has handled; every other message goes to
        /// the default processing.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (!contextMenu.AddDialogMenuProc(ref m))
                base.WndProc(ref m);
        }

        /// <summary>
        /// On a user edit, this records the caret position for Paint. While Paint is making its own
        /// edits, myTextChange is true and the recorded caret is kept. Focus moves to Next and back
        /// to the text box, and the new length and text are saved.
        /// </summary>
        private void txtLogicalName_TextChanged(object sender, EventArgs e)
        {
            if (myTextChange == false)
            {
                start = txtLogicalName.SelectionStart;
            }
            this.btnNext.Focus();
            this.txtLogicalName.Focus();
            newlen = this.txtLogicalName.Text.Length;

            LogicalName = this.txtLogicalName.Text;
        }

        private void cbPrinterModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each model change proposes a fresh name. ChkLength makes the next paint trim that
            // name from its end instead of from the caret.
            Printer.Key = cbPrinterModels.SelectedItem.ToString();
            int number = POSDevice.IsPrinterNumber(Printer);
            txtLogicalName.Text = cbPrinterModels.SelectedItem.ToString() + "_" + number.ToString();
            // Selecting the whole proposed name lets typing replace it.
            txtLogicalName.SelectAll();
            ChkLength = true;
        }

        /// <summary>
        /// Keeps the device name within the text box width, with a 2-pixel allowance. A name set by
        /// code (ChkLength) is trimmed from its end. A user edit is undone backwards from the
        /// caret, by at most the characters it added.
        /// </summary>
        private void PrinterModel_Paint(object sender, PaintEventArgs e)
        {
            // This local Width is the text box width and hides the form's own Width property
            // inside this method.
            int Width = this.txtLogicalName.Width;
            Font font = this.txtLogicalName.Font;
            int i;
            SizeF stringSize = new SizeF();
            while (true)
            {
                stringSize = e.Graphics.MeasureString(this.txtLogicalName.Text, font);
                if (stringSize.Width - 2 <= Width)
                {
                    break;
                }
                // Trims a code-set name one character at a time from the end until it fits, then
                // clears the flag so that later user edits are handled at the caret.
                if (ChkLength)
                {
                    while (true)
                    {
                        stringSize = e.Graphics.MeasureString(this.txtLogicalName.Text, font);
                        if (stringSize.Width - 2 <= Width)
                        {
                            break;
                        }
                        this.txtLogicalName.Text = this.txtLogicalName.Text.Remove(this.txtLogicalName.Text.Length - 1);
                    }
                    ChkLength = false;
                }
                else
                {
                    myTextChange = true;
                    // This is the growth since the last paint, but at least one character. For
                    // example, if oldlen is 10 and a paste makes the text 13 long, up to 3
                    // characters just before the caret are removed, stopping as soon as the text
                    // fits.
                    int needdel = Math.Max(newlen - oldlen, 1);
                    for (i = 1; i <= needdel; i++)
                    {
                        // Removes the character at index start - 1, the one just before the caret,
                        // and then moves start back one place to follow it.
                        this.txtLogicalName.Text = this.txtLogicalName.Text.Substring(0, this.start - 1) + this.txtLogicalName.Text.Substring(this.start, this.txtLogicalName.Text.Length - this.start);
                        this.start--;
                        oldlen = this.txtLogicalName.Text.Length;
                        stringSize = e.Graphics.MeasureString(this.txtLogicalName.Text, font);
                        if (stringSize.Width - 2 <= Width)
                        {
                            break;
                        }
                    }
                    myTextChange = false;
                    // Puts the caret back where the removed characters used to be, with nothing
                    // selected.
                    this.txtLogicalName.SelectionStart = this.start;
                    this.txtLogicalName.SelectionLength = 0;
                }
            }
            // Records the final length as the baseline for measuring the next edit's growth.
            oldlen = this.txtLogicalName.Text.Length;
        }

        /// <summary>
        /// Returns the same object passed to SetData, including the edits made by next_Click and
        /// PaperModel.
        /// </summary>
        public PrinterData GetPrinterData()
        {
            return Printer;
        }
        public DrawerData GetFirstDrawer()
        {
            return FirstDrawer;
        }
        public DrawerData GetSecondDrawer()
        {
            return SecondDrawer;
        }

        /// <summary>
        /// Disposes the designer's component container when the form is disposed explicitly, then
        /// lets the base class release the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. DropDownList restricts the combo box to the listed models. Next is the
        /// AcceptButton and Cancel the CancelButton, so Enter runs next_Click and Escape runs
        /// cancel_Click. Back starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbPrinterModels = new System.Windows.Forms.ComboBox();
            this.lbPrinter = new System.Windows.Forms.Label();
            this.lbPrinterModels = new System.Windows.Forms.Label();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lbLogicalName = new System.Windows.Forms.Label();
            this.txtLogicalName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // cbPrinterModels
            // 
            this.cbPrinterModels.DropDownHeight = 107;
            this.cbPrinterModels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrinterModels.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbPrinterModels.FormattingEnabled = true;
            this.cbPrinterModels.IntegralHeight = false;
            this.cbPrinterModels.Location = new System.Drawing.Point(162, 129);
            this.cbPrinterModels.Name = "cbPrinterModels";
            this.cbPrinterModels.Size = new System.Drawing.Size(158, 21);
            this.cbPrinterModels.TabIndex = 0;
            this.cbPrinterModels.SelectedIndexChanged += new System.EventHandler(this.cbPrinterModels_SelectedIndexChanged);
            // 
            // lbPrinter
            // 
            this.lbPrinter.AutoSize = true;
            this.lbPrinter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPrinter.Location = new System.Drawing.Point(62, 59);
            this.lbPrinter.Name = "lbPrinter";
            this.lbPrinter.Size = new System.Drawing.Size(84, 13);
            this.lbPrinter.TabIndex = 1;
            this.lbPrinter.Text = "Add new printer";
            // 
            // lbPrinterModels
            // 
            this.lbPrinterModels.AutoSize = true;
            this.lbPrinterModels.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPrinterModels.Location = new System.Drawing.Point(82, 103);
            this.lbPrinterModels.Name = "lbPrinterModels";
            this.lbPrinterModels.Size = new System.Drawing.Size(164, 13);
            this.lbPrinterModels.TabIndex = 2;
            this.lbPrinterModels.Text = "Please choose the printer model:";
            // 
            // btnBack
            // 
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnBack.Enabled = false;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 3;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.back_Click);
            // 
            // btnNext
            // 
            this.btnNext.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNext.Location = new System.Drawing.Point(480, 312);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(88, 23);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.next_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(582, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.cancel_Click);
            // 
            // lbLogicalName
            // 
            this.lbLogicalName.AutoSize = true;
            this.lbLogicalName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLogicalName.Location = new System.Drawing.Point(82, 168);
            this.lbLogicalName.Name = "lbLogicalName";
            this.lbLogicalName.Size = new System.Drawing.Size(149, 13);
            this.lbLogicalName.TabIndex = 6;
            this.lbLogicalName.Text = "Please enter the device name";
            // 
            // txtLogicalName
            // 
            this.txtLogicalName.Location = new System.Drawing.Point(162, 194);
            this.txtLogicalName.Name = "txtLogicalName";
            this.txtLogicalName.Size = new System.Drawing.Size(111, 21);
            this.txtLogicalName.TabIndex = 7;
            this.txtLogicalName.TextChanged += new System.EventHandler(this.txtLogicalName_TextChanged);
            // 
            // PrinterModel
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
            this.Controls.Add(this.lbPrinterModels);
            this.Controls.Add(this.lbPrinter);
            this.Controls.Add(this.cbPrinterModels);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrinterModel";
            this.Text = "Add New Printer Wizard";
            this.Load += new System.EventHandler(this.PrinterModel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PrinterModel_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
