/*
 * Exercises the CashDrawer service objects CTCashDrawer1 and CTCashDrawer2 through PosExplorer.
 * Each test writes a pos.xml with one drawer, opens it, and claims or enables it as the case
 * needs. Some tests start a printer process on a free port and PortService first, then check the
 * bytes written to printer.out and the drawer's status changes. Every test ends with a Close
 * bounded to 30 seconds, and Dispose restores the registry, kills the processes and deletes the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.PointOfService;
using PortServiceRemote;
using Xunit;

// Cash drawer service objects (CTCashDrawer1/2) as an application reaches them: a configuration
// XML named by the registry, PosExplorer, the printer stand-in on 127.0.0.1 and PortService.
[Collection("PortService")]
public class CashDrawerTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "CashDrawerTests-" + Guid.NewGuid().ToString("N"));
    readonly object oldConfiguration;
    Process printer, service;
    /// <summary>
    /// Written into PortNo by CreateDrawer; it stays 0 unless StartPrinter or the test assigns it
    /// first.
    /// </summary>
    int port;

    public CashDrawerTests()
    {
        Directory.CreateDirectory(dir);
        oldConfiguration = StandIns.SetConfiguration(Path.Combine(dir, "pos.xml"));
    }

    public void Dispose()
    {
        StandIns.Restore(PosExplorer.PosRegistryKey, "Configuration", oldConfiguration);
        StandIns.Kill(printer, service);
        Directory.Delete(dir, true);
    }

    string PrinterFile => Path.Combine(dir, "printer.out");

    void StartPrinter()
    {
        port = StandIns.FreePort();
        StandIns.StartPrinter(port, PrinterFile, out printer);
    }

    // PortService started here (so the test can end it), up before PortMonitor looks for it.
    void StartPortService()
    {
        PortServiceRemoteObject remote;
        service = StandIns.StartPortService(out remote);
        StandIns.WaitForPortService(remote);
    }

    /// <summary>
    /// Rewrites pos.xml on each call and returns a drawer that is not yet opened, so callers must
    /// set port before calling and call Open themselves. The default CapStatus is "001".
    /// </summary>
    CashDrawer CreateDrawer(string serviceObject, string ipAddress, string capStatus = "001")
    {
        File.WriteAllText(Path.Combine(dir, "pos.xml"),
            "<?xml version=\"1.0\" standalone=\"yes\"?><PointOfServiceConfig Version=\"1.0\">" +
            "<ServiceObject Type=\"CashDrawer\" Name=\"" + serviceObject + "\"><Device HardwarePath=\"\">" +
            "<LogicalName Name=\"TestDrawer\" />" +
            "<Property Name=\"DeviceName\" Value=\"Drawer of the stand-in\" />" +
            "<Property Name=\"Service\" Value=\"" + StandIns.Bin + "\\DALRATIX.dll\" />" +
            "<Property Name=\"Port\" Value=\"NET:\" />" +
            "<Property Name=\"IP_Addr\" Value=\"" + ipAddress + "\" />" +
            "<Property Name=\"PortNo\" Value=\"" + port + "\" />" +
            "<Property Name=\"PingCheck\" Value=\"1\" />" +
            "<Property Name=\"StatusBackInterval\" Value=\"900\" />" +
            "<Property Name=\"OnTime\" Value=\"10\" />" +
            "<Property Name=\"CapStatus\" Value=\"" + capStatus + "\" />" +
            "<Property Name=\"Pin3\" Value=\"1\" />" +
            "</Device></ServiceObject></PointOfServiceConfig>");
        PosExplorer explorer = new PosExplorer();
        return (CashDrawer)explorer.CreateInstance(explorer.GetDevice("CashDrawer", "TestDrawer"));
    }

    // Close, bounded: should PortService stop answering, ending it lets the call return.
    void Close(CashDrawer drawer)
    {
        // Close runs on its own thread with exceptions swallowed, so a throw or hang during
        // cleanup does not hide the assertion that failed inside the try.
        Thread close = new Thread(() => { try { drawer.Close(); } catch (Exception) { } });
        close.Start();
        // After 30 s PortService is killed and Close gets another 30 s; the test then fails either
        // way.
        if (!close.Join(30000))
        {
            service?.Kill();
            close.Join(30000);
            Assert.Fail("Close did not return");
        }
    }

    /// <summary>
    /// Returns an empty array when the printer has written nothing, so IndexOf returns -1 rather
    /// than the read throwing.
    /// </summary>
    byte[] Received() => File.Exists(PrinterFile) ? File.ReadAllBytes(PrinterFile) : new byte[0];

    /// <summary>
    /// Linear search that returns the first offset where part occurs. For data {1,2,3} and part
    /// {2,3}, i=0 fails and i=1 matches, giving 1. A part longer than data gives -1.
    /// </summary>
    static int IndexOf(byte[] data, byte[] part)
    {
        for (int i = 0; i + part.Length <= data.Length; i++)
        {
            if (data.Skip(i).Take(part.Length).SequenceEqual(part)) return i;
        }
        return -1;
    }

    /// <summary>
    /// Each service object is paired with the pin byte expected inside the drawer command it sends.
    /// </summary>
    [Theory]
    [InlineData("CTCashDrawer1", 0x00)]
    [InlineData("CTCashDrawer2", 0x01)]
    public void OpenDrawerKicksThePrinterAndFollowsTheDrawer(string serviceObject, byte drawerPin)
    {
        // The printer and PortService are running before the drawer is configured and opened.
        StartPrinter();
        StartPortService();
        CashDrawer drawer = CreateDrawer(serviceObject, "127.0.0.1");
        drawer.Open();
        try
        {
            drawer.Claim(5000);
            drawer.DeviceEnabled = true;
            drawer.OpenDrawer();

            // OnTime 10 is sent as 12.
            Assert.NotEqual(-1, IndexOf(Received(), new byte[] { 0x10, 0x14, 0x01, drawerPin, 0x0C }));
            // DrawerOpened is already true right after OpenDrawer returns.
            Assert.True(drawer.DrawerOpened);

            // WaitForDrawerClose blocks, so it runs on its own thread. After 500 ms it must still
            // be waiting; the printer is then told the drawer closed, and the call must return
            // within 10 s.
            Thread wait = new Thread(() => drawer.WaitForDrawerClose(1000, 1000, 100, 100));
            wait.Start();
            Thread.Sleep(500);
            Assert.True(wait.IsAlive, "WaitForDrawerClose returned while the drawer was open");
            StandIns.PrinterControl(printer, "drawer close");
            Assert.True(wait.Join(10000), "WaitForDrawerClose did not return after the drawer shut");
            Assert.False(drawer.DrawerOpened);

            // The External check runs while the drawer is claimed and enabled.
            Assert.Equal("External HCheck: Successful", drawer.CheckHealth(HealthCheckLevel.External));
        }
        finally
        {
            Close(drawer);
        }
    }

    [Theory]
    [InlineData("001", true)]
    [InlineData("1", false)]
    public void OpenReadsTheDeviceSettings(string capStatus, bool expected)
    {
        // Neither a printer nor PortService is started and port stays 0; only the settings read at
        // Open are checked.
        CashDrawer drawer = CreateDrawer("CTCashDrawer1", "127.0.0.1", capStatus);
        Assert.Equal("TestDrawer", drawer.DeviceName);
        // Before Open, DeviceName is the logical name and CapStatus is false. After Open both come
        // from pos.xml: "001" gives true and "1" gives false.
        Assert.False(drawer.CapStatus);
        drawer.Open();
        try
        {
            Assert.Equal("Drawer of the stand-in", drawer.DeviceName);
            Assert.Equal(expected, drawer.CapStatus);
        }
        finally
        {
            Close(drawer);
        }
    }

    [Fact]
    public void ClaimWithATimeoutOfZeroTakesAnAnsweringPrinter()
    {
        StartPrinter();
        StartPortService();
        CashDrawer drawer = CreateDrawer("CTCashDrawer1", "127.0.0.1");
        drawer.Open();
        try
        {
            // A zero timeout still succeeds when the printer is listening.
            drawer.Claim(0);
            Assert.True(drawer.Claimed);
        }
        finally
        {
            Close(drawer);
        }
    }

    [Fact]
    public void ClaimRefusesABadAddress()
    {
        // No printer is started; the ping fails before any connection is tried.
        StartPortService();
        // The space makes the ping fail at once, without a name lookup.
        CashDrawer drawer = CreateDrawer("CTCashDrawer1", "127.0.0. 1");
        drawer.Open();
        try
        {
            PosControlException e = Assert.Throws<PosControlException>(() => drawer.Claim(1500));
            Assert.Equal(ErrorCode.Illegal, e.ErrorCode);
            Assert.Equal(60007, e.ErrorCodeExtended);     // ExceptionErrorExtended.LANFunctionDisable
            Assert.False(drawer.Claimed);
        }
        finally
        {
            Close(drawer);
        }
    }

    [Fact]
    public void ClaimTimesOutWhenNoPrinterAnswers()
    {
        StartPortService();
        // 127.0.0.1 answers the ping, but nothing listens on the port.
        port = StandIns.FreePort();
        CashDrawer drawer = CreateDrawer("CTCashDrawer1", "127.0.0.1");
        drawer.Open();
        try
        {
            PosControlException e = Assert.Throws<PosControlException>(() => drawer.Claim(1500));
            Assert.Equal(ErrorCode.Timeout, e.ErrorCode);
            Assert.False(drawer.Claimed);
        }
        finally
        {
            Close(drawer);
        }
    }

    [Fact]
    public void OpenDrawerOnADisabledDeviceIsRefused()
    {
        StartPrinter();
        StartPortService();
        CashDrawer drawer = CreateDrawer("CTCashDrawer1", "127.0.0.1");
        drawer.Open();
        try
        {
            // The drawer is claimed but DeviceEnabled is never set.
            drawer.Claim(5000);
            PosControlException e = Assert.Throws<PosControlException>(() => drawer.OpenDrawer());
            Assert.Equal(ErrorCode.Disabled, e.ErrorCode);
            // The prefix of the drawer command never reached the printer, so the refused call sent
            // nothing.
            Assert.Equal(-1, IndexOf(Received(), new byte[] { 0x10, 0x14 }));
        }
        finally
        {
            Close(drawer);
        }
    }
}
