/*
 * Starts PortService as a separate process for a test and drives it with the IPC calls PortMonitor
 * makes, checking data, line settings, time-outs, status replies and an SNMP ping. Each test
 * instance owns a random temp folder: StartService hands it to the service, and each Pty links a
 * pseudo-terminal there under a port name. The service then opens one end of the terminal while
 * the test reads and writes the other. Processes a test starts go into one list that Dispose kills
 * before the folder is deleted. Most tests end by checking that the service exits on its own once
 * its last port or socket is closed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PortServiceRemote;
using Xunit;

// COM, LPT and USB ports, the status threads and the SNMP ping of PortService, through the IPC
// client as PortMonitor uses it. Each port is a pseudo-terminal linked into the port folder
// (POSSUITE_PORTS) whose other end the test serves as the printer.
[Collection("PortService")]
public class PortServiceLocalPortTests : IDisposable
{
    /// <summary>
    /// Substring(4) drops the leading \\?\ so the link is named from usb# on, while the service is
    /// opened with the full name.
    /// </summary>
    private const string UsbName = @"\\?\usb#vid_1d90&pid_2060#stand-in#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}";
    /// <summary>
    /// The printer sides answer these three bytes with the single byte 0x16, which the tests then
    /// expect back from PSGetStatusResponse.
    /// </summary>
    private static readonly byte[] StatusRequest = { 0x10, 0x04, 0x01 };
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh, empty port folder.
    /// </summary>
    private readonly string portDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly List<Process> processes = new List<Process>();
    private Process service;
    private PortServiceRemoteObject remote;
    private static int Pid { get { return Process.GetCurrentProcess().Id; } }

    public PortServiceLocalPortTests()
    {
        Directory.CreateDirectory(portDir);
    }

    public void Dispose()
    {
        // Each leftover process gets up to five seconds to exit before the recursive delete
        // removes the links, config and pid files in the folder.
        foreach (Process p in processes)
        {
            if (!p.HasExited) p.Kill();
            p.WaitForExit(5000);
        }
        Directory.Delete(portDir, true);
    }

    private Process Run(string file, string args, params string[] env)
    {
        ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false };
        // Arguments after the first two are name/value pairs, and an odd last entry has no value
        // and is skipped.
        for (int i = 0; i + 1 < env.Length; i += 2) info.EnvironmentVariables[env[i]] = env[i + 1];
        Process p = Process.Start(info);
        processes.Add(p);
        return p;
    }

    private void StartService(params string[] env)
    {
        // POSSUITE_PORTS comes first, followed by any pairs the test adds, such as the SNMP port.
        service = StandIns.StartPortService(out remote, new[] { "POSSUITE_PORTS", portDir }.Concat(env).ToArray());
        processes.Add(service);
        // This blocks until the service answers over IPC, so the calls that follow cannot race its
        // start-up.
        StandIns.WaitForPortService(remote);
    }

    private IntPtr Open(string name)
    {
        IntPtr id = IntPtr.Zero;
        Assert.Equal(0, remote.PSOpenPort(name, ref id, false, PriraVex.TraceLogLevel.OFF, Pid));
        return id;
    }

    private void CloseAndEnd(IntPtr id)
    {
        Assert.True(remote.PSClosePort(id, Pid));
        // Each test closes its only port here, so this proves the service ends by itself within
        // ten seconds.
        Assert.True(service.WaitForExit(10000), "PortService did not end after the last port closed");
    }

    private static T Within<T>(Func<T> call)
    {
        // A blocking call fails the test after ten seconds instead of hanging it, though the task
        // itself keeps running.
        Task<T> task = Task.Run(call);
        Assert.True(task.Wait(10000), "the call did not return");
        return task.Result;
    }

    // The status reply PortService keeps; with wait, polls for up to five seconds until there is one.
    private byte[] StatusResponse(IntPtr id, bool wait)
    {
        byte[] response = null;
        uint size = 0;
        int writeError = 0, readError = 0;
        // Without wait there is a single 100 ms pause and one call. response and size are reset
        // before each call so a stale value is never taken for a reply.
        for (int i = 0; i < (wait ? 50 : 1) && size == 0; i++)
        {
            Thread.Sleep(100);
            response = null;
            size = 0;
            Assert.True(remote.PSGetStatusResponse(id, ref response, ref size, ref writeError, ref readError, false));
        }
        Assert.Equal(0, writeError);
        // Only the first size bytes count, and no reply gives an empty array that fails the
        // caller's comparison.
        return response == null ? new byte[0] : response.Take((int)size).ToArray();
    }

    // The status thread of the port sends the request, the printer's reply is kept, and the thread
    // ends, starts again on the open port and ends; then the service ends.
    private void StatusThreadKeepsTheReplyAndEnds(Pty printer, IntPtr port)
    {
        Assert.True(printer.WaitFor(StatusRequest));
        printer.Write(new byte[] { 0x16 });
        Assert.Equal(new byte[] { 0x16 }, StatusResponse(port, true));
        Assert.True(Within(() => remote.PSTerminateStatusThread(port)));
        Assert.True(remote.PSStartStatusThread(port, 200, 3000, 500, string.Empty, false));
        Assert.True(Within(() => remote.PSTerminateStatusThread(port)));
        CloseAndEnd(port);
    }

    [Fact]
    public void ComPortWritesReadsKeepsLineSettingsAndTimeoutsAndReopens()
    {
        using (Pty printer = new Pty(Path.Combine(portDir, "COM10")))
        {
            StartService();
            IntPtr port = Open("COM10");
            Assert.True(remote.PSSetPortTimeOuts(port, 0, 0, 500, 0, 1000));
            uint ri = 9, rm = 9, rc = 0, wm = 9, wc = 0;
            // The getter's variables start at 9, so any value it leaves unchanged would fail the
            // comparison below.
            Assert.True(remote.PSGetPortTimeOuts(port, ref ri, ref rm, ref rc, ref wm, ref wc));
            Assert.Equal(new uint[] { 0, 0, 500, 0, 1000 }, new[] { ri, rm, rc, wm, wc });

            // Only the baud rate, byte size, parity, stop bits and the 4 bit of flags are read
            // back, so the other fields are sent but not checked.
            DCB dcb = new DCB { DCBlength = 28, BaudRate = 19200, flags = 1 | 4 | (2 << 12), ByteSize = 7, Parity = 2, StopBits = 2, XonChar = 0x11, XoffChar = 0x13 };
            Assert.True(remote.PSSetPortProperties(port, dcb));
            uint length = 0, baud = 0, flags = 0;
            ushort reserved = 0, xonLim = 0, xoffLim = 0, reserved1 = 0;
            byte size = 0, parity = 0, stop = 0;
            sbyte xon = 0, xoff = 0, error = 0, eof = 0, evt = 0;
            Assert.True(remote.PSGetPortProperties(port, ref length, ref baud, ref flags, ref reserved, ref xonLim, ref xoffLim, ref size, ref parity, ref stop, ref xon, ref xoff, ref error, ref eof, ref evt, ref reserved1));
            Assert.Equal(new object[] { 19200u, (byte)7, (byte)2, (byte)2, 4u }, new object[] { baud, size, parity, stop, flags & 4u });

            // PortMonitor opens the port again after an error; the same port must still carry data.
            Assert.Equal(0, remote.PSOpenPort("COM10", ref port, true, PriraVex.TraceLogLevel.OFF, Pid));
            Assert.True(remote.PSSetPortTimeOuts(port, 0, 0, 500, 0, 1000));
            uint written = 0;
            Assert.Equal(0, remote.PSWritePort(port, new byte[] { 0x1B, 0x40, 0x41 }, 3, ref written));
            Assert.Equal(3u, written);
            Assert.True(printer.WaitFor(new byte[] { 0x1B, 0x40, 0x41 }));

            printer.Write(new byte[] { 0x14, 0x00 });
            byte[] reply = new byte[8];
            uint read = 0;
            // The reply goes into an 8-byte buffer and only read bytes are compared, so both bytes
            // sent must arrive within the 500 set above.
            Assert.Equal(0, remote.PSReadPort(port, ref reply, 8, ref read));
            Assert.Equal(new byte[] { 0x14, 0x00 }, reply.Take((int)read).ToArray());
            CloseAndEnd(port);
        }
    }

    [Fact]
    public void LptPortWritesAndReads()
    {
        using (Pty printer = new Pty(Path.Combine(portDir, "LPT1")))
        {
            StartService();
            // The port is opened as LPT1: with a colon while the link is named LPT1, so the
            // service has to find it without the colon.
            IntPtr port = Open("LPT1:");
            Assert.True(remote.PSSetPortTimeOuts(port, 0, 0, 500, 0, 1000));
            uint written = 0;
            Assert.Equal(0, remote.PSWritePort(port, Encoding.ASCII.GetBytes("LPT\n"), 4, ref written));
            Assert.True(printer.WaitFor(Encoding.ASCII.GetBytes("LPT\n")));
            printer.Write(new byte[] { 0x16 });
            byte[] reply = new byte[4];
            uint read = 0;
            Assert.Equal(0, remote.PSReadPort(port, ref reply, 4, ref read));
            Assert.Equal(new byte[] { 0x16 }, reply.Take((int)read).ToArray());
            CloseAndEnd(port);
        }
    }

    [Fact]
    public void UsbPortOverlappedWriteAndRead()
    {
        using (Pty printer = new Pty(Path.Combine(portDir, UsbName.Substring(4))))
        {
            StartService();
            IntPtr port = Open(UsbName);
            byte[] buffer = new byte[64];
            uint count = 0;
            // PortMonitor starts a read at once; it stays pending until the printer sends.
            remote.PSUsbReadPort(port, ref buffer, 64, ref count);
            // With nothing sent yet, the pending read must give 996 rather than 0, and the return
            // of PSUsbReadPort above is not checked.
            Assert.Equal(996, remote.PSUsbGetOverlappedReadResult(port, ref buffer, ref count, false));

            uint written = 0;
            Assert.Equal(0, remote.PSUsbWritePort(port, new byte[] { 0x1D, 0x49, 0x01 }, 3, ref written, 3000));
            Assert.Equal(3u, written);
            Assert.True(printer.WaitFor(new byte[] { 0x1D, 0x49, 0x01 }));

            printer.Write(new byte[] { 0x5F, 0x41, 0x00 });
            int result = -1;
            // The result is checked up to 50 times, 100 ms apart, and at 0 count holds the number
            // of bytes now in buffer.
            for (int i = 0; i < 50 && result != 0; i++)
            {
                Thread.Sleep(100);
                result = remote.PSUsbGetOverlappedReadResult(port, ref buffer, ref count, false);
            }
            Assert.Equal(0, result);
            Assert.Equal(new byte[] { 0x5F, 0x41, 0x00 }, buffer.Take((int)count).ToArray());
            CloseAndEnd(port);
        }
    }

    [Fact]
    public void LocalStatusThreadSendsTheRequestKeepsTheReplyAndEndsOnRequest()
    {
        using (Pty printer = new Pty(Path.Combine(portDir, "COM1")))
        {
            StartService();
            IntPtr port = Open("COM1");
            // PortMonitor sets the time-outs before it starts the thread, which reads with them.
            Assert.True(remote.PSSetPortTimeOuts(port, 0, 0, 500, 0, 1000));
            Assert.True(remote.PSStartStatusThread(port, 200, 0, 0, string.Empty, false));
            StatusThreadKeepsTheReplyAndEnds(printer, port);
        }
    }

    [Fact]
    public void UsbStatusThreadSendsTheRequestAndKeepsTheReply()
    {
        using (Pty printer = new Pty(Path.Combine(portDir, UsbName.Substring(4))))
        {
            StartService();
            IntPtr port = Open(UsbName);
            byte[] buffer = new byte[64];
            uint count = 0;
            // A read is left pending before the status thread starts, as PortMonitor does, so the
            // thread runs alongside it.
            remote.PSUsbReadPort(port, ref buffer, 64, ref count);
            Assert.True(remote.PSStartStatusThread(port, 200, 3000, 500, string.Empty, false));
            StatusThreadKeepsTheReplyAndEnds(printer, port);
        }
    }

    [Fact]
    public void NetStatusThreadKeepsTheReplyBetweenRequests()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
        // PSNetOpenSocket.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            StartService();
            IntPtr socket = IntPtr.Zero;
            Assert.Equal(0, remote.PSNetOpenSocket("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port, ref socket, false, PriraVex.TraceLogLevel.OFF, Pid));
            // The connection waits in the listener's backlog, so AcceptTcpClient below returns
            // without waiting.
            Assert.Equal(0, remote.PSNetConnectSocket(socket));
            Assert.Equal(0, remote.PSNetSetSocketOption(socket));
            using (TcpClient printer = listener.AcceptTcpClient())
            {
                NetworkStream stream = printer.GetStream();
                // This task plays the network printer by answering each request found within one
                // read with one byte. It ends on a zero-byte read or an IOException once the
                // socket closes.
                Task.Run(() =>
                {
                    byte[] buf = new byte[64];
                    int n;
                    try
                    {
                        while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                        {
                            for (int i = 0; i + 3 <= n; i++)
                            {
                                if (buf.Skip(i).Take(3).SequenceEqual(StatusRequest)) stream.Write(new byte[] { 0x16 }, 0, 1);
                            }
                        }
                    }
                    catch (IOException) { }
                });
                Assert.True(remote.PSStartStatusThreadNet(socket, 200, "127.0.0.1", true));
                Assert.Equal(new byte[] { 0x16 }, StatusResponse(socket, true));
                // The thread sends the request once a second; the passes between keep the last reply.
                for (int i = 0; i < 10; i++)
                {
                    Assert.Equal(new byte[] { 0x16 }, StatusResponse(socket, false));
                }
                Assert.True(Within(() => remote.PSTerminateStatusThread(socket)));
                // The status thread ends before the socket closes, and disposing the TcpClient
                // afterwards ends the answering task.
                Assert.True(remote.PSNetCloseSocket(socket, Pid));
            }
            Assert.True(service.WaitForExit(10000), "PortService did not end after the last socket closed");
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void SnmpPingAnswersTrueWhileTheAgentRunsAndFalseAfter()
    {
        // Binding a UDP socket to port 0 and closing it finds a free port for snmpd to take.
        UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        probe.Close();
        string conf = Path.Combine(portDir, "snmpd.conf");
        File.WriteAllText(conf, "rocommunity public 127.0.0.1\n");
        // snmpd's pid file and, through SNMP_PERSISTENT_DIR, its state stay in the port folder.
        // Run lists it, so Dispose ends it if an assertion fails first.
        Process agent = Run("/usr/sbin/snmpd", "-f -Lo -C -c \"" + conf + "\" -p \"" + Path.Combine(portDir, "snmpd.pid") + "\" udp:127.0.0.1:" + port,
            "SNMP_PERSISTENT_DIR", portDir, "MIBS", "");
        StartService("POSSUITE_SNMP_PORT", port.ToString());

        bool answered = false;
        // The agent may still be starting, so the ping is tried up to 30 times, 200 ms apart, for
        // about six seconds.
        for (int i = 0; i < 30 && !answered; i++)
        {
            answered = remote.PSNetSnmPing("127.0.0.1");
            if (!answered) Thread.Sleep(200);
        }
        Assert.True(answered, "no SNMP answer from snmpd on 127.0.0.1:" + port);
        agent.Kill();
        Assert.True(agent.WaitForExit(5000));
        // With the agent gone the ping must return false. The service stays running here, and
        // Dispose kills it.
        Assert.False(remote.PSNetSnmPing("127.0.0.1"));
    }

    // The printer's end of a pseudo-terminal, linked into the port folder under the port's name.
    private sealed class Pty : IDisposable
    {
        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern int ptsname_r(int fd, StringBuilder buf, IntPtr len);
        [DllImport("libc")] private static extern int symlink(string target, string link);
        [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern int poll(ref PollFd fd, uint n, int timeout);
        [DllImport("libc")] private static extern int close(int fd);

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int fd; public short events; public short revents; }

        private readonly int master;
        /// <summary>
        /// This is never cleared, so every WaitFor also searches bytes that arrived for earlier
        /// calls.
        /// </summary>
        private readonly MemoryStream received = new MemoryStream();

        public Pty(string link)
        {
            master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
            StringBuilder name = new StringBuilder(256);
            Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0 && ptsname_r(master, name, (IntPtr)256) == 0);
            // The link points at the terminal's path, so the service opening the port by name gets
            // the end this object does not hold.
            Assert.Equal(0, symlink(name.ToString(), link));
        }

        public void Write(byte[] data)
        {
            // write must take every byte at once, so a short write fails the test.
            Assert.Equal(data.Length, (int)write(master, data, (IntPtr)data.Length));
        }

        // Reads what the port service sent until the bytes appear, for at most ten seconds.
        public bool WaitFor(byte[] expected)
        {
            Stopwatch sw = Stopwatch.StartNew();
            byte[] chunk = new byte[256];
            while (sw.ElapsedMilliseconds < 10000)
            {
                byte[] all = received.ToArray();
                for (int i = 0; i + expected.Length <= all.Length; i++)
                {
                    if (all.Skip(i).Take(expected.Length).SequenceEqual(expected)) return true;
                }
                PollFd fd = new PollFd { fd = master, events = 1 };
                // poll waits up to 100 ms for readable data before the search above runs again.
                if (poll(ref fd, 1, 100) > 0 && (fd.revents & 1) != 0)
                {
                    int n = (int)read(master, chunk, (IntPtr)chunk.Length);
                    if (n > 0) received.Write(chunk, 0, n);
                }
                else
                {
                    Thread.Sleep(20); // no one has the port open yet
                }
            }
            return false;
        }

        public void Dispose()
        {
            // The link is left behind until the test's Dispose deletes the port folder.
            close(master);
        }
    }
}
