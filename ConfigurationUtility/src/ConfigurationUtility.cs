/*
 * Runs the main window of a Windows Forms tool for configuring POS printers and cash drawers. The
 * constructor edits the window's system menu through Win32 calls, adds an About entry through the
 * contextMenu helper, keeps the first command-line argument, and tries to load an optional
 * health-check library by reflection. WndProc lets that helper see each window message before the
 * base form does. The Load handler localizes the text for Japanese users and reads the XML
 * configuration and device list. It sorts the device lists, copies them into the second set of
 * "forSave" objects, and then fills the tree.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ShowCommands = ConfigurationUtility.NetworkSettings.ShowCommands;

namespace ConfigurationUtility
{
	/// <summary>
	/// ConfigurationUtility form
	/// </summary>
	public partial class ConfigurationUtility : System.Windows.Forms.Form
	{
		private const int PORT          = 100001;
		private const int BAUDRATE      = 100002;
		private const int PARITY        = 100003;
		private const int HANDSHAKE     = 100004;

		private const int WRITETIMEOUT          = 100006;
		private const int STATUSBACKINTERVAL    = 100007;

		private const int IP_ADDR               = 100008;
		private const int PORTNO                = 100009;

        private const int WRITEBUFFER = 100010;

		/// <summary>
		/// Public selection fields, null until other code of the form assigns them.
		/// </summary>
		public PrinterData SelectedPrinter      = null;
		public DrawerData SelectedDrawer        = null;
		public AboutBox aboutBox                = null;

		/// <summary>
		/// These three objects are created in the Load handler, not the constructor, so they are
		/// null until Load has run.
		/// </summary>
		public POSDeviceList POSDevice          = null;
		public ReadXml Rdxml                    = null;
		public DataSet DtXml                    = null;

		private string          OldIP_Addr;
		private string          OldPort;

		/// <summary>
		/// Created empty in Load, alongside the other working collections.
		/// </summary>
		private List<string>    PrinterListOrder;
        private List<string>    DrawerListOrder;

		/// <summary>
		/// Caption for the About entry on the system menu: the designer's menu text, or the
		/// Japanese resource when the user language is Japanese.
		/// </summary>
		private string          WindowMenuAboutString;
		private ContextMenu     contextMenu = null;

		private bool            IsMouseDown = false;
		/// <summary>
		/// Second copies filled in Load from the same sources as POSDevice and DtXml, but held as
		/// separate objects.
		/// </summary>
		private POSDeviceList   POSDeviceforSave = null;
		private DataSet         DtXmlforSave = null;

		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileFToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitEToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deviceDToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addPrinterAToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addCashDrawerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingPrintServerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingOptionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutConfigrationUtilityToolStripMenuItem;
		private System.Windows.Forms.TreeView tree;
		private System.Windows.Forms.GroupBox groupInterfaceSetting;
		private System.Windows.Forms.GroupBox groupTimeAdjustment;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox cbWriteTimeout;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ComboBox cbStatusBackInterval;
		private System.Windows.Forms.Label lbWriteTimeout;
		private System.Windows.Forms.Label lbStatusBackInterval;
		private System.Windows.Forms.GroupBox groupSerialPortSetting;
		private System.Windows.Forms.ComboBox cbHandShake;
		private System.Windows.Forms.ComboBox cbParity;
		private System.Windows.Forms.ComboBox cbBaudRate;
		private System.Windows.Forms.Label lbHandShake;
		private System.Windows.Forms.Label lbParity;
		private System.Windows.Forms.Label lbBaudRate;
		private System.Windows.Forms.ComboBox cbPort;
		private System.Windows.Forms.Label lbPort;
		private System.Windows.Forms.GroupBox groupPrinterSetting;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.ComboBox cbCodeSet;
		private System.Windows.Forms.ComboBox cbLanguageModel;
		private System.Windows.Forms.ComboBox cbColumns;
		private System.Windows.Forms.ComboBox cbModel;
		private System.Windows.Forms.Label lbCodeSet;
		private System.Windows.Forms.Label lbLanguageModel;
		private System.Windows.Forms.Label lbColumns;
		private System.Windows.Forms.Label lbModel;
		private System.Windows.Forms.GroupBox groupBitmapSetting;
		private System.Windows.Forms.CheckBox chkMapResolution;
		private System.Windows.Forms.GroupBox groupSetBitmapMode;
		private System.Windows.Forms.RadioButton rdRasterImage;
		private System.Windows.Forms.RadioButton rdNVram;
		private System.Windows.Forms.GroupBox groupCashDrawerSetting;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.ComboBox cbSignalTime;
		private System.Windows.Forms.Label lbSignalTime;
		private System.Windows.Forms.GroupBox groupDrawerStatus;
		private System.Windows.Forms.CheckBox chkPin3;
		private System.Windows.Forms.GroupBox groupPin3StatusofDrawerOpend;
		private System.Windows.Forms.RadioButton rdLowPin;
		private System.Windows.Forms.RadioButton rdHighPin;
		private System.Windows.Forms.GroupBox groupNetworkSetting;
		private System.Windows.Forms.Label txtPortNo;
		private System.Windows.Forms.Label txtIPAddr;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Label lbPortNo;
		private System.Windows.Forms.Label lbIPAddr;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ToolStripMenuItem settingLogsToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip treeContextMenu;
		private System.Windows.Forms.ToolStripMenuItem addNewPrinterContextMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addCashDrawerContextMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem restoreToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem modifyDeviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem modifyDeviceContextMenuItem;
		private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
		private System.Windows.Forms.ToolStripPanel TopToolStripPanel;
		private System.Windows.Forms.ToolStripPanel RightToolStripPanel;
		private System.Windows.Forms.ToolStripPanel LeftToolStripPanel;
		private System.Windows.Forms.ToolStripButton toolStripButtonSave;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddNewPrinter;
		private System.Windows.Forms.ToolStripButton toolStripButtonModify;
		private System.Windows.Forms.ToolStrip toolMenuStrip;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddNewCashDrawer;
		private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem deleteContextMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem testPrinterToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem testDrawerToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem testPrinterContextMenuItem;
		private System.Windows.Forms.ToolStripMenuItem testDrawerContextMenuItem;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbWriteBuffer;
		private System.Windows.Forms.Label lbWriteBuffer;
		private System.Windows.Forms.CheckBox chkCheckResponse;

		/// <summary>
		/// Stays empty when the program starts with no arguments; Load compares it with "1" to
		/// decide whether the log-settings menu is shown.
		/// </summary>
		private string CommandArg = "";
		/// <summary>
		/// Reflection handles for the optional health-check library; each stays null if loading or
		/// lookup fails in the constructor.
		/// </summary>
		private Assembly MyCheckHealthLibrary = null;
		private Type MyCheckHealthType = null;
		private object MyCheckHealthObj = null;
		private MethodInfo MethodPrinterTest = null;
		private MethodInfo MethodDrawerTest = null;
		private System.ComponentModel.IContainer components = null;

		#region "Load DLL"

		/// <summary>
		/// Returns the user's default language ID; the constructor and Load compare it with 0x0411
		/// (Japanese) to pick resource strings.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLangID")]
		public static extern int GetUserDefaultLangID();

		[DllImport("kernel32.dll", EntryPoint = "GetOEMCP")]               
		public static extern UInt32 GetOEMCP();

		/// <summary>
		/// Reads one key from an INI-format file into lpReturnedString, writing at most nSize
		/// characters, and returns how many were copied.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
		public static extern UInt32 GetPrivateProfileString(string lpAppName, 
			string lpKeyName, string lpDefault, StringBuilder lpReturnedString, 
			UInt32 nSize, string lpFileName);

		#region "SysMenu"
		/// <summary>
		/// Standard Win32 system-menu command IDs; RemoveMenu uses them below to pick items by
		/// command rather than by position.
		/// </summary>
		public const int SC_MINIMIZE = 0xF020;
		public const int SC_MAXIMIZE = 0xF030;
		public const int SC_MOVE     = 0xF010;
		public const int SC_SIZE     = 0xF000;
		public const int SC_CLOSE    = 0xF060;
		public const int SC_SEPARATOR = 0xF01F;
		public const int SC_RESTORE = 0xF120;

		/// <summary>
		/// With this flag RemoveMenu reads uPosition as a command ID such as SC_MAXIMIZE, not as a
		/// zero-based index.
		/// </summary>
		public const int MF_BYCOMMAND = 0x00000000;

		/// <summary>
		/// With bRevert false this returns a handle to the window's own copy of the system menu,
		/// which can then be changed without affecting other windows.
		/// </summary>
		[DllImport("User32.DLL",
			 CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("User32.DLL",
			 CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern bool RemoveMenu(IntPtr hMenu, UInt32 uPosition,
									 UInt32 uFlags);
		[DllImport("User32.DLL",
			 CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern int GetMenuItemCount(IntPtr hMenu);
		#endregion

		/// <summary>
		/// By the ShellExecute contract, a return value of 32 or less means failure; btnIPSet_Click
		/// relies on this.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "ShellExecute")]
		static extern IntPtr ShellExecute(
			IntPtr hwnd,
			string lpOperation,
			string lpFile,
			string lpParameters,
			string lpDirectory,
			ShowCommands nShowCmd);

		#endregion

		/// <summary>
		/// Builds the designer controls, changes the system menu, stores the first argument and
		/// attempts the health-check library load; data loading is left to the Load handler.
		/// </summary>
		public ConfigurationUtility(string[] args)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must be created before this.Handle is read below: reading Handle creates the window,
			// and from then on WndProc calls contextMenu for each message.
			contextMenu = new ContextMenu(this);
			WindowMenuAboutString = aboutConfigrationUtilityToolStripMenuItem.Text;

			// Swaps in the Japanese caption before it is copied into WindowMenuAboutText and
			// handed to the system menu.
			int Lang = GetUserDefaultLangID();
			if (Lang ==  0x0411)
			{
				WindowMenuAboutString = Japanese.ConfigurationUtility_aboutConfigrationUtilityToolStripMenuItem;
			}

			string WindowMenuAboutText = WindowMenuAboutString;
			StartPosition = FormStartPosition.CenterScreen;

			// Get a handle to the system menu and it's menu item count
			//
			IntPtr hSysMenu = GetSystemMenu(this.Handle, false);

			// The count is read before any removal, so cnt - 2 refers to the second-to-last item
			// of the unchanged menu.
			int cnt = GetMenuItemCount(hSysMenu);
			// Remove unnecessary menu items.
			RemoveMenu(hSysMenu, (uint)(cnt - 2), 0x1400);
			// These two removals are by command ID, so the earlier position-based removal does not
			// change which items they hit; running them first would shift the item that cnt - 2
			// points to.
			RemoveMenu(hSysMenu, SC_MAXIMIZE, MF_BYCOMMAND);
			RemoveMenu(hSysMenu, SC_SIZE, MF_BYCOMMAND);
			// Add a separator and the About command to the end of the system menu.
			contextMenu.AddSeparator();
			// Adds the About entry under ID 500 with the same handler as the Help menu's About
			// item; clicks reach it through contextMenu.WindowMenuProc in WndProc.
			contextMenu.Add(WindowMenuAboutText, 500, new EventHandler(this.aboutConfigrationUtilityToolStripMenuItem_Click));
			// Only the first argument is kept; any others are ignored.
			if (args.Length > 0)
			{
				CommandArg = args[0];
			}

			IsMouseDown = false;

            // A professional renderer with square edges, used only by toolMenuStrip; visual styles
            // are switched off for every ToolStrip in the application.
            ToolStripProfessionalRenderer renderer = new ToolStripProfessionalRenderer();
            renderer.RoundedEdges = false;
            this.toolMenuStrip.Renderer = renderer;
            ToolStripManager.VisualStylesEnabled = false;

            // The health-check library is optional. If it fails to load, or the type or methods
            // are not found, the exception is swallowed and MyCheckHealthObj, MethodPrinterTest and
            // MethodDrawerTest stay null. Any code that invokes them has to allow for null.
            try
            {
                // LoadFrom is given a full path in the executable's folder, so the current
                // working directory plays no part.
                MyCheckHealthLibrary = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlmeLin.dll"));
                // GetType with a name only returns null when the type is absent, so the null check
                // below is what skips the instance and method lookups.
                MyCheckHealthType = MyCheckHealthLibrary.GetType("AlmeLin.ELNELORCheckHealth");

                if (null != MyCheckHealthType)
                {
                    // Needs a public parameterless constructor; anything else throws, and the
                    // empty catch then leaves the object and both MethodInfo fields null.
                    MyCheckHealthObj = System.Activator.CreateInstance(MyCheckHealthType);
                    // GetMethod returns null when no public method has that name and throws when
                    // the name is overloaded; both cases leave the test methods unusable.
                    MethodPrinterTest = MyCheckHealthType.GetMethod("TestPrinter");
                    MethodDrawerTest = MyCheckHealthType.GetMethod("TestDrawer");
                }
            }
            catch
            {
            }
		}

		/// <summary>
		/// Empty finalizer; it adds no cleanup of its own.
		/// </summary>
		~ConfigurationUtility()
		{
		}

		/// <summary>
		/// Messages the contextMenu helper reports as handled (true) never reach base.WndProc; all
		/// others get the normal form handling.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
		    if(!contextMenu.WindowMenuProc(ref m))
		    {
		        base.WndProc(ref m);
		    }
		}

		/// <summary>
		/// Form call of event processing
		/// </summary>
		private void ConfigurationUtility_Load(object sender, System.EventArgs e)
		{
			PrinterData PrinterDt = new PrinterData();
			DrawerData DrawerDt = null;
			// The whole block below replaces designer text with Japanese resources only for
			// language ID 0x0411; other users keep the designer strings.
			int Lang = GetUserDefaultLangID();
			if (Lang == 0x0411)
			{
				this.fileFToolStripMenuItem.Text = Japanese.ConfigurationUtility_fileFToolStripMenuItem;
				this.exitEToolStripMenuItem.Text = Japanese.ConfigurationUtility_exitEToolStripMenuItem;

				this.deviceDToolStripMenuItem.Text = Japanese.ConfigurationUtility_deviceDToolStripMenuItem;
				this.addPrinterAToolStripMenuItem.Text = Japanese.ConfigurationUtility_addPrinterAToolStripMenuItem;
				// Context-menu items reuse the resource string of the matching main-menu item, so
				// the two always read the same.
				this.addNewPrinterContextMenuItem.Text = Japanese.ConfigurationUtility_addPrinterAToolStripMenuItem;
				this.addCashDrawerToolStripMenuItem.Text = Japanese.ConfigurationUtility_addCashDrawerToolStripMenuItem;
				this.addCashDrawerContextMenuItem.Text = Japanese.ConfigurationUtility_addCashDrawerToolStripMenuItem;

				this.toolToolStripMenuItem.Text = Japanese.ConfigurationUtility_toolToolStripMenuItem;
				this.settingPrintServerToolStripMenuItem.Text = Japanese.ConfigurationUtility_settingPrintServerToolStripMenuItem;
				this.settingOptionToolStripMenuItem.Text = Japanese.ConfigurationUtility_settingOptionToolStripMenuItem;
				this.settingLogsToolStripMenuItem.Text = Japanese.ConfiguraitonUtility_settingLogsToolStripMenuItem;

				this.helpToolStripMenuItem.Text = Japanese.ConfigurationUtility_helpToolStripMenuItem;
				this.aboutConfigrationUtilityToolStripMenuItem.Text = Japanese.ConfigurationUtility_aboutConfigrationUtilityToolStripMenuItem;

				// tab setting
				this.groupInterfaceSetting.Text = Japanese.ConfigurationUtility_groupInterface;
				this.lbPort.Text = Japanese.ConfigurationUtility_lbPort;

				this.groupSerialPortSetting.Text = Japanese.ConfigurationUtility_groupSerialPortSetting;
				this.lbBaudRate.Text = Japanese.Common_lbBaudRate;
				this.lbParity.Text = Japanese.Common_lbParity;
				this.lbHandShake.Text = Japanese.Common_lbHandShake;

				this.groupTimeAdjustment.Text = Japanese.ConfigurationUtility_groupTimeAdjustment;
				this.lbStatusBackInterval.Text = Japanese.Common_lbStatusBackInterval;
				this.lbWriteTimeout.Text = Japanese.Common_lbWriteTimeout;
                this.lbWriteBuffer.Text = Japanese.Common_lbWriteBuffer;
                this.chkCheckResponse.Text = Japanese.Common_chkCheckResponse;

				this.groupBitmapSetting.Text = Japanese.ConfigurationUtility_groupBitmapSetting;
                this.chkMapResolution.Text = Japanese.Common_chkMapResolution;
				this.groupSetBitmapMode.Text = Japanese.Common_groupSetBitmapMode;
				this.rdNVram.Text = Japanese.Common_rdNVram;
				this.rdRasterImage.Text = Japanese.Common_rdRasterImage;

				this.groupPrinterSetting.Text = Japanese.ConfigurationUtility_groupPrinterSetting;
				this.lbModel.Text = Japanese.ConfigurationUtility_lbModel;
				this.lbColumns.Text = Japanese.ConfigurationUtility_lbColumns;
				this.lbLanguageModel.Text = Japanese.Common_lbLanguageModel;
				this.lbCodeSet.Text = Japanese.Common_lbCodeSet;

				this.groupCashDrawerSetting.Text = Japanese.ConfigurationUtility_groupCashDrawerSetting;
				this.lbSignalTime.Text = Japanese.Common_lbSignalTime;
				this.groupDrawerStatus.Text = Japanese.ConfigurationUtility_groupDrawerStatus;
				this.chkPin3.Text = Japanese.Common_chkPin3;
				this.groupPin3StatusofDrawerOpend.Text = Japanese.ConfigurationUtility_groupPin3StatusofDrawerOpend;

				this.groupNetworkSetting.Text = Japanese.ConfigurationUtility_groupNetworkSetting;
				this.lbIPAddr.Text = Japanese.ConfigurationUtility_lbIPAddr;
				this.lbPortNo.Text = Japanese.ConfigurationUtility_lbPortNo;
				this.btnUpdate.Text = Japanese.ConfigurationUtility_btnUpdate;

				this.deleteToolStripMenuItem.Text = Japanese.ConfigurationUtility_deleteToolStripMenuItem;
				this.deleteContextMenuItem.Text = Japanese.ConfigurationUtility_deleteToolStripMenuItem;
				this.modifyDeviceToolStripMenuItem.Text = Japanese.ConfigurationUtility_modifyDeviceToolStripMenuItem;
				this.modifyDeviceContextMenuItem.Text = Japanese.ConfigurationUtility_modifyDeviceToolStripMenuItem;
				this.deleteAllToolStripMenuItem.Text = Japanese.ConfigurationUtility_deleteAllToolStripMenuItem;
				this.saveToolStripMenuItem.Text = Japanese.ConfigurationUtility_saveToolStripMenuItem;
				this.restoreToolStripMenuItem.Text = Japanese.ConfigurationUtility_restoreToolStripMenuItem;

				// Toolbar buttons get tooltips rather than Text, so only their ToolTipText is
				// replaced.
				this.toolStripButtonSave.ToolTipText = Japanese.ConfigurationUtility_toolStripButtonSave;
				this.toolStripButtonAddNewPrinter.ToolTipText = Japanese.ConfigurationUtility_toolStripButtonAddNewPrinter;
				this.toolStripButtonAddNewCashDrawer.ToolTipText = Japanese.ConfigurationUtility_toolStripButtonAddNewCashDrawer;
				this.toolStripButtonModify.ToolTipText = Japanese.ConfigurationUtility_toolStripButtonModify;
				this.toolStripButtonDelete.ToolTipText = Japanese.ConfigurationUtility_toolStripButtonDelete;
				this.testPrinterToolStripMenuItem.Text = Japanese.ConfigurationUtility_toolStripButtonTestPrinter;
				this.testPrinterContextMenuItem.Text = Japanese.ConfigurationUtility_toolStripButtonTestPrinter;
				this.testDrawerToolStripMenuItem.Text = Japanese.ConfigurationUtility_toolStripButtonTestDrawer;
				this.testDrawerContextMenuItem.Text = Japanese.ConfigurationUtility_toolStripButtonTestDrawer;
			}

			// When is a modification start due to  input command on C# console, 
			// Menu of the log setting is displayed.
			settingLogsToolStripMenuItem.Visible = false;
			// The match is exact: only the argument "1" shows the log-settings menu, and any other
			// value leaves it hidden.
			if (CommandArg == "1")
			{
				settingLogsToolStripMenuItem.Visible = true;
			}

			// Every working collection is allocated here, so Load must run before any code that
			// reads these fields.
			Rdxml = new ReadXml();
			DtXml = new DataSet();
			POSDevice = new POSDeviceList();
			POSDeviceforSave = new POSDeviceList();
			PrinterListOrder = new List<string>();
            DrawerListOrder = new List<string>();



			// The same file path is parsed twice, giving DtXml and DtXmlforSave as two separate
			// DataSet objects with the same starting content.
			string filePath = Rdxml.ReadRegistryKey();
			DtXml = Rdxml.ReadXmlToDataSet(filePath);
			DtXmlforSave = Rdxml.ReadXmlToDataSet(filePath);

			// A status of 0 disposes the form from inside its own Load handler and stops, so no
			// tree or copies are built.
			UInt32 stat = POSDevice.LoadPOSDeviceList();
			if (0 == stat)
			{
				Dispose();
				return;
			}

			// No Data Check
			if (DtXml.Tables["ServiceObject"].Rows[0]["Name"].ToString() == "")
			{
				// An empty Name in the first ServiceObject row counts as "no devices". The method
				// returns before sorting and copying, so the forSave lists stay as constructed and
				// LoadProperties and RefreshTree do not run. The check assumes the table exists
				// and has at least one row.
				tree.ExpandAll();
				this.saveToolStripMenuItem.Enabled = false;
				this.restoreToolStripMenuItem.Enabled = false;
				this.toolStripButtonSave.Enabled = false;
				return;
			}

			// -----Copy----
			IEnumerator emd = null;
			IEnumerator eme = null;
			TreeNode newNode = null;
			PrinterData pd = null;
			DrawerData dd = null;
			List<string> LogList = new List<string>();
			// -------------
			POSDevice.DeviceList.Sort(compareListData);
			POSDevice.DrawerList.Sort(compareListData);
			// The copies are taken after sorting, so POSDeviceforSave starts in the same order as
			// POSDevice.
			POSDeviceforSave.PortList = GetCopy(POSDevice.PortList);
			POSDeviceforSave.DeviceList = GetCopy(POSDevice.DeviceList);
			POSDeviceforSave.DrawerList = GetCopy(POSDevice.DrawerList);
			// Per-model printer counts are carried over only for these eight model names; a model
			// not named here is not copied.
			POSDeviceforSave.SetPrinterNum("CT-S310", POSDevice.GetPrinterNum("CT-S310"));
			POSDeviceforSave.SetPrinterNum("CT-S310II", POSDevice.GetPrinterNum("CT-S310II"));
			POSDeviceforSave.SetPrinterNum("CT-S401", POSDevice.GetPrinterNum("CT-S401"));
			POSDeviceforSave.SetPrinterNum("CT-S601", POSDevice.GetPrinterNum("CT-S601"));
			POSDeviceforSave.SetPrinterNum("CT-S651", POSDevice.GetPrinterNum("CT-S651"));
			POSDeviceforSave.SetPrinterNum("CT-S801", POSDevice.GetPrinterNum("CT-S801"));
			POSDeviceforSave.SetPrinterNum("CT-S851", POSDevice.GetPrinterNum("CT-S851"));
			POSDeviceforSave.SetPrinterNum("CT-S2000", POSDevice.GetPrinterNum("CT-S2000"));

			// Save and Restore start disabled after a load.
			this.saveToolStripMenuItem.Enabled = false;
			this.restoreToolStripMenuItem.Enabled = false;
			this.toolStripButtonSave.Enabled = false;
			// Properties are loaded before the nodes are cleared and the tree is rebuilt by
			// RefreshTree.
			LoadProperties();			            // Register to TreeView
			tree.Nodes.Clear();         // Clear all registration Nodes of TreeView.
			RefreshTree();
		}

		/// <summary>
		/// Orders printers by ServiceObjectName; on a tie it compares the last entry of each
		/// LogicalPrinter list instead. Example: both named "X", with logical lists ["A","P2"] and
		/// ["P1"], compares "P2" with "P1" and returns a positive value, so the second printer
		/// sorts first. A printer with an empty list keeps its ServiceObjectName in the comparison.
		/// </summary>
		private static int compareListData(PrinterData printer1, PrinterData printer2)
		{
			string a = null;
			string b = null;
			a = printer1.ServiceObjectName;
			b = printer2.ServiceObjectName;
            if (a == b)
            {
                if (printer1.LogicalPrinter.Count > 0)
                {
                    a = printer1.LogicalPrinter[printer1.LogicalPrinter.Count - 1];
                }
                if (printer2.LogicalPrinter.Count > 0)
                {
                    b = printer2.LogicalPrinter[printer2.LogicalPrinter.Count - 1];
                }
            }
			// String.Compare is culture-sensitive and places null before any non-null string.
			return String.Compare(a, b);
		}

		/// <summary>
		/// Same ordering as the printer overload, using ServiceObjectName and then the last
		/// LogicalDrawer entry to break ties.
		/// </summary>
		private static int compareListData(DrawerData drawer1, DrawerData drawer2)
		{
			string a = null;
			string b = null;
			a = drawer1.ServiceObjectName;
			b = drawer2.ServiceObjectName;
            if (a == b)
            {
                if (drawer1.LogicalDrawer.Count > 0)
                {
                    a = drawer1.LogicalDrawer[drawer1.LogicalDrawer.Count - 1];
                }
                if (drawer2.LogicalDrawer.Count > 0)
                {
                    b = drawer2.LogicalDrawer[drawer2.LogicalDrawer.Count - 1];
                }
            }
            return String.Compare(a, b);
		}

		/// <summary>
		/// Gets the tool's executable path from PrinterData and starts it with the "open" verb; a
		/// failure to start shows a message and does not throw.
		/// </summary>
		private void btnIPSet_Click(object sender, System.EventArgs e)
		{
			PrinterData PrinterDt = new PrinterData();
			string ToolName;
			IntPtr ret;

			ToolName = PrinterDt.ReadConfToolExe();

			ret = ShellExecute((IntPtr)0, "open", ToolName, null, null, ShowCommands.SW_SHOW);
			// Both sides are cast to long so the IntPtr result can be compared with 32; any value
			// of 32 or less is a ShellExecute error code.
			if ((long)ret < (long)32)
			{
				MessageBox.Show("IP Setting Tool doesn't existed!!\r\n", 
								"ConfigurationUtility", MessageBoxButtons.OK);
			}
		}
    }
}
