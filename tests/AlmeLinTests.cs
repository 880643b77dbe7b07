/*
 * Drives the AlmeLin TestPrinter routine from start to finish. The constructor points the
 * registry's configuration value at a pos.xml in a fresh temp folder. Each test writes that file
 * and then calls TestPrinter. Dispose restores the old registry value, kills any started processes
 * and removes the folder. The TestPrinter helper runs the call on an STA thread, where a WinForms
 * timer waits for the message box, records its caption and text, and dismisses it so the call can
 * return.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.PointOfService;
using PortServiceRemote;
using Xunit;

// AlmeLin's TestPrinter as the utility calls it, on a configuration XML (named by the
// registry) whose printer is the printer stand-in on 127.0.0.1; the result box it shows is read
// and closed from a timer on the same thread.
[Collection("PortService")]
public class AlmeLinTests : IDisposable
{
    /// <summary>
    /// A new GUID per test instance, so no two tests share pos.xml or printer output.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "AlmeLinTests-" + Guid.NewGuid().ToString("N"));
    readonly object oldConfiguration;
    Process printer, service;

    public AlmeLinTests()
    {
        Directory.CreateDirectory(dir);
        // The registry is pointed at pos.xml before the file exists; each test writes it before
        // calling TestPrinter.
        oldConfiguration = StandIns.SetConfiguration(Path.Combine(dir, "pos.xml"));
    }

    public void Dispose()
    {
        StandIns.Restore(PosExplorer.PosRegistryKey, "Configuration", oldConfiguration);
        StandIns.Kill(printer, service);
        // Any failure to delete is ignored, so Dispose does not throw after the processes have
        // been killed.
        try { Directory.Delete(dir, true); } catch { }
    }

    // Runs TestPrinter on an STA thread and returns the caption and text of the box it shows.
    static string[] TestPrinter(string logicalName)
    {
        string[] box = null;
        ProgramWindows.RunOnStaThread(() =>
        {
            // A Forms timer ticks on this thread, which keeps pumping messages while the modal box
            // is open, so the handler can read and close the box directly.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The box is found by its runtime type name, because its caption is the logical
                // name under test.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" && x.Visible);
                if (f == null) return;
                // Stopping first makes the handler act once, so box is set once.
                timer.Stop();
                box = new[] { f.Text, ProgramWindows.Get<string>(f, "msgbox_text") };
                // Setting DialogResult closes the modal box, and that is what lets TestPrinter
                // return.
                f.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try { new AlmeLin.ELNELORCheckHealth().TestPrinter(logicalName); }
            finally { timer.Dispose(); }
        }, 90, "TestPrinter did not end in time");
        // box is still null here if TestPrinter returned without showing a box.
        Assert.NotNull(box);
        return box;
    }

    [Fact]
    public void TestPrinterPrintsTheCheckSheetOnThePrinter()
    {
        int port = StandIns.FreePort();
        string output = Path.Combine(dir, "printer.out");
        StandIns.StartPrinter(port, output, out printer);
        PortServiceRemoteObject remote;
        service = StandIns.StartPortService(out remote);
        StandIns.WaitForPortService(remote);
        File.WriteAllText(Path.Combine(dir, "pos.xml"),
            "<?xml version='1.0'?><PointOfServiceConfig Version='1.0'>" +
            "<ServiceObject Type='PosPrinter' Name='CTS310POSPrinter'><Device HardwarePath='127.0.0.1_CT-S310II_1'>" +
            "<Property Name='DeviceName' Value='CT-S310II_1' /><Property Name='Service' Value='" + StandIns.Bin + "\\DALRATIX.dll' />" +
            "<Property Name='Port' Value='NET:' /><Property Name='IP_Addr' Value='127.0.0.1' />" +
            "<Property Name='PortNo' Value='" + port + "' /><Property Name='PingCheck' Value='1' />" +
            "<Property Name='PaperModel' Value='1' /><Property Name='Column' Value='1' /><Property Name='CharacterSet' Value='437' />" +
            "<LogicalName Name='CT-S310II_1' /></Device></ServiceObject></PointOfServiceConfig>");

        string[] box = TestPrinter("CT-S310II_1");

        Assert.Equal("CT-S310II_1", box[0]);
        Assert.True(box[1].StartsWith("The test printing succeeded."), box[1]);
        // The printer's bytes are decoded with code page 437, matching the CharacterSet property
        // written into pos.xml.
        string sheet = Encoding.GetEncoding(437).GetString(File.ReadAllBytes(output));
        Assert.Contains("DeviceName: ", sheet);
        Assert.Contains("Firmware: ", sheet);
    }

    [Fact]
    public void TestPrinterOfAnUnknownNameShowsTheError()
    {
        // A configuration with no service objects, so looking up any logical name finds no device.
        File.WriteAllText(Path.Combine(dir, "pos.xml"), "<?xml version='1.0'?><PointOfServiceConfig Version='1.0' />");

        string[] box = TestPrinter("NoSuchPrinter");

        Assert.Equal("NoSuchPrinter", box[0]);
        Assert.StartsWith("Error occurred in calling the test printing.", box[1]);
        // The error text ends with the failed GetDevice call, then a newline and Device = null.
        Assert.EndsWith("GetDevice(\"PosPrinter\", \"NoSuchPrinter\")\nDevice = null", box[1]);
    }
}
