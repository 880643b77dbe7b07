/*
 * Drives PortService's socket calls end to end against a loopback TcpListener that plays the
 * printer: open, connect, set options, write, check for data, read, close. It also checks that a
 * second PortService started while one already holds a socket exits by itself, and that the first
 * exits once its last socket is closed. The socket handle from PSNetOpenSocket is passed to every
 * later call.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using PortServiceRemote;
using Xunit;

[Collection("PortService")]
public class PortServiceNetTests
{
    [Fact]
    public void SocketOpenWriteReadCloseThenServiceEnds()
    {
        // Port 0 lets the system pick a free port, read back from LocalEndpoint.
        TcpListener printer = new TcpListener(IPAddress.Loopback, 0);
        printer.Start();
        int port = ((IPEndPoint)printer.LocalEndpoint).Port;
        PortServiceRemoteObject service;
        Process process = StandIns.StartPortService(out service);
        Process secondProcess = null;
        try
        {
            IntPtr socket = IntPtr.Zero;
            int opened = -1;
            // PortService may not answer IPC calls right after it starts, so a failed call waits
            // 200 ms and retries, up to 50 tries (about 10 s), until open returns 0.
            for (int i = 0; i < 50 && opened != 0; i++)
            {
                try { opened = service.PSNetOpenSocket("127.0.0.1", (ushort)port, ref socket, false, PriraVex.TraceLogLevel.OFF, Process.GetCurrentProcess().Id); }
                catch (Exception) { System.Threading.Thread.Sleep(200); }
            }
            Assert.Equal(0, opened);
            PortServiceRemoteObject second;
            secondProcess = StandIns.StartPortService(out second);
            // Started while the first instance holds an open socket; it must exit within 10 s.
            Assert.True(secondProcess.WaitForExit(10000), "a second PortService kept running");
            Assert.Equal(0, service.PSNetConnectSocket(socket));
            Assert.Equal(0, service.PSNetSetSocketOption(socket));
            // The connection made by PSNetConnectSocket is already waiting in the listener's
            // backlog.
            using (TcpClient client = printer.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                uint written = 0;
                Assert.Equal(0, service.PSNetWriteSocket(socket, 3000, new byte[] { 0x10, 0x04, 0x01 }, 3, ref written));
                Assert.Equal(3u, written);
                byte[] received = new byte[3];
                stream.ReadTimeout = 5000;
                Assert.Equal(3, stream.Read(received, 0, 3));
                Assert.Equal(new byte[] { 0x10, 0x04, 0x01 }, received);

                stream.Write(new byte[] { 0x12 }, 0, 1);
                byte[] reply = new byte[1];
                uint read = 0;
                // The printer side wrote one byte first, so the check must see data within 3000 ms
                // before the read is attempted.
                Assert.True(service.PSNetChkExistReadData(socket, 3000));
                Assert.Equal(0, service.PSNetReadSocket(socket, 3000, ref reply, 1, ref read));
                Assert.Equal(1u, read);
                Assert.Equal(0x12, reply[0]);

                Assert.True(service.PSNetCloseSocket(socket, Process.GetCurrentProcess().Id));
            }
            Assert.True(process.WaitForExit(10000), "PortService did not end after the last socket closed");
        }
        finally
        {
            // Kill also ends any PortService child of this test process that PortMonitor may have
            // started.
            StandIns.Kill(process, secondProcess);
            printer.Stop();
        }
    }
}
