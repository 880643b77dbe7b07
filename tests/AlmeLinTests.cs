using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.PointOfService;
using Microsoft.Win32;
using PortServiceRemote;
using Xunit;

// Job 18: AlmeLin's TestPrinter as the utility calls it, on a configuration XML (named by the
// registry) whose printer is the printer stand-in on 127.0.0.1; the result box it shows is read
// and closed from a timer on the same thread.
[Collection("PortService")]
public class AlmeLinTests : IDisposable
{
    static readonly string Bin = Path.GetDirectoryName(typeof(PosExplorer).Assembly.Location);
    readonly string dir = Path.Combine(Path.GetTempPath(), "AlmeLinTests-" + Guid.NewGuid().ToString("N"));
    readonly object oldConfiguration;
    readonly List<Process> started = new List<Process>();

    public AlmeLinTests()
    {
        Directory.CreateDirectory(dir);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PosExplorer.PosRegistryKey))
        {
            oldConfiguration = key.GetValue("Configuration");
            key.SetValue("Configuration", Path.Combine(dir, "pos.xml"));
        }
    }

    public void Dispose()
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PosExplorer.PosRegistryKey))
        {
            if (oldConfiguration != null) key.SetValue("Configuration", oldConfiguration);
            else key.DeleteValue("Configuration", false);
        }
        foreach (Process p in started)
        {
            if (!p.HasExited) p.Kill();
        }
        try { Directory.Delete(dir, true); } catch { }
    }

    Process Start(string exe, string arguments)
    {
        Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments)
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        started.Add(p);
        return p;
    }

    // Runs TestPrinter on an STA thread and returns the caption and text of the box it shows.
    static string[] TestPrinter(string logicalName)
    {
        string[] box = null;
        Exception error = null;
        Thread t = new Thread(() =>
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" && x.Visible);
                if (f == null) return;
                timer.Stop();
                box = new[] { f.Text, (string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f) };
                f.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try { new AlmeLin.ELNELORCheckHealth().TestPrinter(logicalName); }
            catch (Exception e) { error = e; }
            timer.Dispose();
        });
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        Assert.True(t.Join(TimeSpan.FromSeconds(90)), "TestPrinter did not end in time");
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        Assert.NotNull(box);
        return box;
    }

    [Fact]
    public void TestPrinterPrintsTheCheckSheetOnThePrinter()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string output = Path.Combine(dir, "printer.out");
        Assert.StartsWith("listening", Start("PrinterStandIn.exe", port + " \"" + output + "\"").StandardOutput.ReadLine());
        PortServiceRemoteObject remote;
        started.Add(PortServiceNetTests.StartService(out remote));
        byte[] none = null;
        uint size = 0;
        int code = 0;
        for (int i = 0; i < 50; i++)
        {
            // Answers once the service is up, before PortMonitor looks for it.
            try { remote.PSGetStatusResponse(IntPtr.Zero, ref none, ref size, ref code, ref code, false); break; }
            catch (Exception) { Thread.Sleep(200); }
        }
        File.WriteAllText(Path.Combine(dir, "pos.xml"),
            "<?xml version='1.0'?><PointOfServiceConfig Version='1.0'>" +
            "<ServiceObject Type='PosPrinter' Name='CTS310POSPrinter'><Device HardwarePath='127.0.0.1_CT-S310II_1'>" +
            "<Property Name='DeviceName' Value='CT-S310II_1' /><Property Name='Service' Value='" + Bin + "\\DALRATIX.dll' />" +
            "<Property Name='Port' Value='NET:' /><Property Name='IP_Addr' Value='127.0.0.1' />" +
            "<Property Name='PortNo' Value='" + port + "' /><Property Name='PingCheck' Value='1' />" +
            "<Property Name='PaperModel' Value='1' /><Property Name='Column' Value='1' /><Property Name='CharacterSet' Value='437' />" +
            "<LogicalName Name='CT-S310II_1' /></Device></ServiceObject></PointOfServiceConfig>");

        string[] box = TestPrinter("CT-S310II_1");

        Assert.Equal("CT-S310II_1", box[0]);
        Assert.True(box[1].StartsWith("The test printing succeeded."), box[1]);
        string sheet = Encoding.GetEncoding(437).GetString(File.ReadAllBytes(output));
        Assert.Contains("DeviceName: ", sheet);
        Assert.Contains("Firmware: ", sheet);
    }

    [Fact]
    public void TestPrinterOfAnUnknownNameShowsTheError()
    {
        File.WriteAllText(Path.Combine(dir, "pos.xml"), "<?xml version='1.0'?><PointOfServiceConfig Version='1.0' />");

        string[] box = TestPrinter("NoSuchPrinter");

        Assert.Equal("NoSuchPrinter", box[0]);
        Assert.StartsWith("Error occurred in calling the test printing.", box[1]);
        Assert.EndsWith("GetDevice(\"PosPrinter\", \"NoSuchPrinter\")\nDevice = null", box[1]);
    }
}
