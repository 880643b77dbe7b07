// Stand-in for POS for .NET: PosExplorer and DeviceInfo. Written from the callers (AlmeLin,
// ConfigurationUtility's ReadXml/POSDeviceList). The configuration XML is the file whose path the
// registry holds under HKLM\<PosRegistryKey>, value "Configuration" (the POS for .NET install sets
// it on Windows; on Mono the README's stand-in step does). Its shape is the one the utility writes:
//   <PointOfServiceConfig Version='1.0'>
//     <ServiceObject Type='CashDrawer' Name='CTCashDrawer1'>
//       <Device HardwarePath='...'>
//         <LogicalName Name='...' />
//         <Property Name='Service' Value='<folder>\DALRATIX.dll' />  (and the device's settings)
// GetDevice finds a logical name there; CreateInstance loads the assembly the Service property
// names and creates its class whose [ServiceObject] name matches, handing it the Property rows
// that GetConfigurationProperty answers from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace Microsoft.PointOfService
{
    public class DeviceInfo
    {
        internal DeviceInfo(string type, string serviceObjectName, string hardwarePath, string[] logicalNames, Dictionary<string, string> properties)
        {
            Type = type;
            ServiceObjectName = serviceObjectName;
            HardwarePath = hardwarePath;
            LogicalNames = logicalNames;
            Properties = properties;
        }

        public string Type { get; private set; }
        public string ServiceObjectName { get; private set; }
        public string HardwarePath { get; private set; }
        public string[] LogicalNames { get; private set; }
        internal Dictionary<string, string> Properties { get; private set; }
    }

    public class PosExplorer
    {
        /// <summary>Registry key (under HKLM) whose value "Configuration" holds the configuration XML path.</summary>
        public const string PosRegistryKey = @"SOFTWARE\POSfor.NET";

        private List<DeviceInfo> devices = new List<DeviceInfo>();

        public PosExplorer()
        {
            Refresh();
        }

        /// <summary>Reads the configuration XML again. A missing file or registry value gives no devices.</summary>
        public void Refresh()
        {
            List<DeviceInfo> found = new List<DeviceInfo>();
            string path = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PosRegistryKey))
            {
                if (key != null)
                {
                    path = key.GetValue("Configuration") as string;
                }
            }
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(path);
                }
                catch (XmlException e)
                {
                    throw new PosLibraryException("Configuration file cannot be read: " + path, e);
                }
                foreach (XmlElement so in doc.SelectNodes("/PointOfServiceConfig/ServiceObject"))
                {
                    foreach (XmlElement device in so.SelectNodes("Device"))
                    {
                        List<string> names = new List<string>();
                        foreach (XmlElement logicalName in device.SelectNodes("LogicalName"))
                        {
                            names.Add(logicalName.GetAttribute("Name"));
                        }
                        Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (XmlElement property in device.SelectNodes("Property"))
                        {
                            properties[property.GetAttribute("Name")] = property.GetAttribute("Value");
                        }
                        found.Add(new DeviceInfo(so.GetAttribute("Type"), so.GetAttribute("Name"), device.GetAttribute("HardwarePath"), names.ToArray(), properties));
                    }
                }
            }
            devices = found;
        }

        /// <summary>The device of that type with that logical name, or null.</summary>
        public DeviceInfo GetDevice(string type, string logicalName)
        {
            foreach (DeviceInfo device in devices)
            {
                if (string.Equals(device.Type, type, StringComparison.OrdinalIgnoreCase) &&
                    Array.Exists(device.LogicalNames, n => string.Equals(n, logicalName, StringComparison.OrdinalIgnoreCase)))
                {
                    return device;
                }
            }
            return null;
        }

        /// <summary>Creates the service object the device names, handing it the device's settings.</summary>
        public PosCommon CreateInstance(DeviceInfo device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            string service;
            device.Properties.TryGetValue("Service", out service);
            Assembly assembly = Assembly.LoadFrom(FindAssembly(service));
            foreach (Type type in assembly.GetTypes())
            {
                ServiceObjectAttribute so = (ServiceObjectAttribute)Attribute.GetCustomAttribute(type, typeof(ServiceObjectAttribute));
                if (so != null && !type.IsAbstract &&
                    string.Equals(so.Name, device.ServiceObjectName, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(so.DeviceType.ToString(), device.Type, StringComparison.OrdinalIgnoreCase))
                {
                    PosCommon.pendingConfiguration = new Dictionary<string, string>(device.Properties, StringComparer.OrdinalIgnoreCase);
                    PosCommon.pendingLogicalName = device.LogicalNames.Length > 0 ? device.LogicalNames[0] : device.ServiceObjectName;
                    try
                    {
                        return (PosCommon)Activator.CreateInstance(type);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw new PosLibraryException("Service object " + so.Name + " cannot be created", e.InnerException);
                    }
                    finally
                    {
                        PosCommon.pendingConfiguration = null;
                        PosCommon.pendingLogicalName = null;
                    }
                }
            }
            throw new PosLibraryException("Service object " + device.ServiceObjectName + " not found in " + service);
        }

        // The Service value is a Windows path ("<folder>\DALRATIX.dll"): tried as written, with '/'
        // separators, then by its file name beside this assembly.
        private static string FindAssembly(string service)
        {
            if (string.IsNullOrEmpty(service))
            {
                throw new PosLibraryException("The device has no Service property");
            }
            // The '/' form first: under MONO_IOMAP=all the '\\' form exists too, but the runtime then
            // finds no DALRATIX.dll.config beside it (the dllmap of the Windows DLL stand-ins).
            string unixPath = service.Replace('\\', '/');
            if (File.Exists(unixPath))
            {
                return unixPath;
            }
            if (File.Exists(service))
            {
                return service;
            }
            string beside = Path.Combine(Path.GetDirectoryName(typeof(PosExplorer).Assembly.Location), Path.GetFileName(unixPath));
            if (File.Exists(beside))
            {
                return beside;
            }
            throw new PosLibraryException("Service assembly not found: " + service);
        }
    }
}
