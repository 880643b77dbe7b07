namespace ConfigurationUtility
{
	public partial class ConfigurationUtility
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Creates the controls declared in ConfigurationUtility.cs: the device tree on the left,
		/// the settings of the selected device on the right, the menu, the tool bar and the tree's
		/// context menu, and wires each to its handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addPrinterAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addCashDrawerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingPrintServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingOptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutConfigrationUtilityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tree = new System.Windows.Forms.TreeView();
			this.groupInterfaceSetting = new System.Windows.Forms.GroupBox();
			this.groupTimeAdjustment = new System.Windows.Forms.GroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this.cbWriteTimeout = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.cbStatusBackInterval = new System.Windows.Forms.ComboBox();
			this.lbWriteTimeout = new System.Windows.Forms.Label();
			this.lbStatusBackInterval = new System.Windows.Forms.Label();
			this.groupSerialPortSetting = new System.Windows.Forms.GroupBox();
			this.cbHandShake = new System.Windows.Forms.ComboBox();
			this.cbParity = new System.Windows.Forms.ComboBox();
			this.cbBaudRate = new System.Windows.Forms.ComboBox();
			this.lbHandShake = new System.Windows.Forms.Label();
			this.lbParity = new System.Windows.Forms.Label();
			this.lbBaudRate = new System.Windows.Forms.Label();
			this.cbPort = new System.Windows.Forms.ComboBox();
			this.lbPort = new System.Windows.Forms.Label();
			this.groupPrinterSetting = new System.Windows.Forms.GroupBox();
			this.label19 = new System.Windows.Forms.Label();
			this.cbCodeSet = new System.Windows.Forms.ComboBox();
			this.cbLanguageModel = new System.Windows.Forms.ComboBox();
			this.cbColumns = new System.Windows.Forms.ComboBox();
			this.cbModel = new System.Windows.Forms.ComboBox();
			this.lbCodeSet = new System.Windows.Forms.Label();
			this.lbLanguageModel = new System.Windows.Forms.Label();
			this.lbColumns = new System.Windows.Forms.Label();
			this.lbModel = new System.Windows.Forms.Label();
			this.groupBitmapSetting = new System.Windows.Forms.GroupBox();
			this.chkMapResolution = new System.Windows.Forms.CheckBox();
			this.groupSetBitmapMode = new System.Windows.Forms.GroupBox();
			this.rdRasterImage = new System.Windows.Forms.RadioButton();
			this.rdNVram = new System.Windows.Forms.RadioButton();
			this.groupCashDrawerSetting = new System.Windows.Forms.GroupBox();
			this.label18 = new System.Windows.Forms.Label();
			this.cbSignalTime = new System.Windows.Forms.ComboBox();
			this.lbSignalTime = new System.Windows.Forms.Label();
			this.groupDrawerStatus = new System.Windows.Forms.GroupBox();
			this.chkPin3 = new System.Windows.Forms.CheckBox();
			this.groupPin3StatusofDrawerOpend = new System.Windows.Forms.GroupBox();
			this.rdLowPin = new System.Windows.Forms.RadioButton();
			this.rdHighPin = new System.Windows.Forms.RadioButton();
			this.groupNetworkSetting = new System.Windows.Forms.GroupBox();
			this.txtPortNo = new System.Windows.Forms.Label();
			this.txtIPAddr = new System.Windows.Forms.Label();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.lbPortNo = new System.Windows.Forms.Label();
			this.lbIPAddr = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.settingLogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.treeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addNewPrinterContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addCashDrawerContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.restoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.modifyDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.modifyDeviceContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonAddNewPrinter = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonModify = new System.Windows.Forms.ToolStripButton();
			this.toolMenuStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAddNewCashDrawer = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.testPrinterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.testDrawerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.testPrinterContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.testDrawerContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.cbWriteBuffer = new System.Windows.Forms.ComboBox();
			this.lbWriteBuffer = new System.Windows.Forms.Label();
			this.chkCheckResponse = new System.Windows.Forms.CheckBox();
			this.menuStrip1.SuspendLayout();
			this.toolMenuStrip.SuspendLayout();
			this.treeContextMenu.SuspendLayout();
			this.BottomToolStripPanel.SuspendLayout();
			this.TopToolStripPanel.SuspendLayout();
			this.RightToolStripPanel.SuspendLayout();
			this.LeftToolStripPanel.SuspendLayout();
			this.groupInterfaceSetting.SuspendLayout();
			this.groupTimeAdjustment.SuspendLayout();
			this.groupSerialPortSetting.SuspendLayout();
			this.groupPrinterSetting.SuspendLayout();
			this.groupBitmapSetting.SuspendLayout();
			this.groupSetBitmapMode.SuspendLayout();
			this.groupCashDrawerSetting.SuspendLayout();
			this.groupDrawerStatus.SuspendLayout();
			this.groupPin3StatusofDrawerOpend.SuspendLayout();
			this.groupNetworkSetting.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileFToolStripMenuItem,
				this.deviceDToolStripMenuItem,
				this.toolToolStripMenuItem,
				this.helpToolStripMenuItem});
			this.menuStrip1.Name = "menuStrip1";
			// 
			// fileFToolStripMenuItem
			// 
			this.fileFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.saveToolStripMenuItem,
				this.restoreToolStripMenuItem,
				this.toolStripSeparator1,
				this.exitEToolStripMenuItem});
			this.fileFToolStripMenuItem.Name = "fileFToolStripMenuItem";
			this.fileFToolStripMenuItem.Text = "&File";
			// 
			// saveToolStripMenuItem
			// 
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.Text = "&Save";
			this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// restoreToolStripMenuItem
			// 
			this.restoreToolStripMenuItem.Name = "restoreToolStripMenuItem";
			this.restoreToolStripMenuItem.Text = "&Restore";
			this.restoreToolStripMenuItem.Click += new System.EventHandler(this.restoreToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// exitEToolStripMenuItem
			// 
			this.exitEToolStripMenuItem.Name = "exitEToolStripMenuItem";
			this.exitEToolStripMenuItem.Text = "E&xit";
			this.exitEToolStripMenuItem.Click += new System.EventHandler(this.exitEToolStripMenuItem_Click);
			// 
			// deviceDToolStripMenuItem
			// 
			this.deviceDToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.addPrinterAToolStripMenuItem,
				this.addCashDrawerToolStripMenuItem,
				this.toolStripSeparator5,
				this.modifyDeviceToolStripMenuItem,
				this.deleteToolStripMenuItem,
				this.deleteAllToolStripMenuItem,
				this.toolStripSeparator2,
				this.testPrinterToolStripMenuItem,
				this.testDrawerToolStripMenuItem});
			this.deviceDToolStripMenuItem.Name = "deviceDToolStripMenuItem";
			this.deviceDToolStripMenuItem.Text = "&Device";
			// 
			// addPrinterAToolStripMenuItem
			// 
			this.addPrinterAToolStripMenuItem.Name = "addPrinterAToolStripMenuItem";
			this.addPrinterAToolStripMenuItem.Text = "&Add Printer";
			this.addPrinterAToolStripMenuItem.Click += new System.EventHandler(this.addPrinterAToolStripMenuItem_Click);
			// 
			// addCashDrawerToolStripMenuItem
			// 
			this.addCashDrawerToolStripMenuItem.Name = "addCashDrawerToolStripMenuItem";
			this.addCashDrawerToolStripMenuItem.Text = "Add &Cash Drawer";
			this.addCashDrawerToolStripMenuItem.Click += new System.EventHandler(this.addCashDrawerToolStripMenuItem_Click);
			// 
			// modifyDeviceToolStripMenuItem
			// 
			this.modifyDeviceToolStripMenuItem.Name = "modifyDeviceToolStripMenuItem";
			this.modifyDeviceToolStripMenuItem.Text = "&Modify";
			this.modifyDeviceToolStripMenuItem.Click += new System.EventHandler(this.modifyDeviceToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Text = "&Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// deleteAllToolStripMenuItem
			// 
			this.deleteAllToolStripMenuItem.Name = "deleteAllToolStripMenuItem";
			this.deleteAllToolStripMenuItem.Text = "Delete A&ll";
			this.deleteAllToolStripMenuItem.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// testPrinterToolStripMenuItem
			// 
			this.testPrinterToolStripMenuItem.Name = "testPrinterToolStripMenuItem";
			this.testPrinterToolStripMenuItem.Text = "Test &Printer";
			this.testPrinterToolStripMenuItem.Click += new System.EventHandler(this.testPrinterToolStripMenuItem_Click);
			// 
			// testDrawerToolStripMenuItem
			// 
			this.testDrawerToolStripMenuItem.Name = "testDrawerToolStripMenuItem";
			this.testDrawerToolStripMenuItem.Text = "Test D&rawer";
			this.testDrawerToolStripMenuItem.Click += new System.EventHandler(this.testDrawerToolStripMenuItem_Click);
			// 
			// toolToolStripMenuItem
			// 
			this.toolToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.settingPrintServerToolStripMenuItem,
				this.settingOptionToolStripMenuItem,
				this.settingLogsToolStripMenuItem});
			this.toolToolStripMenuItem.Name = "toolToolStripMenuItem";
			this.toolToolStripMenuItem.Text = "&Tool";
			// 
			// settingPrintServerToolStripMenuItem
			// 
			this.settingPrintServerToolStripMenuItem.Name = "settingPrintServerToolStripMenuItem";
			this.settingPrintServerToolStripMenuItem.Text = "Setting &Print Server";
			this.settingPrintServerToolStripMenuItem.Click += new System.EventHandler(this.btnIPSet_Click);
			// 
			// settingOptionToolStripMenuItem
			// 
			this.settingOptionToolStripMenuItem.Name = "settingOptionToolStripMenuItem";
			this.settingOptionToolStripMenuItem.Text = "&Option";
			this.settingOptionToolStripMenuItem.Click += new System.EventHandler(this.settingOptionToolStripMenuItem_Click);
			// 
			// settingLogsToolStripMenuItem
			// 
			this.settingLogsToolStripMenuItem.Name = "settingLogsToolStripMenuItem";
			this.settingLogsToolStripMenuItem.Text = "&Logs";
			this.settingLogsToolStripMenuItem.Click += new System.EventHandler(this.settingLogsToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.aboutConfigrationUtilityToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// aboutConfigrationUtilityToolStripMenuItem
			// 
			this.aboutConfigrationUtilityToolStripMenuItem.Name = "aboutConfigrationUtilityToolStripMenuItem";
			this.aboutConfigrationUtilityToolStripMenuItem.Text = "&About Configuration Utility";
			this.aboutConfigrationUtilityToolStripMenuItem.Click += new System.EventHandler(this.aboutConfigrationUtilityToolStripMenuItem_Click);
			// 
			// toolMenuStrip
			// 
			this.toolMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripButtonSave,
				this.toolStripSeparator4,
				this.toolStripButtonAddNewPrinter,
				this.toolStripButtonAddNewCashDrawer,
				this.toolStripButtonModify,
				this.toolStripButtonDelete});
			this.toolMenuStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.toolMenuStrip.Location = new System.Drawing.Point(3, 0);
			this.toolMenuStrip.Name = "toolMenuStrip";
			// 
			// toolStripButtonSave
			// 
			this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonSave.Name = "toolStripButtonSave";
			this.toolStripButtonSave.Text = "Save";
			this.toolStripButtonSave.ToolTipText = "Save";
			this.toolStripButtonSave.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// toolStripButtonAddNewPrinter
			// 
			this.toolStripButtonAddNewPrinter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonAddNewPrinter.Name = "toolStripButtonAddNewPrinter";
			this.toolStripButtonAddNewPrinter.Text = "Add Printer";
			this.toolStripButtonAddNewPrinter.ToolTipText = "Add Printer";
			this.toolStripButtonAddNewPrinter.Click += new System.EventHandler(this.addPrinterAToolStripMenuItem_Click);
			// 
			// toolStripButtonAddNewCashDrawer
			// 
			this.toolStripButtonAddNewCashDrawer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonAddNewCashDrawer.Name = "toolStripButtonAddNewCashDrawer";
			this.toolStripButtonAddNewCashDrawer.Text = "Add Cash Drawer";
			this.toolStripButtonAddNewCashDrawer.ToolTipText = "Add Cash Drawer";
			this.toolStripButtonAddNewCashDrawer.Click += new System.EventHandler(this.addCashDrawerToolStripMenuItem_Click);
			// 
			// toolStripButtonModify
			// 
			this.toolStripButtonModify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonModify.Name = "toolStripButtonModify";
			this.toolStripButtonModify.Text = "Modify";
			this.toolStripButtonModify.ToolTipText = "Modify";
			this.toolStripButtonModify.Click += new System.EventHandler(this.modifyDeviceToolStripMenuItem_Click);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Text = "Delete";
			this.toolStripButtonDelete.ToolTipText = "Delete";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// TopToolStripPanel
			// 
			this.TopToolStripPanel.Controls.Add(this.toolMenuStrip);
			this.TopToolStripPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopToolStripPanel.Name = "TopToolStripPanel";
			// 
			// BottomToolStripPanel
			// 
			this.BottomToolStripPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BottomToolStripPanel.Name = "BottomToolStripPanel";
			// 
			// LeftToolStripPanel
			// 
			this.LeftToolStripPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftToolStripPanel.Name = "LeftToolStripPanel";
			// 
			// RightToolStripPanel
			// 
			this.RightToolStripPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.RightToolStripPanel.Name = "RightToolStripPanel";
			// 
			// treeContextMenu
			// 
			this.treeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.addNewPrinterContextMenuItem,
				this.addCashDrawerContextMenuItem,
				this.toolStripSeparator6,
				this.modifyDeviceContextMenuItem,
				this.deleteContextMenuItem,
				this.toolStripSeparator3,
				this.testPrinterContextMenuItem,
				this.testDrawerContextMenuItem});
			this.treeContextMenu.Name = "treeContextMenu";
			// 
			// addNewPrinterContextMenuItem
			// 
			this.addNewPrinterContextMenuItem.Name = "addNewPrinterContextMenuItem";
			this.addNewPrinterContextMenuItem.Text = "&Add Printer";
			this.addNewPrinterContextMenuItem.Click += new System.EventHandler(this.addPrinterAToolStripMenuItem_Click);
			// 
			// addCashDrawerContextMenuItem
			// 
			this.addCashDrawerContextMenuItem.Name = "addCashDrawerContextMenuItem";
			this.addCashDrawerContextMenuItem.Text = "Add &Cash Drawer";
			this.addCashDrawerContextMenuItem.Click += new System.EventHandler(this.addCashDrawerToolStripMenuItem_Click);
			// 
			// modifyDeviceContextMenuItem
			// 
			this.modifyDeviceContextMenuItem.Name = "modifyDeviceContextMenuItem";
			this.modifyDeviceContextMenuItem.Text = "&Modify";
			this.modifyDeviceContextMenuItem.Click += new System.EventHandler(this.modifyDeviceToolStripMenuItem_Click);
			// 
			// deleteContextMenuItem
			// 
			this.deleteContextMenuItem.Name = "deleteContextMenuItem";
			this.deleteContextMenuItem.Text = "&Delete";
			this.deleteContextMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// testPrinterContextMenuItem
			// 
			this.testPrinterContextMenuItem.Name = "testPrinterContextMenuItem";
			this.testPrinterContextMenuItem.Text = "Test &Printer";
			this.testPrinterContextMenuItem.Click += new System.EventHandler(this.testPrinterToolStripMenuItem_Click);
			// 
			// testDrawerContextMenuItem
			// 
			this.testDrawerContextMenuItem.Name = "testDrawerContextMenuItem";
			this.testDrawerContextMenuItem.Text = "Test D&rawer";
			this.testDrawerContextMenuItem.Click += new System.EventHandler(this.testDrawerToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			// 
			// imageList
			// 
			// Three images, by the index the tree nodes give: 0 the root, 1 printers, 2 drawers.
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.Images.Add(new System.Drawing.Bitmap(16, 16));
			this.imageList.Images.Add(new System.Drawing.Bitmap(16, 16));
			this.imageList.Images.Add(new System.Drawing.Bitmap(16, 16));
			// 
			// tree
			// 
			this.tree.Dock = System.Windows.Forms.DockStyle.Left;
			this.tree.HideSelection = false;
			this.tree.ImageList = this.imageList;
			this.tree.ShowNodeToolTips = true;
			this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
			this.tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tree_MouseDown);
			this.tree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tree_MouseUp);
			this.tree.Location = new System.Drawing.Point(0, 0);
			this.tree.Name = "tree";
			this.tree.Size = new System.Drawing.Size(230, 480);
			this.tree.TabIndex = 0;
			// 
			// lbPort
			// 
			this.lbPort.AutoSize = true;
			this.lbPort.Location = new System.Drawing.Point(12, 24);
			this.lbPort.Name = "lbPort";
			this.lbPort.Size = new System.Drawing.Size(110, 13);
			this.lbPort.TabIndex = 1;
			this.lbPort.Text = "Port";
			// 
			// cbPort
			// 
			this.cbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPort.SelectionChangeCommitted += new System.EventHandler(this.cbPort_SelectionChangeCommitted);
			this.cbPort.Location = new System.Drawing.Point(130, 20);
			this.cbPort.Name = "cbPort";
			this.cbPort.Size = new System.Drawing.Size(120, 21);
			this.cbPort.TabIndex = 2;
			// 
			// groupInterfaceSetting
			// 
			this.groupInterfaceSetting.Controls.Add(this.lbPort);
			this.groupInterfaceSetting.Controls.Add(this.cbPort);
			this.groupInterfaceSetting.Location = new System.Drawing.Point(240, 60);
			this.groupInterfaceSetting.Name = "groupInterfaceSetting";
			this.groupInterfaceSetting.Size = new System.Drawing.Size(265, 55);
			this.groupInterfaceSetting.TabIndex = 3;
			this.groupInterfaceSetting.TabStop = false;
			this.groupInterfaceSetting.Text = "Interface";
			// 
			// lbBaudRate
			// 
			this.lbBaudRate.AutoSize = true;
			this.lbBaudRate.Location = new System.Drawing.Point(12, 24);
			this.lbBaudRate.Name = "lbBaudRate";
			this.lbBaudRate.Size = new System.Drawing.Size(110, 13);
			this.lbBaudRate.TabIndex = 4;
			this.lbBaudRate.Text = "Baud Rate";
			// 
			// cbBaudRate
			// 
			this.cbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBaudRate.SelectionChangeCommitted += new System.EventHandler(this.cbBaudRate_SelectionChangeCommitted);
			this.cbBaudRate.Location = new System.Drawing.Point(130, 20);
			this.cbBaudRate.Name = "cbBaudRate";
			this.cbBaudRate.Size = new System.Drawing.Size(120, 21);
			this.cbBaudRate.TabIndex = 5;
			// 
			// lbParity
			// 
			this.lbParity.AutoSize = true;
			this.lbParity.Location = new System.Drawing.Point(12, 51);
			this.lbParity.Name = "lbParity";
			this.lbParity.Size = new System.Drawing.Size(110, 13);
			this.lbParity.TabIndex = 6;
			this.lbParity.Text = "Parity";
			// 
			// cbParity
			// 
			this.cbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbParity.SelectionChangeCommitted += new System.EventHandler(this.cbParity_SelectionChangeCommitted);
			this.cbParity.Location = new System.Drawing.Point(130, 47);
			this.cbParity.Name = "cbParity";
			this.cbParity.Size = new System.Drawing.Size(120, 21);
			this.cbParity.TabIndex = 7;
			// 
			// lbHandShake
			// 
			this.lbHandShake.AutoSize = true;
			this.lbHandShake.Location = new System.Drawing.Point(12, 78);
			this.lbHandShake.Name = "lbHandShake";
			this.lbHandShake.Size = new System.Drawing.Size(110, 13);
			this.lbHandShake.TabIndex = 8;
			this.lbHandShake.Text = "Handshake";
			// 
			// cbHandShake
			// 
			this.cbHandShake.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbHandShake.SelectionChangeCommitted += new System.EventHandler(this.cbHandShake_SelectionChangeCommitted);
			this.cbHandShake.Location = new System.Drawing.Point(130, 74);
			this.cbHandShake.Name = "cbHandShake";
			this.cbHandShake.Size = new System.Drawing.Size(120, 21);
			this.cbHandShake.TabIndex = 9;
			// 
			// groupSerialPortSetting
			// 
			this.groupSerialPortSetting.Controls.Add(this.lbBaudRate);
			this.groupSerialPortSetting.Controls.Add(this.cbBaudRate);
			this.groupSerialPortSetting.Controls.Add(this.lbParity);
			this.groupSerialPortSetting.Controls.Add(this.cbParity);
			this.groupSerialPortSetting.Controls.Add(this.lbHandShake);
			this.groupSerialPortSetting.Controls.Add(this.cbHandShake);
			this.groupSerialPortSetting.Location = new System.Drawing.Point(240, 120);
			this.groupSerialPortSetting.Name = "groupSerialPortSetting";
			this.groupSerialPortSetting.Size = new System.Drawing.Size(265, 105);
			this.groupSerialPortSetting.TabIndex = 10;
			this.groupSerialPortSetting.TabStop = false;
			this.groupSerialPortSetting.Text = "Serial Port Setting";
			// 
			// lbIPAddr
			// 
			this.lbIPAddr.AutoSize = true;
			this.lbIPAddr.Location = new System.Drawing.Point(12, 24);
			this.lbIPAddr.Name = "lbIPAddr";
			this.lbIPAddr.Size = new System.Drawing.Size(110, 13);
			this.lbIPAddr.TabIndex = 11;
			this.lbIPAddr.Text = "IP Address";
			// 
			// txtIPAddr
			// 
			this.txtIPAddr.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.txtIPAddr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtIPAddr.Location = new System.Drawing.Point(130, 20);
			this.txtIPAddr.Name = "txtIPAddr";
			this.txtIPAddr.Size = new System.Drawing.Size(120, 20);
			this.txtIPAddr.TabIndex = 12;
			this.txtIPAddr.Text = "";
			// 
			// lbPortNo
			// 
			this.lbPortNo.AutoSize = true;
			this.lbPortNo.Location = new System.Drawing.Point(12, 48);
			this.lbPortNo.Name = "lbPortNo";
			this.lbPortNo.Size = new System.Drawing.Size(110, 13);
			this.lbPortNo.TabIndex = 13;
			this.lbPortNo.Text = "Port Number";
			// 
			// txtPortNo
			// 
			this.txtPortNo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.txtPortNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtPortNo.Location = new System.Drawing.Point(130, 44);
			this.txtPortNo.Name = "txtPortNo";
			this.txtPortNo.Size = new System.Drawing.Size(120, 20);
			this.txtPortNo.TabIndex = 14;
			this.txtPortNo.Text = "";
			// 
			// btnUpdate
			// 
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			this.btnUpdate.Location = new System.Drawing.Point(130, 70);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(120, 23);
			this.btnUpdate.TabIndex = 15;
			this.btnUpdate.Text = "&Change";
			// 
			// groupNetworkSetting
			// 
			this.groupNetworkSetting.Controls.Add(this.lbIPAddr);
			this.groupNetworkSetting.Controls.Add(this.txtIPAddr);
			this.groupNetworkSetting.Controls.Add(this.lbPortNo);
			this.groupNetworkSetting.Controls.Add(this.txtPortNo);
			this.groupNetworkSetting.Controls.Add(this.btnUpdate);
			this.groupNetworkSetting.Location = new System.Drawing.Point(240, 230);
			this.groupNetworkSetting.Name = "groupNetworkSetting";
			this.groupNetworkSetting.Size = new System.Drawing.Size(265, 100);
			this.groupNetworkSetting.TabIndex = 16;
			this.groupNetworkSetting.TabStop = false;
			this.groupNetworkSetting.Text = "Network Setting";
			// 
			// lbStatusBackInterval
			// 
			this.lbStatusBackInterval.AutoSize = true;
			this.lbStatusBackInterval.Location = new System.Drawing.Point(12, 24);
			this.lbStatusBackInterval.Name = "lbStatusBackInterval";
			this.lbStatusBackInterval.Size = new System.Drawing.Size(110, 13);
			this.lbStatusBackInterval.TabIndex = 17;
			this.lbStatusBackInterval.Text = "Status Back Interval";
			// 
			// cbStatusBackInterval
			// 
			this.cbStatusBackInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbStatusBackInterval.SelectionChangeCommitted += new System.EventHandler(this.cbStatusBackInterval_SelectionChangeCommitted);
			this.cbStatusBackInterval.Location = new System.Drawing.Point(130, 20);
			this.cbStatusBackInterval.Name = "cbStatusBackInterval";
			this.cbStatusBackInterval.Size = new System.Drawing.Size(80, 21);
			this.cbStatusBackInterval.TabIndex = 18;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(215, 24);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(30, 13);
			this.label8.TabIndex = 19;
			this.label8.Text = "msec";
			// 
			// lbWriteTimeout
			// 
			this.lbWriteTimeout.AutoSize = true;
			this.lbWriteTimeout.Location = new System.Drawing.Point(12, 51);
			this.lbWriteTimeout.Name = "lbWriteTimeout";
			this.lbWriteTimeout.Size = new System.Drawing.Size(110, 13);
			this.lbWriteTimeout.TabIndex = 20;
			this.lbWriteTimeout.Text = "Write Timeout";
			// 
			// cbWriteTimeout
			// 
			this.cbWriteTimeout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbWriteTimeout.SelectionChangeCommitted += new System.EventHandler(this.cbWriteTimeout_SelectionChangeCommitted);
			this.cbWriteTimeout.Location = new System.Drawing.Point(130, 47);
			this.cbWriteTimeout.Name = "cbWriteTimeout";
			this.cbWriteTimeout.Size = new System.Drawing.Size(80, 21);
			this.cbWriteTimeout.TabIndex = 21;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(215, 51);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(30, 13);
			this.label9.TabIndex = 22;
			this.label9.Text = "msec";
			// 
			// lbWriteBuffer
			// 
			this.lbWriteBuffer.AutoSize = true;
			this.lbWriteBuffer.Location = new System.Drawing.Point(12, 78);
			this.lbWriteBuffer.Name = "lbWriteBuffer";
			this.lbWriteBuffer.Size = new System.Drawing.Size(110, 13);
			this.lbWriteBuffer.TabIndex = 23;
			this.lbWriteBuffer.Text = "Write Buffer";
			// 
			// cbWriteBuffer
			// 
			this.cbWriteBuffer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbWriteBuffer.SelectionChangeCommitted += new System.EventHandler(this.cbWriteBuffer_SelectionChangeCommitted);
			this.cbWriteBuffer.Location = new System.Drawing.Point(130, 74);
			this.cbWriteBuffer.Name = "cbWriteBuffer";
			this.cbWriteBuffer.Size = new System.Drawing.Size(80, 21);
			this.cbWriteBuffer.TabIndex = 24;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(215, 78);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(30, 13);
			this.label1.TabIndex = 25;
			this.label1.Text = "bytes";
			// 
			// chkCheckResponse
			// 
			this.chkCheckResponse.Click += new System.EventHandler(this.chkCheckResponse_Click);
			this.chkCheckResponse.Location = new System.Drawing.Point(12, 104);
			this.chkCheckResponse.Name = "chkCheckResponse";
			this.chkCheckResponse.Size = new System.Drawing.Size(240, 17);
			this.chkCheckResponse.TabIndex = 26;
			this.chkCheckResponse.Text = "Dete&ct the completion of printing";
			// 
			// groupTimeAdjustment
			// 
			this.groupTimeAdjustment.Controls.Add(this.lbStatusBackInterval);
			this.groupTimeAdjustment.Controls.Add(this.cbStatusBackInterval);
			this.groupTimeAdjustment.Controls.Add(this.label8);
			this.groupTimeAdjustment.Controls.Add(this.lbWriteTimeout);
			this.groupTimeAdjustment.Controls.Add(this.cbWriteTimeout);
			this.groupTimeAdjustment.Controls.Add(this.label9);
			this.groupTimeAdjustment.Controls.Add(this.lbWriteBuffer);
			this.groupTimeAdjustment.Controls.Add(this.cbWriteBuffer);
			this.groupTimeAdjustment.Controls.Add(this.label1);
			this.groupTimeAdjustment.Controls.Add(this.chkCheckResponse);
			this.groupTimeAdjustment.Location = new System.Drawing.Point(240, 335);
			this.groupTimeAdjustment.Name = "groupTimeAdjustment";
			this.groupTimeAdjustment.Size = new System.Drawing.Size(265, 130);
			this.groupTimeAdjustment.TabIndex = 27;
			this.groupTimeAdjustment.TabStop = false;
			this.groupTimeAdjustment.Text = "I/O Setting";
			// 
			// lbModel
			// 
			this.lbModel.AutoSize = true;
			this.lbModel.Location = new System.Drawing.Point(12, 24);
			this.lbModel.Name = "lbModel";
			this.lbModel.Size = new System.Drawing.Size(110, 13);
			this.lbModel.TabIndex = 28;
			this.lbModel.Text = "Paper Width";
			// 
			// cbModel
			// 
			this.cbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbModel.SelectionChangeCommitted += new System.EventHandler(this.cbModel_SelectionChangeCommitted);
			this.cbModel.Location = new System.Drawing.Point(130, 20);
			this.cbModel.Name = "cbModel";
			this.cbModel.Size = new System.Drawing.Size(80, 21);
			this.cbModel.TabIndex = 29;
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(215, 24);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(30, 13);
			this.label19.TabIndex = 30;
			this.label19.Text = "mm";
			// 
			// lbColumns
			// 
			this.lbColumns.AutoSize = true;
			this.lbColumns.Location = new System.Drawing.Point(12, 51);
			this.lbColumns.Name = "lbColumns";
			this.lbColumns.Size = new System.Drawing.Size(110, 13);
			this.lbColumns.TabIndex = 31;
			this.lbColumns.Text = "Columns";
			// 
			// cbColumns
			// 
			this.cbColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbColumns.SelectionChangeCommitted += new System.EventHandler(this.cbColumns_SelectionChangeCommitted);
			this.cbColumns.Location = new System.Drawing.Point(130, 47);
			this.cbColumns.Name = "cbColumns";
			this.cbColumns.Size = new System.Drawing.Size(80, 21);
			this.cbColumns.TabIndex = 32;
			// 
			// lbLanguageModel
			// 
			this.lbLanguageModel.AutoSize = true;
			this.lbLanguageModel.Location = new System.Drawing.Point(12, 78);
			this.lbLanguageModel.Name = "lbLanguageModel";
			this.lbLanguageModel.Size = new System.Drawing.Size(110, 13);
			this.lbLanguageModel.TabIndex = 33;
			this.lbLanguageModel.Text = "International Char";
			// 
			// cbLanguageModel
			// 
			this.cbLanguageModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLanguageModel.SelectionChangeCommitted += new System.EventHandler(this.cbLanguageModel_SelectionChangeCommitted);
			this.cbLanguageModel.Location = new System.Drawing.Point(130, 74);
			this.cbLanguageModel.Name = "cbLanguageModel";
			this.cbLanguageModel.Size = new System.Drawing.Size(120, 21);
			this.cbLanguageModel.TabIndex = 34;
			// 
			// lbCodeSet
			// 
			this.lbCodeSet.AutoSize = true;
			this.lbCodeSet.Location = new System.Drawing.Point(12, 105);
			this.lbCodeSet.Name = "lbCodeSet";
			this.lbCodeSet.Size = new System.Drawing.Size(110, 13);
			this.lbCodeSet.TabIndex = 35;
			this.lbCodeSet.Text = "Code Page";
			// 
			// cbCodeSet
			// 
			this.cbCodeSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCodeSet.SelectionChangeCommitted += new System.EventHandler(this.cbCodeSet_SelectionChangeCommitted);
			this.cbCodeSet.Location = new System.Drawing.Point(130, 101);
			this.cbCodeSet.Name = "cbCodeSet";
			this.cbCodeSet.Size = new System.Drawing.Size(120, 21);
			this.cbCodeSet.TabIndex = 36;
			// 
			// groupPrinterSetting
			// 
			this.groupPrinterSetting.Controls.Add(this.lbModel);
			this.groupPrinterSetting.Controls.Add(this.cbModel);
			this.groupPrinterSetting.Controls.Add(this.label19);
			this.groupPrinterSetting.Controls.Add(this.lbColumns);
			this.groupPrinterSetting.Controls.Add(this.cbColumns);
			this.groupPrinterSetting.Controls.Add(this.lbLanguageModel);
			this.groupPrinterSetting.Controls.Add(this.cbLanguageModel);
			this.groupPrinterSetting.Controls.Add(this.lbCodeSet);
			this.groupPrinterSetting.Controls.Add(this.cbCodeSet);
			this.groupPrinterSetting.Location = new System.Drawing.Point(515, 60);
			this.groupPrinterSetting.Name = "groupPrinterSetting";
			this.groupPrinterSetting.Size = new System.Drawing.Size(265, 135);
			this.groupPrinterSetting.TabIndex = 37;
			this.groupPrinterSetting.TabStop = false;
			this.groupPrinterSetting.Text = "Printer Setting";
			// 
			// chkMapResolution
			// 
			this.chkMapResolution.Click += new System.EventHandler(this.chkMapResolution_Click);
			this.chkMapResolution.Location = new System.Drawing.Point(12, 20);
			this.chkMapResolution.Name = "chkMapResolution";
			this.chkMapResolution.Size = new System.Drawing.Size(245, 17);
			this.chkMapResolution.TabIndex = 38;
			this.chkMapResolution.Text = "&Map Image with BMP File Resolution";
			// 
			// rdRasterImage
			// 
			this.rdRasterImage.Click += new System.EventHandler(this.rdRasterImage_Click);
			this.rdRasterImage.Location = new System.Drawing.Point(12, 20);
			this.rdRasterImage.Name = "rdRasterImage";
			this.rdRasterImage.Size = new System.Drawing.Size(200, 17);
			this.rdRasterImage.TabIndex = 39;
			this.rdRasterImage.Text = "&Raster Bit Image";
			// 
			// rdNVram
			// 
			this.rdNVram.Click += new System.EventHandler(this.rdNVram_Click);
			this.rdNVram.Location = new System.Drawing.Point(12, 42);
			this.rdNVram.Name = "rdNVram";
			this.rdNVram.Size = new System.Drawing.Size(200, 17);
			this.rdNVram.TabIndex = 40;
			this.rdNVram.Text = "N&V Bit Image";
			// 
			// groupSetBitmapMode
			// 
			this.groupSetBitmapMode.Controls.Add(this.rdRasterImage);
			this.groupSetBitmapMode.Controls.Add(this.rdNVram);
			this.groupSetBitmapMode.Location = new System.Drawing.Point(12, 42);
			this.groupSetBitmapMode.Name = "groupSetBitmapMode";
			this.groupSetBitmapMode.Size = new System.Drawing.Size(240, 68);
			this.groupSetBitmapMode.TabIndex = 41;
			this.groupSetBitmapMode.TabStop = false;
			this.groupSetBitmapMode.Text = "SetBitmap Mode";
			// 
			// groupBitmapSetting
			// 
			this.groupBitmapSetting.Controls.Add(this.chkMapResolution);
			this.groupBitmapSetting.Controls.Add(this.groupSetBitmapMode);
			this.groupBitmapSetting.Location = new System.Drawing.Point(515, 200);
			this.groupBitmapSetting.Name = "groupBitmapSetting";
			this.groupBitmapSetting.Size = new System.Drawing.Size(265, 120);
			this.groupBitmapSetting.TabIndex = 42;
			this.groupBitmapSetting.TabStop = false;
			this.groupBitmapSetting.Text = "Bitmap Setting";
			// 
			// lbSignalTime
			// 
			this.lbSignalTime.AutoSize = true;
			this.lbSignalTime.Location = new System.Drawing.Point(12, 24);
			this.lbSignalTime.Name = "lbSignalTime";
			this.lbSignalTime.Size = new System.Drawing.Size(110, 13);
			this.lbSignalTime.TabIndex = 43;
			this.lbSignalTime.Text = "Signal Length";
			// 
			// cbSignalTime
			// 
			this.cbSignalTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSignalTime.SelectionChangeCommitted += new System.EventHandler(this.cbSignalTime_SelectionChangeCommitted);
			this.cbSignalTime.Location = new System.Drawing.Point(130, 20);
			this.cbSignalTime.Name = "cbSignalTime";
			this.cbSignalTime.Size = new System.Drawing.Size(50, 21);
			this.cbSignalTime.TabIndex = 44;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(185, 24);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(75, 13);
			this.label18.TabIndex = 45;
			this.label18.Text = "(x 100) msec";
			// 
			// chkPin3
			// 
			this.chkPin3.Click += new System.EventHandler(this.chkPin3_Click);
			this.chkPin3.Location = new System.Drawing.Point(12, 20);
			this.chkPin3.Name = "chkPin3";
			this.chkPin3.Size = new System.Drawing.Size(200, 17);
			this.chkPin3.TabIndex = 46;
			this.chkPin3.Text = "Pin&3 Connected";
			// 
			// rdHighPin
			// 
			this.rdHighPin.Click += new System.EventHandler(this.rdHighPin_Click);
			this.rdHighPin.Location = new System.Drawing.Point(12, 20);
			this.rdHighPin.Name = "rdHighPin";
			this.rdHighPin.Size = new System.Drawing.Size(80, 17);
			this.rdHighPin.TabIndex = 47;
			this.rdHighPin.Text = "&High";
			// 
			// rdLowPin
			// 
			this.rdLowPin.Click += new System.EventHandler(this.rdLowPin_Click);
			this.rdLowPin.Location = new System.Drawing.Point(100, 20);
			this.rdLowPin.Name = "rdLowPin";
			this.rdLowPin.Size = new System.Drawing.Size(80, 17);
			this.rdLowPin.TabIndex = 48;
			this.rdLowPin.Text = "&Low";
			// 
			// groupPin3StatusofDrawerOpend
			// 
			this.groupPin3StatusofDrawerOpend.Controls.Add(this.rdHighPin);
			this.groupPin3StatusofDrawerOpend.Controls.Add(this.rdLowPin);
			this.groupPin3StatusofDrawerOpend.Location = new System.Drawing.Point(12, 42);
			this.groupPin3StatusofDrawerOpend.Name = "groupPin3StatusofDrawerOpend";
			this.groupPin3StatusofDrawerOpend.Size = new System.Drawing.Size(215, 45);
			this.groupPin3StatusofDrawerOpend.TabIndex = 49;
			this.groupPin3StatusofDrawerOpend.TabStop = false;
			this.groupPin3StatusofDrawerOpend.Text = "Pin3 Status of Drawer Opened";
			// 
			// groupDrawerStatus
			// 
			this.groupDrawerStatus.Controls.Add(this.chkPin3);
			this.groupDrawerStatus.Controls.Add(this.groupPin3StatusofDrawerOpend);
			this.groupDrawerStatus.Location = new System.Drawing.Point(12, 48);
			this.groupDrawerStatus.Name = "groupDrawerStatus";
			this.groupDrawerStatus.Size = new System.Drawing.Size(240, 95);
			this.groupDrawerStatus.TabIndex = 50;
			this.groupDrawerStatus.TabStop = false;
			this.groupDrawerStatus.Text = "Drawer Status";
			// 
			// groupCashDrawerSetting
			// 
			this.groupCashDrawerSetting.Controls.Add(this.lbSignalTime);
			this.groupCashDrawerSetting.Controls.Add(this.cbSignalTime);
			this.groupCashDrawerSetting.Controls.Add(this.label18);
			this.groupCashDrawerSetting.Controls.Add(this.groupDrawerStatus);
			this.groupCashDrawerSetting.Location = new System.Drawing.Point(515, 325);
			this.groupCashDrawerSetting.Name = "groupCashDrawerSetting";
			this.groupCashDrawerSetting.Size = new System.Drawing.Size(265, 150);
			this.groupCashDrawerSetting.TabIndex = 51;
			this.groupCashDrawerSetting.TabStop = false;
			this.groupCashDrawerSetting.Text = "Cash Drawer Setting";
			// 
			// btnCancel
			// 
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnCancel.Location = new System.Drawing.Point(705, 480);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 52;
			this.btnCancel.Text = "&Close";
			// 
			// ConfigurationUtility
			// 
			this.ClientSize = new System.Drawing.Size(790, 560);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupCashDrawerSetting);
			this.Controls.Add(this.groupBitmapSetting);
			this.Controls.Add(this.groupPrinterSetting);
			this.Controls.Add(this.groupTimeAdjustment);
			this.Controls.Add(this.groupNetworkSetting);
			this.Controls.Add(this.groupSerialPortSetting);
			this.Controls.Add(this.groupInterfaceSetting);
			this.Controls.Add(this.tree);
			this.Controls.Add(this.LeftToolStripPanel);
			this.Controls.Add(this.RightToolStripPanel);
			this.Controls.Add(this.BottomToolStripPanel);
			this.Controls.Add(this.TopToolStripPanel);
			this.Controls.Add(this.menuStrip1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MainMenuStrip = this.menuStrip1;
			this.MaximizeBox = false;
			this.Name = "ConfigurationUtility";
			this.Text = "POS for .NET Configuration Utility";
			this.Load += new System.EventHandler(this.ConfigurationUtility_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigurationUtility_FormClosing);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.toolMenuStrip.ResumeLayout(false);
			this.toolMenuStrip.PerformLayout();
			this.treeContextMenu.ResumeLayout(false);
			this.treeContextMenu.PerformLayout();
			this.BottomToolStripPanel.ResumeLayout(false);
			this.BottomToolStripPanel.PerformLayout();
			this.TopToolStripPanel.ResumeLayout(false);
			this.TopToolStripPanel.PerformLayout();
			this.RightToolStripPanel.ResumeLayout(false);
			this.RightToolStripPanel.PerformLayout();
			this.LeftToolStripPanel.ResumeLayout(false);
			this.LeftToolStripPanel.PerformLayout();
			this.groupInterfaceSetting.ResumeLayout(false);
			this.groupInterfaceSetting.PerformLayout();
			this.groupTimeAdjustment.ResumeLayout(false);
			this.groupTimeAdjustment.PerformLayout();
			this.groupSerialPortSetting.ResumeLayout(false);
			this.groupSerialPortSetting.PerformLayout();
			this.groupPrinterSetting.ResumeLayout(false);
			this.groupPrinterSetting.PerformLayout();
			this.groupBitmapSetting.ResumeLayout(false);
			this.groupBitmapSetting.PerformLayout();
			this.groupSetBitmapMode.ResumeLayout(false);
			this.groupSetBitmapMode.PerformLayout();
			this.groupCashDrawerSetting.ResumeLayout(false);
			this.groupCashDrawerSetting.PerformLayout();
			this.groupDrawerStatus.ResumeLayout(false);
			this.groupDrawerStatus.PerformLayout();
			this.groupPin3StatusofDrawerOpend.ResumeLayout(false);
			this.groupPin3StatusofDrawerOpend.PerformLayout();
			this.groupNetworkSetting.ResumeLayout(false);
			this.groupNetworkSetting.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
