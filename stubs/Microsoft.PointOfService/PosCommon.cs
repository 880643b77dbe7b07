// Stand-in for POS for .NET: PosCommon, the common base of every device the suite uses, and
// CommonProperties. Written from the callers (DALRATIX service objects, AlmeLin), not from the
// real library. In this stand-in the service object is itself the control the application holds:
// PosExplorer.CreateInstance returns it as PosCommon.
//
// Layout (printer side builds on this):
//   PosCommon (this file)  <- CashDrawer <- BaseServiceObjects.CashDrawerBase  (CashDrawer*.cs)
//   PosCommon (this file)  <- PosPrinter <- BaseServiceObjects.PosPrinterBase  (PosPrinter*.cs)
// A device base overrides CreateProperties() to return its own properties class (derived from
// CommonProperties) and exposes it as `protected new XxxProperties Properties =>
// (XxxProperties)BaseProperties;`. PosCommon holds the shared machinery: the common properties and
// methods, VerifyState, GetConfigurationProperty, QueueEvent with the event thread (FreezeEvents,
// PreFireEvent overloads, then the public events), FireErrorEvent (waits for delivery so the
// ErrorResponse can be read), the statistics (SetStatisticValue, AddStatistic, XML) and
// Dispose(bool). Keep one properties object: State/Claimed/DeviceEnabled set here must be the ones
// the device base reads, so do not keep a second `new PrinterProperties()` field.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.PointOfService.BaseServiceObjects;

namespace Microsoft.PointOfService
{
    /// <summary>
    /// Gives every device a shared lifecycle. The constructor takes the configuration and logical
    /// name that its creator left in thread-static fields. Open, Claim, DeviceEnabled and Close
    /// then step State, Claimed and DeviceEnabled on the single properties object made by
    /// CreateProperties, and VerifyState checks those three in that order. Events go into a queue
    /// that a background thread, started by Open, delivers one at a time while FreezeEvents is
    /// false, calling PreFireEvent, then the handler, then PostFireEvent. FireErrorEvent blocks
    /// until its event has been handed over. Claims sit in a static table, so a claim is exclusive
    /// only within one process.
    /// </summary>
    public abstract class PosCommon : IDisposable
    {
        // Set by PosExplorer.CreateInstance around the constructor call, so that service objects
        // can read their configuration in their constructor.
        [ThreadStatic] internal static Dictionary<string, string> pendingConfiguration;
        [ThreadStatic] internal static string pendingLogicalName;

        // Claims are exclusive per logical device within this process.
        private static readonly Dictionary<string, PosCommon> claims = new Dictionary<string, PosCommon>();

        private readonly Dictionary<string, string> configuration;
        private readonly string claimKey;
        private readonly CommonProperties properties;

        private readonly Queue<EventArgs> eventQueue = new Queue<EventArgs>();
        private Thread eventThread;
        private bool eventThreadStop;
        private EventArgs firing;

        private readonly List<StatisticEntry> statistics = new List<StatisticEntry>();

        protected PosCommon()
        {
            configuration = pendingConfiguration ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            claimKey = pendingLogicalName ?? GetType().FullName;
            pendingConfiguration = null;
            pendingLogicalName = null;

            properties = CreateProperties();
            properties.State = ControlState.Closed;
            properties.PowerState = PowerState.Unknown;
            properties.DeviceName = claimKey;

            ServiceObjectAttribute so = (ServiceObjectAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ServiceObjectAttribute));
            if (so != null)
            {
                properties.ServiceObjectDescription = so.Description;
                properties.ServiceObjectVersion = new Version(so.MajorVersion, so.MinorVersion);
            }
            CreateStatistics(so);
        }

        /// <summary>Makes the properties object; device bases return their derived class.</summary>
        protected virtual CommonProperties CreateProperties()
        {
            return new CommonProperties();
        }

        /// <summary>The properties object made by CreateProperties.</summary>
        protected CommonProperties BaseProperties
        {
            get { return properties; }
        }

        //------------------------------------------------------------------------------------
        //  Configuration
        //------------------------------------------------------------------------------------
        /// <summary>The value of the device's Property row of that name in the configuration XML, or null.</summary>
        protected string GetConfigurationProperty(string propertyName)
        {
            string value;
            return configuration.TryGetValue(propertyName, out value) ? value : null;
        }

        //------------------------------------------------------------------------------------
        //  Methods
        //------------------------------------------------------------------------------------
        public virtual void Open()
        {
            if (properties.State != ControlState.Closed)
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
            properties.State = ControlState.Idle;
            properties.Claimed = false;
            properties.DeviceEnabled = false;
            properties.CheckHealthText = string.Empty;
            StartEventThread();
        }

        public virtual void Claim(int timeout)
        {
            VerifyState(false, false);
            Stopwatch watch = Stopwatch.StartNew();
            lock (claims)
            {
                PosCommon owner;
                while (claims.TryGetValue(claimKey, out owner) && owner != this)
                {
                    int left = (timeout < 0) ? Timeout.Infinite : timeout - (int)watch.ElapsedMilliseconds;
                    if (timeout >= 0 && left <= 0)
                    {
                        throw new PosControlException("", ErrorCode.Timeout);
                    }
                    Monitor.Wait(claims, left);
                }
                claims[claimKey] = this;
            }
            properties.Claimed = true;
        }

        public virtual void Release()
        {
            VerifyState(false, false);
            if (!properties.Claimed)
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
            properties.DeviceEnabled = false;
            ReleaseClaim();
        }

        public virtual void Close()
        {
            VerifyState(false, false);
            properties.DeviceEnabled = false;
            ReleaseClaim();
            StopEventThread();
            properties.State = ControlState.Closed;
        }

        public virtual string CheckHealth(HealthCheckLevel level)
        {
            VerifyState(true, true);
            throw new PosControlException("", ErrorCode.Illegal);
        }

        public virtual DirectIOData DirectIO(int command, int data, object obj)
        {
            VerifyState(true, true);
            throw new PosControlException("", ErrorCode.Illegal);
        }

        private void ReleaseClaim()
        {
            lock (claims)
            {
                PosCommon owner;
                if (claims.TryGetValue(claimKey, out owner) && owner == this)
                {
                    claims.Remove(claimKey);
                    Monitor.PulseAll(claims);
                }
            }
            properties.Claimed = false;
        }

        /// <summary>
        /// Throws Closed when the device is not open, NotClaimed when it must be claimed and is
        /// not, Disabled when it must be enabled and is not.
        /// </summary>
        protected void VerifyState(bool mustBeClaimed, bool mustBeEnabled)
        {
            if (properties.State == ControlState.Closed)
            {
                throw new PosControlException("", ErrorCode.Closed);
            }
            if (mustBeClaimed && !properties.Claimed)
            {
                throw new PosControlException("", ErrorCode.NotClaimed);
            }
            if (mustBeEnabled && !properties.DeviceEnabled)
            {
                throw new PosControlException("", ErrorCode.Disabled);
            }
        }

        //------------------------------------------------------------------------------------
        //  Properties
        //------------------------------------------------------------------------------------
        public virtual bool CapCompareFirmwareVersion { get { return false; } }
        public virtual PowerReporting CapPowerReporting { get { return properties.CapPowerReporting; } }
        public virtual bool CapStatisticsReporting { get { return properties.CapStatisticsReporting; } }
        public virtual bool CapUpdateStatistics { get { return properties.CapUpdateStatistics; } }
        public virtual string CheckHealthText { get { return properties.CheckHealthText; } }
        public virtual bool Claimed { get { return properties.Claimed; } }
        public virtual string DeviceDescription { get { return properties.DeviceDescription; } }
        public virtual string DeviceName { get { return properties.DeviceName; } }
        public virtual PowerState PowerState { get { return properties.PowerState; } }
        public virtual string ServiceObjectDescription { get { return properties.ServiceObjectDescription; } }
        public virtual Version ServiceObjectVersion { get { return properties.ServiceObjectVersion; } }
        public virtual ControlState State { get { return properties.State; } }

        public virtual bool DeviceEnabled
        {
            get { return properties.DeviceEnabled; }
            set
            {
                VerifyState(false, false);
                if (value && !properties.Claimed)
                {
                    throw new PosControlException("", ErrorCode.NotClaimed);
                }
                properties.DeviceEnabled = value;
            }
        }

        public virtual bool FreezeEvents
        {
            get { return properties.FreezeEvents; }
            set
            {
                lock (eventQueue)
                {
                    properties.FreezeEvents = value;
                    Monitor.PulseAll(eventQueue);
                }
            }
        }

        public virtual PowerNotification PowerNotify
        {
            get { return properties.PowerNotify; }
            set
            {
                VerifyState(false, false);
                if (properties.DeviceEnabled)
                {
                    throw new PosControlException("", ErrorCode.Illegal);
                }
                properties.PowerNotify = value;
            }
        }

        //------------------------------------------------------------------------------------
        //  Events
        //------------------------------------------------------------------------------------
        public event StatusUpdateEventHandler StatusUpdateEvent;
        public event DeviceErrorEventHandler ErrorEvent;
        public event OutputCompleteEventHandler OutputCompleteEvent;
        public event DirectIOEventHandler DirectIOEvent;

        /// <summary>
        /// Queues an event; the event thread delivers it in order while FreezeEvents is false,
        /// calling the matching PreFireEvent first.
        /// </summary>
        protected void QueueEvent(EventArgs posEvent)
        {
            lock (eventQueue)
            {
                eventQueue.Enqueue(posEvent);
                Monitor.PulseAll(eventQueue);
            }
        }

        /// <summary>
        /// Queues a DeviceError event and waits until the event thread has handed it to the
        /// application (or the device closes), so the caller can read its ErrorResponse.
        /// </summary>
        protected void FireErrorEvent(DeviceErrorEventArgs posEvent)
        {
            lock (eventQueue)
            {
                eventQueue.Enqueue(posEvent);
                Monitor.PulseAll(eventQueue);
                while (!eventThreadStop && (eventQueue.Contains(posEvent) || firing == posEvent))
                {
                    Monitor.Wait(eventQueue);
                }
            }
        }

        protected virtual void PreFireEvent(StatusUpdateEventArgs posEvent) { }
        protected virtual void PreFireEvent(DeviceErrorEventArgs posEvent) { }
        protected virtual void PreFireEvent(OutputCompleteEventArgs posEvent) { }
        protected virtual void PreFireEvent(DirectIOEventArgs posEvent) { }

        /// <summary>Called on the event thread after an event has been handed to the application.</summary>
        protected virtual void PostFireEvent(EventArgs posEvent) { }

        private void FireEvent(EventArgs posEvent)
        {
            if (posEvent is StatusUpdateEventArgs su)
            {
                PreFireEvent(su);
                StatusUpdateEvent?.Invoke(this, su);
            }
            else if (posEvent is DeviceErrorEventArgs de)
            {
                PreFireEvent(de);
                ErrorEvent?.Invoke(this, de);
            }
            else if (posEvent is OutputCompleteEventArgs oc)
            {
                PreFireEvent(oc);
                OutputCompleteEvent?.Invoke(this, oc);
            }
            else if (posEvent is DirectIOEventArgs dio)
            {
                PreFireEvent(dio);
                DirectIOEvent?.Invoke(this, dio);
            }
            PostFireEvent(posEvent);
        }

        private void StartEventThread()
        {
            lock (eventQueue)
            {
                eventQueue.Clear();
                eventThreadStop = false;
            }
            eventThread = new Thread(EventLoop);
            eventThread.IsBackground = true;
            eventThread.Name = "PosEvents " + claimKey;
            eventThread.Start();
        }

        private void StopEventThread()
        {
            Thread thread = eventThread;
            lock (eventQueue)
            {
                eventThreadStop = true;
                eventQueue.Clear();
                Monitor.PulseAll(eventQueue);
            }
            eventThread = null;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(5000);
            }
        }

        private void EventLoop()
        {
            while (true)
            {
                EventArgs next;
                lock (eventQueue)
                {
                    while (!eventThreadStop && (eventQueue.Count == 0 || properties.FreezeEvents))
                    {
                        Monitor.Wait(eventQueue);
                    }
                    if (eventThreadStop)
                    {
                        return;
                    }
                    next = eventQueue.Dequeue();
                    firing = next;
                }
                try
                {
                    FireEvent(next);
                }
                catch (Exception)
                {
                    // An exception from an application handler does not stop event delivery.
                }
                lock (eventQueue)
                {
                    firing = null;
                    Monitor.PulseAll(eventQueue);
                }
            }
        }

        //------------------------------------------------------------------------------------
        //  Statistics
        //------------------------------------------------------------------------------------
        private class StatisticEntry
        {
            public string Name;
            public StatisticCategories Category;
            public object Value;
        }

        private void CreateStatistics(ServiceObjectAttribute so)
        {
            string[] identification = { "ManufacturerName", "ModelName", "SerialNumber", "ManufactureDate",
                "MechanicalRevision", "FirmwareRevision", "Interface", "InstallationDate" };
            foreach (string name in identification)
            {
                AddStatistic(name, StatisticCategories.Identification, "");
            }
            AddStatistic("HoursPoweredCount", StatisticCategories.UnifiedPos, 0);
            AddStatistic("CommunicationErrorCount", StatisticCategories.UnifiedPos, 0);
        }

        /// <summary>Adds a statistic a device keeps (device bases add their own counters).</summary>
        protected void AddStatistic(string name, StatisticCategories category, object initialValue)
        {
            statistics.Add(new StatisticEntry { Name = name, Category = category, Value = initialValue });
        }

        private StatisticEntry FindStatistic(string name)
        {
            return statistics.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Sets a statistic's value; false when the device keeps no statistic of that name.</summary>
        protected bool SetStatisticValue(string name, object value)
        {
            StatisticEntry entry = FindStatistic(name);
            if (entry == null)
            {
                return false;
            }
            entry.Value = value;
            return true;
        }

        private void VerifyStatistics(bool update)
        {
            VerifyState(false, true);
            if (!properties.CapStatisticsReporting || (update && !properties.CapUpdateStatistics))
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }

        private string StatisticsXml(Predicate<StatisticEntry> select)
        {
            ServiceObjectAttribute so = (ServiceObjectAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ServiceObjectAttribute));
            string category = (so == null) ? "" : (so.DeviceType == DeviceType.PosPrinter ? "POSPrinter" : so.DeviceType.ToString());
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<UPOSStat version=\"1.12.0\">\r\n");
            xml.Append("<Equipment>\r\n<UnifiedPOSVersion>1.12</UnifiedPOSVersion>\r\n");
            xml.Append("<DeviceCategory UPOS=\"" + category + "\" />\r\n");
            foreach (StatisticEntry entry in statistics)
            {
                if (entry.Category == StatisticCategories.Identification && select(entry))
                {
                    xml.Append("<" + entry.Name + ">" + System.Security.SecurityElement.Escape(Convert.ToString(entry.Value)) + "</" + entry.Name + ">\r\n");
                }
            }
            xml.Append("</Equipment>\r\n");
            foreach (StatisticEntry entry in statistics)
            {
                if (entry.Category != StatisticCategories.Identification && select(entry))
                {
                    xml.Append("<Parameter>\r\n<Name>" + entry.Name + "</Name>\r\n<Value>"
                        + System.Security.SecurityElement.Escape(Convert.ToString(entry.Value)) + "</Value>\r\n</Parameter>\r\n");
                }
            }
            xml.Append("</UPOSStat>\r\n");
            return xml.ToString();
        }

        public virtual string RetrieveStatistics()
        {
            VerifyStatistics(false);
            return StatisticsXml(s => true);
        }

        public virtual string RetrieveStatistics(StatisticCategories category)
        {
            VerifyStatistics(false);
            return StatisticsXml(s => category == StatisticCategories.All || s.Category == category);
        }

        public virtual string RetrieveStatistics(string[] names)
        {
            VerifyStatistics(false);
            foreach (string name in names)
            {
                if (FindStatistic(name) == null)
                {
                    throw new PosControlException("", ErrorCode.Illegal);
                }
            }
            return StatisticsXml(s => Array.Exists(names, n => string.Equals(n, s.Name, StringComparison.OrdinalIgnoreCase)));
        }

        public virtual string RetrieveStatistic(string name)
        {
            return RetrieveStatistics(new string[] { name });
        }

        public virtual void UpdateStatistics(Statistic[] newValues)
        {
            VerifyStatistics(true);
            foreach (Statistic s in newValues)
            {
                StatisticEntry entry = FindStatistic(s.Name);
                if (entry == null || entry.Category == StatisticCategories.Identification)
                {
                    throw new PosControlException("", ErrorCode.Illegal);
                }
                entry.Value = s.Value;
            }
        }

        public virtual void UpdateStatistics(StatisticCategories category, object value)
        {
            VerifyStatistics(true);
            foreach (StatisticEntry entry in statistics)
            {
                if (entry.Category != StatisticCategories.Identification && (category == StatisticCategories.All || entry.Category == category))
                {
                    entry.Value = value;
                }
            }
        }

        public virtual void UpdateStatistic(string name, object value)
        {
            UpdateStatistics(new Statistic[] { new Statistic(name, value) });
        }

        public virtual void ResetStatistics()
        {
            UpdateStatistics(StatisticCategories.All, 0);
        }

        public virtual void ResetStatistics(StatisticCategories category)
        {
            UpdateStatistics(category, 0);
        }

        public virtual void ResetStatistics(string[] names)
        {
            Statistic[] zero = Array.ConvertAll(names, n => new Statistic(n, 0));
            UpdateStatistics(zero);
        }

        public virtual void ResetStatistic(string name)
        {
            ResetStatistics(new string[] { name });
        }

        //------------------------------------------------------------------------------------
        //  IDisposable
        //------------------------------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Closes an open device when disposing; always stops the event thread.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && properties.State != ControlState.Closed)
            {
                Close();
            }
            StopEventThread();
        }
    }
}

namespace Microsoft.PointOfService.BaseServiceObjects
{
    /// <summary>The properties every device keeps; settable by the service object.</summary>
    public class CommonProperties
    {
        public PowerReporting CapPowerReporting { get; set; }
        public bool CapStatisticsReporting { get; set; }
        public bool CapUpdateStatistics { get; set; }
        public string CheckHealthText { get; set; } = string.Empty;
        public bool Claimed { get; set; }
        public string DeviceDescription { get; set; } = string.Empty;
        public bool DeviceEnabled { get; set; }
        public string DeviceName { get; set; } = string.Empty;
        public bool FreezeEvents { get; set; }
        public PowerNotification PowerNotify { get; set; }
        public PowerState PowerState { get; set; }
        public string ServiceObjectDescription { get; set; } = string.Empty;
        public Version ServiceObjectVersion { get; set; } = new Version(0, 0);
        public ControlState State { get; set; }
    }
}
