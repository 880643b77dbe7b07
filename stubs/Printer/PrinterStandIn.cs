// Stand-in for a network receipt printer with its cash drawer (these machines have none).
//
//   mono bin/PrinterStandIn.exe <port> [<output file>]
//
// Listens on 127.0.0.1:<port>, appends every byte it receives to the output file (default
// PrinterStandIn-<port>.out in the current folder), and answers from its own state the requests
// the suite's code sends, in the formats its parsers read (PortMonitor.AnalyzeResponse,
// CheckCommon, GetPrinterInfoForStatistics, the status objects):
//   DLE EOT n (10 04 n)   one status byte, 0x12 plus bits: n=1 drawer pin 3 (0x04), off line (0x08);
//                         n=2 cover open (0x04), paper end stop (0x20); n=3 no errors;
//                         n=4 paper near end (0x0C), paper end (0x60)
//   GS a n (1D 61 n)      n != 0 turns automatic status on: 4 bytes now and on every change:
//                         0x10 | pin 3 0x04 | off line 0x08 | cover open 0x20, 0x00,
//                         near end 0x03 | paper end 0x0C, 0x00
//   GS I n (1D 49 n)      n=1..3 one ID byte; n=0x41 firmware, 0x42 maker, 0x43 model, 0x44 serial:
//                         '_' text NUL
//   GS ( H 06 00 30 30 d1..d4   process ID response: 37 22 d1..d4 NUL
//   GS ( k ... 31 50 / 43 / 52  QR code: keeps the stored data length and module size and answers
//                         the size request with 37 36 <width> 1F <height> 1F 30 NUL (dots, ASCII)
//   DLE DC4 1 m t         drawer kick (10 14 01 m t): the drawer opens
// The data of GS v 0 raster images and GS ( commands is passed over, not read as commands.
// Power off drops the connections and stops listening until power on.
//
// State is set on standard input, one command a line, answered with the state:
//   drawer open|close   cover open|close   paper ok|near|out   power on|off   status   quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrinterStandIn
{
    public class Printer
    {
        private readonly object sync = new object();
        private readonly int port;
        private readonly string outputPath;
        private readonly List<Client> clients = new List<Client>();
        private TcpListener listener;

        private bool drawerOpen;
        private bool coverOpen;
        private string paper = "ok";
        private bool powerOn = true;

        private const string Firmware = "1.00";
        private const string Maker = "CITIZEN";     // the maker name CheckCommon's vendor check expects
        private const string Model = "STAND-IN";
        private const string Serial = "0000001";

        private class Client
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public bool AutoStatus;
            public readonly List<byte> Pending = new List<byte>();
            public long Skip;       // image or GS ( data bytes still to come, passed over
            public int QrLength;
            public int QrModule = 3;
        }

        public Printer(int port, string outputPath)
        {
            this.port = port;
            this.outputPath = outputPath;
        }

        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: PrinterStandIn.exe <port> [<output file>]");
                return 2;
            }
            string output = args.Length > 1 ? args[1] : "PrinterStandIn-" + port + ".out";
            Printer printer = new Printer(port, output);
            printer.Listen();
            Console.WriteLine("listening 127.0.0.1:" + port + " output " + Path.GetFullPath(output));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Console.WriteLine(printer.Control(line));
            }
            printer.SetPower(false);
            return 0;
        }

        /// <summary>Applies one control command and returns the state.</summary>
        public string Control(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string what = words.Length > 0 ? words[0] : "";
            string value = words.Length > 1 ? words[1] : "";
            lock (sync)
            {
                switch (what + " " + value)
                {
                    case "drawer open": drawerOpen = true; break;
                    case "drawer close": drawerOpen = false; break;
                    case "cover open": coverOpen = true; break;
                    case "cover close": coverOpen = false; break;
                    case "paper ok":
                    case "paper near":
                    case "paper out": paper = value; break;
                    case "power on":
                    case "power off": break;
                    case "status ": break;
                    default: return "unknown command: " + line;
                }
                if (what != "power")
                {
                    SendAutoStatus();
                }
            }
            if (what == "power")
            {
                SetPower(value == "on");
            }
            return State();
        }

        private string State()
        {
            lock (sync)
            {
                return "power " + (powerOn ? "on" : "off") + " drawer " + (drawerOpen ? "open" : "close")
                    + " cover " + (coverOpen ? "open" : "close") + " paper " + paper;
            }
        }

        private void Listen()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start(listener);
        }

        private void SetPower(bool on)
        {
            lock (sync)
            {
                if (on == powerOn)
                {
                    return;
                }
                powerOn = on;
                if (!on)
                {
                    listener.Stop();
                    foreach (Client c in clients)
                    {
                        c.Tcp.Close();
                    }
                    clients.Clear();
                }
            }
            if (on)
            {
                Listen();
            }
        }

        private void AcceptLoop(object state)
        {
            TcpListener own = (TcpListener)state;
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = own.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;     // stopped (power off or exit)
                }
                Client client = new Client { Tcp = tcp, Stream = tcp.GetStream() };
                lock (sync)
                {
                    clients.Add(client);
                }
                new Thread(ReadLoop) { IsBackground = true }.Start(client);
            }
        }

        private void ReadLoop(object state)
        {
            Client client = (Client)state;
            byte[] buffer = new byte[4096];
            try
            {
                int n;
                while ((n = client.Stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (sync)
                    {
                        using (FileStream file = new FileStream(outputPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                        {
                            file.Write(buffer, 0, n);
                        }
                        for (int i = 0; i < n; i++)
                        {
                            client.Pending.Add(buffer[i]);
                        }
                        Interpret(client);
                    }
                }
            }
            catch (Exception)
            {
                // connection closed
            }
            lock (sync)
            {
                clients.Remove(client);
            }
            client.Tcp.Close();
        }

        // Takes the commands that ask for an answer or change the state off the front of the
        // client's pending bytes; an incomplete command stays for the next read.
        private void Interpret(Client client)
        {
            List<byte> p = client.Pending;
            int i = 0;
            while (i < p.Count)
            {
                if (client.Skip > 0)
                {
                    int n0 = (int)Math.Min(client.Skip, p.Count - i);
                    client.Skip -= n0;
                    i += n0;
                    continue;
                }
                byte b = p[i];
                if (b != 0x10 && b != 0x1D)
                {
                    i++;
                    continue;
                }
                if (i + 2 >= p.Count)
                {
                    break;
                }
                byte c = p[i + 1], n = p[i + 2];
                if (b == 0x10 && c == 0x04)
                {
                    Send(client, new[] { RealTimeStatus(n) });
                    i += 3;
                }
                else if (b == 0x10 && c == 0x14 && n == 0x01)
                {
                    if (i + 4 >= p.Count)
                    {
                        break;
                    }
                    drawerOpen = true;
                    SendAutoStatus();
                    i += 5;
                }
                else if (b == 0x1D && c == 0x61)
                {
                    client.AutoStatus = n != 0;
                    if (client.AutoStatus)
                    {
                        Send(client, AutoStatus());
                    }
                    i += 3;
                }
                else if (b == 0x1D && c == 0x28 && (n == 0x48 || n == 0x6B))
                {
                    if (i + 4 >= p.Count)
                    {
                        break;
                    }
                    int len = p[i + 3] + p[i + 4] * 256;
                    if (i + 5 + len > p.Count)
                    {
                        break;
                    }
                    if (n == 0x48 && len == 6)
                    {
                        Send(client, new byte[] { 0x37, 0x22, p[i + 7], p[i + 8], p[i + 9], p[i + 10], 0x00 });
                    }
                    else if (n == 0x6B && len >= 3 && p[i + 5] == 0x31)
                    {
                        if (p[i + 6] == 0x50) client.QrLength = len - 3;
                        else if (p[i + 6] == 0x43) client.QrModule = p[i + 7];
                        else if (p[i + 6] == 0x52) Send(client, QrSize(client));
                    }
                    i += 5 + len;
                }
                else if (b == 0x1D && c == 0x49)
                {
                    Send(client, Identification(n));
                    i += 3;
                }
                else if (b == 0x1D && c == 0x76 && n == 0x30)
                {
                    // GS v 0 m xL xH yL yH: raster image of (xL + xH * 256) * (yL + yH * 256) bytes
                    if (i + 7 >= p.Count)
                    {
                        break;
                    }
                    client.Skip = (p[i + 4] + p[i + 5] * 256L) * (p[i + 6] + p[i + 7] * 256L);
                    i += 8;
                }
                else if (b == 0x1D && c == 0x28)
                {
                    // GS ( fn pL pH: pL + pH * 256 parameter bytes (QR codes, NV images...)
                    if (i + 4 >= p.Count)
                    {
                        break;
                    }
                    client.Skip = p[i + 3] + p[i + 4] * 256L;
                    i += 5;
                }
                else
                {
                    i++;
                }
            }
            p.RemoveRange(0, i);
        }

        private bool Offline
        {
            get { return coverOpen || paper == "out"; }
        }

        private byte RealTimeStatus(byte n)
        {
            int s = 0x12;
            switch (n)
            {
                case 1:
                    s |= (drawerOpen ? 0x04 : 0) | (Offline ? 0x08 : 0);
                    break;
                case 2:
                    s |= (coverOpen ? 0x04 : 0) | (paper == "out" ? 0x20 : 0);
                    break;
                case 4:
                    s |= (paper != "ok" ? 0x0C : 0) | (paper == "out" ? 0x60 : 0);
                    break;
            }
            return (byte)s;
        }

        private byte[] AutoStatus()
        {
            int b0 = 0x10 | (drawerOpen ? 0x04 : 0) | (Offline ? 0x08 : 0) | (coverOpen ? 0x20 : 0);
            int b2 = (paper == "near" ? 0x03 : 0) | (paper == "out" ? 0x0C : 0);
            return new byte[] { (byte)b0, 0x00, (byte)b2, 0x00 };
        }

        private void SendAutoStatus()
        {
            byte[] status = AutoStatus();
            foreach (Client c in clients.ToArray())
            {
                if (c.AutoStatus)
                {
                    Send(c, status);
                }
            }
        }

        // QR code version by data length (byte mode, error correction L), 4 modules more a version.
        private static byte[] QrSize(Client client)
        {
            int[] capacity = { 17, 32, 53, 78, 106, 134, 154, 192, 230, 271 };
            int version = Array.FindIndex(capacity, cap => cap >= client.QrLength) + 1;
            if (version == 0)
            {
                version = 10 + (client.QrLength - 271 + 39) / 40;
            }
            string dots = ((17 + 4 * version) * client.QrModule).ToString();
            return Encoding.ASCII.GetBytes("76" + dots + "\u001F" + dots + "\u001F0\0");
        }

        private static byte[] Identification(byte n)
        {
            string text;
            switch (n)
            {
                case 0x01: return new byte[] { 0x20 };    // model ID
                case 0x02: return new byte[] { 0x02 };    // type ID: auto cutter
                case 0x03: return new byte[] { 0x10 };    // version ID
                case 0x41: text = Firmware; break;
                case 0x42: text = Maker; break;
                case 0x43: text = Model; break;
                case 0x44: text = Serial; break;
                default: return new byte[0];
            }
            return Encoding.ASCII.GetBytes("_" + text + "\0");
        }

        private static void Send(Client client, byte[] data)
        {
            try
            {
                client.Stream.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
                // the read loop sees the closed connection
            }
        }
    }
}
