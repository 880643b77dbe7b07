/*
 * These tests drive the add-printer and add-cash-drawer wizards end to end on one UI thread. Each
 * test first queues page answerers with On, then calls a main-form menu handler. That handler
 * blocks while the pages chain through their modal dialogs, and the WinForms timers find and
 * answer each page inside those dialogs' message loops. Answerers record page type names in seen
 * and forms in shown, and park exceptions in failures so Check can rethrow after the handler
 * returns. The constructor points POSSUITE_PORTS at a fresh temp folder of three empty port files
 * and sets the Configuration value to a pos.xml path there; Dispose puts both back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.PointOfService;
using Xunit;
using CU = ConfigurationUtility;
using static ProgramWindows;

// The Add printer and Add cash drawer wizards of ConfigurationUtility, started from the main
// window's own handlers. Each page is answered by a timer that finds it once it is shown and
// calls its handlers, so every page runs through its own ShowDialog as the program chains them.
// The configuration XML is found through HKLM\<PosRegistryKey>\Configuration and the port list
// through the winspool stand-in's port folder (POSSUITE_PORTS); both are set per test, so these
// tests share the collection of the other tests that set them.
[Collection("PortService")]
public class WizardTests : IDisposable
{
    /// <summary>
    /// A new Guid per instance, so no test reads another test's pos.xml or port files.
    /// </summary>
    private readonly string dir;
    private readonly string xmlPath;
    /// <summary>
    /// Whatever SetConfiguration returned, handed unchanged to StandIns.Restore in Dispose.
    /// </summary>
    private readonly object oldConfiguration;
    /// <summary>
    /// May be null when the variable was unset; setting null in Dispose then removes it again.
    /// </summary>
    private readonly string oldPorts;

    public WizardTests()
    {
        dir = Path.Combine(Path.GetTempPath(), "wizard-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "ports"));
        // Each port is an empty file whose name is the port name; only the names matter here.
        foreach (string port in new[] { "COM1", "LPT1", "USB001" })
        {
            File.WriteAllText(Path.Combine(dir, "ports", port), "");
        }
        oldPorts = Environment.GetEnvironmentVariable("POSSUITE_PORTS");
        Environment.SetEnvironmentVariable("POSSUITE_PORTS", Path.Combine(dir, "ports"));
        xmlPath = Path.Combine(dir, "pos.xml");
        // Only the path is set here; pos.xml exists only in tests that call WritePrinterXml, so
        // the others start with no configuration file.
        oldConfiguration = StandIns.SetConfiguration(xmlPath);
    }

    public void Dispose()
    {
        // Undoes the constructor's settings in reverse order before the folder they point at is
        // deleted.
        StandIns.Restore(PosExplorer.PosRegistryKey, "Configuration", oldConfiguration);
        Environment.SetEnvironmentVariable("POSSUITE_PORTS", oldPorts);
        // A cleanup failure is swallowed so it cannot replace the test's own result.
        try { Directory.Delete(dir, true); } catch { }
    }

    /// <summary>One NET printer, logical name Printer1, key CT-S310II_1, without drawers.</summary>
    private void WritePrinterXml()
    {
        File.WriteAllText(xmlPath, "<?xml version='1.0'?><PointOfServiceConfig Version='1.0'>" +
            PrinterServiceObjectXml("127.0.0.1", "9100") + "</PointOfServiceConfig>");
    }

    // ---- helpers: the main window runs on its own thread; the wizard pages are answered by timers ----

    private static void RunUi(Action body)
    {
        // The limit of 60 and the message go to RunOnStaThread, so a page that no answerer closes
        // ends the test instead of hanging it.
        RunOnStaThread(body, 60, "the wizard did not end in time (a page left open?)");
    }

    /// <summary>
    /// When a shown form of the type named typeName (other than except) exists, act runs on it
    /// once. An exception in act is kept and rethrown by Check.
    /// </summary>
    private void On(string typeName, Action<Form> act, Form except = null)
    {
        // A WinForms timer ticks on the thread running the message loop, so act runs on the UI
        // thread while a modal page is open; it polls every 50 ms.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // LastOrDefault takes the most recently opened match. Visible skips pages that are
            // open but hidden. except lets a second answerer for the same type skip a page
            // instance already handled.
            Form found = Application.OpenForms.Cast<Form>().ToList()
                .LastOrDefault(f => f.GetType().Name == typeName && f.Visible && f != except);
            if (found == null) return;
            // Stopped before act, because act can open a modal (a message box or the next page)
            // whose loop would otherwise tick this timer again and run act twice.
            timer.Stop();
            timer.Dispose();
            // Recorded before act, so seen keeps the order pages were found even when act throws.
            seen.Add(typeName);
            shown.Add(found);
            // Swallowing keeps the exception out of the message loop; the page may then stay open,
            // and RunUi's limit ends the run.
            try { act(found); }
            catch (Exception ex) { failures.Add(ex); }
        };
        timer.Start();
    }

    private readonly List<string> seen = new List<string>();
    private readonly List<Form> shown = new List<Form>();
    private readonly List<Exception> failures = new List<Exception>();

    private void Check()
    {
        // Only the first failure is rethrown; ExceptionDispatchInfo keeps its original stack
        // trace.
        if (failures.Count > 0) ExceptionDispatchInfo.Capture(failures[0]).Throw();
    }

    /// <summary>Clicks the button as the user would, so its DialogResult is set as well.</summary>
    private static void Click(Form f, string button)
    {
        // Unlike Call, which runs a handler directly, PerformClick goes through the button, so its
        // DialogResult ends the dialog.
        Get<Button>(f, button).PerformClick();
    }

    private static void Text(Form f, string box, string text)
    {
        Get<TextBox>(f, box).Text = text;
    }

    /// <summary>PrinterModel, PaperModel and DetailSettings with the given name, then the port.</summary>
    private void PrinterPages(string name, string port)
    {
        // The first page's handler is next_Click, not btnNext_Click as on the pages after it.
        On("PrinterModel", f => { Text(f, "txtLogicalName", name); Call(f, "next_Click"); });
        On("PaperModel", f => Call(f, "btnNext_Click"));
        On("DetailSettings", f => Call(f, "btnNext_Click"));
        On("Interface", f => { Get<ComboBox>(f, "cbPort").SelectedItem = port; Call(f, "btnNext_Click"); });
    }

    /// <summary>
    /// The drawer-count page is AddCashDrawer inside the printer wizard and AddNewDrawer when
    /// opened from the cash-drawer menu.
    /// </summary>
    private void Drawers(string typeName, string radio)
    {
        On(typeName, f => { Get<RadioButton>(f, radio).Checked = true; Call(f, "btnNext_Click"); });
    }

    // ---- jobs ----

    [Fact]
    public void AddNetPrinterWithTwoDrawers()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                PrinterPages("NetPrinter", "NET:");
                On("NetworkSettings", f =>
                {
                    Text(f, "txtIPAddr1", "127"); Text(f, "txtIPAddr2", "0"); Text(f, "txtIPAddr3", "0"); Text(f, "txtIPAddr4", "1");
                    Text(f, "txtPortNo", "9101");
                    Call(f, "btnNext_Click");
                });
                Drawers("AddCashDrawer", "rdTwoDrawer");
                On("FirstDrawerSettings", f => { Text(f, "txtLogicalName", "NetDrawer1"); Call(f, "btnNext_Click"); });
                On("SecondDrawerSettings", f => { Text(f, "txtLogicalName", "NetDrawer2"); Call(f, "btnNext_Click"); });
                On("FinishDialog", f => Click(f, "btnFinish"));

                // Returns only once the whole chain of pages has ended, so every answer queued
                // above has already run by the time Check is called.
                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                Assert.Equal("CTS310POSPrinter", Node(form, "NetPrinter").Parent.Text);
                Assert.Equal("CTCashDrawer1", Node(form, "NetDrawer1").Parent.Text);
                Assert.Equal("CTCashDrawer2", Node(form, "NetDrawer2").Parent.Text);

                Get<ToolStripButton>(form, "toolStripButtonSave").PerformClick();
                DataSet saved = Saved(xmlPath);
                Assert.Equal("127.0.0.1", Property(saved, "CT-S310_1", "IP_Addr"));
                Assert.Equal("9101", Property(saved, "CT-S310_1", "PortNo"));
                // Drawer keys are the printer key plus a suffix: CT-S310_1 gives CT-S310_1.CD1 and
                // CT-S310_1.CD2.
                Assert.Equal("CT-S310_1", Property(saved, "CT-S310_1.CD1", "PrinterID"));
                Assert.Equal("CT-S310_1", Property(saved, "CT-S310_1.CD2", "PrinterID"));
                Assert.Equal("127.0.0.1", Property(saved, "CT-S310_1.CD2", "IP_Addr"));
                // Empty names are dropped and the rest sorted, so only the set of three names is
                // compared, not row order.
                Assert.Equal(new[] { "NetDrawer1", "NetDrawer2", "NetPrinter" },
                    saved.Tables["LogicalName"].Rows.Cast<DataRow>().Select(r => r["Name"].ToString()).Where(n => n != "").OrderBy(n => n));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void AddCashDrawerToAnExistingPrinter()
    {
        // The cash-drawer wizard needs a printer to attach to, here Printer1 from the written XML.
        WritePrinterXml();
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                // Printer1 is selected before the handler runs; the PrinterID check below confirms
                // the drawer joined that printer.
                Get<TreeView>(form, "tree").SelectedNode = Node(form, "Printer1");
                Drawers("AddNewDrawer", "rdOneDrawer");
                On("FirstDrawerSettings", f => { Text(f, "txtLogicalName", "Drawer9"); Call(f, "btnNext_Click"); });
                On("FinishDrawer", f => Click(f, "btnFinish"));

                form.addCashDrawerToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                Assert.Equal("CTCashDrawer1", Node(form, "Drawer9").Parent.Text);
                Get<ToolStripButton>(form, "toolStripButtonSave").PerformClick();
                DataSet saved = Saved(xmlPath);
                Assert.Equal("CT-S310II_1", Property(saved, "CT-S310II_1.CD1", "PrinterID"));
                Assert.Equal("127.0.0.1", Property(saved, "CT-S310II_1.CD1", "IP_Addr"));
                // Contains, because the saved table also holds Printer1's name.
                Assert.Contains("Drawer9", saved.Tables["LogicalName"].Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            }
            finally { Close(form); }
        });
    }

    // ---- branches ----

    [Fact]
    public void ComPrinterWithOneDrawerTakesTheSerialSettingsAndBackKeepsThem()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                PrinterPages("ComPrinter", "COM1:");
                On("SerialSettings", f =>
                {
                    Get<ComboBox>(f, "cbBaudRate").SelectedItem = "9600";
                    Get<ComboBox>(f, "cbParity").SelectedItem = "Even";
                    Get<ComboBox>(f, "cbHandShake").SelectedItem = "DTR/DSR";
                    Call(f, "btnNext_Click");
                });
                Drawers("AddCashDrawer", "rdOneDrawer");
                On("FirstDrawerSettings", f => Call(f, "btnNext_Click"));
                // Back from the last page returns to the drawer page, which goes on to a new one.
                On("FinishDialog", first =>
                {
                    // These answers are queued before Back is clicked, so they are already polling
                    // when the drawer page and then a new finish page appear.
                    On("FirstDrawerSettings", f => Call(f, "btnNext_Click"));
                    // first is excluded so this answer cannot match the original finish page while
                    // it is still visible.
                    On("FinishDialog", f => Click(f, "btnFinish"), first);
                    Click(first, "btnBack");
                });

                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // From the first finish page on, the order must be finish, drawer page, finish,
                // which shows that Back led to a new page.
                Assert.Equal(new[] { "FinishDialog", "FirstDrawerSettings", "FinishDialog" }, seen.Skip(seen.IndexOf("FinishDialog")));
                CU.PrinterData printer = form.POSDevice.DeviceList.Single();
                Assert.Equal("COM1:", printer.Port);
                // The test expects "9600", "Even" and "DTR/DSR" to be stored as 9600, 2 and 0 on
                // the printer, and the drawer to carry the same three values.
                Assert.Equal(new[] { 9600, 2, 0 }, new[] { printer.BaudRate, printer.Parity, printer.HandShake });
                CU.DrawerData drawer = form.POSDevice.DrawerList.Single();
                Assert.Equal(new[] { 9600, 2, 0 }, new[] { drawer.BaudRate, drawer.Parity, drawer.HandShake });
                // The drawer page's name was left as shown, so the drawer's logical name is its
                // key CT-S310_1.CD1.
                Assert.Equal("CT-S310_1.CD1", drawer.LogicalDrawer.Single());
                // Read from DtXml, so no save is needed for this check.
                Assert.Equal("9600", Property(form.DtXml, "CT-S310_1.CD1", "BaudRate"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void UsbPrinterWithNoDrawerAddsOnlyThePrinter()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                PrinterPages("UsbPrinter", "USB001");
                Drawers("AddCashDrawer", "rdNoDrawer");
                On("FinishDialog", f => Click(f, "btnFinish"));

                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                Assert.Equal("USB001", form.POSDevice.DeviceList.Single().Port);
                Assert.NotNull(Node(form, "UsbPrinter"));
                Assert.Empty(form.POSDevice.DrawerList);
                // A USB port skips the serial page, and choosing no drawer skips the drawer pages.
                Assert.DoesNotContain("SerialSettings", seen);
                Assert.DoesNotContain("FirstDrawerSettings", seen);
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void AddCashDrawerWithTwoDrawersAddsBothAndWithNoneAddsNothing()
    {
        WritePrinterXml();
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                Get<TreeView>(form, "tree").SelectedNode = Node(form, "Printer1");
                // With no drawer chosen, the wizard goes straight from the count page to
                // FinishDrawer.
                Drawers("AddNewDrawer", "rdNoDrawer");
                On("FinishDrawer", f => Click(f, "btnFinish"));
                form.addCashDrawerToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();
                Assert.Empty(form.POSDevice.DrawerList);

                // Selected again before the second run so it again starts from Printer1.
                Get<TreeView>(form, "tree").SelectedNode = Node(form, "Printer1");
                Drawers("AddNewDrawer", "rdTwoDrawer");
                On("FirstDrawerSettings", f => Call(f, "btnNext_Click"));
                On("SecondDrawerSettings", f => Call(f, "btnNext_Click"));
                On("FinishDrawer", f => Click(f, "btnFinish"));
                form.addCashDrawerToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // Both names were left as shown, so the nodes are found by the keys
                // CT-S310II_1.CD1 and CT-S310II_1.CD2.
                Assert.Equal("CTCashDrawer1", Node(form, "CT-S310II_1.CD1").Parent.Text);
                Assert.Equal("CTCashDrawer2", Node(form, "CT-S310II_1.CD2").Parent.Text);
                Assert.Equal("CT-S310II_1", Property(form.DtXml, "CT-S310II_1.CD2", "PrinterID"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void CancelOnTheLastPageEndsTheWizardAndAddsNothing()
    {
        WritePrinterXml();
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                PrinterPages("Cancelled", "LPT1:");
                Drawers("AddCashDrawer", "rdNoDrawer");
                On("FinishDialog", f => Click(f, "btnCancel"));
                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // The second wizard also runs through to its last page and is cancelled there, so
                // neither run may add anything.
                Get<TreeView>(form, "tree").SelectedNode = Node(form, "Printer1");
                Drawers("AddNewDrawer", "rdOneDrawer");
                On("FirstDrawerSettings", f => Call(f, "btnNext_Click"));
                On("FinishDrawer", f => Click(f, "btnCancel"));
                form.addCashDrawerToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // Printer1 from the XML is still the only device, with its name unchanged.
                Assert.Equal("Printer1", form.POSDevice.DeviceList.Single().LogicalPrinter.Single());
                Assert.Empty(form.POSDevice.DrawerList);
                Assert.Null(Node(form, "Cancelled"));
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void NamesInUseAreRefusedAndThePageStaysOpen()
    {
        WritePrinterXml();
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            List<string> messages = new List<string>();
            try
            {
                // A printer named as an existing device, then a drawer named as its own printer.
                On("PrinterModel", f =>
                {
                    // Queued inside the page's answer and before next_Click, so it is polling when
                    // the refusal message opens modally; setting DialogResult closes it.
                    On("MessageBoxForm", m => { messages.Add(Get<string>(m, "msgbox_text")); m.DialogResult = DialogResult.OK; });
                    Text(f, "txtLogicalName", "Printer1");
                    Call(f, "next_Click");
                    // The page must still be shown after the refusal; a failed assertion here
                    // lands in failures through On.
                    Assert.True(f.Visible);
                    Text(f, "txtLogicalName", "Printer2");
                    Call(f, "next_Click");
                });
                On("PaperModel", f => Call(f, "btnNext_Click"));
                On("DetailSettings", f => Call(f, "btnNext_Click"));
                On("Interface", f => { Get<ComboBox>(f, "cbPort").SelectedItem = "LPT1:"; Call(f, "btnNext_Click"); });
                Drawers("AddCashDrawer", "rdOneDrawer");
                On("FirstDrawerSettings", f =>
                {
                    On("MessageBoxForm", m => { messages.Add(Get<string>(m, "msgbox_text")); m.DialogResult = DialogResult.OK; });
                    // Printer2 is now the new printer's own name, so the drawer page must refuse
                    // it as well.
                    Text(f, "txtLogicalName", "Printer2");
                    Call(f, "btnNext_Click");
                    Assert.True(f.Visible);
                    // Cancel ends the wizard from the drawer page; the checks below expect one
                    // device and no drawer afterwards.
                    Click(f, "btnCancel");
                });
                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // One message for each refusal: the printer page's and the drawer page's.
                Assert.Equal(2, messages.Count);
                Assert.All(messages, m => Assert.StartsWith("Error - Device name is already exists.", m));
                Assert.Single(form.POSDevice.DeviceList);
                Assert.Empty(form.POSDevice.DrawerList);
            }
            finally { Close(form); }
        });
    }

    [Fact]
    public void ANameWidenedInPlaceIsCutBackToItsBox()
    {
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open();
            try
            {
                On("PrinterModel", f => { WidenTheNameInPlace(f, "txtLogicalName", "P"); Call(f, "next_Click"); });
                On("PaperModel", f => Call(f, "btnNext_Click"));
                On("DetailSettings", f => Call(f, "btnNext_Click"));
                On("Interface", f => { Get<ComboBox>(f, "cbPort").SelectedItem = "LPT1:"; Call(f, "btnNext_Click"); });
                Drawers("AddCashDrawer", "rdTwoDrawer");
                On("FirstDrawerSettings", f => { WidenTheNameInPlace(f, "txtLogicalName", "A"); Call(f, "btnNext_Click"); });
                On("SecondDrawerSettings", f => { WidenTheNameInPlace(f, "txtLogicalName", "B"); Call(f, "btnNext_Click"); });
                On("FinishDialog", f => Click(f, "btnFinish"));
                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // One printer plus two drawers make 3, so each widened name still led to an added
                // item.
                Assert.Equal(3, form.POSDevice.DrawerList.Count + form.POSDevice.DeviceList.Count);
            }
            finally { Close(form); }
        });
    }

    // Mono's Form.Dispose(false), run by the finalizer of a form left undisposed, lays out its owner
    // on the finalizer thread with fonts already freed, and that ends the process.
    [Fact]
    public void NoDialogOrPageIsLeftToItsFinalizer()
    {
        WritePrinterXml();
        RunUi(() =>
        {
            CU.ConfigurationUtility form = Open("1");
            try
            {
                Get<TreeView>(form, "tree").SelectedNode = Node(form, "Printer1");
                // The answer is queued before the button is clicked, so the ChangeIPPort dialog is
                // closed by the timer while its modal loop runs.
                On("ChangeIPPort", f => f.Close());
                Get<Button>(form, "btnUpdate").PerformClick();
                On("ChangeLogs", f => f.Close());
                Get<ToolStripMenuItem>(form, "settingLogsToolStripMenuItem").PerformClick();
                PrinterPages("LptPrinter", "LPT1:");
                Drawers("AddCashDrawer", "rdTwoDrawer");
                On("FirstDrawerSettings", f => Call(f, "btnNext_Click"));
                On("SecondDrawerSettings", f => Call(f, "btnNext_Click"));
                On("FinishDialog", f => Click(f, "btnFinish"));
                // No Check between the two wizards; the one after the second run reports a failure
                // from either.
                form.addPrinterAToolStripMenuItem_Click(form, EventArgs.Empty);
                Get<TreeView>(form, "tree").SelectedNode = Node(form, "Printer1");
                Drawers("AddNewDrawer", "rdOneDrawer");
                On("FirstDrawerSettings", f => Call(f, "btnNext_Click"));
                On("FinishDrawer", f => Click(f, "btnFinish"));
                form.addCashDrawerToolStripMenuItem_Click(form, EventArgs.Empty);
                Check();

                // 13 pages: ChangeIPPort and ChangeLogs make 2; the printer wizard adds 8
                // (PrinterModel, PaperModel, DetailSettings, Interface, AddCashDrawer, two drawer
                // pages, FinishDialog); the drawer wizard adds 3 (AddNewDrawer,
                // FirstDrawerSettings, FinishDrawer).
                Assert.Equal(13, shown.Count);
                // Every form an answerer acted on must be disposed by now; a failure names the
                // form's type.
                Assert.All(shown, f => Assert.True(f.IsDisposed, f.GetType().Name));
            }
            finally { Close(form); }
        });
    }
}
