using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows.Forms;
using Microsoft.PointOfService;
using Microsoft.Win32;
using PortServiceRemote;
using Xunit;
using CU = ConfigurationUtility;

// Setup the tests share: the configuration XML named by the registry, the printer stand-in on
// 127.0.0.1 and PortService reached through the IPC client as PortMonitor reaches it.
internal static class StandIns
{
    internal static readonly string Bin = Path.GetDirectoryName(typeof(PortServiceRemoteObject).Assembly.Location);

    // Points HKLM\<PosRegistryKey>\Configuration at the XML and returns the value it had.
    internal static object SetConfiguration(string xmlPath)
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PosExplorer.PosRegistryKey))
        {
            object oldConfiguration = key.GetValue("Configuration");
            key.SetValue("Configuration", xmlPath);
            return oldConfiguration;
        }
    }

    // Puts a value under HKLM back as it was; one that was not there is deleted.
    internal static void Restore(string key, string name, object value)
    {
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
        {
            if (value == null) k.DeleteValue(name, false); else k.SetValue(name, value);
        }
    }

    internal static int FreePort()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    // The printer stand-in on 127.0.0.1:port, writing what it receives to output; printer is set
    // before it is waited for, so that the test ends it either way.
    internal static void StartPrinter(int port, string output, out Process printer)
    {
        printer = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "PrinterStandIn.exe") + "\" " + port + " \"" + output + "\"")
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        Assert.StartsWith("listening", printer.StandardOutput.ReadLine());
    }

    internal static void PrinterControl(Process printer, string command)
    {
        printer.StandardInput.WriteLine(command);
        printer.StandardOutput.ReadLine();
    }

    // Starts PortService.exe beside the assemblies under Mono (environment: name, value, ...) and
    // connects as PortMonitor does.
    internal static Process StartPortService(out PortServiceRemoteObject remote, params string[] environment)
    {
        if (ChannelServices.GetChannel("PortServiceTests") == null)
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "PortServiceTests";
            ChannelServices.RegisterChannel(new IpcClientChannel(properties, new BinaryClientFormatterSinkProvider()), false);
        }
        remote = (PortServiceRemoteObject)Activator.GetObject(typeof(PortServiceRemoteObject), "ipc://PortService/PortServiceUri");
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "PortService.exe") + "\"") { UseShellExecute = false };
        for (int i = 0; i + 1 < environment.Length; i += 2) info.EnvironmentVariables[environment[i]] = environment[i + 1];
        return Process.Start(info);
    }

    // Returns once PortService answers (false, for a port that is not open), before PortMonitor looks for it.
    internal static void WaitForPortService(PortServiceRemoteObject remote)
    {
        byte[] none = null;
        uint size = 0;
        int error = 0;
        for (int i = 0; ; i++)
        {
            try { remote.PSGetStatusResponse(IntPtr.Zero, ref none, ref size, ref error, ref error, false); return; }
            catch (Exception) when (i < 50) { Thread.Sleep(200); }
        }
    }

    // Ends the processes the test started, and a PortService that PortMonitor started from this
    // process (after the test's own had ended).
    internal static void Kill(params Process[] started)
    {
        foreach (Process p in started)
        {
            if (p != null && !p.HasExited) p.Kill();
        }
        foreach (Process p in Process.GetProcessesByName("mono-sgen"))
        {
            try
            {
                if (File.ReadAllText("/proc/" + p.Id + "/stat").Split(' ')[3] == Process.GetCurrentProcess().Id.ToString() &&
                    File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("PortService.exe")) p.Kill();
            }
            catch (Exception) { }
        }
    }
}

// The windows of the programs run on their own STA thread; the tests read and call their
// controls and handlers, and answer modal dialogs from a timer.
internal static class ProgramWindows
{
    internal static void RunOnStaThread(Action body, int seconds, string notInTime)
    {
        Exception error = null;
        Thread t = new Thread(() =>
        {
            try { body(); }
            catch (Exception e) { error = e; }
        });
        t.IsBackground = true;
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        Assert.True(t.Join(TimeSpan.FromSeconds(seconds)), notInTime);
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
    }

    internal static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    /// <summary>
    /// Fills the form's name box to its width with the prefix and narrow letters, types a wide
    /// letter over one of them as a user would, and lets the page paint; the name must then fit
    /// the box again.
    /// </summary>
    internal static void WidenTheNameInPlace(Form f, string boxName, string prefix)
    {
        TextBox box = Get<TextBox>(f, boxName);
        using (System.Drawing.Graphics g = f.CreateGraphics())
        {
            string name = prefix;
            while (g.MeasureString(name + "i", box.Font).Width - 2 <= box.Width) name += "i";
            box.Text = name;
            f.Refresh();
            box.SelectionStart = 5;
            box.SelectionLength = 1;
            box.SelectedText = "W";
            f.Refresh();
            Assert.True(g.MeasureString(box.Text, box.Font).Width - 2 <= box.Width, box.Text);
            Assert.True(box.Text.Length < name.Length);
        }
    }

    internal static void Call(object o, string method)
    {
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(o, new object[] { o, EventArgs.Empty });
    }

    internal static CU.ConfigurationUtility Open(params string[] args)
    {
        CU.ConfigurationUtility form = new CU.ConfigurationUtility(args);
        form.Show();
        Application.DoEvents();
        return form;
    }

    internal static void Close(CU.ConfigurationUtility form)
    {
        if (!form.IsDisposed)
        {
            Get<ToolStripMenuItem>(form, "saveToolStripMenuItem").Enabled = false;
            form.Close();
            form.Dispose();
        }
    }

    internal static TreeNode Node(CU.ConfigurationUtility form, string text)
    {
        Func<TreeNodeCollection, TreeNode> find = null;
        find = nodes =>
        {
            foreach (TreeNode n in nodes)
            {
                if (n.Text == text) return n;
                TreeNode c = find(n.Nodes);
                if (c != null) return c;
            }
            return null;
        };
        return find(Get<TreeView>(form, "tree").Nodes);
    }

    internal static string Property(DataSet ds, string deviceName, string name)
    {
        DataTable p = ds.Tables["Property"];
        object id = p.Select("Name = 'DeviceName'").First(r => (string)r["Value"] == deviceName)["Device_Id"];
        return p.Select("Device_Id = " + id + " and Name = '" + name + "'")[0]["Value"].ToString();
    }

    internal static DataSet Saved(string path)
    {
        DataSet ds = new DataSet();
        ds.ReadXml(path);
        return ds;
    }

    internal static string PropertiesXml(string[][] properties)
    {
        return string.Concat(properties.Select(x => "<Property Name='" + x[0] + "' Value='" + x[1] + "' />"));
    }

    /// <summary>One NET printer of the configuration XML, logical name Printer1, key CT-S310II_1.</summary>
    internal static string PrinterServiceObjectXml(string ip, string portNo)
    {
        string[][] printer =
        {
            new[] { "DeviceName", "CT-S310II_1" }, new[] { "PhysicalDeviceID", "CITIZENCT-S310II" },
            new[] { "WriteTimeout", "5000" }, new[] { "WriteBuffer", "3072" }, new[] { "StatusBackInterval", "200" },
            new[] { "Port", "NET:" }, new[] { "BaudRate", "19200" }, new[] { "HandShake", "1" }, new[] { "Parity", "0" },
            new[] { "Service", "DALRATIX.dll" }, new[] { "FamilyID", "001" }, new[] { "MapResolution", "0" },
            new[] { "PrinterName", "CTS310II.CITIZEN.POSPrinter" }, new[] { "PrinterMode", "0" },
            new[] { "PrinterLanguageModel", "0" }, new[] { "PaperModel", "1" }, new[] { "Column", "1" },
            new[] { "UseNVRAM", "0" }, new[] { "CharacterSet", "437" }, new[] { "IP_Addr", ip },
            new[] { "PortNo", portNo }, new[] { "CheckResponse", "1" },
        };
        return "<ServiceObject Type='PosPrinter' Name='CTS310IIPOSPrinter'><Device HardwarePath='" + ip + "_CT-S310II_1'>" +
               PropertiesXml(printer) + "<LogicalName Name='Printer1' /></Device></ServiceObject>";
    }
}
