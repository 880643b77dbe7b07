/*
 * Implements the shared part of a cash drawer service object on top of the
 * Microsoft.PointOfService CashDrawerBase. It reads device settings from configuration, opens and
 * sets up a COM, LPT, USB or network port through a PortMonitor, and sends drawer-open command
 * bytes that a derived class supplies through GetCashDrawerCommands. Open reads the configuration
 * and creates the PortMonitor and a named mutex. Claim opens network ports, after a ping succeeds,
 * and DoDeviceEnabled opens every other port type; Close undoes both, disabling before it
 * releases. Drawer state lives in Properties.DrawerOpened: SetDeviceStatusCashDrawerStatus updates
 * it under the mutex, and OpenDrawerImpl polls it after writing the command.
 */
using System;
using System.Collections.Generic;

using Microsoft.PointOfService;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.IO;
using System.Threading;
using System.Security.Principal;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using PortServiceRemote;
using System.Reflection;
using System.Diagnostics;
using PriraVex;

namespace DALRATIX
{
    /// <summary>
    /// Abstract base for concrete drawer service objects. A subclass must implement
    /// GetCashDrawerCommands and may override ReadConfigurationProperties and DoDeviceEnabled. The
    /// protected fields above start with the defaults set in the constructor.
    /// ReadConfigurationProperties overwrites them during Open, and the port methods pass them to
    /// PortMonitor, so their values after Open decide how the port is set up.
    /// </summary>
    public abstract class CashDrawerCommon : CashDrawerBase
    {
        //******************************************************************************
        //
        //      System variables
        //
        //******************************************************************************
        /// <summary>
        /// DTR Control signal value
        /// </summary>
        private const byte DtrControlEnable = 1;				//SPi_SETDTR
        /// <summary>
        /// Class Name
        /// </summary>
        private const string ClassName = "CashDrawerCommon";
        /// <summary>
        /// Dll Name
        /// </summary>
        private const string NameOfWindowsDll = "DALRATIX.dll";

        /// <summary>
        /// Microsoft.PointOfService.dll Name
        /// </summary>
        protected const string SdkPointOfServiceDllName = "Microsoft.PointOfService.dll";
        /// <summary>
        /// Microsoft.PointOfService.ControlBase.dll Name
        /// </summary>
        protected const string SdkControlBaseDllName = "Microsoft.PointOfService.ControlBase.dll";

        #region Regist Profile
        /// <summary>
        /// Interval (ms) to Check Status
        /// </summary>
        protected uint StatusBackInterval;

        /// <summary>
        /// Writing timeout (ms) value
        /// </summary>
        protected uint PortWriteTimeout;
        /// <summary>
        /// Write-Buffer size
        /// </summary>
        protected uint WriteBufferSize;

        /// <summary>
        /// COM Port BaudRate value
        /// </summary>
        protected uint PortBaudRate;
        /// <summary>
        /// COM Port Parity value
        /// </summary>
        protected uint PortParity;
        /// <summary>
        /// COM Port Handshake value
        /// </summary>
        protected uint PortHandShake;
        /// <summary>
        /// COM Port BitLength value
        /// </summary>
        protected uint PortBitLength;

        /// <summary>
        /// Port Name
        /// </summary>
        protected string PortName;
        /// <summary>
        /// Access Mode
        /// </summary>
        protected ConstManager.AccessMode AccessMode;
        /// <summary>
        /// LAN:IP -adress
        /// </summary>
        protected string IPAddr;
        /// <summary>
        /// LAN:Port No.
        /// </summary>
        protected UInt16 PortNo;
        /// <summary>
        /// LAN:Ping/SNMP
        /// </summary>
        protected bool PingCheck;
        /// <summary>
        /// Skip vendor check.
        /// </summary>
        protected bool SkipVendorCheck;

        /// <summary>
        /// Whether sending buffer is cleared at the same time as an error occurrence.
        /// </summary>
        protected bool SendBufferClearAtError;
        #endregion
        #region manage data
        /// <summary>
        /// Class having information on a port
        /// </summary>
        protected PortInfo PortRef;

        /// <summary>
        /// Interval (ms) of Read Timeout
        /// </summary>
        protected uint RIntervalTimeout;
        /// <summary>
        /// Multiplication of Read Timeout
        /// </summary>
        protected uint RTotalTimeoutMultiplier;
        /// <summary>
        /// Constant (ms) of Read Timeout
        /// </summary>
        protected uint RTotalTimeoutConstant;
        /// <summary>
        /// Multiplication of Write Timeout
        /// </summary>
        protected uint WTotalTimeoutMultiplier;
        /// <summary>
        /// Constant (ms) of Write Timeout
        /// </summary>
        protected uint WTotalTimeoutConstant;

        /// <summary>
        /// CheckHealth string
        /// </summary>
        protected string checkhealthtext;
        /// <summary>
        /// Gets the physical device name.
        /// </summary>
        protected string PhysicalDeviceID;
        /// <summary>
		/// It is set when you uses a interface between the printer and CD at the same time.
		/// </summary>
        protected byte EquipType;
        #endregion
        #region Class Handle
        /// <summary>
        /// Thermal printer System specifications check class
        /// </summary>
        protected CheckCommon checkCommon;
        /// <summary>
        /// portClass
        /// </summary>
        protected PortMonitor portMonitor;
        /// <summary>
        /// eventLog
        /// </summary>
        protected EventTraceLog eventLog;
        /// <summary>
        /// My pullin status
        /// </summary>
        protected ThermalCDStatusObjectCommand myStatus;
        /// <summary>
        /// CashDrawer StatusName List(DEBUG)
        /// </summary>
        protected Dictionary<int, string> StatusNameList;
        /// <summary>
        /// ManufacturerName.
        /// </summary>
        protected string MyModuleName;
        #endregion
        #region Thread
        /// <summary>
        /// Mutex that makes OpenCashDrawerUpdate and processing thread of Status exclusive.
        /// </summary>
        static Mutex DrawerOpenedUpdate;
        #endregion

        /// <summary>
        /// Gets the device command bytes for a cash drawer request.
        /// </summary>
        protected abstract ErrorInfo GetCashDrawerCommands(int appCmd, int reserved, ref byte[] cdCmd, ref uint cdCmdSize);

        //******************************************************************************
        //
        //  NAME         : CashDrawerCommon
        //
        //  MEANING      : CashDrawerCommon class constructor
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public CashDrawerCommon()
        {
            // Sets every default before any configuration is read, so a key missing from the
            // configuration leaves these values in effect. Only the logging keys are read here;
            // device and port keys wait for ReadConfigurationProperties in Open. A failure is
            // logged and rethrown: a PosControlException passes through as it is, and any other
            // exception becomes ErrorCode.Illegal.
            try
            {

                // Five milliseconds by default. SetPortTimeOuts copies this value into
                // RTotalTimeoutConstant, and on network ports the value is raised to at least 100
                // ms before it is used as the socket read timeout.
                StatusBackInterval = 5;
                // Two seconds by default. Open copies this value into WTotalTimeoutConstant after
                // reading the configuration, with a floor of 1000 ms.
                PortWriteTimeout = 2 * 1000;
                // 3072 bytes. SetPortOther passes this unchanged to PMSetPortOther, together with
                // SendBufferClearAtError.
                WriteBufferSize = 3 * 1024;

                // The serial defaults are 19200 baud, parity 0, DTR/DSR handshake and 8 data bits.
                // SetPortTimeOuts writes them into the port properties only when the port type is
                // COM. ReadConfigurationProperties can replace the first three, and it always sets
                // the bit length back to DataBit8.
                PortBaudRate = 19200;
                PortParity = 0;
                PortHandShake = (uint)ConstManager.HandShake.DtrDsr;
                PortBitLength = 8;
                // Stays empty until the "Port" configuration key is read. While it is empty,
                // SetPortTimeOuts returns Failure without touching the port, and PortCheck
                // classifies the port from this string in every method that calls it.
                PortName = string.Empty;
                // Shared access by default; it is passed to each PMOpenPort call, both in Claim
                // and in DoDeviceEnabled.
                AccessMode = ConstManager.AccessMode.AMShared;
                // The network settings are read from configuration only when PortCheck reports
                // PortType.NET. Claim copies them into PortRef before opening, and PingCheck
                // chooses which ping call Claim makes.
                IPAddr = string.Empty;
                PortNo = 0;
                PingCheck = false;
                SkipVendorCheck = false;
                SendBufferClearAtError = false;

                // The single port record passed to every PortMonitor call. After closing, Close
                // and DoDeviceEnabled set its PortHandleId (and SocketId for network ports) back
                // to IntPtr.Zero, and DoCheckHealthExternal treats a zero handle as "port not
                // open".
                PortRef = new PortInfo();

                // These five values go unchanged to PMSetPortTimeOuts for LPT, USB and COM ports.
                // Only RTotalTimeoutConstant (from StatusBackInterval) and WTotalTimeoutConstant
                // (from PortWriteTimeout) are reassigned later.
                RIntervalTimeout = uint.MaxValue;
                RTotalTimeoutMultiplier = 0;
                RTotalTimeoutConstant = 0;
                WTotalTimeoutMultiplier = uint.MaxValue;
                // Starts equal to the 2000 ms default. Open recomputes it after the configuration
                // is read, so a WriteTimeout key takes effect from there on.
                WTotalTimeoutConstant = PortWriteTimeout;

                checkhealthtext = string.Empty;
                PhysicalDeviceID = string.Empty;
                // Defaults to the stand-alone drawer type. Claim copies it into PortRef for
                // network ports, so a subclass that changes it must do so before Claim.
                EquipType = (byte)ConstManager.EquipTypeType.EQTAloneCD;
                // checkCommon.PortCheck maps PortName to a PortType. Claim, Close,
                // DoDeviceEnabled, SetPortTimeOuts and ReadConfigurationProperties each call it
                // again rather than caching a result, so they all see the current PortName.
                checkCommon = new CheckCommon();
                eventLog = new PriraVex.EventTraceLog();
                // Starts null, and the code here only ever sets it back to null, when
                // DoDeviceEnabled disables an unclaimed network port.
                myStatus = null;
                PriraVex.TraceLogLevel logLevel = PriraVex.TraceLogLevel.OFF;
                int logSize = 0;
                string logFilePath = string.Empty;
                string readVal = string.Empty;
                int intValue = 0;
                // Logging is configured from three keys: LogFilePath, LogLevel and LogSize. A key
                // that is missing, or that does not parse as an integer, leaves the local default
                // (empty path, OFF, size 0).
                readVal = GetConfigurationProperty("LogFilePath");
                if (!string.IsNullOrEmpty(readVal))
                {
                    logFilePath = readVal;
                }
                readVal = GetConfigurationProperty("LogLevel");
                if (!string.IsNullOrEmpty(readVal))
                {
                    // Any integer is cast straight to TraceLogLevel without a range check, so the
                    // configured number must match a defined level.
                    if (int.TryParse(readVal, out intValue))
                    {
                        logLevel = (PriraVex.TraceLogLevel)intValue;
                    }
                }
                readVal = GetConfigurationProperty("LogSize");
                // int.TryParse returns false for a null or empty string, so a missing LogSize
                // leaves logSize at 0 without throwing.
                if (int.TryParse(readVal, out intValue))
                {
                    logSize = intValue;
                }
                // Logging is switched off unless both a path and a non-OFF level are given. For
                // example, a LogLevel with no LogFilePath still gives Init(empty, OFF, 0), and the
                // size is forced to 0 whenever logging is off.
                if (string.IsNullOrEmpty(logFilePath) || (logLevel == TraceLogLevel.OFF))
                {
                    eventLog.Init(logFilePath, PriraVex.TraceLogLevel.OFF, 0);
                }
                else
                {
                    eventLog.Init(logFilePath, logLevel, logSize);
                }

                // Maps status codes to names for the debug entry in PreFireEvent. That method
                // reads the map with the indexer, which throws KeyNotFoundException for an
                // unlisted code, so any new status code that gets queued must be added here first.
                StatusNameList = new Dictionary<int, string>();
                StatusNameList.Add(StatusCodes.StatusOpen, "StatusOpen");
                StatusNameList.Add(StatusCodes.StatusClosed, "StatusClosed");
                StatusNameList.Add(StatusCodes.StatusPowerOff, "StatusPowerOff");
                StatusNameList.Add(StatusCodes.StatusPowerOffline, "StatusPowerOffline");
                StatusNameList.Add(StatusCodes.StatusPowerOffOffline, "StatusPowerOffOffline");
                StatusNameList.Add(StatusCodes.StatusPowerOnline, "StatusPowerOnline");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareComplete, "StatusUpdateFirmwareComplete");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareCompleteDeviceNotRestored, "StatusUpdateFirmwareCompleteDeviceNotRestored");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareFailedDeviceNeedsFirmware, "StatusUpdateFirmwareFailedDeviceNeedsFirmware");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareFailedDeviceOk, "StatusUpdateFirmwareFailedDeviceOk");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareFailedDeviceUnknown, "StatusUpdateFirmwareFailedDeviceUnknown");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareFailedDeviceUnrecoverable, "StatusUpdateFirmwareFailedDeviceUnrecoverable");
                StatusNameList.Add(StatusCodes.StatusUpdateFirmwareProgress, "StatusUpdateFirmwareProgress");

                // The module file name of the runtime type (the derived class's module, not
                // necessarily this one). Logput compares each caller's module against this name.
                MyModuleName = this.GetType().Module.Name;

                // CapStatus is false here and again in Open. OpenDrawerImpl waits for DrawerOpened
                // only when CapStatus is true, so with these values a successful write alone
                // counts as success.
                Properties.CapStatus = false;
                Properties.CapStatusMultiDrawerDetect = false;
                Properties.State = ControlState.Closed;
            }
            catch (PosControlException ex)
            {
                // A PosControlException keeps its own error code and extended code; only its
                // message is logged before it is rethrown.
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, ClassName, ex.Message);
                throw ex;
            }
            catch (System.Exception ex)
            {
                // Any other exception loses its type and detail here: only the message is logged,
                // and callers see ErrorCode.Illegal.
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, ClassName, ex.Message);
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
        }


        //******************************************************************************
        //
        //  NAME         : ~CashDrawerCommon
        //
        //  MEANING      : Desructer
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        ~CashDrawerCommon()
        {
            // The check reads base.State rather than this class's overridden State getter, so it
            // writes no trace entry. Close then runs the normal path: disable if enabled, release
            // and close the port if claimed, then the base close.
            try
            {
                // The finalizer closes a device that was left open. An exception here is logged
                // and not raised again from the finalizer thread.
                if (base.State != ControlState.Closed)
                {
                    Close();
                }
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "~CashDrawerCommon", ex.Message);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "~CashDrawerCommon", ex.Message);
            }
        }

        #region Method
        //******************************************************************************
        //
        //  NAME         : CheckHealth
        //
        //  MEANING      : - Health investigation of books equipment.
        //               : - Confirmation of types of HCheck/Internal/External

        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override string CheckHealth(HealthCheckLevel checkLevel)
        {
            // Logs the requested level, requires the device to be claimed and enabled, and stores
            // the text from the matching helper in checkhealthtext, which is what it returns and
            // what CheckHealthText later reports.
            try
            {
                eventLog.Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CheckHealth", "checkLevel:" + Enum.GetName(typeof(HealthCheckLevel), checkLevel));

                // In the SDK, VerifyState(true, true) requires the device to be both claimed and
                // enabled and throws a PosControlException otherwise. That exception is logged by
                // the first catch and rethrown unchanged.
                VerifyState(true, true);

                // Only External can succeed, because DoCheckHealthInternal and
                // DoCheckHealthInteractive always throw Illegal. When a helper throws,
                // checkhealthtext keeps the text from the last successful check.
                if (checkLevel == HealthCheckLevel.Internal)
                {
                    checkhealthtext = DoCheckHealthInternal();
                }
                else if (checkLevel == HealthCheckLevel.External)
                {
                    checkhealthtext = DoCheckHealthExternal();
                }
                else if (checkLevel == HealthCheckLevel.Interactive)
                {
                    checkhealthtext = DoCheckHealthInteractive();
                }
                else
                {
                    throw new PosControlException(String.Empty, ErrorCode.Illegal);
                }
            }
            catch (PosControlException ex)
            {
                // The failure trace is three entries: the message at ERR, the stack trace at INF,
                // and the error and extended codes at RES. The other public methods in this class
                // log failures in the same pattern.
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "CheckHealth", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "CheckHealth", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CheckHealth", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                     + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "CheckHealth", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "CheckHealth", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CheckHealth", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ErrorCode.Illegal)
                                                                                     + "(" + (int)ErrorCode.Illegal + ")" + ",Extended:0");
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
            // The success result entry is written only when no exception left the try block, so
            // each call logs exactly one RES entry.
            eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CheckHealth", "ErrorCode:Success(0),Extended:0");


            return checkhealthtext;
        }


        //******************************************************************************
        //
        //  NAME         : Claim
        //
        //  MEANING      : - Acquisition of right of use device

        //  STRUCTURE    : Claim( int timeout )
        //               :     int timeout                          : Occupied time
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override void Claim(int timeout)
        {
            // For a network port that is not yet enabled, the loop keeps pinging the device and
            // opening the socket until one pass succeeds or the time budget runs out. For any
            // other port type, or an already enabled device, the first pass succeeds at once and
            // only base.Claim has any effect.
            ErrorInfo retStatus = new ErrorInfo();
            bool timeoutFlag = true;
            bool claimedFlag = false;
            Stopwatch watch = new Stopwatch();
            long ticks = 0;
            CheckCommon.PortType portType;
            bool pingRet = false;

            watch.Start();
            // Ownership is taken by the base class first. If base.Claim throws, no port is touched
            // and that exception reaches the caller unchanged.
            base.Claim(timeout);
            ticks = watch.ElapsedMilliseconds;
            // The retry budget is the timeout minus twice the time base.Claim took. For example,
            // timeout 1000 with base.Claim taking 40 ms gives 1000 − 80 = 920 ms for the loop,
            // measured on a restarted stopwatch.
            ticks = timeout - (ticks * 2);
            watch.Reset();

            watch.Start();
            // The port type is fixed for the whole loop, because PortName does not change while
            // Claim runs.
            portType = checkCommon.PortCheck(PortName);
            // With ConstManager.Forever the loop ignores the budget and runs until a pass
            // succeeds. A timeout of zero, or one already used up by base.Claim, still gets
            // one pass.
            do
            {
                claimedFlag = true;

                // Network ports are opened here rather than in DoDeviceEnabled, which does nothing
                // on enable for PortType.NET.
                if (DeviceEnabled == false && portType == CheckCommon.PortType.NET)
                {
                    // PMOpenPort works on PortRef, so the configured address, port number, ping
                    // choice and EquipType must be copied into it before the open.
                    PortRef.IPAddr = IPAddr;
                    PortRef.PortNo = PortNo;
                    PortRef.PingCheck = PingCheck;
                    PortRef.EquipType = EquipType;
                    // timeoutFlag is set again at the start of each network pass, so only the last
                    // pass decides whether a failure is reported as Timeout or as
                    // LANFunctionDisable.
                    timeoutFlag = true;
                    // PingCheck, which is true only when the configuration holds "1", selects
                    // PMNetIcmPing; otherwise PMNetSnmPing is used. The open is attempted only
                    // when the chosen call returns true.
                    if (PortRef.PingCheck == true)
                    {
                        pingRet = portMonitor.PMNetIcmPing(PortRef.IPAddr);
                    }
                    else
                    {
                        pingRet = portMonitor.PMNetSnmPing(PortRef.IPAddr);
                    }
                    if (pingRet)
                    {
                        Thread.Sleep(100);

                        // After a short pause the socket is opened, and on success the timeouts
                        // and then the buffer settings are applied. Each setup step closes the
                        // port through PMClosePort when it fails.
                        retStatus = portMonitor.PMOpenPort(PortName, AccessMode, PortRef, PhysicalDeviceID);
                        if (retStatus.errorCode == ErrorCode.Success)
                        {
                            retStatus = SetPortTimeOuts();
                            if (retStatus.errorCode != ErrorCode.Success)
                            {
                                portMonitor.PMClosePort(PortRef);
                            }
                            retStatus = SetPortOther();          // Set Port Other
                            if (retStatus.errorCode != ErrorCode.Success)
                            {
                                portMonitor.PMClosePort(PortRef);
                            }
                        }
                    }
                    else
                    {
                        // A failed ping is reported as Extended with LANFunctionDisable and clears
                        // timeoutFlag. Together with the 100 ms pause below, passes after a failed
                        // ping come about 300 ms apart.
                        retStatus.errorCode = ErrorCode.Extended;
                        retStatus.errorExtendedCode = (int)ExceptionErrorExtended.LANFunctionDisable;
                        timeoutFlag = false;
                        Thread.Sleep(200);
                    }
                    // Any non-success result from the open or setup leaves claimedFlag false, so
                    // the loop runs another pass while the budget allows.
                    if (retStatus.errorCode != ErrorCode.Success)
                    {
                        claimedFlag = false;
                    }
                }

                // Reached on the first successful pass, or at once for non-network or already
                // enabled devices. Clearing timeoutFlag skips both error branches below.
                if (claimedFlag)
                {
                    timeoutFlag = false;
                    break;
                }

                // The pause between passes after an open or setup failure; a ping failure has
                // already waited 200 ms.
                Thread.Sleep(100);

            } while (((timeout == ConstManager.Forever) || ((ticks - watch.ElapsedMilliseconds) > 0)));
            // Still true only when the last pass reached a network open whose ping had succeeded
            // but whose open or setup failed. That case is reported as Timeout with no extended
            // code, replacing the port's own error.
            if (timeoutFlag)
            {
                retStatus.errorCode = ErrorCode.Timeout;
                retStatus.errorExtendedCode = ErrorCodeExtended.None;
            }
            // On failure the port is closed, ignoring any exception from the close, and then the
            // error is thrown. The claim taken by base.Claim is left as it is here.
            if (retStatus.errorCode != ErrorCode.Success)
            {
                try
                {
                    portMonitor.PMClosePort(PortRef);
                }
                catch
                {

                }

                // The port setting, open failure, LAN disabled and unsupported status codes become
                // ErrorCode.Illegal, while their extended code is kept. For example, repeated ping
                // failures end as Illegal with extended code LANFunctionDisable; any other
                // extended code keeps its original error code.
                switch (retStatus.errorExtendedCode)
                {
                    case (int)ExceptionErrorExtended.PortNotSetPreferences:
                    case (int)ExceptionErrorExtended.OpenPortFailed:
                    case (int)ExceptionErrorExtended.LANFunctionDisable:
                    case (int)ExceptionErrorExtended.UnsupportedStatus:
                        {
                            retStatus.errorCode = ErrorCode.Illegal;
                            break;
                        }
                    default:
                        {
                            break;
                        }

                }

                throw new PosControlException(String.Empty, retStatus.errorCode, retStatus.errorExtendedCode);
            }

        }//end Claim


        //******************************************************************************
        //
        //  NAME         : Close
        //
        //  MEANING      : - Close process of books printer
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override void Close()
        {
            // Disabling comes before releasing. DoDeviceEnabled(false) on a still-claimed network
            // port only clears SituateStatusThreadNet; the socket itself is closed in the Claimed
            // branch below.
            if (DeviceEnabled)
            {
                DoDeviceEnabled(false);
            }

            // Claimed here goes through the logging getter, but Logput drops the entry because the
            // call comes from this module, unless the trace level is INF.
            if (Claimed == true)
            {
                // Release runs first, then the port is closed, and for network ports the handle
                // and socket ids are set back to zero so later handle checks see a closed port.
                Release();
                portMonitor.PMClosePort(PortRef);
                CheckCommon.PortType portType = checkCommon.PortCheck(PortName);
                if (portType == CheckCommon.PortType.NET)
                {
                    PortRef.PortHandleId = IntPtr.Zero;
                    PortRef.SocketId = IntPtr.Zero;
                }
            }

            // The base close runs last, after the port is gone. It runs whether or not the device
            // was enabled or claimed.
            base.Close();
        }//end Close

        //******************************************************************************
        //
        //  NAME         : DirectIO
        //
        //  MEANING      : The directory is atypical
        //               : control of the printer.
        //
        //  STRUCTURE    : DirectIO( int command, int data, object obj )
        //               :     int command                          : command
        //               :     int data                             : Data
        //               :     object obj                           : generic object
        //
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override DirectIOData DirectIO(int command, int data, object obj)
        {
            // DirectIO supports no commands: after logging the arguments it always throws Illegal.
            // A null obj shows as empty text in the entry, because string concatenation treats
            // null as empty.
            eventLog.Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "DirectIO", "command:" + command.ToString()
                + ",data:" + data.ToString() + ",obj:" + obj);

            eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "DirectIO", "ErrorCode:Illegal(" + (int)ErrorCode.Illegal + ")" + ",Extended:0");
            throw new PosControlException(String.Empty, ErrorCode.Illegal);
        }//end DirectIO


        //******************************************************************************
        //
        //  NAME         : Open
        //
        //  MEANING      : - Open process of books printer
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override void Open()
        {
            // base.Open runs first, then the capability and state properties are reset.
            // ReadConfigurationProperties then overrides the defaults, and finally the PortMonitor
            // and mutex that later calls depend on are created.
            base.Open();

            //Initialization of common attribute
            Properties.CapPowerReporting = PowerReporting.None;
            Properties.CapStatisticsReporting = false;
            Properties.CapStatus = false;
            Properties.CapStatusMultiDrawerDetect = false;
            Properties.CapUpdateStatistics = false;
            // These go through the base setters, not this class's logging overrides, so resetting
            // them writes no trace entries.
            base.DeviceEnabled = false;
            base.FreezeEvents = false;
            base.PowerNotify = PowerNotification.Disabled;
            Properties.State = ControlState.Idle;
            // A fixed description string, which DeviceDescription reports unchanged.
            Properties.DeviceDescription = "Example Thermal POSPrinter's Cash Drawer";
            checkhealthtext = string.Empty;

            //Acquisition of registration information.
            ReadConfigurationProperties();
            // The write timeout is recomputed from the configured value with a floor of one
            // second. For example, WriteTimeout 500 gives 1000, and WriteTimeout 3000 gives 3000.
            WTotalTimeoutConstant = PortWriteTimeout;
            if (WTotalTimeoutConstant < 1000)
            {
                WTotalTimeoutConstant = 1000;
            }

            // Created after the configuration is read, so it receives the configured DeviceName.
            // Claim, Close, DoDeviceEnabled and OpenDrawerImpl all use portMonitor, so none of
            // them can work before Open.
            portMonitor = new PortMonitor(eventLog, Properties.DeviceName);
            portMonitor.PMRegisterChannel();

            // A named system mutex, so every process opening the same device name shares it. The
            // field is static, so the most recent Open in the process decides which mutex
            // SetDeviceStatusCashDrawerStatus waits on for every instance.
            DrawerOpenedUpdate = new Mutex(false, "OpenDrawerUpdate_" + Properties.DeviceName);

        }//end Open


        //******************************************************************************
        //
        //  NAME         : OpenDrawer
        //
        //  MEANING      : - Opening Drawer.
        //
        //  STRUCTURE    : OpenDrawer()
        //
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override void OpenDrawer()
        {
            try
            {
                // In the SDK, base.OpenDrawer checks the device state and then calls
                // OpenDrawerImpl. Errors from either are logged here in the three-entry pattern
                // before they reach the caller.
                eventLog.Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "OpenDrawer", "");
                base.OpenDrawer();
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "OpenDrawer", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "OpenDrawer", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "OpenDrawer", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                     + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "OpenDrawer", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "OpenDrawer", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "OpenDrawer", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ErrorCode.Illegal)
                                                                                     + "(" + (int)ErrorCode.Illegal + ")" + ",Extended:0");
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
            // Reached only after OpenDrawerImpl returned normally, which means the write succeeded
            // and, with CapStatus, DrawerOpened became true.
            eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "OpenDrawer", "ErrorCode:Success(0),Extended:0");
        }//end OpenDrawer


        //******************************************************************************
        //
        //  NAME         : WaitForDrawerClose
        //
        //  MEANING      : - Wait process until Drawer is closed.
        //
        //  STRUCTURE    : WaitForDrawerClose( int beepTimeout, int beepFrequency, int beepDuration, int beepDelay )
        //                   beepTimeout                          : beep timeout
        //                   beepFrequency                        : beep frequency
        //                   beepDuration                         : beep duration
        //                   beepDelay                            : beep delay
        //
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override void WaitForDrawerClose(int beepTimeout, int beepFrequency, int beepDuration, int beepDelay)
        {
            try
            {
                // All four beep arguments are logged as given, before any adjustment.
                eventLog.Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "WaitForDrawerClose", "beepTimeout:" + beepTimeout.ToString()
                    + ",beepFrequency:" + beepFrequency.ToString() + ",beepDuration:" + beepDuration.ToString()
                    + ",beepDelay:" + beepDelay.ToString());

                // Only the delay is adjusted: a negative value is raised to zero (for example −50
                // becomes 0). Timeout, frequency and duration pass to the base class unchanged.
                if (beepDelay < 0)
                {
                    beepDelay = 0;
                }
                // The base class does the waiting; this override only adds logging and the delay
                // clamp.
                base.WaitForDrawerClose(beepTimeout, beepFrequency, beepDuration, beepDelay);
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "WaitForDrawerClose", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "WaitForDrawerClose", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "WaitForDrawerClose", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                     + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());

                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "WaitForDrawerClose", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "WaitForDrawerClose", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "WaitForDrawerClose", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ErrorCode.Illegal)
                                                                                     + "(" + (int)ErrorCode.Illegal + ")" + ",Extended:0");
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
            eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "WaitForDrawerClose", "ErrorCode:Success(0),Extended:0");
        }//end WaitForDrawerClose 
        #endregion

        #region Property

        //******************************************************************************
        //
        //  NAME         : CapPowerReporting
        //
        //  MEANING      : Power report function is available.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override PowerReporting CapPowerReporting
        {
            get
            {
                try
                {
                    // Every property getter below follows this pattern. The base value is read
                    // inside the log call, so a PosControlException thrown by the base getter is
                    // logged at RES and rethrown. The base getter is then read a second time for
                    // the return value. Logput decides, by caller, whether the DBG entry is
                    // written at all.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CapPowerReporting", "Get:" + Enum.GetName(typeof(PowerReporting), base.CapPowerReporting)
                        + "(" + (int)base.CapPowerReporting + ")");

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CapPowerReporting", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapPowerReporting;
            }
        }


        //******************************************************************************
        //
        //  NAME         : CapStatisticsReporting
        //
        //  MEANING      : Acquisition coping function of Statistics is available
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool CapStatisticsReporting
        {
            get
            {
                try
                {
                    // Open sets this to false, and nothing in this class changes it afterwards.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CapStatisticsReporting", "Get:" + base.CapStatisticsReporting.ToString());

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CapStatisticsReporting", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapStatisticsReporting;
            }
        }


        //******************************************************************************
        //
        //  NAME         : CapStatus
        //
        //  MEANING      : Status function is available
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool CapStatus
        {
            get
            {
                try
                {
                    // False from both the constructor and Open. This is the flag OpenDrawerImpl
                    // tests before waiting for DrawerOpened.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CapStatus", "Get:" + base.CapStatus.ToString());

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CapStatus", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapStatus;
            }
        }



        //******************************************************************************
        //
        //  NAME         : CapStatusMultiDrawerDetect
        //
        //  MEANING      : Status function about more Drawer is available
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool CapStatusMultiDrawerDetect
        {
            get
            {
                try
                {
                    // Open sets this to false; drawer status is tracked only as the single
                    // DrawerOpened flag.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CapStatusMultiDrawerDetect", "Get:" + base.CapStatusMultiDrawerDetect.ToString());

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CapStatusMultiDrawerDetect", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapStatusMultiDrawerDetect;
            }
        }


        //******************************************************************************
        //
        //  NAME         : CapUpdateStatistics
        //
        //  MEANING      : Update function of Statistics is available
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool CapUpdateStatistics
        {
            get
            {
                try
                {
                    // Open sets this to false, like the other statistics capability.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CapUpdateStatistics", "Get:" + base.CapUpdateStatistics.ToString());

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CapUpdateStatistics", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapUpdateStatistics;
            }
        }


        //******************************************************************************
        //
        //  NAME         : CheckHealthText
        //
        //  MEANING      : Health investigation result text of POSPrinter.
        //
        //  80 characters or less fields that display a character string which explains
        //  the result of the Health investigation in text.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override string CheckHealthText
        {
            get
            {
                try
                {
                    // Returns the cached field filled by CheckHealth, not the base value. The
                    // field is emptied on each Open and keeps the last successful result until the
                    // next check.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "CheckHealthText", "Get:" + checkhealthtext);

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "CheckHealthText", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return checkhealthtext;
            }
        }


        //******************************************************************************
        //
        //  NAME         : Claimed
        //
        //  MEANING      : Right of use acquisition prosition of POSPrinter.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool Claimed
        {
            get
            {
                try
                {
                    // Close and DoDeviceEnabled read this getter too; Logput suppresses those
                    // internal entries unless the trace level is INF.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "Claimed", "Get:" + base.Claimed.ToString());

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "Claimed", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.Claimed;
            }

        }


        //******************************************************************************
        //
        //  NAME         : DeviceDescription
        //
        //  MEANING      : Unit description .
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override string DeviceDescription
        {
            get
            {
                try
                {
                    // Holds the fixed text assigned in Open.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "DeviceDescription", "Get:" + base.DeviceDescription);

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "DeviceDescription", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.DeviceDescription;
            }
        }


        //******************************************************************************
        //
        //  NAME         : DeviceName
        //
        //  MEANING      : Unit Name .
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override string DeviceName
        {

            get
            {
                try
                {
                    // Set from the DeviceName configuration key when present. The same value names
                    // the PortMonitor and the drawer mutex.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "DeviceName", "Get:" + base.DeviceName);

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "DeviceName", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.DeviceName;
            }
        }


        //******************************************************************************
        //
        //  NAME         : DrawerOpened
        //
        //  MEANING      : Opening and closing condition of Drawer.
        //
        //   Opening and closing condition of the Open Drawer is acquired and returned.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool DrawerOpened
        {
            get
            {
                try
                {
                    // SetDeviceStatusCashDrawerStatus writes the underlying
                    // Properties.DrawerOpened, and OpenDrawerImpl polls it directly rather than
                    // through this getter.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "DrawerOpened", "Get:" + base.DrawerOpened);

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "DrawerOpened", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.DrawerOpened;

            }
        }


        //******************************************************************************
        //
        //  NAME         : FreezeEvents
        //
        //  MEANING      : Freeze information is acquired and set.
        //
        //   Freeze information(Event)
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override bool FreezeEvents
        {
            get
            {
                try
                {
                    // Open resets this to false through the base setter.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "FreezeEvents", "Get:" + base.FreezeEvents.ToString());

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "FreezeEvents", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.FreezeEvents;
            }
            set
            {
                try
                {
                    // The requested value is logged before it is assigned. A PosControlException
                    // thrown by the base setter is logged at RES and rethrown.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "FreezeEvents", "Set:" + value.ToString());

                    base.FreezeEvents = value;
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "FreezeEvents", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
            }
        }


        //******************************************************************************
        //
        //  NAME         : PowerNotify
        //
        //  MEANING      : Power reporting level is acquired and set.
        //
        //   Power supply Notify of the set object is acquired and set.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override PowerNotification PowerNotify
        {
            get
            {
                try
                {
                    // Open resets this to Disabled through the base setter, and CapPowerReporting
                    // is None.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "PowerNotify", "Get:" + Enum.GetName(typeof(PowerNotification), base.PowerNotify)
                        + "(" + (int)base.PowerNotify + ")");

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "PowerNotify", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.PowerNotify;
            }
            set
            {
                try
                {
                    // Logs the requested value with its name and number before handing it to the
                    // base setter, whose exception is logged and rethrown.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "PowerNotify", "Set:" + Enum.GetName(typeof(PowerNotification), value)
                        + "(" + (int)value + ")");

                    base.PowerNotify = value;
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "PowerNotify", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
            }
        }


        //******************************************************************************
        //
        //  NAME         : PowerState
        //
        //  MEANING      : Power source condition is acquired
        //
        //   Power supply condition of the device is acquired and returned.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override PowerState PowerState
        {
            get
            {
                try
                {
                    // Returns the base value unchanged; nothing in this class sets the power
                    // state.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "PowerState", "Get:" + Enum.GetName(typeof(PowerState), base.PowerState)
                        + "(" + (int)base.PowerState + ")");

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "PowerState", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.PowerState;
            }

        }//End PowerState

        //******************************************************************************
        //
        //  NAME         : ServiceObjectDescription
        //
        //  MEANING      : Service object description is acquired and returned.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override string ServiceObjectDescription
        {
            get
            {
                try
                {
                    // ReadConfigurationProperties rewrites this during Open, so that everything
                    // after "ver " becomes the file version of the executing assembly.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "ServiceObjectDescription", "Get:" + base.ServiceObjectDescription);

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "ServiceObjectDescription", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.ServiceObjectDescription;
            }
        }//End ServiceObjectDescription


        //******************************************************************************
        //
        //  NAME         : ServiceObjectVersion
        //
        //  MEANING      : Service object version is acquired and returned.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override Version ServiceObjectVersion
        {
            get
            {
                try
                {
                    // Built in ReadConfigurationProperties from the four dot-separated parts of
                    // the assembly's file version.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "ServiceObjectVersion", "Get:" + base.ServiceObjectVersion);

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "ServiceObjectVersion", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.ServiceObjectVersion;
            }
        }//End ServiceObjectVersion


        //******************************************************************************
        //
        //  NAME         : State
        //
        //  MEANING      : State of the instance is acquired.
        //
        //   Class state of the device is acquired. Please refer to top page for details.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        public override ControlState State
        {
            get
            {
                try
                {
                    // The finalizer reads base.State directly, so that check never reaches this
                    // logging getter.
                    Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "State", "Get:" + Enum.GetName(typeof(ControlState), base.State)
                        + "(" + (int)base.State + ")");

                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "State", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                        + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.State;
            }

        }
        #endregion Property

        #region      protected  method

        //******************************************************************************
        //
        //  NAME         : OpenDrawerImpl
        //
        //  MEANING      : - Open Drawer.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected override void OpenDrawerImpl()
        {
            // Gets the open-drawer bytes from the subclass, writes them to the port, and, when
            // CapStatus is true, waits for the status path to report the drawer as open. Failures
            // become PosControlExceptions that are logged and rethrown.
            Byte[] sendBytes = null;
            uint datalength = 0;
            ErrorInfo retStatus = new ErrorInfo();
            try
            {
                // The ErrorInfo returned by the subclass is not checked; the call counts as failed
                // only when it leaves no bytes or a zero length, which gives Illegal.
                GetCashDrawerCommands(ConstManager.OpenDrawer, 0, ref sendBytes, ref datalength);
                if (sendBytes == null || datalength == 0)
                {
                    throw new PosControlException(String.Empty, ErrorCode.Illegal);
                }
                // The write goes through the shared PortRef, so the port must already be opened by
                // Claim (network) or DoDeviceEnabled (other types).
                retStatus = portMonitor.PMWritePort(PortRef, sendBytes, datalength);
                if (retStatus.errorCode == ErrorCode.Success)
                {
                    // Only with status support does success also need the drawer to report open.
                    // The wait starts at 200 ms, and then DrawerOpened is checked 20 times, 100 ms
                    // apart, so the call can block about 2.2 seconds before giving up.
                    if (Properties.CapStatus)
                    {
                        Thread.Sleep(200);
                        for (int i = 0; i < 20; i++) //2Second
                        {
                            if (Properties.DrawerOpened)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }
                        // If the flag never turned true, the successful write is downgraded to
                        // Failure, which is thrown below.
                        if (!Properties.DrawerOpened)
                        {
                            retStatus.errorCode = ErrorCode.Failure;
                        }
                    }
                }
                // A write error keeps the code PMWritePort returned; its extended code is not
                // passed into the exception.
                if (retStatus.errorCode != ErrorCode.Success)
                {
                    throw new PosControlException(String.Empty, retStatus.errorCode);
                }
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "OpenDrawerImpl", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "OpenDrawerImpl", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "OpenDrawerImpl", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                                                                                     + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, NameOfWindowsDll, ClassName, "OpenDrawerImpl", ex.Message);
                eventLog.Logput(TraceLogLevel.INF, NameOfWindowsDll, ClassName, "OpenDrawerImpl", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "OpenDrawerImpl", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ErrorCode.Illegal)
                                                                                     + "(" + (int)ErrorCode.Illegal + ")" + ",Extended:0");
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }

            // Only reached on success, so this entry always reports the Success code along with
            // whatever extended code the write left.
            eventLog.Logput(TraceLogLevel.RES, NameOfWindowsDll, ClassName, "OpenDrawerImpl", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), retStatus.errorCode)
                                                                                 + "(" + (int)retStatus.errorCode + ")" + ",Extended:" + retStatus.errorExtendedCode.ToString());

        }//end OpenDrawerImpl

        //******************************************************************************
        //
        //  NAME         : DoDeviceEnabled
        //
        //  MEANING      : - Port's state is changed.
        //
        //               :(Processing to DeviceEnable setting value to)
        //
        //  STRUCTURE      DoDeviceEnabled( bool enabled ) : Change DeviceEnabled setting.
        //               :     false                                : Port is closed.
        //               :     true                                 : Port is open.
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected virtual ErrorInfo DoDeviceEnabled(bool enabled)
        {
            // Opens or closes the port to match the requested enabled state and returns the port
            // result. Failures are reported through the returned ErrorInfo rather than thrown.
            eventLog.Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "DoDeviceEnabled", "enabled:" + enabled.ToString());

            ErrorInfo retStatus = new ErrorInfo();
            CheckCommon.PortType portType = checkCommon.PortCheck(PortName);


            //**********************************************************
            //   Port Enable status
            //**********************************************************
            base.DeviceEnabled = enabled;
            // base.DeviceEnabled is set before any port work, so a failed enable has to set it
            // back to false itself, as the branches below do.
            if (enabled)
            {
                // Network ports are not opened on enable; Claim has already opened the socket, so
                // the default result is returned.
                if (portType == CheckCommon.PortType.NET)
                {
                }
                else
                {

                    retStatus = portMonitor.PMOpenPort(PortName, AccessMode, PortRef, PhysicalDeviceID);
                    if (retStatus.errorCode != ErrorCode.Success)
                    {
                        DeviceEnabled = false;
                        // On USB port types every open failure is reported as Extended with
                        // USBFunctionDisable. For example, a plain Failure from PMOpenPort becomes
                        // Extended/USBFunctionDisable, and a result that already has that code is
                        // left as it is.
                        if (portType == CheckCommon.PortType.PnPUSB || portType == CheckCommon.PortType.NoPnPUSB)
                        {
                            if (retStatus.errorCode != ErrorCode.Extended || retStatus.errorExtendedCode != (int)ExceptionErrorExtended.USBFunctionDisable)
                            {
                                retStatus.errorCode = ErrorCode.Extended;
                                retStatus.errorExtendedCode = (int)ExceptionErrorExtended.USBFunctionDisable;
                            }
                        }
                    }
                    else
                    {
                        // When the timeouts fail, SetPortOther is skipped and the timeout
                        // failure is returned.
                        retStatus = SetPortTimeOuts();
                        if (retStatus.errorCode != ErrorCode.Success)
                        {
                            DeviceEnabled = false;
                        }
                        else
                        {
                            // After the timeouts succeed, the buffer settings are applied; if that
                            // fails the port is closed, and the SetPortOther error is what gets
                            // returned.
                            retStatus = SetPortOther();          // Set Port Other
                            if (retStatus.errorCode != ErrorCode.Success)
                            {
                                portMonitor.PMClosePort(PortRef);
                            }
                        }
                    }
                }
            }
            else
            {
                // Disabling a network port tears down its status thread and socket only when the
                // device is no longer claimed. While it is claimed, Close does that after Release.
                if (portType == CheckCommon.PortType.NET)
                {
                    if (Claimed == false)
                    {
                        portMonitor.PMTerminateStatusThread(PortRef);//▼printer：DeviceClaim=EXClusive 、DeviceEnable=FALSEにしたときもStatus監視スレッドを切る
                        portMonitor.PMClosePort(PortRef);
                        // Zeroing the ids marks PortRef as closed, so DoCheckHealthExternal and
                        // later opens see no live handle.
                        PortRef.PortHandleId = IntPtr.Zero;
                        PortRef.SocketId = IntPtr.Zero;
                        if (myStatus != null)
                        {
                            myStatus = null;
                        }
                    }
                    // Cleared on every network disable, claimed or not.
                    portMonitor.SituateStatusThreadNet = false;
                }
                else
                {
                    // Other port types are always closed on disable, whatever the claim state, and
                    // their handle id is zeroed.
                    portMonitor.PMClosePort(PortRef);
                    PortRef.PortHandleId = IntPtr.Zero;
                }
            }

            // Close discards this result, so a failed disable during Close is not reported.
            return retStatus;
        }//End DoDeviceEnabled

        #region Pulling (Status Monitoring) Thread

        //******************************************************************************
        //
        //  NAME         : SetDeviceStatusCashDrawerStatus
        //
        //  MEANING      : Set the state of CashDrawer 
        //
        //  STRUCTURE    : bool SetDeviceStatusCashDrawerStatus(int statusCode)
        //               :     int statusCode                       : event
        //  RETURN       : bool                                      : true
        //                                                           : false
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected bool SetDeviceStatusCashDrawerStatus(int statusCode)
        {
            // Updates the drawer flag from a status code while holding the named mutex, so this
            // update and other holders of the same mutex do not interleave. Open must have created
            // the mutex before this is called.
            bool retFlag = true;

            // Waits on the mutex with ConstManager.Forever as the timeout. The finally block below
            // releases it on every path.
            DrawerOpenedUpdate.WaitOne(ConstManager.Forever, false);
            try
            {
                // StatusOpen sets the flag and StatusClosed clears it, with no event queued. The
                // event for those changes, if any, is left to the caller.
                if (statusCode == StatusCodes.StatusOpen)
                {
                    base.Properties.DrawerOpened = true;
                }
                else if (statusCode == StatusCodes.StatusClosed)
                {
                    base.Properties.DrawerOpened = false;
                }//When drawer is closed :
                else
                {
                    // Thread initialization and drawer opened =>  fire an event
                    if (statusCode == -1 && base.Properties.DrawerOpened)
                    {
                        // Code −1 while the drawer is already marked open queues one StatusOpen
                        // event, so a listener learns the current state.
                        QueueEvent(new StatusUpdateEventArgs(StatusCodes.StatusOpen));
                    }//Anything but initialization and drawer is closed => Open
                    else if (statusCode == StatusCodes.StatusOpen || statusCode == -1)
                    {
                        // Code −1 while the drawer is marked closed sets the flag to open without
                        // queuing an event. Any other code leaves the flag unchanged.
                        base.Properties.DrawerOpened = true;
                    }
                }
            }
            finally
            {
                // Released in finally, so an exception from QueueEvent still frees the mutex for
                // the next caller.
                DrawerOpenedUpdate.ReleaseMutex();
            }

            // The result is always true; no branch changes retFlag.
            return retFlag;
        }//end SetDeviceStatusCashDrawerStatus
        #endregion

        ///******************************************************************************
        ///
        ///  NAME         : DoCheckHealthInternal
        ///
        ///  MEANING      : - Inner side Health investigation (To acquire life data of Printer)
        ///
        ///               :(With a direct cable and communication class)
        ///
        ///  STRUCTURE    : string DoCheckHealthInternal()    : checkhealth return text
        ///
        ///  DATE         : 2011.07
        ///
        ///******************************************************************************
        protected string DoCheckHealthInternal()
        {
            // Always throws Illegal, so CheckHealth with the Internal level always fails and
            // leaves checkhealthtext as it was.
            throw new PosControlException(String.Empty, ErrorCode.Illegal);
        }//End DoCheckHealthInternal

        //******************************************************************************
        //
        //  NAME         : DoCheckHealthExternal
        //
        //  MEANING     : - Outer side Health investigation (Simple examination of life Data Print)
        //
        //              :(With XPOSSample / possible in MSR and etc.)

        //  STRUCTURE    : string DoCheckHealthExternal()    : checkhealth return text
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected string DoCheckHealthExternal()
        {
            // The external check sends the same command bytes that OpenDrawerImpl sends for
            // ConstManager.OpenDrawer. Unlike OpenDrawerImpl, it does not wait for DrawerOpened,
            // and it never throws: every outcome becomes one of two result strings.
            ErrorInfo retStatus = new ErrorInfo();
            Byte[] opePointer = null;
            uint opelength = 0;
            string retstring = string.Empty;

            GetCashDrawerCommands(ConstManager.OpenDrawer, 0, ref opePointer, ref opelength);
            if (opePointer != null && opelength != 0)
            {
                // A zero handle, as left by Close or a disable, counts as Failure without
                // attempting a write. A network port whose handle id was never set also counts as
                // Failure here.
                if (PortRef.PortHandleId != IntPtr.Zero)
                {
                    retStatus = portMonitor.PMWritePort(PortRef, opePointer, opelength);
                }
                else
                {
                    retStatus.errorCode = ErrorCode.Failure;
                }
            }
            else
            {
                retStatus.errorCode = ErrorCode.Failure;
            }

            // Success text only when the write itself succeeded; missing command bytes, a closed
            // port and write errors all give the "Not Responding" text.
            if (retStatus.errorCode == ErrorCode.Success)
            {
                retstring = "External HCheck: Successful";
            }
            else
            {
                retstring = "External HCheck: Not Responding";
            }
            return retstring;
        }//End DoCheckHealthExternal

        //******************************************************************************
        //
        //  NAME         : DoCheckHealthInteractive
        //
        //  MEANING      : - Interactive Health investigation (Print or Response of Interactive)
        //
        //  STRUCTURE    : string DoCheckHealthInteractive()    : checkhealth return text
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected string DoCheckHealthInteractive()
        {
            // Always throws Illegal, so CheckHealth with the Interactive level fails like
            // Internal.
            throw new PosControlException(String.Empty, ErrorCode.Illegal);
        }//End DoCheckHealthInteractive

        //******************************************************************************
        //
        //  NAME         : SetPortTimeOuts
        //
        //  MEANING      : - Set TimeOut set in printer.
        //
        //               : (It is used when PosOpen（Sttingof TimeOuts))
        //
        //  STRUCTURE    : CPOSPR_ERROR SetPortTimeOuts()    : When Process completed Nomally : CPOSPR_SUCCESS
        //               :                                     When an error happens          : In principal, Error value
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected ErrorInfo SetPortTimeOuts()
        {
            // Applies the read and write timeouts for the current port type, and for COM ports the
            // line settings first. PMSetPortTimeOuts Failure is reported as Timeout; other port
            // errors are returned unchanged.
            ErrorInfo retStatus = new ErrorInfo();
            CheckCommon.PortType portType = CheckCommon.PortType.ILLEGAL;
            DCB portProperties;
            portProperties = new DCB();

            // With no port name configured, nothing is sent to the port and Failure is returned.
            if (string.IsNullOrEmpty(PortName)) { retStatus.errorCode = ErrorCode.Failure; return retStatus; }
            portType = checkCommon.PortCheck(PortName);

            // The read constant is refreshed from StatusBackInterval on every call, so a
            // configured interval takes effect the next time the port is set up.
            RTotalTimeoutConstant = StatusBackInterval;
            // LPT and both USB types take only the timeouts and no line settings.
            if (portType == CheckCommon.PortType.LPT ||
                portType == CheckCommon.PortType.PnPUSB ||
                portType == CheckCommon.PortType.NoPnPUSB)
            {
                retStatus = portMonitor.PMSetPortTimeOuts(PortRef,
                                                              RIntervalTimeout,
                                                              RTotalTimeoutMultiplier,
                                                              RTotalTimeoutConstant,
                                                              WTotalTimeoutMultiplier,
                                                              WTotalTimeoutConstant);
                // Only Failure is turned into Timeout; any other non-success code is returned as
                // the port reported it.
                if (retStatus.errorCode == ErrorCode.Failure)
                {
                    retStatus.errorCode = ErrorCode.Timeout;
                    return retStatus;
                }
            }
            else if (portType == CheckCommon.PortType.COM)
            {
                // COM port.
                portMonitor.PMGetPortProperties(PortRef, ref portProperties);

                // Starts from the port's current properties and overwrites the baud rate, byte
                // size, parity and one stop bit. The results of the get and set calls are not
                // checked. Bit 1 of the flags is always set.
                portProperties.BaudRate = PortBaudRate;
                portProperties.ByteSize = (byte)PortBitLength;
                portProperties.Parity = (byte)PortParity;
                portProperties.StopBits = ConstManager.OneStopBit;
                portProperties.flags |= 1u;

                // The parity flag bit follows the configured parity: set for anything but
                // NoParity, cleared for NoParity.
                if (PortParity != (uint)ConstManager.Parity.NoParity)     // !_NOPARITY
                {
                    portProperties.flags |= 2u;
                }
                else
                {
                    portProperties.flags &= ~2u;   // _NOPARITY
                }

                // Bit 8 is set only for the DTR/DSR handshake. Any other handshake value clears it
                // and, through the next two tests, sets bits 256 and 512 instead.
                if (PortHandShake == (uint)ConstManager.HandShake.DtrDsr)        // DTR/DSR
                {
                    portProperties.flags |= 8u;
                }
                else
                {
                    portProperties.flags &= ~8u;  // Xon/Xoff
                }

                // Bit 16 is always set, and bits 64 and 128 are always cleared, whatever the
                // configuration.
                portProperties.flags |= 16u;         // COMFDtrControlEnable

                portProperties.flags &= ~64u; // Check Win32 comm, disable
                portProperties.flags &= ~128u; // Transmit even when XOff is received, disabled

                // Any handshake other than DTR/DSR turns on the Xon/Xoff flow bits here and at the
                // next test.
                if (PortHandShake != (uint)ConstManager.HandShake.DtrDsr)// Xon/Xoff on output
                {
                    portProperties.flags |= 256u;
                }
                else
                {
                    portProperties.flags &= ~256u;
                }

                if (PortHandShake != (uint)ConstManager.HandShake.DtrDsr)// Xon/Xoff on input
                {
                    portProperties.flags |= 512u;
                }
                else
                {
                    portProperties.flags &= ~512u;
                }

                // Bit 2048 is always cleared and bit 16384 always set, whatever the configured
                // values.
                portProperties.flags &= ~2048u;

                portProperties.flags |= 16384u;

                // The line settings are written before the timeouts, so a timeout failure still
                // leaves the new line settings in place.
                portMonitor.PMSetPortProperties(PortRef, portProperties);

                retStatus = portMonitor.PMSetPortTimeOuts(PortRef,
                                                                  RIntervalTimeout,
                                                                  RTotalTimeoutMultiplier,
                                                                  RTotalTimeoutConstant,
                                                                  WTotalTimeoutMultiplier,
                                                                  WTotalTimeoutConstant);
                if (retStatus.errorCode == ErrorCode.Failure)
                {
                    retStatus.errorCode = ErrorCode.Timeout;
                    return retStatus;
                }
            }
            else if (portType == CheckCommon.PortType.NET)
            {
                uint lanTimeout;
                // The socket read timeout has a floor of 100 ms. For example, the default
                // StatusBackInterval of 5 gives 100, while 250 gives 250; the write timeout is
                // WTotalTimeoutConstant unchanged.
                if (RTotalTimeoutConstant < 100)
                {
                    lanTimeout = 100;
                }
                else
                {
                    lanTimeout = RTotalTimeoutConstant;
                }
                retStatus = portMonitor.PMSetSocketTO(PortRef, WTotalTimeoutConstant, lanTimeout);
                if (retStatus.errorCode != ErrorCode.Success)
                {
                    return retStatus;
                }

            }

            // Port types outside LPT, USB, COM and NET fall through with the ErrorInfo as it was
            // constructed.
            return retStatus;
        }//end SetPortTimeOuts

        //******************************************************************************
        //
        //  NAME         : SetPortOther
        //
        //  MEANING      : - Set other port condition
        //
        //               : (It is used when PosOpen)
        //
        //  STRUCTURE    : CPOSPR_ERROR SetPortTimeOuts()    : When Process completed Nomally : CPOSPR_SUCCESS
        //                                                    When an error happens          : In principal, Error value
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected ErrorInfo SetPortOther()
        {
            ErrorInfo retStatus = new ErrorInfo();
            // Passes the write buffer size and the clear-on-error flag to the port and returns the
            // port's result either way.
            retStatus = portMonitor.PMSetPortOther(PortRef, WriteBufferSize, SendBufferClearAtError);
            if (retStatus.errorCode != ErrorCode.Success)
            {
                return retStatus;
            }

            return retStatus;
        }//end SetPortOther


        //******************************************************************************
        //
        //  NAME         : ReadConfigurationProperties
        //
        //  MEANING      : Data
        //
        //  DATE         : 2011.07
        //
        //******************************************************************************
        protected virtual void ReadConfigurationProperties()
        {
            // Overrides defaults from configuration: a key that is missing, empty or not parseable
            // keeps the current value. The port type is determined only after "Port" is read, so
            // the COM or NET keys are read for the configured port.
            CheckCommon.PortType portType;
            string readStr = string.Empty;
            uint readUint = 0;
            ushort readUshort = 0;
            string version = string.Empty;
            String[] verStr = null;

            // 	DeviceName
            readStr = GetConfigurationProperty("DeviceName");
            if (!string.IsNullOrEmpty(readStr))
            {
                Properties.DeviceName = readStr;
            }
            // PhysicalDeviceID
            readStr = GetConfigurationProperty("PhysicalDeviceID");
            if (!string.IsNullOrEmpty(readStr))
            {
                PhysicalDeviceID = readStr;
            }
            // Port
            readStr = GetConfigurationProperty("Port");
            if (!string.IsNullOrEmpty(readStr))
            {
                PortName = readStr;
            }
            // 	WriteTimeout
            readStr = GetConfigurationProperty("WriteTimeout");
            // uint.TryParse rejects negative or non-numeric text, so for example "-1" or "abc"
            // leaves the previous timeout in place.
            if (uint.TryParse(readStr, out readUint))
            {
                PortWriteTimeout = readUint;
            }
            // WriteBuffer
            readStr = GetConfigurationProperty("WriteBuffer");
            if (uint.TryParse(readStr, out readUint))
            {
                WriteBufferSize = readUint;
            }
            // 	StatusBackInterval
            readStr = GetConfigurationProperty("StatusBackInterval");
            if (uint.TryParse(readStr, out readUint))
            {
                StatusBackInterval = readUint;
            }
            // 	SkipVendorCheck
            readStr = GetConfigurationProperty("SkipVendorCheck");
            // Only the exact text "1" enables the vendor check skip. Any other non-empty text
            // disables it, and a missing key leaves it unchanged.
            if (!string.IsNullOrEmpty(readStr))
            {
                if (readStr.CompareTo("1") == 0)
                {
                    SkipVendorCheck = true;
                }
                else
                {
                    SkipVendorCheck = false;
                }
            }
            portType = checkCommon.PortCheck(PortName);
            // 	COM :BaudRate
            if (portType == CheckCommon.PortType.COM)
            {
                // The serial keys are read only for COM ports, so on other port types they are
                // ignored even when present.
                readStr = GetConfigurationProperty("BaudRate");
                if (uint.TryParse(readStr, out readUint))
                {
                    PortBaudRate = readUint;
                }

                // 	COM :Parity
                readStr = GetConfigurationProperty("Parity");
                if (uint.TryParse(readStr, out readUint))
                {
                    PortParity = readUint;
                }

                // 	COM :HandShake
                readStr = GetConfigurationProperty("HandShake");
                if (uint.TryParse(readStr, out readUint))
                {
                    PortHandShake = readUint;
                }
                // The bit length is always set back to 8 data bits for COM, whatever it held
                // before.
                PortBitLength = (uint)ConstManager.BitLength.DataBit8;

            }// 	NET :IPAddr
            else if (portType == CheckCommon.PortType.NET)
            {
                // The network keys are read only when PortName classifies as NET.
                readStr = GetConfigurationProperty("IP_Addr");
                if (!string.IsNullOrEmpty(readStr))
                {
                    IPAddr = readStr;
                }
                // 	NET :PortNo
                readStr = GetConfigurationProperty("PortNo");
                // The port number must parse as a ushort, so a value such as 70000 fails and the
                // previous number stays.
                if (ushort.TryParse(readStr, out readUshort))
                {
                    PortNo = readUshort;
                }
                // 	NET :PingCheck
                readStr = GetConfigurationProperty("PingCheck");
                if (!string.IsNullOrEmpty(readStr))
                {
                    // The same rule as SkipVendorCheck: "1" means true, any other non-empty text
                    // means false.
                    if (readStr.CompareTo("1") == 0)
                    {
                        PingCheck = true;
                    }
                    else
                    {
                        PingCheck = false;
                    }
                }
            }

            #region File Version
            // The file version is read from the file of the executing assembly, not from the
            // runtime type of this object.
            FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            version = verInfo.FileVersion;
            int index = this.Properties.ServiceObjectDescription.Length;
            int lastIndex = this.Properties.ServiceObjectDescription.LastIndexOf("ver ");
            this.Properties.ServiceObjectDescription = this.Properties.ServiceObjectDescription.Substring(0, index - (index - lastIndex) + 4) + version;
            verStr = version.Split('.');
            // The file version must have at least four numeric dot-separated parts; otherwise
            // int.Parse or the array index throws, and the exception leaves Open.
            this.Properties.ServiceObjectVersion = new Version(int.Parse(verStr[0]), int.Parse(verStr[1]), int.Parse(verStr[2]), int.Parse(verStr[3]));
            #endregion
        }//end ReadConfigurationProperties
        #endregion Protected method

        #region Common
        /// <summary>
        /// Fires a Posevent. Throws PosControlException ErrorCode.Closed if the 
        /// PosControl is closed and ErrorCode.Illegal if another event is being fired.
        /// ThreadInterruptedException are ignored.
        /// </summary>
        /// <param name="posEvent">PosEvent to be fires. </param>
        protected override void PreFireEvent(StatusUpdateEventArgs posEvent)
        {
            // Looks the status name up with the dictionary indexer, so a code missing from
            // StatusNameList throws here before the base method runs.
            eventLog.Logput(TraceLogLevel.DBG, NameOfWindowsDll, ClassName, "StatusUpdateEvent", StatusNameList[posEvent.Status] + "(" + posEvent.Status.ToString() + ")");
            base.PreFireEvent(posEvent);
        }
        #endregion Common

        #region Log
        /// <summary>
        /// Executing eventLog.Logput.
        /// </summary>
        protected void Logput(TraceLogLevel loglevel, string dllName, string className, string methodName, string msg)
        {
            // Writes nothing when logging is off or the message level is below the configured
            // level. For example, with the configured level above DBG, a DBG message is dropped.
            if (eventLog.TraceLogLevel != TraceLogLevel.OFF)
            {
                if (eventLog.TraceLogLevel <= loglevel)
                {
                    StackTrace stackTrace = new StackTrace();
                    // Frame 0 is Logput and frame 1 is the property accessor that called it, so
                    // frame 2 is the code that read the property.
                    StackFrame stackFrame = stackTrace.GetFrame(2);
                    MethodBase methodBase = stackFrame.GetMethod();
                    // The entry is written only when that caller lies outside this module and
                    // outside the two SDK assemblies, or when the configured level is INF.
                    // Internal reads, such as Close reading Claimed, therefore stay out of the
                    // log.
                    if ((MyModuleName != methodBase.ReflectedType.Module.Name)
                    && ((SdkPointOfServiceDllName != methodBase.ReflectedType.Module.Name)
                    && ((SdkControlBaseDllName != methodBase.ReflectedType.Module.Name)))
                    || (eventLog.TraceLogLevel == TraceLogLevel.INF))
                    {
                        eventLog.Logput(loglevel, dllName, className, methodName, msg);
                    }
                }
            }
        }
        #endregion Log
        #region ///// Implementation of IDisposable /////

        /// <summary>
        /// A class is discharged.
        /// </summary>
        /// <param name="disposing">
        /// true: Discharge as for all managed resources and unmanaged resources that it is not.
        /// false: Discharge only unmanaged resources. 
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Adds nothing to disposal: both disposing and finalizer cleanup go through the base
            // class, and the port is closed only through Close.
            base.Dispose(disposing);
        }
        #endregion
    }// end CashDrawerCommon
}
