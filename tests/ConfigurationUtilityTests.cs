/*
 * Tests the ConfigurationUtility main form against a pos.xml holding one printer and its drawer.
 * The constructor writes that XML, points the registry at it and saves the tool-path registry
 * value; Dispose puts both values back. Each test builds the form inside RunUi, so the form and
 * every polling timer share one STA thread. Modal dialogs are handled by OnDialog or Answer, which
 * must be armed before the click that opens the dialog. Results are checked in three places: the
 * form's tree and controls, its POSDevice model, its DtXml tables, and, after a save, the file on
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.PointOfService;
using Microsoft.Win32;
using Xunit;
using CU = ConfigurationUtility;
using static ProgramWindows;

// The main window of ConfigurationUtility on a configuration XML with one NET printer (logical
// name Printer1) and its drawer (Drawer1), driven through the form's own controls and handlers.
// The XML is found through HKLM\<PosRegistryKey>\Configuration, as ReadXml reads it; the tests that
// set that value share one collection.
[Collection("PortService")]
public class ConfigurationUtilityTests : IDisposable
{
    /// <summary>
    /// Registry key whose Config_Utility_Option_EXE value the Option test changes; it is saved in
    /// the constructor and restored in Dispose.
    /// </summary>
    private const string ToolKey = @"SOFTWARE\DORLAFEN\POS for .NET";
    private readonly string dir;
    private readonly string xmlPath;
    private readonly object oldConfiguration;
    private readonly object oldTool;

    public ConfigurationUtilityTests()
    {
        dir = Path.Combine(Path.GetTempPath(), "cu-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        xmlPath = Path.Combine(dir, "pos.xml");
        File.WriteAllText(xmlPath, ConfigXml("0.0.0.0", "9100"));
        oldConfiguration = StandIns.SetConfiguration(xmlPath);
        // CreateSubKey opens or creates the key; GetValue gives null when the value is absent, and
        // that null is what Restore receives.
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(ToolKey))
        {
            oldTool = k.GetValue("Config_Utility_Option_EXE");
        }
    }

    public void Dispose()
    {
        StandIns.Restore(PosExplorer.PosRegistryKey, "Configuration", oldConfiguration);
        StandIns.Restore(ToolKey, "Config_Utility_Option_EXE", oldTool);
        try { Directory.Delete(dir, true); } catch { }
    }

    /// <summary>
    /// Builds the printer service object plus a CashDrawer CTCashDrawer1 (logical name Drawer1,
    /// DeviceName CT-S310II_1.CD1). Both hardware paths start with ip, and the drawer's PrinterID
    /// names the printer device CT-S310II_1.
    /// </summary>
    private static string ConfigXml(string ip, string portNo)
    {
        // Each inner array is a property name and its value. OnTime "003" is shown as 3 in
        // cbSignalTime.
        string[][] drawer =
        {
            new[] { "DeviceName", "CT-S310II_1.CD1" }, new[] { "PhysicalDeviceID", "CITIZENCT-S310II" },
            new[] { "WriteTimeout", "5000" }, new[] { "WriteBuffer", "3072" }, new[] { "StatusBackInterval", "200" },
            new[] { "Service", "DALRATIX.dll" }, new[] { "BaudRate", "19200" }, new[] { "HandShake", "1" },
            new[] { "Parity", "0" }, new[] { "PortNo", portNo }, new[] { "DrawerName", "CTS310II.CITIZEN.CD1" },
            new[] { "OnTime", "003" }, new[] { "PrinterID", "CT-S310II_1" }, new[] { "CapStatus", "001" },
            new[] { "Pin3", "000" }, new[] { "IP_Addr", ip }, new[] { "Port", "NET:" },
        };
        return "<?xml version='1.0'?><PointOfServiceConfig Version='1.0'>" + PrinterServiceObjectXml(ip, portNo) +
               "<ServiceObject Type='CashDrawer' Name='CTCashDrawer1'><Device HardwarePath='" + ip + "_CT-S310II_1'>" +
               PropertiesXml(drawer) + "<LogicalName Name='Drawer1' /></Device></ServiceObject></PointOfServiceConfig>";
    }

    // ---- helpers: the form runs on its own STA thread; modal dialogs are answered by a timer ----

    private static void RunUi(Action body)
    {
        // Every form test runs its body here, with 90 as the limit passed to RunOnStaThread.
        RunOnStaThread(body, 90, "the form did not finish in time (a dialog left open?)");
    }

    /// <summary>When a modal form whose type is named typeName opens, act is run on it once.</summary>
    private static void OnDialog(string typeName, Action<Form> act)
    {
        // The 50 ms timer lives on the UI thread and keeps ticking inside a modal loop, which is
        // why it must be started before the click that opens the dialog.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // ToList takes a snapshot of OpenForms before searching it.
            Form found = Application.OpenForms.Cast<Form>().ToList()
                .FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
            if (found == null) return;
            // The timer is stopped and disposed before act runs, so it acts once; a message box
            // that act triggers needs its own Answer, which arms a new timer.
            timer.Stop();
            timer.Dispose();
            act(found);
        };
        timer.Start();
    }

    private static void Answer(DialogResult result, List<string> seen = null)
    {
        // Records the caption of the message box in seen when a list is given, then closes the box
        // with result.
        OnDialog("MessageBoxForm", f => { if (seen != null) seen.Add(f.Text); f.DialogResult = result; });
    }

    private static void Select(CU.ConfigurationUtility form, string text)
    {
        // Node finds the tree node by its text; the assertion fails the test early if the logical
        // name is missing.
        TreeNode node = Node(form, text);
        Assert.NotNull(node);
        Get<TreeView>(form, "tree").SelectedNode = node;
    }

    private static void Commit(CU.ConfigurationUtility form, string combo, string item)
    {
        ComboBox cb = Get<ComboBox>(form, combo);
        cb.SelectedItem = item;
        // Setting SelectedItem in code does not raise SelectionChangeCommitted, so the form's
        // handler is called by name.
        Call(form, combo + "_SelectionChangeCommitted");
    }

    private static string SavedProperty(string path, string deviceName, string name)
    {
        // Reads the file on disk, not the form's DtXml, to prove a save happened.
        return Property(Saved(path), deviceName, name);
    }

    // ---- jobs ----

    [Fact]
    public void TreeShowsDevicesAndSelectingShowsTheirSettings()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                // The tree is nested as device type, then service object, then logical name.
                Assert.Equal("CTS310IIPOSPrinter", Node(form, "Printer1").Parent.Text);
                Assert.Equal("PosPrinter", Node(form, "Printer1").Parent.Parent.Text);
                Assert.Equal("CTCashDrawer1", Node(form, "Drawer1").Parent.Text);
                Assert.Equal("CashDrawer", Node(form, "Drawer1").Parent.Parent.Text);

                Select(form, "Printer1");
                Assert.Equal("NET:", Get<ComboBox>(form, "cbPort").Text);
                Assert.Equal("0.0.0.0", Get<Label>(form, "txtIPAddr").Text);
                Assert.Equal("9100", Get<Label>(form, "txtPortNo").Text);
                Assert.Equal("5000", Get<ComboBox>(form, "cbWriteTimeout").Text);
                // Update is enabled for the printer and disabled for the drawer.
                Assert.True(Get<Button>(form, "btnUpdate").Enabled);

                Select(form, "Drawer1");
                Assert.Equal("3", Get<ComboBox>(form, "cbSignalTime").Text);
                Assert.True(Get<CheckBox>(form, "chkPin3").Checked);
                Assert.True(Get<RadioButton>(form, "rdLowPin").Checked);
                Assert.False(Get<Button>(form, "btnUpdate").Enabled);
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void PrinterSettingIsCopiedToItsDrawer()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                Commit(form, "cbWriteTimeout", "10000");

                // A printer change reaches its drawer both in the POSDevice model and in DtXml,
                // and it enables Save.
                Assert.Equal(10000, form.POSDevice.DrawerList.Single().WriteTimeout);
                Assert.Equal("10000", Property(form.DtXml, "CT-S310II_1", "WriteTimeout"));
                Assert.Equal("10000", Property(form.DtXml, "CT-S310II_1.CD1", "WriteTimeout"));
                Assert.True(Get<ToolStripButton>(form, "toolStripButtonSave").Enabled);
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void ChangeIPPortUpdatesPrinterAndDrawerButRefusesABadPort()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                List<string> errors = new List<string>();
                OnDialog("ChangeIPPort", dlg =>
                {
                    Get<TextBox>(dlg, "txtPortNo").Text = "70000";
                    // The answer is armed before the call because the box is modal inside
                    // btnOk_Click.
                    Answer(DialogResult.OK, errors);
                    Call(dlg, "btnOk_Click");
                    // Refused: the dialog stays open and is answered again.
                    Get<TextBox>(dlg, "txtIPAddr1").Text = "127";
                    Get<TextBox>(dlg, "txtIPAddr4").Text = "1";
                    Get<TextBox>(dlg, "txtPortNo").Text = "9101";
                    Call(dlg, "btnOk_Click");
                });
                Get<Button>(form, "btnUpdate").PerformClick();

                Assert.Single(errors);
                Assert.Equal("127.0.0.1", Get<Label>(form, "txtIPAddr").Text);
                Assert.Equal("9101", Get<Label>(form, "txtPortNo").Text);
                CU.DrawerData drawer = form.POSDevice.DrawerList.Single();
                Assert.Equal("127.0.0.1", drawer.IP_Addr);
                Assert.Equal("9101", drawer.PortNo);
                Assert.Equal("9101", Property(form.DtXml, "CT-S310II_1.CD1", "PortNo"));
                // Both the printer and drawer Device rows take the new hardware path.
                Assert.Equal(2, form.DtXml.Tables["Device"].Select("HardwarePath = '127.0.0.1_CT-S310II_1'").Length);
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void RenameRefusesEmptyAndTakenNamesThenRenames()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                List<string> errors = new List<string>();
                OnDialog("AddDeviceName", dlg =>
                {
                    WidenTheNameInPlace(dlg, "txtAddDeviceName", "R");
                    TextBox name = Get<TextBox>(dlg, "txtAddDeviceName");
                    // A blank name and the existing name Drawer1 each raise one error box. Front
                    // raises no box, so none is armed; an unexpected box would stall until the
                    // RunUi limit.
                    name.Text = "  ";
                    Answer(DialogResult.OK, errors);
                    Call(dlg, "btnAdd_Click");
                    name.Text = "Drawer1";
                    Answer(DialogResult.OK, errors);
                    Call(dlg, "btnAdd_Click");
                    name.Text = "Front";
                    Call(dlg, "btnAdd_Click");
                });
                Get<ToolStripButton>(form, "toolStripButtonModify").PerformClick();

                Assert.Equal(2, errors.Count);
                Assert.Null(Node(form, "Printer1"));
                Assert.Equal("CTS310IIPOSPrinter", Node(form, "Front").Parent.Text);
                // The printer's logical-name list now holds only the new name.
                Assert.Equal(new[] { "Front" }, form.POSDevice.DeviceList.Single().LogicalPrinter);
                Assert.Single(form.DtXml.Tables["LogicalName"].Select("Name = 'Front'"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void DeletingAPrinterDeletesItsDrawers()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                // Yes confirms the delete, which removes the drawer along with the printer.
                Answer(DialogResult.Yes);
                Get<ToolStripMenuItem>(form, "deleteToolStripMenuItem").PerformClick();

                Assert.Empty(form.POSDevice.DeviceList);
                Assert.Empty(form.POSDevice.DrawerList);
                Assert.Null(Node(form, "Printer1"));
                Assert.Null(Node(form, "Drawer1"));
                // PrinterID is a drawer property, so no row with it remains.
                Assert.Empty(form.DtXml.Tables["Property"].Select("Name = 'PrinterID'"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void DeletingADrawerKeepsItsPrinter()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Drawer1");
                // No answer is armed: this delete must not show a confirmation box.
                Get<ToolStripMenuItem>(form, "deleteContextMenuItem").PerformClick();

                Assert.Empty(form.POSDevice.DrawerList);
                Assert.Null(Node(form, "Drawer1"));
                Assert.NotNull(Node(form, "Printer1"));
                // The drawer's properties include no FamilyID, so the single row left belongs to
                // the printer.
                Assert.Single(form.DtXml.Tables["Property"].Select("Name = 'FamilyID'"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void DeleteAllThenSaveRemovesTheConfiguration()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                Answer(DialogResult.Yes);
                Get<ToolStripMenuItem>(form, "deleteAllToolStripMenuItem").PerformClick();
                Assert.Empty(form.POSDevice.DeviceList);
                Assert.Empty(form.POSDevice.DrawerList);

                Get<ToolStripMenuItem>(form, "saveToolStripMenuItem").PerformClick();
                // Saving with no devices removes the file instead of writing an empty
                // configuration.
                Assert.False(File.Exists(xmlPath));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void SaveWritesTheXmlAndRestoreReloadsIt()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                Commit(form, "cbWriteTimeout", "10000");
                Get<ToolStripButton>(form, "toolStripButtonSave").PerformClick();
                Assert.Equal("10000", SavedProperty(xmlPath, "CT-S310II_1", "WriteTimeout"));
                Assert.Equal("10000", SavedProperty(xmlPath, "CT-S310II_1.CD1", "WriteTimeout"));
                // The Save menu item turns off once nothing is pending.
                Assert.False(Get<ToolStripMenuItem>(form, "saveToolStripMenuItem").Enabled);

                Select(form, "Printer1");
                Commit(form, "cbWriteTimeout", "15000");
                // Yes confirms the restore, which drops the 15000 change and reloads 10000 from
                // disk.
                Answer(DialogResult.Yes);
                Get<ToolStripMenuItem>(form, "restoreToolStripMenuItem").PerformClick();
                Assert.Equal(10000, form.POSDevice.DeviceList.Single().WriteTimeout);
                Assert.Equal("10000", Property(form.DtXml, "CT-S310II_1", "WriteTimeout"));
                Assert.Equal("10000", SavedProperty(xmlPath, "CT-S310II_1", "WriteTimeout"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void ClosingWithChangesAsksToSave()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Select(form, "Printer1");
                Commit(form, "cbWriteTimeout", "10000");
                List<string> asked = new List<string>();
                // Cancel on the save prompt stops the close, so the form stays open and
                // undisposed.
                Answer(DialogResult.Cancel, asked);
                form.Close();
                Assert.Single(asked);
                Assert.False(form.IsDisposed);
                Assert.True(form.Visible);

                // Yes saves and then exits; the Close in finally then acts on a form that is
                // already closed.
                Answer(DialogResult.Yes, asked);
                Get<ToolStripMenuItem>(form, "exitEToolStripMenuItem").PerformClick();
                Assert.Equal(2, asked.Count);
                Assert.Equal("10000", SavedProperty(xmlPath, "CT-S310II_1", "WriteTimeout"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void OptionSetsThePrintServerToolThatSettingPrintServerStarts()
    {
        string marker = Path.Combine(dir, "started");
        string tool = Path.Combine(dir, "tool.exe");
        // A .exe with its run bit set, as a copied tool may have: it is started with mono.
        new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
            new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = tool },
            "class Tool { static void Main() { System.IO.File.WriteAllText(@\"" + marker + "\", \"\"); } }");
        System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit(10000);
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                OnDialog("UpdatePath", dlg =>
                {
                    Get<TextBox>(dlg, "ipSetPath").Text = tool;
                    Call(dlg, "btnOk_Click");
                });
                Get<ToolStripMenuItem>(form, "settingOptionToolStripMenuItem").PerformClick();
                // The path chosen in the Option dialog is read back through ReadConfToolExe.
                Assert.Equal(tool, new CU.PrinterData().ReadConfToolExe());

                List<string> errors = new List<string>();
                Answer(DialogResult.OK, errors);
                // Any error box is recorded and closed; none is expected when the tool starts.
                Get<ToolStripMenuItem>(form, "settingPrintServerToolStripMenuItem").PerformClick();
                Assert.Empty(errors);
            }
            finally { Close(form); }
        });
        // The tool runs as a separate process, so the marker is polled for up to 100 × 100 ms = 10
        // s.
        for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(100);
        Assert.True(File.Exists(marker));
    }

    [Fact]
    public void LogsSettingsOnlyWithArgumentOneAndAboutShowsTheVersion()
    {
        string log = Path.Combine(dir, "drawer.log");
        RunUi(() =>
        {
            CU.ConfigurationUtility plain = Open();
            // Without an argument the Logs menu item is not Available.
            try { Assert.False(Get<ToolStripMenuItem>(plain, "settingLogsToolStripMenuItem").Available); }
            finally { Close(plain); }

            // Started with argument "1", which makes the Logs item Available.
            CU.ConfigurationUtility form = Open("1");
            try
            {
                Assert.True(Get<ToolStripMenuItem>(form, "settingLogsToolStripMenuItem").Available);
                Select(form, "Drawer1");
                List<string> errors = new List<string>();
                OnDialog("ChangeLogs", dlg =>
                {
                    Get<CheckBox>(dlg, "chkLogOutput").Checked = true;
                    Get<CheckBox>(dlg, "chkDetails").Checked = true;
                    Get<TextBox>(dlg, "txtLogSize").Text = "200000";
                    Get<TextBox>(dlg, "txtLogFilePath").Text = log;
                    Answer(DialogResult.OK, errors);
                    Call(dlg, "btnOk_Click");
                    // The dialog is closed if btnOk_Click left it open, so the menu click below
                    // can return.
                    if (dlg.Visible) dlg.Close();
                });
                Get<ToolStripMenuItem>(form, "settingLogsToolStripMenuItem").PerformClick();
                Assert.Empty(errors);
                // With output and Details both checked, the drawer's LogLevel becomes 9, and its
                // size and path are taken from the text boxes.
                Assert.Equal("9", Property(form.DtXml, "CT-S310II_1.CD1", "LogLevel"));
                Assert.Equal("200000", Property(form.DtXml, "CT-S310II_1.CD1", "LogSize"));
                Assert.Equal(log, Property(form.DtXml, "CT-S310II_1.CD1", "LogFilePath"));

                string version = null;
                OnDialog("AboutBox", dlg =>
                {
                    version = Get<Label>(dlg, "lbVersion").Text;
                    dlg.Close();
                });
                Get<ToolStripMenuItem>(form, "aboutConfigrationUtilityToolStripMenuItem").PerformClick();
                // The About box shows "Version " followed by the assembly version.
                Assert.Equal("Version " + typeof(CU.AboutBox).Assembly.GetName().Version, version);
            }
            finally { Close(form); }
        });
    }
}
