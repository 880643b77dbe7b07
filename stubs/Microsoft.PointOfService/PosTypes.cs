// Stand-in for POS for .NET: the common enums, exceptions, event arguments and attributes the
// suite's code uses (printer-only types live in the PosPrinter*.cs files). Written from the
// callers; numeric values are the OPOS ones where the code relies on them.
using System;

namespace Microsoft.PointOfService
{
    /// <summary>Result codes (OPOS values; 106 and 108 appear in the logs).</summary>
    public enum ErrorCode
    {
        Success = 0,
        Closed = 101,
        Claimed = 102,
        NotClaimed = 103,
        NoService = 104,
        Disabled = 105,
        Illegal = 106,
        NoHardware = 107,
        Offline = 108,
        NoExist = 109,
        Exists = 110,
        Failure = 111,
        Timeout = 112,
        Busy = 113,
        Extended = 114,
        Deprecated = 115,
    }

    public enum ControlState
    {
        Closed = 1,
        Idle = 2,
        Busy = 3,
        Error = 4,
    }

    /// <summary>Power states; the values are also passed as StatusUpdate codes.</summary>
    public enum PowerState
    {
        Unknown = 2000,
        Online = 2001,
        Off = 2002,
        Offline = 2003,
        OffOffline = 2004,
    }

    public enum PowerNotification
    {
        Disabled = 0,
        Enabled = 1,
    }

    public enum PowerReporting
    {
        None = 0,
        Standard = 1,
        Advanced = 2,
    }

    public enum HealthCheckLevel
    {
        Internal = 1,
        External = 2,
        Interactive = 3,
    }

    public enum StatisticCategories
    {
        All = 0,
        Identification = 1,
        UnifiedPos = 2,
        Manufacturer = 3,
    }

    public enum DeviceType
    {
        /// <summary>
        /// Only the two device types this code uses are declared here, while the POS for .NET enum
        /// has a member for each UnifiedPOS device category, so other device types cannot be named.
        /// </summary>
        CashDrawer,
        PosPrinter,
    }

    public enum ErrorLocus
    {
        Output = 1,
        Input = 2,
        InputData = 3,
    }

    public enum ErrorResponse
    {
        Retry = 11,
        Clear = 12,
        ContinueInput = 13,
    }

    /// <summary>StatusUpdate codes shared by the devices (drawer, power, firmware).</summary>
    public static partial class StatusCodes
    {
        public const int StatusClosed = 0;
        public const int StatusOpen = 1;
        public const int StatusPowerOnline = 2001;
        public const int StatusPowerOff = 2002;
        public const int StatusPowerOffline = 2003;
        public const int StatusPowerOffOffline = 2004;
        public const int StatusUpdateFirmwareProgress = 2100;
        public const int StatusUpdateFirmwareComplete = 2200;
        public const int StatusUpdateFirmwareFailedDeviceOk = 2201;
        public const int StatusUpdateFirmwareFailedDeviceUnrecoverable = 2202;
        public const int StatusUpdateFirmwareFailedDeviceNeedsFirmware = 2203;
        public const int StatusUpdateFirmwareFailedDeviceUnknown = 2204;
        public const int StatusUpdateFirmwareCompleteDeviceNotRestored = 2205;
    }

    public class PosException : Exception
    {
        public PosException(string message) : base(message) { }
        public PosException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Thrown by PosExplorer when the configuration cannot be read or a service object cannot be made.</summary>
    public class PosLibraryException : PosException
    {
        public PosLibraryException(string message) : base(message) { }
        public PosLibraryException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class PosControlException : PosException
    {
        public PosControlException(string message, ErrorCode errorCode)
            : this(message, errorCode, 0) { }

        public PosControlException(string message, ErrorCode errorCode, int errorCodeExtended)
            : base(string.IsNullOrEmpty(message) ? errorCode.ToString() : message)
        {
            ErrorCode = errorCode;
            ErrorCodeExtended = errorCodeExtended;
        }

        public ErrorCode ErrorCode { get; private set; }
        public int ErrorCodeExtended { get; private set; }
    }

    /// <summary>Marks a service object class; PosExplorer matches Name with the configuration's ServiceObject Name.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceObjectAttribute : Attribute
    {
        public ServiceObjectAttribute(DeviceType deviceType, string name, string description, int majorVersion, int minorVersion)
        {
            DeviceType = deviceType;
            Name = name;
            Description = description;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        public DeviceType DeviceType { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
    }

    public struct DirectIOData
    {
        public DirectIOData(int data, object obj)
        {
            Data = data;
            Object = obj;
        }

        public int Data;
        public object Object;
    }

    public struct Statistic
    {
        public Statistic(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name;
        public object Value;
    }

    public class StatusUpdateEventArgs : EventArgs
    {
        public StatusUpdateEventArgs(int status) { Status = status; }
        public int Status { get; private set; }
    }

    public class OutputCompleteEventArgs : EventArgs
    {
        public OutputCompleteEventArgs(int outputId) { OutputId = outputId; }
        public int OutputId { get; private set; }
    }

    public class DeviceErrorEventArgs : EventArgs
    {
        public DeviceErrorEventArgs(ErrorCode errorCode, int errorCodeExtended, ErrorLocus errorLocus, ErrorResponse errorResponse)
        {
            ErrorCode = errorCode;
            ErrorCodeExtended = errorCodeExtended;
            ErrorLocus = errorLocus;
            ErrorResponse = errorResponse;
        }

        public ErrorCode ErrorCode { get; private set; }
        public int ErrorCodeExtended { get; private set; }
        public ErrorLocus ErrorLocus { get; private set; }
        /// <summary>The application's answer; the service reads it after the event.</summary>
        public ErrorResponse ErrorResponse { get; set; }
    }

    public class DirectIOEventArgs : EventArgs
    {
        public DirectIOEventArgs(int eventNumber, int data, object obj)
        {
            EventNumber = eventNumber;
            Data = data;
            Object = obj;
        }

        public int EventNumber { get; private set; }
        public int Data { get; set; }
        public object Object { get; set; }
    }

    public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);
    public delegate void OutputCompleteEventHandler(object sender, OutputCompleteEventArgs e);
    public delegate void DeviceErrorEventHandler(object sender, DeviceErrorEventArgs e);
    public delegate void DirectIOEventHandler(object sender, DirectIOEventArgs e);
}
