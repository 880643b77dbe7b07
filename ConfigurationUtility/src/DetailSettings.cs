/*
 * Shows one page of a printer setup wizard, where the user edits I/O timing, the international
 * character set, the code page and the bitmap options of a PrinterData. The calling page passes
 * its objects in through SetForm and SetData before showing this form. Load then takes Printer
 * from FormParent, fills each list and selects the entry that matches the stored value. Every
 * change handler writes its control's value straight back into Printer, so there is no separate
 * commit step. Back returns the data to FormParent and closes only this page, Cancel closes both
 * pages through FormClosing, and Next opens an Interface page with the same objects while this
 * form is hidden. The constructor edits the window's system menu through user32, and WndProc
 * offers each message to a ContextMenu helper before the base handler sees it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

#endregion

namespace ConfigurationUtility
{
    #region DetailSettings class

    /// <summary>
    /// The form holds no settings of its own; it edits the objects placed in its public fields, and
    /// most of them flow on unchanged to the next page or back to the previous one.
    /// </summary>
    public class DetailSettings : Form
    {
        //**************************  PUBLIC DECLARATIONS  ***************************
        #region public declarations
        public const int SC_MINIMIZE  = 0xF020;
        /// <summary>
        /// These system menu command IDs are passed to RemoveMenu together with MF_BYCOMMAND, so
        /// each item is found by its ID rather than by its place in the menu.
        /// </summary>
        public const int SC_MAXIMIZE  = 0xF030;
        public const int SC_MOVE      = 0xF010;
        public const int SC_SIZE      = 0xF000;
        public const int SC_CLOSE     = 0xF060;
        public const int SC_SEPARATOR = 0xF00F;
        public const int SC_RESTORE   = 0xF120;
        /// <summary>
        /// With MF_BYCOMMAND, RemoveMenu reads uPosition as one of the SC_ command IDs above
        /// instead of a zero-based position.
        /// </summary>
        public const int MF_BYCOMMAND = 0x00000000;
        #endregion public declarations

        //*****************************  PRIVATE VARIABLES  ***************************

        #region Api
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        //menu interface function
        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        /// <summary>
        /// The constructor uses the count to work out a position measured from the end of the menu,
        /// so the result depends on how many items the menu holds at that moment.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hMenu);
        #endregion Api

        #region form elements
        private Label lbDetailSetting1;
        private Label lbStatusBackInterval;
        private Label lbWriteTimeout;
        private Label label4;
        private Label label5;
        private Label lbLanguageModel;
        private ComboBox cbStatus;
        private ComboBox cbWriteTimeout;
        private GroupBox groupTimeAdjustment;
        private GroupBox groupPrinterSetting;
        private ComboBox cbCodeSet;
        private ComboBox cbLanguageModel;
        private Label lbCodeSet;
        private GroupBox groupBitmapSetting;
        private CheckBox chkMapResolution;
        private GroupBox groupSetBitmapMode;
        private RadioButton rdRasterImage;
        private RadioButton rdNVram;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;
        private ComboBox cbWriteBuffer;
        private Label lbWriteBuffer;
        private Label label2;
        private System.ComponentModel.IContainer components = null;
        private CheckBox chkCheckResponse;

        #endregion form elements

        //*****************************  PUBLIC VARIABLES  ***************************
        #region public variables
        public PaperModel FormParent;
        /// <summary>
        /// Every change handler dereferences Printer, so it must be set before any control fires an
        /// event; Load sets it from FormParent before it fills any list.
        /// </summary>
        public PrinterData Printer = null;
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        /// <summary>
        /// A new Interface page is created on each Next click and disposed once its dialog returns,
        /// so this field is only meaningful during that call.
        /// </summary>
        public Interface Interface = null;
        #endregion public variables

        //*****************************  PRIVATE VARIABLES  ***************************
        #region private variable
        private bool BFinished = true;
        /// <summary>
        /// The drawer count is carried between pages: SetData sets it, btnNext_Click updates it
        /// from the Interface page, and btnBack_Click and GetNumDrawer hand it back out.
        /// </summary>
        private int Numdrawer;
        /// <summary>
        /// Built in the constructor with this form as its argument; WndProc passes every message to
        /// it first.
        /// </summary>
        private ContextMenu contextMenu;
        #endregion private variable

        //********************************  CONSTRUCTOR  ******************************
        #region Constructor
        public DetailSettings()
        {
            // The controls must exist before the code below creates the window handle and edits
            // the system menu.
            InitializeComponent();

            // add system menu close no item.
            this.ShowInTaskbar = false;

            // Reading Handle below creates the window handle inside the constructor, so the system
            // menu can be edited before the form is shown.
            this.contextMenu = new ContextMenu(this);

            // get system menu handle
            IntPtr hMenu = GetSystemMenu(this.Handle, false);

            // get System menu item count
            int lMenuItemCount = GetMenuItemCount(hMenu);

            // close button byte remove.
            RemoveMenu(hMenu, (uint)(lMenuItemCount - 2), 0x00001400);

            // minimize box byte remove.
            RemoveMenu(hMenu, DetailSettings.SC_MINIMIZE, DetailSettings.MF_BYCOMMAND);

            // maximize box byte remove.
            RemoveMenu(hMenu, DetailSettings.SC_MAXIMIZE, DetailSettings.MF_BYCOMMAND);

            // size byte remove
            RemoveMenu(hMenu, DetailSettings.SC_SIZE, DetailSettings.MF_BYCOMMAND);

            // restore byte remove
            RemoveMenu(hMenu, DetailSettings.SC_RESTORE, DetailSettings.MF_BYCOMMAND);
        }

        #endregion Constructor

        //********************************  DESTRUCTOR  *******************************
        #region Destructor
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only for an explicit Dispose call, and only then are the managed
            // components released.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        ~DetailSettings(){}
        #endregion Destructor

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbDetailSetting1 = new System.Windows.Forms.Label();
            this.lbStatusBackInterval = new System.Windows.Forms.Label();
            this.lbWriteTimeout = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lbLanguageModel = new System.Windows.Forms.Label();
            this.cbStatus = new System.Windows.Forms.ComboBox();
            this.cbWriteTimeout = new System.Windows.Forms.ComboBox();
            this.groupTimeAdjustment = new System.Windows.Forms.GroupBox();
            this.cbWriteBuffer = new System.Windows.Forms.ComboBox();
            this.lbWriteBuffer = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupPrinterSetting = new System.Windows.Forms.GroupBox();
            this.cbCodeSet = new System.Windows.Forms.ComboBox();
            this.cbLanguageModel = new System.Windows.Forms.ComboBox();
            this.lbCodeSet = new System.Windows.Forms.Label();
            this.groupBitmapSetting = new System.Windows.Forms.GroupBox();
            this.chkMapResolution = new System.Windows.Forms.CheckBox();
            this.groupSetBitmapMode = new System.Windows.Forms.GroupBox();
            this.rdRasterImage = new System.Windows.Forms.RadioButton();
            this.rdNVram = new System.Windows.Forms.RadioButton();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkCheckResponse = new System.Windows.Forms.CheckBox();
            this.groupTimeAdjustment.SuspendLayout();
            this.groupPrinterSetting.SuspendLayout();
            this.groupBitmapSetting.SuspendLayout();
            this.groupSetBitmapMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbDetailSetting1
            // 
            this.lbDetailSetting1.AutoSize = true;
            this.lbDetailSetting1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDetailSetting1.Location = new System.Drawing.Point(62, 36);
            this.lbDetailSetting1.Name = "lbDetailSetting1";
            this.lbDetailSetting1.Size = new System.Drawing.Size(94, 13);
            this.lbDetailSetting1.TabIndex = 0;
            this.lbDetailSetting1.Text = "Details of Settings";
            // 
            // lbStatusBackInterval
            // 
            this.lbStatusBackInterval.AutoSize = true;
            this.lbStatusBackInterval.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStatusBackInterval.Location = new System.Drawing.Point(15, 24);
            this.lbStatusBackInterval.Name = "lbStatusBackInterval";
            this.lbStatusBackInterval.Size = new System.Drawing.Size(104, 13);
            this.lbStatusBackInterval.TabIndex = 1;
            this.lbStatusBackInterval.Text = "Status Back Interval";
            // 
            // lbWriteTimeout
            // 
            this.lbWriteTimeout.AutoSize = true;
            this.lbWriteTimeout.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbWriteTimeout.Location = new System.Drawing.Point(15, 52);
            this.lbWriteTimeout.Name = "lbWriteTimeout";
            this.lbWriteTimeout.Size = new System.Drawing.Size(74, 13);
            this.lbWriteTimeout.TabIndex = 2;
            this.lbWriteTimeout.Text = "Write Timeout";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(241, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "msec";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(241, 52);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "msec";
            // 
            // lbLanguageModel
            // 
            this.lbLanguageModel.AutoSize = true;
            this.lbLanguageModel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLanguageModel.Location = new System.Drawing.Point(23, 23);
            this.lbLanguageModel.Name = "lbLanguageModel";
            this.lbLanguageModel.Size = new System.Drawing.Size(95, 13);
            this.lbLanguageModel.TabIndex = 5;
            this.lbLanguageModel.Text = "International Char";
            // 
            // cbStatus
            // 
            this.cbStatus.DropDownHeight = 107;
            this.cbStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbStatus.FormattingEnabled = true;
            this.cbStatus.IntegralHeight = false;
            this.cbStatus.Location = new System.Drawing.Point(127, 20);
            this.cbStatus.Name = "cbStatus";
            this.cbStatus.Size = new System.Drawing.Size(110, 21);
            this.cbStatus.TabIndex = 6;
            this.cbStatus.SelectedIndexChanged += new System.EventHandler(this.cbStatus_SelectedIndexChanged);
            // 
            // cbWriteTimeout
            // 
            this.cbWriteTimeout.DropDownHeight = 107;
            this.cbWriteTimeout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWriteTimeout.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbWriteTimeout.FormattingEnabled = true;
            this.cbWriteTimeout.IntegralHeight = false;
            this.cbWriteTimeout.Location = new System.Drawing.Point(127, 48);
            this.cbWriteTimeout.Name = "cbWriteTimeout";
            this.cbWriteTimeout.Size = new System.Drawing.Size(110, 21);
            this.cbWriteTimeout.TabIndex = 7;
            this.cbWriteTimeout.SelectedIndexChanged += new System.EventHandler(this.cbWriteTimeout_SelectedIndexChanged);
            // 
            // groupTimeAdjustment
            // 
            this.groupTimeAdjustment.Controls.Add(this.chkCheckResponse);
            this.groupTimeAdjustment.Controls.Add(this.cbWriteBuffer);
            this.groupTimeAdjustment.Controls.Add(this.lbWriteBuffer);
            this.groupTimeAdjustment.Controls.Add(this.label2);
            this.groupTimeAdjustment.Controls.Add(this.lbStatusBackInterval);
            this.groupTimeAdjustment.Controls.Add(this.cbWriteTimeout);
            this.groupTimeAdjustment.Controls.Add(this.lbWriteTimeout);
            this.groupTimeAdjustment.Controls.Add(this.cbStatus);
            this.groupTimeAdjustment.Controls.Add(this.label4);
            this.groupTimeAdjustment.Controls.Add(this.label5);
            this.groupTimeAdjustment.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupTimeAdjustment.Location = new System.Drawing.Point(56, 67);
            this.groupTimeAdjustment.Name = "groupTimeAdjustment";
            this.groupTimeAdjustment.Size = new System.Drawing.Size(284, 127);
            this.groupTimeAdjustment.TabIndex = 8;
            this.groupTimeAdjustment.TabStop = false;
            this.groupTimeAdjustment.Text = "I/O Setting";
            // 
            // cbWriteBuffer
            // 
            this.cbWriteBuffer.DropDownHeight = 107;
            this.cbWriteBuffer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWriteBuffer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbWriteBuffer.FormattingEnabled = true;
            this.cbWriteBuffer.IntegralHeight = false;
            this.cbWriteBuffer.Location = new System.Drawing.Point(127, 76);
            this.cbWriteBuffer.Name = "cbWriteBuffer";
            this.cbWriteBuffer.Size = new System.Drawing.Size(110, 21);
            this.cbWriteBuffer.TabIndex = 10;
            this.cbWriteBuffer.SelectedIndexChanged += new System.EventHandler(this.cbWriteBuffer_SelectedIndexChanged);
            // 
            // lbWriteBuffer
            // 
            this.lbWriteBuffer.AutoSize = true;
            this.lbWriteBuffer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbWriteBuffer.Location = new System.Drawing.Point(15, 80);
            this.lbWriteBuffer.Name = "lbWriteBuffer";
            this.lbWriteBuffer.Size = new System.Drawing.Size(66, 13);
            this.lbWriteBuffer.TabIndex = 8;
            this.lbWriteBuffer.Text = "Write Buffer";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(241, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "bytes";
            // 
            // groupPrinterSetting
            // 
            this.groupPrinterSetting.Controls.Add(this.cbCodeSet);
            this.groupPrinterSetting.Controls.Add(this.cbLanguageModel);
            this.groupPrinterSetting.Controls.Add(this.lbCodeSet);
            this.groupPrinterSetting.Controls.Add(this.lbLanguageModel);
            this.groupPrinterSetting.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPrinterSetting.Location = new System.Drawing.Point(351, 67);
            this.groupPrinterSetting.Name = "groupPrinterSetting";
            this.groupPrinterSetting.Size = new System.Drawing.Size(282, 85);
            this.groupPrinterSetting.TabIndex = 10;
            this.groupPrinterSetting.TabStop = false;
            this.groupPrinterSetting.Text = "Printer Setting";
            // 
            // cbCodeSet
            // 
            this.cbCodeSet.DropDownHeight = 107;
            this.cbCodeSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCodeSet.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCodeSet.FormattingEnabled = true;
            this.cbCodeSet.IntegralHeight = false;
            this.cbCodeSet.Location = new System.Drawing.Point(135, 50);
            this.cbCodeSet.Name = "cbCodeSet";
            this.cbCodeSet.Size = new System.Drawing.Size(117, 21);
            this.cbCodeSet.TabIndex = 9;
            this.cbCodeSet.SelectedIndexChanged += new System.EventHandler(this.cbCodeSet_SelectedIndexChanged);
            // 
            // cbLanguageModel
            // 
            this.cbLanguageModel.DropDownHeight = 107;
            this.cbLanguageModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguageModel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbLanguageModel.FormattingEnabled = true;
            this.cbLanguageModel.IntegralHeight = false;
            this.cbLanguageModel.Location = new System.Drawing.Point(135, 20);
            this.cbLanguageModel.Name = "cbLanguageModel";
            this.cbLanguageModel.Size = new System.Drawing.Size(117, 21);
            this.cbLanguageModel.TabIndex = 8;
            this.cbLanguageModel.SelectedIndexChanged += new System.EventHandler(this.cbLanguageModel_SelectedIndexChanged);
            // 
            // lbCodeSet
            // 
            this.lbCodeSet.AutoSize = true;
            this.lbCodeSet.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCodeSet.Location = new System.Drawing.Point(23, 53);
            this.lbCodeSet.Name = "lbCodeSet";
            this.lbCodeSet.Size = new System.Drawing.Size(59, 13);
            this.lbCodeSet.TabIndex = 6;
            this.lbCodeSet.Text = "Code Page";
            // 
            // groupBitmapSetting
            // 
            this.groupBitmapSetting.Controls.Add(this.chkMapResolution);
            this.groupBitmapSetting.Controls.Add(this.groupSetBitmapMode);
            this.groupBitmapSetting.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBitmapSetting.Location = new System.Drawing.Point(56, 204);
            this.groupBitmapSetting.Name = "groupBitmapSetting";
            this.groupBitmapSetting.Size = new System.Drawing.Size(284, 92);
            this.groupBitmapSetting.TabIndex = 9;
            this.groupBitmapSetting.TabStop = false;
            this.groupBitmapSetting.Text = "Bitmap Setting";
            // 
            // chkMapResolution
            // 
            this.chkMapResolution.AutoSize = true;
            this.chkMapResolution.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkMapResolution.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkMapResolution.Location = new System.Drawing.Point(35, 19);
            this.chkMapResolution.Name = "chkMapResolution";
            this.chkMapResolution.Size = new System.Drawing.Size(197, 17);
            this.chkMapResolution.TabIndex = 0;
            this.chkMapResolution.Text = "&Map Image with BMP File Resolution";
            this.chkMapResolution.UseVisualStyleBackColor = true;
            this.chkMapResolution.CheckedChanged += new System.EventHandler(this.chkMapResolution_CheckedChanged);
            // 
            // groupSetBitmapMode
            // 
            this.groupSetBitmapMode.Controls.Add(this.rdRasterImage);
            this.groupSetBitmapMode.Controls.Add(this.rdNVram);
            this.groupSetBitmapMode.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupSetBitmapMode.Location = new System.Drawing.Point(12, 41);
            this.groupSetBitmapMode.Name = "groupSetBitmapMode";
            this.groupSetBitmapMode.Size = new System.Drawing.Size(260, 42);
            this.groupSetBitmapMode.TabIndex = 12;
            this.groupSetBitmapMode.TabStop = false;
            this.groupSetBitmapMode.Text = "SetBitmap Mode";
            // 
            // rdRasterImage
            // 
            this.rdRasterImage.AutoSize = true;
            this.rdRasterImage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdRasterImage.Location = new System.Drawing.Point(115, 17);
            this.rdRasterImage.Name = "rdRasterImage";
            this.rdRasterImage.Size = new System.Drawing.Size(105, 17);
            this.rdRasterImage.TabIndex = 1;
            this.rdRasterImage.TabStop = true;
            this.rdRasterImage.Text = "&Raster Bit Image";
            this.rdRasterImage.UseVisualStyleBackColor = true;
            this.rdRasterImage.CheckedChanged += new System.EventHandler(this.rdRasterImage_CheckedChanged);
            // 
            // rdNVram
            // 
            this.rdNVram.AutoSize = true;
            this.rdNVram.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdNVram.Location = new System.Drawing.Point(11, 17);
            this.rdNVram.Name = "rdNVram";
            this.rdNVram.Size = new System.Drawing.Size(86, 17);
            this.rdNVram.TabIndex = 0;
            this.rdNVram.TabStop = true;
            this.rdNVram.Text = "N&V Bit Image";
            this.rdNVram.UseVisualStyleBackColor = true;
            this.rdNVram.CheckedChanged += new System.EventHandler(this.rdNVram_CheckedChanged);
            // 
            // btnBack
            // 
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 13;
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
            this.btnNext.TabIndex = 14;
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
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkCheckResponse
            // 
            this.chkCheckResponse.AutoSize = true;
            this.chkCheckResponse.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkCheckResponse.Location = new System.Drawing.Point(44, 105);
            this.chkCheckResponse.Name = "chkCheckResponse";
            this.chkCheckResponse.Size = new System.Drawing.Size(183, 17);
            this.chkCheckResponse.TabIndex = 11;
            this.chkCheckResponse.Text = "Dete&ct the completion of printing";
            this.chkCheckResponse.UseVisualStyleBackColor = true;
            this.chkCheckResponse.CheckedChanged += new System.EventHandler(this.chkCheckResponse_CheckedChanged);
            // 
            // DetailSettings
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.groupBitmapSetting);
            this.Controls.Add(this.groupPrinterSetting);
            this.Controls.Add(this.groupTimeAdjustment);
            this.Controls.Add(this.lbDetailSetting1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DetailSettings";
            this.Text = "Add New Printer Wizard";
            this.Load += new System.EventHandler(this.DetailSettings_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DetailSettings_FormClosing);
            this.groupTimeAdjustment.ResumeLayout(false);
            this.groupTimeAdjustment.PerformLayout();
            this.groupPrinterSetting.ResumeLayout(false);
            this.groupPrinterSetting.PerformLayout();
            this.groupBitmapSetting.ResumeLayout(false);
            this.groupBitmapSetting.PerformLayout();
            this.groupSetBitmapMode.ResumeLayout(false);
            this.groupSetBitmapMode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        #region private Method

        /// <summary>
        /// FormParent must be set through SetForm before the form is shown. Printer is taken from
        /// FormParent here, replacing any printer given through SetData.
        /// </summary>
        private void DetailSettings_Load(object sender, EventArgs e)
        {
            //
            // Show Form at parent location
            //
            this.DesktopLocation = FormParent.Location;

            //
            // Variable initialization
            //
            Printer = FormParent.Printer;

            //
            // If language setting is Japanese, convert display
            //
            int language;
            // Only the Japanese ID changes the display texts; every other language keeps the
            // English texts set in InitializeComponent.
            language = ConfigurationUtility.GetUserDefaultLangID();
            // 1041 (0x0411) is the Windows language ID for Japanese.
            if (language == 1041)
            {
                // Only captions are replaced here. The list items filled further down stay as
                // plain numeric text, so the handlers can still parse them after translation.
                Text = Japanese.Common_AddPrinterForm;
                //--- DetailSetting
                lbDetailSetting1.Text = Japanese.DetailSetting_lbDetailSetting1;
                groupTimeAdjustment.Text = Japanese.ConfigurationUtility_groupTimeAdjustment;
                lbStatusBackInterval.Text = Japanese.Common_lbStatusBackInterval;
                lbWriteTimeout.Text = Japanese.Common_lbWriteTimeout;
                lbWriteBuffer.Text = Japanese.Common_lbWriteBuffer;
                chkCheckResponse.Text = Japanese.Common_chkCheckResponse;
                groupPrinterSetting.Text = Japanese.ConfigurationUtility_groupPrinterSetting;
                lbLanguageModel.Text = Japanese.Common_lbLanguageModel;
                lbCodeSet.Text = Japanese.Common_lbCodeSet;
                groupBitmapSetting.Text = Japanese.ConfigurationUtility_groupBitmapSetting;
                chkMapResolution.Text = Japanese.Common_chkMapResolution;
                groupSetBitmapMode.Text = Japanese.Common_groupSetBitmapMode;
                rdNVram.Text = Japanese.Common_rdNVram;
                rdRasterImage.Text = Japanese.Common_rdRasterImage;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;
            }

            //--- Status Back Interval
            cbStatus.Items.Clear();
            // Values are in milliseconds, as the msec label shows. The handler parses the selected
            // text back to an int, so any item added here must be plain digits.
            cbStatus.Items.Add("100");
            cbStatus.Items.Add("200");
            cbStatus.Items.Add("300");
            cbStatus.Items.Add("400");
            cbStatus.Items.Add("500");
            cbStatus.Items.Add("600");
            cbStatus.Items.Add("700");
            cbStatus.Items.Add("800");
            cbStatus.Items.Add("900");

            //--- Write Timeout
            cbWriteTimeout.Items.Clear();
            // The list runs from 5000 to 1000000 milliseconds. A stored timeout is selected only
            // if its text equals one of these entries exactly.
            cbWriteTimeout.Items.Add("5000");
            cbWriteTimeout.Items.Add("6000");
            cbWriteTimeout.Items.Add("7000");
            cbWriteTimeout.Items.Add("8000");
            cbWriteTimeout.Items.Add("9000");
            cbWriteTimeout.Items.Add("10000");
            cbWriteTimeout.Items.Add("15000");
            cbWriteTimeout.Items.Add("100000");
            cbWriteTimeout.Items.Add("150000");
            cbWriteTimeout.Items.Add("1000000");

            //--- Write Buffer
            cbWriteBuffer.Items.Clear();
            // "0" comes first, so it is the value Printer receives when the stored write buffer
            // matches no entry.
            cbWriteBuffer.Items.Add("0");
            cbWriteBuffer.Items.Add("512");
            cbWriteBuffer.Items.Add("1024");
            cbWriteBuffer.Items.Add("2048");
            cbWriteBuffer.Items.Add("3072");
            cbWriteBuffer.Items.Add("4096");

            //--- LanguageModel
            cbLanguageModel.Items.Clear();
            // This string serves as the ref buffer that GetPrinterModelName fills on each pass of
            // the loop.
            string sModelName = "";

            // The models listed here get two more entries, numbers 14 and 15, on top of the 14
            // shared ones.
            uint iNumberModel = 14;  // Item count is different depending on printer series.
            // A match on any one of these keys is enough to raise the list to 16 entries.
            if (Printer.CompareKeyModel("CT-S310") ||
                Printer.CompareKeyModel("CT-S310II") ||
                Printer.CompareKeyModel("CT-S401") ||
                Printer.CompareKeyModel("CT-S801") ||
                Printer.CompareKeyModel("CT-S851") ||
                Printer.CompareKeyModel("CT-S601") ||
                Printer.CompareKeyModel("CT-S651") ||
                Printer.CompareKeyModel("CT-S2000"))
            {
                // With 16 entries, the loop below adds "Croatia" at index 14 and "China" at index
                // 15.
                iNumberModel = 16;
            }

            // GetPrinterModelName always returns 0, so every index is added and the list position
            // equals the language model number. PrinterLangModel is later used directly as
            // SelectedIndex and must be below the item count, so 14 and 15 are valid only for the
            // models listed above.
            for (uint i = 0; i < iNumberModel; i++)
            {
                // The name is written into sModelName through ref, and the same variable is then
                // added to the list.
                if (GetPrinterModelName(i, ref sModelName) == 0)
                {
                    cbLanguageModel.Items.Add(sModelName);
                }
            }
            sModelName = null;

            //--- CodeSet
            cbCodeSet.Items.Clear();
            // GetCodeSet reads and may rewrite Printer.CharacterSet, so it has to run after
            // Printer has been assigned above.
            GetCodeSet(Printer.Key);

            //--- Variable
            int i1 = 0;
            // i1 holds the stored value and i2 the position reached in the list; the same pair is
            // reused for each of the three lists.
            i1 = Printer.StatusBackInterval;
            int i2 = 0;
            string sValue = null;

            //--- Status Back Interval
            foreach (object o in cbStatus.Items)
            {
                sValue = o as string;
                // Matching is by string, so the stored int must equal an item's text exactly, with
                // no padding or separators.
                if (sValue == i1.ToString())
                {
                    // The loop does not stop at a match, but the items are all different, so at
                    // most one index is ever set.
                    cbStatus.SelectedIndex = i2;
                }
                i2++;
            }
            if (cbStatus.SelectedIndex == -1)
            {
                // Setting SelectedIndex raises SelectedIndexChanged, which writes the item back
                // into Printer, so a stored value not in the list is replaced. Example: a
                // StatusBackInterval of 250 matches nothing, index 0 is chosen, and
                // Printer.StatusBackInterval becomes 100. Write timeout falls back to 5000 and
                // write buffer to 0 in the same way.
                cbStatus.SelectedIndex = 0;
            }


            // i2 must go back to 0 here; otherwise the next list's indexes would start at 9.
            i1 = 0;
            i2 = 0;
            //--- Write Timeout
            i1 = Printer.WriteTimeout;
            foreach (object o in cbWriteTimeout.Items)
            {
                sValue = o as string;
                if (sValue == i1.ToString())
                {
                    cbWriteTimeout.SelectedIndex = i2;
                }
                i2++;
            }
            if (cbWriteTimeout.SelectedIndex == -1)
            {
                cbWriteTimeout.SelectedIndex = 0;
            }

            i1 = 0;
            i2 = 0;
            //--- Write Buffer
            i1 = Printer.WriteBuffer;
            foreach (object o in cbWriteBuffer.Items)
            {
                sValue = o as string;
                if (sValue == i1.ToString())
                {
                    cbWriteBuffer.SelectedIndex = i2;
                }
                i2++;
            }
            if (cbWriteBuffer.SelectedIndex == -1)
            {
                cbWriteBuffer.SelectedIndex = 0;
            }

            // LanguageModel
            cbLanguageModel.SelectedIndex = Printer.PrinterLangModel;

            // MapResolution
            if (Printer.MapResolution == 1)
            {
                // Any MapResolution other than 1 leaves the box unchecked without raising
                // CheckedChanged. Printer.MapResolution then keeps its stored value until the user
                // toggles the box.
                chkMapResolution.Checked = true;
            }

            // UseNVRam
            if (Printer.UseNVram == 1)
            {
                // Checking one radio button clears its partner, so both CheckedChanged handlers
                // run, but only the checked one writes.
                rdNVram.Checked = true;
            }
            else
            {
                // Any UseNVram other than 1 selects raster, and that button's handler then writes
                // 0, so Printer ends with 0 or 1.
                rdRasterImage.Checked = true;
            }

            // CheckResponse is disable when you select old model.
            chkCheckResponse.Enabled = false;
            // On unsupported models the box stays disabled and unchecked, but
            // Printer.CheckResponse keeps whatever value it had.
            if (Printer.CheckSupportModelCheckResponse())
            {
                // The check state is restored only after the box has been enabled, and only for
                // models that pass the support check.
                chkCheckResponse.Enabled = true;
                if (Printer.CheckResponse == 1)
                {
                    chkCheckResponse.Checked = true;
                }
            }
        }

        /// <summary>
        /// The case number is the language model number stored in Printer.PrinterLangModel, so
        /// reordering cases changes what saved settings mean. The method always returns 0, and a
        /// number above 15 leaves modelName unchanged.
        /// </summary>
        private uint GetPrinterModelName(uint printerLanguageModel, ref string modelName)
        {
            // Each case number gives a fixed name. Example: Printer.PrinterLangModel = 8 selects
            // list index 8, which shows "Japan".
            switch (printerLanguageModel)
            {
                case 0:
                    modelName = "U.S.A";
                    break;
                case 1:
                    modelName = "France";
                    break;
                case 2:
                    modelName = "Germany";
                    break;
                case 3:
                    modelName = "U.K.";
                    break;
                case 4:
                    modelName = "Denmark I";
                    break;
                case 5:
                    modelName = "Sweden";
                    break;
                case 6:
                    modelName = "Italy";
                    break;
                case 7:
                    modelName = "Spain I";
                    break;
                case 8:
                    modelName = "Japan";
                    break;
                case 9:
                    modelName = "Norway";
                    break;
                case 10:
                    modelName = "Denmark II";
                    break;
                case 11:
                    modelName = "Spain II";
                    break;
                case 12:
                    modelName = "Latin America";
                    break;
                case 13:
                    modelName = "Korea";
                    break;
                case 14:
                    modelName = "Croatia";
                    break;
                case 15:
                    modelName = "China";
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Fills the code page list and selects Printer.CharacterSet. A value of 0 counts as unset
        /// and is first replaced with the system OEM code page. Any value not in the list, such as
        /// an OEM code page of 936, falls back to 437 in both the list and Printer.
        /// </summary>
        private void GetCodeSet(string sKey)
        {
            cbCodeSet.Items.Clear();

            // A CharacterSet of 0 means no code page has been stored yet.
            if (Printer.CharacterSet == 0)
            {
                uint temp;
                // The OEM code page of the running system becomes the default. For example, a
                // system using 850 gets "850" selected by the search below.
                temp = ConfigurationUtility.GetOEMCP();
                Printer.CharacterSet = (int)temp;
            }

            cbCodeSet.Items.Clear();
            cbCodeSet.Items.Add("437");
            cbCodeSet.Items.Add("850");
            cbCodeSet.Items.Add("852");
            cbCodeSet.Items.Add("857");
            cbCodeSet.Items.Add("858");
            cbCodeSet.Items.Add("860");
            cbCodeSet.Items.Add("863");
            cbCodeSet.Items.Add("864");
            cbCodeSet.Items.Add("865");
            cbCodeSet.Items.Add("866");
            cbCodeSet.Items.Add("874");
            cbCodeSet.Items.Add("932");
            cbCodeSet.Items.Add("998");
            cbCodeSet.Items.Add("999");
            cbCodeSet.Items.Add("1252");
            cbCodeSet.Items.Add("User Defined");

            bool bSetCharacterSet = false;
            // The enumerator walks the items in list order, and index counts along with it, so it
            // equals the list position of the current item.
            System.Collections.IEnumerator IE = cbCodeSet.Items.GetEnumerator();
            string sItem;
            int index = 0;
            while (IE.MoveNext())
            {
                sItem = IE.Current as string;
                // 255 has no numeric entry of its own, so the two tests can never both match
                // different items.
                if (sItem == Printer.CharacterSet.ToString() ||
                    (Printer.CharacterSet == 0xFF && sItem == "User Defined"))
                {
                    // Setting SelectedIndex raises cbCodeSet_SelectedIndexChanged, which writes
                    // the same value back into Printer, for example 0xFF for "User Defined".
                    cbCodeSet.SelectedIndex = index;
                    bSetCharacterSet = true;
                    break;
                }
                index++;
            }
            if (!bSetCharacterSet)
            {
                // Index 0 holds "437", so the list and Printer agree after the fallback.
                cbCodeSet.SelectedIndex = 0;
                // The list was just cleared, so the index changes from -1 to 0 and the handler
                // also writes 437. This line sets the same value directly as well.
                Printer.CharacterSet = 437;
            }
        }

        /// <summary>
        /// Runs on the worker thread. wait must be a boxed int giving milliseconds, because it is
        /// unboxed directly to int.
        /// </summary>
        private void WaitSecondOpacityZero(Object wait)
        {
            Thread.Sleep((int)wait);
            // Fade thread set form opacity ==>> unable(face freeze). use invoke.
            this.Invoke(new DelegateSetOpacity(SetOpacityZero));
        }
        /// <summary>
        /// The delegate matches SetOpacityZero's signature so that Invoke can call it on the UI
        /// thread.
        /// </summary>
        delegate void DelegateSetOpacity();
        private void SetOpacityZero()
        {
            // Opacity 0 makes the form invisible but keeps it open, so its state remains available
            // when the next page comes back.
            Opacity = 0;
        }

        /// <summary>
        /// Back returns to the previous page, which is this form's FormParent.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // The parent is moved to this form's position and made opaque again, so the page
            // change happens in place.
            FormParent.SetLocation(Location);
            FormParent.Opacity = 1;
            FormParent.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            // BFinished must be false before Close, because FormClosing closes the parent while it
            // is true. Data is handed back first so the parent page shows this page's edits.
            BFinished = false;
            Close();
        }

        /// <summary>
        /// Next opens the Interface page modally, while this form is hidden but stays alive
        /// underneath it.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // set Interface values and show interface form
            Interface = new Interface();
            // The same drawer, printer and device objects are passed forward, so the next page
            // continues from the edits made here.
            Interface.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            // The Interface page receives this form as its parent, so its own Back and Cancel can
            // reach this form.
            Interface.SetForm(this);

            // The worker sleeps for the milliseconds passed to Start (0 here), then hides this
            // form through Invoke, because Opacity must be set on the UI thread. The Invoke can
            // complete while Interface.ShowDialog runs, since the modal loop keeps pumping this
            // thread's messages.
            Thread fading = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
            // after timeout miliSecond, Fade thread set form opacity = 0;
            fading.Start(0);
            // ShowDialog blocks until the Interface page closes, and only then does the code below
            // run.
            Interface.ShowDialog();

            // Opacity is back at 1 only if the Interface page restored it before closing, as
            // btnBack_Click here does for its own parent. Numdrawer is read back after the dialog
            // returns, so the drawer count chosen on later pages is kept.
            if (Opacity == 1)
            {
                // Focus goes back to the first list once this page is visible again.
                cbStatus.Focus();
            }
            // get numcount. number of drawer
            Numdrawer = Interface.GetNumDrawer();
            // Disposed only after GetNumDrawer has been read, because that value is needed first.
            Interface.Dispose();
        }

        /// <summary>
        /// The button's DialogResult of Cancel also closes the dialog on its own; Close is called
        /// here explicitly as well.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // BFinished is still true here, so FormClosing also closes FormParent and the whole
            // wizard ends.
            Close();
        }

        // ComboBox changed
        private void cbStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // All items are numeric strings added in Load, so Parse succeeds. The handler expects
            // SelectedItem to be non-null whenever the index changes.
            Printer.StatusBackInterval = Int32.Parse(cbStatus.SelectedItem.ToString());
        }

        /// <summary>
        /// The item is numeric text from Load, so Parse succeeds, and the timeout is stored in
        /// milliseconds.
        /// </summary>
        private void cbWriteTimeout_SelectedIndexChanged(object sender, EventArgs e)
        {
            Printer.WriteTimeout = Int32.Parse(cbWriteTimeout.SelectedItem.ToString());
        }

        private void cbWriteBuffer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the byte count; "0" parses to 0 like any other entry.
            Printer.WriteBuffer = Int32.Parse(cbWriteBuffer.SelectedItem.ToString());
        }

        /// <summary>
        /// For example, selecting "Norway" at index 9 stores 9.
        /// </summary>
        private void cbLanguageModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is stored as the model number, which relies on items being added in order
            // with no gaps.
            Printer.PrinterLangModel = cbLanguageModel.SelectedIndex;
        }

        private void cbCodeSet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "User Defined" is the only non-numeric item and is stored as 0xFF (255). It must be
            // tested before Parse. Load does not translate its text, so the comparison still holds
            // in Japanese.
            if (cbCodeSet.SelectedItem.ToString() == "User Defined")
            {
                // 0xFF stands for "User Defined", the same value GetCodeSet searches for when it
                // selects that entry.
                Printer.CharacterSet = 0xFF;
            }
            else
            {
                // Any other item is a numeric code page, for example "858", which is stored as
                // 858.
                Printer.CharacterSet = Int32.Parse(cbCodeSet.SelectedItem.ToString());
            }
        }
        
        // CheckBox， Radiobutton changed
        private void chkMapResolution_CheckedChanged(object sender, EventArgs e)
        {
            // The check state is stored as 1 or 0. Load checks the box only when the stored value
            // is 1.
            if (chkMapResolution.Checked == true)
            {
                Printer.MapResolution = 1;
            }
            else
            {
                Printer.MapResolution = 0;
            }
        }

        private void chkCheckResponse_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCheckResponse.Checked == true)
            {
                // Stored as 1 or 0. Load can set the box only while it is enabled for a supported
                // model.
                Printer.CheckResponse = 1;
            }
            else
            {
                Printer.CheckResponse = 0;
            }
        }

        private void rdNVram_CheckedChanged(object sender, EventArgs e)
        {
            // Only the button that becomes checked writes, so the unchecked event of the partner
            // button does not overwrite UseNVram.
            if (rdNVram.Checked == true)
            {
                // 1 selects NV bit image mode. Load reads the value back with the same 1 test.
                Printer.UseNVram = 1;
            }
        }

        private void rdRasterImage_CheckedChanged(object sender, EventArgs e)
        {
            if (rdRasterImage.Checked == true)
            {
                // 0 selects raster bit image mode, which is also the choice Load makes for any
                // value other than 1.
                Printer.UseNVram = 0;
            }
        }

        #endregion private Method

        //*************************  PUBLIC FUNCTIONS  *****************************
        #region public fuctions

        public void SetData(DrawerData firstDrawer, DrawerData secondDrawer,
                            PrinterData printerData, POSDeviceList posDevice, int numDrawer)
        {
            // The Printer set here is overwritten from FormParent when the form loads.
            Printer = printerData;
            // These are the same objects the caller passes in. The form hands them on to the next
            // page and back to FormParent without copying them.
            FirstDrawer = firstDrawer;
            SecondDrawer = secondDrawer;
            POSDevice = posDevice;
            Numdrawer = numDrawer;
        }

        /// <summary>
        /// Must be called before the form is shown, because Load reads FormParent's location and
        /// printer right away.
        /// </summary>
        public void SetForm(PaperModel parentForm)
        {
            FormParent = parentForm;
        }
        public void ParentClose()
        {
            // FormParent is re-enabled and then closed. This runs from FormClosing only while
            // BFinished is still true, which is why Back sets it to false.
            FormParent.Enabled = true;
            FormParent.Close();
        }

        public void SetLocation(Point childLocation)
        {
            // A following page calls this to place this form where that page was shown before it
            // comes back.
            Location = childLocation;
        }

        /// <summary>
        /// Runs for every way this form closes: Back, Cancel, and closing from the system menu or
        /// keyboard.
        /// </summary>
        private void DetailSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // None of this form's buttons set DialogResult to OK (Cancel sets Cancel, Back and Next
            // set none). Results therefore reach FormParent only when OK is set from elsewhere.
            if (DialogResult == DialogResult.OK)
            {
                // submit OK to main from
                FormParent.DialogResult = DialogResult.OK;
                // Printer and both drawers are copied into the parent fields so the main form
                // receives the finished settings; POSDevice and the drawer count are not copied.
                FormParent.Printer = Printer;
                FormParent.FirstDrawer = FirstDrawer;
                FormParent.SecondDrawer = SecondDrawer;
            }

            if (BFinished)
            {
                // Closing the parent here ends the wizard back to the main form instead of
                // returning to the previous page.
                ParentClose();
            }
        }

        /// <summary>
        /// Gets the NumDrawer
        /// </summary>
        public int GetNumDrawer()
        {
            // btnNext_Click calls this on the Interface page for its drawer count, and a previous
            // page can read this form's count the same way.
            return Numdrawer;
        }

        /// <summary>
        /// Message
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A true result means the message was handled, and the base WndProc is skipped.
            if (!this.contextMenu.AddDialogMenuProc(ref m))
            {
                // Only messages the ContextMenu helper does not handle go on to the standard form
                // processing.
                base.WndProc(ref m);
            }
        }

        #endregion public fuctions
    }

    #endregion DetailSettings class
}
