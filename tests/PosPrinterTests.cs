using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.PointOfService;
using PortServiceRemote;
using Xunit;

// Printer service objects as an application reaches them: a configuration XML named by the
// registry, PosExplorer, PortService and the printer stand-in on 127.0.0.1. Each test checks the
// bytes the stand-in received or the event the application got.
[Collection("PortService")]
public class PosPrinterTests : IDisposable
{
    /// <summary>
    /// A new folder per instance; xUnit builds a new instance for each test, so each test gets its
    /// own XML, output file and bitmaps.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "PosPrinterTests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The Configuration value the registry held before the test; null means it was absent, and
    /// Restore then deletes it.
    /// </summary>
    readonly object oldConfiguration;
    /// <summary>
    /// Filled by the StatusUpdateEvent handler and drained by WaitForStatus, so the test waits on
    /// events instead of polling properties.
    /// </summary>
    readonly BlockingCollection<int> statusUpdates = new BlockingCollection<int>();
    Process printerStandIn, service;
    PosPrinter printer;
    /// <summary>
    /// Set by StartPrinterStandIn and written into the XML as the PortNo property.
    /// </summary>
    int port;

    public PosPrinterTests()
    {
        Directory.CreateDirectory(dir);
        // The registry points at pos.xml before the file exists; CreatePrinter writes it before
        // PosExplorer reads it.
        oldConfiguration = StandIns.SetConfiguration(Path.Combine(dir, "pos.xml"));
    }

    public void Dispose()
    {
        try
        {
            // A PosControlException from Close is swallowed so that the registry, the processes
            // and the folder are still cleaned up.
            if (printer != null && printer.State != ControlState.Closed) printer.Close();
        }
        catch (PosControlException) { }
        StandIns.Restore(PosExplorer.PosRegistryKey, "Configuration", oldConfiguration);
        StandIns.Kill(printerStandIn, service);
        // The recursive delete removes pos.xml, printer.out and any bitmaps together.
        Directory.Delete(dir, true);
    }

    string PrinterFile => Path.Combine(dir, "printer.out");

    void StartPrinterStandIn()
    {
        port = StandIns.FreePort();
        StandIns.StartPrinter(port, PrinterFile, out printerStandIn);
    }

    void PrinterControl(string command) => StandIns.PrinterControl(printerStandIn, command);

    // PortService started here (so the test can end it), up before PortMonitor looks for it.
    void StartPortService()
    {
        PortServiceRemoteObject remote;
        service = StandIns.StartPortService(out remote);
        // WaitForPortService retries the IPC call every 200 ms for about 10 s before giving up.
        StandIns.WaitForPortService(remote);
    }

    /// <summary>
    /// The IP and port are passed as text, so a test can give a malformed address; the device is
    /// NET: with StatusBackInterval 200, and GetDevice finds it by the logical name TestPrinter.
    /// </summary>
    PosPrinter CreatePrinter(string serviceObject, string ipAddress, string port)
    {
        File.WriteAllText(Path.Combine(dir, "pos.xml"),
            "<?xml version=\"1.0\" standalone=\"yes\"?><PointOfServiceConfig Version=\"1.0\">" +
            "<ServiceObject Type=\"PosPrinter\" Name=\"" + serviceObject + "\"><Device HardwarePath=\"\">" +
            "<LogicalName Name=\"TestPrinter\" />" +
            "<Property Name=\"DeviceName\" Value=\"Printer of the stand-in\" />" +
            "<Property Name=\"Service\" Value=\"" + StandIns.Bin + "\\DALRATIX.dll\" />" +
            "<Property Name=\"Port\" Value=\"NET:\" />" +
            "<Property Name=\"IP_Addr\" Value=\"" + ipAddress + "\" />" +
            "<Property Name=\"PortNo\" Value=\"" + port + "\" />" +
            "<Property Name=\"PingCheck\" Value=\"1\" />" +
            "<Property Name=\"StatusBackInterval\" Value=\"200\" />" +
            "<Property Name=\"PaperModel\" Value=\"001\" />" +
            "<Property Name=\"CharacterSet\" Value=\"437\" />" +
            "</Device></ServiceObject></PointOfServiceConfig>");
        PosExplorer explorer = new PosExplorer();
        return (PosPrinter)explorer.CreateInstance(explorer.GetDevice("PosPrinter", "TestPrinter"));
    }

    // The usual start of every job: the stand-ins, then Open, Claim and DeviceEnabled.
    PosPrinter EnabledPrinter(string serviceObject = "CTS310POSPrinter", bool powerNotify = false)
    {
        StartPrinterStandIn();
        StartPortService();
        printer = CreatePrinter(serviceObject, "127.0.0.1", port.ToString());
        // Subscribed before Open, so no status update raised during enabling is lost.
        printer.StatusUpdateEvent += (s, e) => statusUpdates.Add(e.Status);
        printer.Open();
        // Set after Open and before DeviceEnabled, since UPOS takes PowerNotify only while the
        // device is disabled.
        if (powerNotify) printer.PowerNotify = PowerNotification.Enabled;
        // Claim waits up to 5000 ms for the printer to answer.
        printer.Claim(5000);
        printer.DeviceEnabled = true;
        return printer;
    }

    /// <summary>
    /// Takes updates in arrival order and discards the others until the wanted one; every pass
    /// shares one 10 s budget. E.g. after 3 s spent on other updates, the next TryTake waits at
    /// most 7000 ms. Discarded updates are gone, so a later call cannot find them.
    /// </summary>
    void WaitForStatus(int status)
    {
        int got;
        Stopwatch watch = Stopwatch.StartNew();
        while (statusUpdates.TryTake(out got, 10000 - (int)Math.Min(watch.ElapsedMilliseconds, 10000)))
        {
            if (got == status) return;
        }
        Assert.Fail("no StatusUpdate " + status);
    }

    /// <summary>
    /// An empty array while the output file does not exist yet.
    /// </summary>
    byte[] Received() => File.Exists(PrinterFile) ? File.ReadAllBytes(PrinterFile) : new byte[0];

    /// <summary>
    /// Plain search for part from index from, returning -1 when it is absent; an empty part matches
    /// at from itself when from is no more than data.Length.
    /// </summary>
    static int IndexOf(byte[] data, byte[] part, int from = 0)
    {
        for (int i = from; i + part.Length <= data.Length; i++)
        {
            int j = 0;
            while (j < part.Length && data[i + j] == part[j]) j++;
            if (j == part.Length) return i;
        }
        return -1;
    }

    /// <summary>
    /// Strings become their ASCII bytes and anything else goes through Convert.ToByte, so B(0x1B,
    /// 'E', 1) is 1B 45 01; a number above 255 throws OverflowException.
    /// </summary>
    static byte[] B(params object[] parts)
    {
        return parts.SelectMany(p => p is string ? Encoding.ASCII.GetBytes((string)p) : new[] { Convert.ToByte(p) }).ToArray();
    }

    // The parts arrive in this order.
    void AssertReceivedInOrder(params byte[][] parts)
    {
        // The file is read once, so every part must already have arrived.
        byte[] data = Received();
        int at = 0;
        foreach (byte[] part in parts)
        {
            int found = IndexOf(data, part, at);
            Assert.True(found >= 0, "not received in order: " + BitConverter.ToString(part) + " in " + BitConverter.ToString(data));
            // Each next search starts just past the previous match: other bytes may lie between
            // parts, but a part may not overlap or come before the one before it.
            at = found + part.Length;
        }
    }

    /// <summary>
    /// A 16 x 2 bitmap whose left 8 columns are black, which gives raster rows FF 00 in the bitmap
    /// test.
    /// </summary>
    string NewBitmap(string name)
    {
        string path = Path.Combine(dir, name);
        using (Bitmap bitmap = new Bitmap(16, 2))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 8, 2);
            }
            bitmap.Save(path, ImageFormat.Bmp);
        }
        return path;
    }

    [Fact]
    public void PrintNormalTurnsEscapeSequencesIntoPrinterCommands()
    {
        PosPrinter p = EnabledPrinter();
        p.PrintNormal(PrinterStation.Receipt, "Hello \u001b|bCBold\u001b|N\r\n\u001b|cA\u001b|4CBig\u001b|3lF");
        p.PrintImmediate(PrinterStation.Receipt, "Now\n");

        AssertReceivedInOrder(
            B("Hello ", 0x1B, 'E', 1, "Bold"),          // bold on
            B(0x1B, 'E', 0),                            // ESC|N: normal
            B("\n", 0x1B, 'a', 1, 0x1D, '!', 0x11, "Big"), // center, double width and height
            B(0x1B, 'd', 3),                            // feed 3 lines
            B("Now\n"));
        // CR is never sent: the CR LF in the text arrives as the single LF of the third part.
        Assert.Equal(-1, IndexOf(Received(), B("\r")));
        // PrintTwoNormal is refused with Illegal for the receipt station alone.
        PosControlException two = Assert.Throws<PosControlException>(() => p.PrintTwoNormal(PrinterStation.Receipt, "a", "b"));
        Assert.Equal(ErrorCode.Illegal, two.ErrorCode);

        // Disable, Release and Close undo, in reverse order, the steps of EnabledPrinter.
        p.DeviceEnabled = false;
        p.Release();
        p.Close();
        Assert.Equal(ControlState.Closed, p.State);
    }

    // The module width is the widest (2 to 6 dots) whose barcode fits the width asked for (95 modules for JAN13).
    [Fact]
    public void PrintBarCodeFitsTheModuleWidthAndRefusesAnUnknownSymbologyOrABarcodeWiderThanTheLine()
    {
        PosPrinter p = EnabledPrinter();
        // Width 300 over 95 modules: 3 dots give 285 and fit, 4 give 380 and do not, so GS w 3.
        // Width 500: 5 dots give 475, 6 give 570, so GS w 5. Alignment -2 becomes ESC a 1, height
        // 80 becomes GS h 80, text below becomes GS H 2, and the 13 data bytes follow their count.
        p.PrintBarCode(PrinterStation.Receipt, "4901234567894", BarCodeSymbology.EanJan13, 80, 300, -2, BarCodeTextPosition.Below);
        p.PrintBarCode(PrinterStation.Receipt, "4901234567894", BarCodeSymbology.EanJan13, 80, 500, -2, BarCodeTextPosition.Below);

        AssertReceivedInOrder(
            B(0x1B, 'a', 1, 0x1D, 'h', 80, 0x1D, 'w', 3, 0x1D, 'H', 2, 0x1D, 'k', 67, 13, "4901234567894\n"),
            B(0x1B, 'a', 1, 0x1D, 'h', 80, 0x1D, 'w', 5, 0x1D, 'H', 2, 0x1D, 'k', 67, 13, "4901234567894\n"));
        // PDF417 is refused with Illegal here.
        PosControlException unknown = Assert.Throws<PosControlException>(() =>
            p.PrintBarCode(PrinterStation.Receipt, "123", BarCodeSymbology.Pdf417, 50, 200, -1, BarCodeTextPosition.None));
        Assert.Equal(ErrorCode.Illegal, unknown.ErrorCode);
        // 25 Code39 characters do not fit 200 dots at any module width, so the call is refused
        // instead of shrunk.
        PosControlException tooWide = Assert.Throws<PosControlException>(() =>
            p.PrintBarCode(PrinterStation.Receipt, "ABCDEFGHIJKLMNOPQRSTUVWXY", BarCodeSymbology.Code39, 50, 200, -1, BarCodeTextPosition.None));
        Assert.Equal(ErrorCode.Illegal, tooWide.ErrorCode);
    }

    // The QR code's size is asked of the printer (GS ( k fn 82) while PortService's status thread polls.
    [Fact]
    public void PrintBarCodePrintsAQRCodeSizedByThePrinter()
    {
        PosPrinter p = EnabledPrinter();
        // The store command's length 22 is the 19 bytes of the text plus the 3 bytes '1' 'P' '0';
        // alignment -2 becomes ESC a 1, sent before the data.
        p.PrintBarCode(PrinterStation.Receipt, "https://example.com", BarCodeSymbology.QRCode, 200, 200, -2, BarCodeTextPosition.None);

        AssertReceivedInOrder(
            B(0x1D, '(', 'k', 3, 0, '1', 'R', '0'),                  // size asked
            B(0x1B, 'a', 1, 0x1D, '(', 'k', 22, 0, '1', 'P', '0', "https://example.com"),
            B(0x1D, '(', 'k', 3, 0, '1', 'C', 8),                    // 25 modules of 8 dots fill 200
            B(0x1D, '(', 'k', 3, 0, '1', 'Q', '0'));
    }

    [Fact]
    public void BitmapsFromAFileFromMemorySetAndLogosArePrinted()
    {
        PosPrinter p = EnabledPrinter();
        string file = NewBitmap("logo.bmp");
        // 16 x 2 dots, left half black: GS v 0 with 2 bytes a row, 2 rows.
        byte[] raster = B(0x1D, 'v', '0', 0, 2, 0, 2, 0, 0xFF, 0x00, 0xFF, 0x00);

        // Width -11 keeps the bitmap's own 16 dots, so each raster row is 2 bytes; alignments -1,
        // -2 and -3 give ESC a 0, 1 and 2 in the expected bytes.
        p.PrintBitmap(PrinterStation.Receipt, file, -11, -1);
        using (Bitmap memory = new Bitmap(file))
        {
            p.PrintMemoryBitmap(PrinterStation.Receipt, memory, -11, -2);
        }
        // Stored as bitmap 1 and printed later by the ESC|1B sequence in the text.
        p.SetBitmap(1, PrinterStation.Receipt, file, -11, -3);
        p.SetLogo(PrinterLogoLocation.Top, "TOP LOGO\n");
        p.SetLogo(PrinterLogoLocation.Bottom, "BOTTOM LOGO\n");
        // ESC|tL prints the top logo, ESC|1B the stored bitmap and ESC|bL the bottom logo, in the
        // order they appear in the text.
        p.PrintNormal(PrinterStation.Receipt, "\u001b|tL\u001b|1Bbody\n\u001b|bL");

        AssertReceivedInOrder(
            B(0x1B, 'a', 0), raster,
            B(0x1B, 'a', 1), raster,
            B("TOP LOGO\n"), B(0x1B, 'a', 2), raster, B("body\nBOTTOM LOGO\n"));

        // A missing file gives NoExist rather than Illegal.
        PosControlException missing = Assert.Throws<PosControlException>(() => p.PrintBitmap(PrinterStation.Receipt, Path.Combine(dir, "none.bmp"), -11, -1));
        Assert.Equal(ErrorCode.NoExist, missing.ErrorCode);
    }

    [Fact]
    public void CutPaperAndMarkFeedSendTheirCommands()
    {
        PosPrinter p = EnabledPrinter();
        // 100 percent gives GS V '0' and 50 gives GS V '1'; MarkFeed to the cutter sends GS FF.
        p.CutPaper(100);
        p.CutPaper(50);
        p.MarkFeed(PrinterMarkFeeds.ToCutter);

        AssertReceivedInOrder(B(0x1D, 'V', '0'), B(0x1D, 'V', '1'), B(0x1D, 0x0C));
    }

    [Fact]
    public void TransactionPrintSendsTheOperationsAtNormal()
    {
        PosPrinter p = EnabledPrinter();
        p.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Transaction);
        p.PrintNormal(PrinterStation.Receipt, "first line\n");
        p.CutPaper(100);
        Thread.Sleep(500);
        Assert.Equal(-1, IndexOf(Received(), B("first line")));

        // Normal sends the held operations in the order they were called.
        p.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Normal);
        AssertReceivedInOrder(B("first line\n"), B(0x1D, 'V', '0'));
    }

    [Fact]
    public void TransactionClearedWithClearOutputPrintsNothing()
    {
        PosPrinter p = EnabledPrinter();
        p.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Transaction);
        p.PrintNormal(PrinterStation.Receipt, "never printed\n");
        // ClearOutput drops the held transaction, so its text is never sent; the printer instead
        // receives 10 14 08 before the next print.
        p.ClearOutput();
        p.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Normal);
        p.PrintNormal(PrinterStation.Receipt, "after\n");

        AssertReceivedInOrder(B(0x10, 0x14, 0x08), B("after\n"));
        Assert.Equal(-1, IndexOf(Received(), B("never printed")));
    }

    [Fact]
    public void RotatePrintTurnsTextInPageModeAndUpsideDown()
    {
        PosPrinter p = EnabledPrinter();
        // Left90 opens page mode (ESC L) with direction ESC T 1; the page goes out with FF only
        // when rotation returns to Normal.
        p.RotatePrint(PrinterStation.Receipt, PrintRotation.Left90);
        p.PrintNormal(PrinterStation.Receipt, "SIDEWAYS\nThanks!!\n");   // 9 bytes after the LF
        p.RotatePrint(PrinterStation.Receipt, PrintRotation.Normal);
        // Rotate180 needs no page mode: ESC { 1 comes straight before the text.
        p.RotatePrint(PrinterStation.Receipt, PrintRotation.Rotate180);
        p.PrintNormal(PrinterStation.Receipt, "UPSIDE DOWN\n");
        p.RotatePrint(PrinterStation.Receipt, PrintRotation.Normal);
        // A QR code command other than store, size and print goes out as it is.
        p.RotatePrint(PrinterStation.Receipt, PrintRotation.Right90);
        // A C# \x escape reads up to four hex digits and stops at the first other character, so
        // \x31 ends before Q; the command is 1D 28 6B 03 00 31 45 31 followed by QR.
        p.PrintNormal(PrinterStation.Receipt, "\x1D(k\x03\x00\x31\x45\x31QR\n");
        p.RotatePrint(PrinterStation.Receipt, PrintRotation.Normal);

        AssertReceivedInOrder(
            B(0x1B, 'L'), B(0x1B, 'T', 1), B("SIDEWAYS"), B("Thanks!!"), B(0x0C),   // page mode, bottom to top, print
            B(0x1B, '{', 1), B("UPSIDE DOWN\n"),
            B(0x1B, 'T', 3), B(0x1D, '(', 'k', 3, 0, 0x31, 0x45, 0x31), B("QR"), B(0x0C));
    }

    [Fact]
    public void PageModePrintPrintsThePageInItsArea()
    {
        PosPrinter p = EnabledPrinter();
        // The area becomes ESC W with origin 0,0, width 400 as 90 01 and height 200 as C8 00,
        // after ESC L and direction ESC T 0.
        p.PageModePrintArea = new Rectangle(0, 0, 400, 200);
        p.PageModePrint(PageModePrintControl.PageMode);
        p.PrintNormal(PrinterStation.Receipt, "ON THE PAGE\n");
        // Horizontal positions become ESC $ and vertical ones GS $, each as two little-endian
        // bytes; 100 gives 64 00.
        p.PageModeHorizontalPosition = 100;
        p.PageModeVerticalPosition = 50;
        p.PrintNormal(PrinterStation.Receipt, "A\n");
        p.PageModeHorizontalPosition = 200;
        p.PageModeVerticalPosition = 150;
        p.PrintNormal(PrinterStation.Receipt, "B\n");
        Thread.Sleep(300);
        // The page is held until PageModePrint Normal sends it with FF.
        Assert.Equal(-1, IndexOf(Received(), B("ON THE PAGE")));
        p.PageModePrint(PageModePrintControl.Normal);

        AssertReceivedInOrder(B(0x1B, 'L', 0x1B, 'T', 0, 0x1B, 'W', 0, 0, 0, 0, 0x90, 1, 200, 0), B("ON THE PAGE"),
            B(0x1B, '$', 100, 0, 0x1D, '$', 50, 0), B("A"), B(0x1B, '$', 200, 0, 0x1D, '$', 150, 0), B("B"), B(0x0C));
    }

    [Fact]
    public void CheckHealthExternalPrintsTheTestPageOthersAreIllegal()
    {
        PosPrinter p = EnabledPrinter();
        // The same result string is also kept in CheckHealthText; the printer receives GS ( A 2 0
        // 0 2.
        Assert.Equal("External HCheck: Successful", p.CheckHealth(HealthCheckLevel.External));
        Assert.Equal("External HCheck: Successful", p.CheckHealthText);
        AssertReceivedInOrder(B(0x1D, '(', 'A', 2, 0, 0, 2));

        // Internal and interactive checks are both refused with Illegal.
        Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => p.CheckHealth(HealthCheckLevel.Internal)).ErrorCode);
        Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => p.CheckHealth(HealthCheckLevel.Interactive)).ErrorCode);
    }

    [Fact]
    public void StatusUpdateFollowsThePrintersCoverPaperAndPowerCycle()
    {
        PosPrinter p = EnabledPrinter(powerNotify: true);
        WaitForStatus(2001);
        Assert.Equal(PowerState.Online, p.PowerState);
        PrinterControl("cover open");
        WaitForStatus(11);
        Assert.True(p.CoverOpen);
        PrinterControl("cover close");
        WaitForStatus(12);
        PrinterControl("paper out");
        WaitForStatus(24);
        Assert.True(p.RecEmpty);
        PrinterControl("paper ok");
        WaitForStatus(26);
        Assert.False(p.RecEmpty);
        PrinterControl("power off");
        WaitForStatus(2004);
        Assert.Equal(PowerState.OffOffline, p.PowerState);
        PrinterControl("power on");
        WaitForStatus(2001);
        // Printing works again once power is back.
        p.PrintNormal(PrinterStation.Receipt, "back on\n");
        AssertReceivedInOrder(B("back on\n"));

        p.DeviceEnabled = false;
        p.Release();
        p.Close();
        // PortService ends by itself once the last client has closed.
        Assert.True(service.WaitForExit(10000), "PortService still runs after the last Close");
    }

    [Fact]
    public void OfflinePrinterRefusesPrintingAndAsyncOutputRaisesDeviceError()
    {
        PosPrinter p = EnabledPrinter();
        BlockingCollection<int> completed = new BlockingCollection<int>();
        BlockingCollection<DeviceErrorEventArgs> errors = new BlockingCollection<DeviceErrorEventArgs>();
        p.OutputCompleteEvent += (s, e) => completed.Add(e.OutputId);
        // Answering Clear drops the failed job instead of retrying it.
        p.ErrorEvent += (s, e) => { errors.Add(e); e.ErrorResponse = ErrorResponse.Clear; };

        p.AsyncMode = true;
        p.PrintNormal(PrinterStation.Receipt, "async\n");
        int id;
        // The id in the completion event matches the OutputId of the async print.
        Assert.True(completed.TryTake(out id, 10000));
        Assert.Equal(p.OutputId, id);

        PrinterControl("cover open");
        WaitForStatus(11);
        // With the cover open the async print fails through ErrorEvent, and the synchronous print
        // below throws with the same extended code 201.
        p.PrintNormal(PrinterStation.Receipt, "lost\n");
        DeviceErrorEventArgs error;
        Assert.True(errors.TryTake(out error, 10000));
        Assert.Equal(ErrorCode.Extended, error.ErrorCode);
        Assert.Equal(201, error.ErrorCodeExtended);

        p.AsyncMode = false;
        PosControlException offline = Assert.Throws<PosControlException>(() => p.PrintNormal(PrinterStation.Receipt, "refused\n"));
        Assert.Equal(201, offline.ErrorCodeExtended);
        Assert.Equal(-1, IndexOf(Received(), B("lost")));
    }

    // The GS I replies share the socket with PortService's status thread through the port's named lock.
    [Fact]
    public void StatisticsReportThePrinterAndRefuseUpdates()
    {
        PosPrinter p = EnabledPrinter();
        string statistics = p.RetrieveStatistics();
        // The statistics come back as XML text, searched here for two elements.
        Assert.Contains("<FirmwareRevision>1.00</FirmwareRevision>", statistics);
        Assert.Contains("<Interface>Ethernet</Interface>", statistics);

        // ResetStatistics and UpdateStatistic are both refused with Illegal.
        Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => p.ResetStatistics()).ErrorCode);
        Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => p.UpdateStatistic("HoursPoweredCount", 1)).ErrorCode);
    }

    [Fact]
    public void DirectIOIsIllegal()
    {
        PosPrinter p = EnabledPrinter();
        // DirectIO is refused with Illegal whatever its arguments.
        Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => p.DirectIO(1, 0, null)).ErrorCode);
    }

    [Fact]
    public void ClaimWithATimeoutOfZeroTakesAnAnsweringPrinter()
    {
        StartPrinterStandIn();
        StartPortService();
        printer = CreatePrinter("CTS310POSPrinter", "127.0.0.1", port.ToString());
        printer.Open();
        printer.Claim(0);
        Assert.True(printer.Claimed);
    }

    [Fact]
    public void ClaimRefusesAPrinterThatDoesNotAnswerAndABadAddress()
    {
        StartPortService();
        // 127.0.0.1 answers the ping, but nothing listens on the port.
        int nobody = StandIns.FreePort();
        printer = CreatePrinter("CTS310POSPrinter", "127.0.0.1", nobody.ToString());
        printer.Open();
        // With nobody on the port, the 1500 ms claim ends with Timeout and leaves the printer
        // unclaimed.
        Assert.Equal(ErrorCode.Timeout, Assert.Throws<PosControlException>(() => printer.Claim(1500)).ErrorCode);
        Assert.False(printer.Claimed);
        // Closed before the next CreatePrinter rewrites pos.xml and builds a new instance.
        printer.Close();

        // The space makes the ping fail at once, without a name lookup.
        printer = CreatePrinter("CTS310POSPrinter", "127.0.0. 1", nobody.ToString());
        printer.Open();
        PosControlException bad = Assert.Throws<PosControlException>(() => printer.Claim(1500));
        // The bad address fails with Illegal, not Timeout.
        Assert.Equal(ErrorCode.Illegal, bad.ErrorCode);
        Assert.Equal(60007, bad.ErrorCodeExtended);     // ExceptionErrorExtended.LANFunctionDisable
        printer.Close();
    }
}
