/*
 * Abstract base of the printer service objects on the POS for .NET PosPrinterBase: it holds the
 * port, profile and print-state fields, fills them with defaults in the constructor and sets up
 * trace logging from the configuration. Claim opens and checks a network port and starts its
 * status thread, while Close disables, releases and closes the port in that order. Print data goes
 * from DoValidateData through ParseEscapeSequences, which copies plain text and hands each ESC|
 * sequence to GetPrinterCommand; that builder and the other virtual ones fail with Illegal here
 * and are overridden by the model families. BitmapCommand turns images into raster commands for
 * normal, rotated, stored and page-mode output, and GetPageModePrintCommand wraps page-mode
 * operations in a page header and trailer. Logos and rotation reach the builders through the
 * PrinterStateInfo that CurrentStateInfo builds from these fields, and QR sizes through
 * QRCodeWidthList, read by index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using PriraVex;

namespace DALRATIX
{
    /// <summary>
    /// POSPrinterCommon: fields, constructor, the common methods and the printer command
    /// builders the other parts call. Each model family overrides the builders it supports.
    /// </summary>
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {
        #region Fields

        /// <summary>Dll Name, as the trace lines give it.</summary>
        protected const string AssemblyName = ConstManager.DllName;
        /// <summary>Microsoft.PointOfService.dll Name</summary>
        protected const string SdkPointOfServiceDllName = "Microsoft.PointOfService.dll";
        /// <summary>Microsoft.PointOfService.ControlBase.dll Name</summary>
        protected const string SdkControlBaseDllName = "Microsoft.PointOfService.ControlBase.dll";

        // Regist Profile
        protected uint StatusBackInterval;                  // Interval (ms) to Check Status
        /// <summary>
        /// Set to 2000 in the constructor and copied into WTotalTimeoutConstant, which Claim hands
        /// to CheckIsDeviceConnected as its wait.
        /// </summary>
        protected uint PortWriteTimeout;                    // Writing timeout (ms) value
        /// <summary>
        /// 3 * 1024 in the constructor, so 3072 bytes by default.
        /// </summary>
        protected uint WriteBufferSize;                     // Write-Buffer size
        protected uint PortBaudRate;                        // COM Port BaudRate value
        protected uint PortParity;                          // COM Port Parity value
        protected uint PortHandShake;                       // COM Port Handshake value
        protected uint PortBitLength;                       // COM Port BitLength value
        protected string PortName;                          // Port Name
        protected ConstManager.AccessMode AccessMode;       // Access Mode
        protected string IPAddr;                            // LAN:IP -adress
        protected UInt16 PortNo;                            // LAN:Port No.
        /// <summary>
        /// True makes Claim check a network printer with PMNetIcmPing; false, the default, uses
        /// PMNetSnmPing.
        /// </summary>
        protected bool PingCheck;                           // LAN:Ping/SNMP
        /// <summary>
        /// Passed to CheckIsDeviceConnected once a network port has opened in Claim.
        /// </summary>
        protected bool SkipVendorCheck;                     // Skip vendor check.
        protected bool SendBufferClearAtError;              // Sending buffer is cleared at an error.
        protected bool CheckResponse;                       // Waits for the printer's answer after each print.

        // manage data
        protected PortInfo PortRef;                         // Class having information on a port
        protected uint RIntervalTimeout;                    // Interval (ms) of Read Timeout
        protected uint RTotalTimeoutMultiplier;             // Multiplication of Read Timeout
        protected uint RTotalTimeoutConstant;               // Constant (ms) of Read Timeout
        protected uint WTotalTimeoutMultiplier;             // Multiplication of Write Timeout
        protected uint WTotalTimeoutConstant;               // Constant (ms) of Write Timeout
        protected string checkHealthText;                   // CheckHealth string
        protected string PhysicalDeviceID;                  // Gets the physical device name.
        protected object PortReadWrite;                     // Lock of port reads and writes
        protected PowerState InnerPowerState;               // Power state the status thread reported last
        /// <summary>
        /// Starts as Encoding.Default.CodePage; GetPageModePrintNormalCommand encodes strings with
        /// it, and a code page .NET cannot provide makes that call fail with Illegal.
        /// </summary>
        protected int EncodingCodePage;                     // Code page of the print data (CharacterSet)

        // Printer model data (set by each model)
        protected int PaperModel;                           // Paper width model (configuration PaperModel)
        protected int Columns;                              // Print columns (configuration Column)
        protected int NumberOfFontSupported;                // Number of fonts
        protected int PrinterModel;                         // International character set (ESC R n)
        /// <summary>Dots per inch (Dots), twips, 1/1000 inch and 1/100 mm, in MapMode order.</summary>
        protected uint[] MapModeTable = { ConstManager.DOTS, ConstManager.TWIPS, ConstManager.ENGLISH, ConstManager.METRIC };
        /// <summary>Code page to ESC t n.</summary>
        protected Dictionary<uint, byte> CodePages = new Dictionary<uint, byte>()
        {
            { 437, 0 }, { 932, 1 }, { 850, 2 }, { 860, 3 }, { 863, 4 }, { 865, 5 }, { 1252, 16 }, { 866, 17 },
            { 852, 18 }, { 858, 19 }, { 874, 21 }, { 857, 29 }, { 864, 37 }, { 998, 254 }, { 999, 255 }
        };

        // Print state
        protected PrintRotation RotateText;                 // Rotation the last RotatePrint set
        protected bool RotatePrinted;                       // Rotation changed since the last print
        protected bool IsPageModePrint;                     // Between PageModePrint(PageMode) and Normal/Cancel
        /// <summary>
        /// CurrentStateInfo puts this logo into each PrinterStateInfo; ESC|tL is expanded from the
        /// logo held by the state a parse is given, not from this field.
        /// </summary>
        protected byte[] TopLogo;                           // SetLogo(Top) in the code page
        protected uint TopLogoSize;
        protected byte[] BottomLogo;                        // SetLogo(Bottom) in the code page
        protected uint BottomLogoSize;
        /// <summary>
        /// StoreSetBitmap removes an entry before it adds one, so each number from 1 to 20 has at
        /// most one entry; FindSetBitmap returns the first match or null.
        /// </summary>
        protected List<BitmapObject> SetBitmapList;         // SetBitmap numbers 1 to 20
        /// <summary>
        /// GetPageModePrintCommand reads entries by position, starting at the caller's
        /// qrcodeWidthListRemoveCnt and moving that counter on by one for each matching barcode, so
        /// the entries must be in the order of those operations.
        /// </summary>
        protected List<string> QRCodeWidthList;             // "width,height,moduleWidth" of each QR code to print
        /// <summary>
        /// Static, so one lock is shared by every instance in the process.
        /// </summary>
        protected static Mutex QRCodeWidthListLock;         // Lock of QRCodeWidthList
        protected bool CancelOnError;                       // An asynchronous print failed: clear the output at Retry
        /// <summary>
        /// ClearOutput sets it only while State is Busy or Error.
        /// </summary>
        protected bool ClearOutputFlg;                      // ClearOutput during an asynchronous print
        protected bool ClearOutputStoppedFlg;               // Output stopped by ClearOutput

        // Class Handle
        protected CheckCommon checkCommon;                  // Thermal printer System specifications check class
        /// <summary>
        /// Claim pings, opens and configures the network port through it and starts the status
        /// thread; Close closes the port and unregisters its channel.
        /// </summary>
        protected PortMonitor portMonitor;                  // portClass
        protected EventTraceLog eventLog;                   // eventLog
        /// <summary>
        /// Stays null until Claim of a network printer passes CheckIsDeviceConnected; its power,
        /// printer status and autocutter events then feed the SetDeviceStatus and
        /// SetAutoCutterError handlers.
        /// </summary>
        protected ThermalStatusObjectASBCommand myStatus;   // My pullin status
        /// <summary>
        /// Keys are the numeric status codes and the PowerState values added in the constructor.
        /// </summary>
        protected Dictionary<int, string> StatusNameList;   // StatusUpdate names (DEBUG)
        /// <summary>
        /// Taken from the runtime type, so a derived model class reports its own module.
        /// </summary>
        protected string MyModuleName;                      // Module name of the service object

        #endregion

        #region Constructor

        /// <summary>
        /// Gives every field a default before any port work, sets up trace logging from the
        /// configuration and leaves State Closed; a PosControlException is rethrown as it is, and
        /// any other exception is logged and becomes Illegal.
        /// </summary>
        public POSPrinterCommon()
        {
            try
            {
                StatusBackInterval = ConstManager.StatusTimeInterval;
                // 2 * 1000 = 2000 ms; it also becomes the write timeout constant further down.
                PortWriteTimeout = 2 * 1000;
                WriteBufferSize = 3 * 1024;

                // Serial and LAN defaults: 19200 baud, parity 0, DTR/DSR handshake, 8 data bits,
                // shared access, no IP address, port 0, SNMP check (PingCheck false), no vendor
                // check skip and waiting for the printer's answer.
                PortBaudRate = ConstManager.CBR19200;
                PortParity = 0;
                PortHandShake = (uint)ConstManager.HandShake.DtrDsr;
                PortBitLength = 8;
                PortName = string.Empty;
                AccessMode = ConstManager.AccessMode.AMShared;
                IPAddr = string.Empty;
                PortNo = 0;
                PingCheck = false;
                SkipVendorCheck = false;
                SendBufferClearAtError = false;
                CheckResponse = true;

                // Claim fills it with the address, port number and check kind on each network
                // attempt.
                PortRef = new PortInfo();

                RIntervalTimeout = uint.MaxValue;
                RTotalTimeoutMultiplier = 0;
                RTotalTimeoutConstant = 0;
                WTotalTimeoutMultiplier = uint.MaxValue;
                // Copied from PortWriteTimeout, so it must come after that field is set; with the
                // values above, 2000 ms.
                WTotalTimeoutConstant = PortWriteTimeout;

                checkHealthText = string.Empty;
                PhysicalDeviceID = string.Empty;
                PortReadWrite = new object();
                InnerPowerState = PowerState.Unknown;
                // The system's ANSI code page until a character set is chosen.
                EncodingCodePage = System.Text.Encoding.Default.CodePage;

                RotateText = PrintRotation.Normal;
                RotatePrinted = false;
                IsPageModePrint = false;
                TopLogo = null;
                BottomLogo = null;
                // Empty lists rather than null, so Find, RemoveAll and indexing work before any
                // SetBitmap or QR code.
                SetBitmapList = new List<BitmapObject>();
                QRCodeWidthList = new List<string>();

                checkCommon = new CheckCommon();
                eventLog = new PriraVex.EventTraceLog();
                // Only a successful Claim of a network printer creates the status object.
                myStatus = null;

                // Defaults when a setting is missing: logging off, size 0 and no file path.
                PriraVex.TraceLogLevel logLevel = PriraVex.TraceLogLevel.OFF;
                int logSize = 0;
                string logFilePath = string.Empty;
                string readVal = string.Empty;
                int intValue = 0;
                readVal = GetConfigurationProperty(ConstManager.ConfigLogFilePath);
                if (!string.IsNullOrEmpty(readVal))
                {
                    logFilePath = readVal;
                }
                // A level that is not a number keeps OFF; any number is cast to the enum without a
                // range check.
                readVal = GetConfigurationProperty(ConstManager.ConfigLogLevel);
                if (!string.IsNullOrEmpty(readVal))
                {
                    if (int.TryParse(readVal, out intValue))
                    {
                        logLevel = (PriraVex.TraceLogLevel)intValue;
                    }
                }
                // No empty check is needed here: TryParse fails on null or empty text, which
                // leaves the size at 0.
                readVal = GetConfigurationProperty(ConstManager.ConfigLogSize);
                if (int.TryParse(readVal, out intValue))
                {
                    logSize = intValue;
                }
                // Logging runs only with both a path and a level other than OFF; otherwise Init
                // gets OFF and size 0, so a configured size alone does nothing. Example: a path,
                // level "2" and size "x" give Init(path, level 2, 0).
                if (string.IsNullOrEmpty(logFilePath) || (logLevel == TraceLogLevel.OFF))
                {
                    eventLog.Init(logFilePath, PriraVex.TraceLogLevel.OFF, 0);
                }
                else
                {
                    eventLog.Init(logFilePath, logLevel, logSize);
                }

                // Dictionary.Add throws on a repeated key, so the numeric codes and the PowerState
                // values must all differ; a clash would make the constructor fail with Illegal.
                StatusNameList = new Dictionary<int, string>();
                StatusNameList.Add(11, "StatusCoverOpen");
                StatusNameList.Add(12, "StatusCoverOK");
                StatusNameList.Add(24, "StatusReceiptEmpty");
                StatusNameList.Add(25, "StatusReceiptNearEmpty");
                StatusNameList.Add(26, "StatusReceiptPaperOK");
                StatusNameList.Add(1001, "StatusIdle");
                StatusNameList.Add((int)PowerState.Online, "StatusPowerOnline");
                StatusNameList.Add((int)PowerState.Off, "StatusPowerOff");
                StatusNameList.Add((int)PowerState.Offline, "StatusPowerOffline");
                StatusNameList.Add((int)PowerState.OffOffline, "StatusPowerOffOffline");

                MyModuleName = this.GetType().Module.Name;

                Properties.State = ControlState.Closed;
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, AssemblyName, ClassName, ClassName, ex.Message);
                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, AssemblyName, ClassName, ClassName, ex.Message);
                // The message of a non-POS exception is only logged; the caller sees Illegal with
                // an empty message.
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the health check of the given level once the device is claimed and enabled. Only
        /// External prints; Internal and Interactive throw Illegal.
        /// </summary>
        public override string CheckHealth(HealthCheckLevel checkLevel)
        {
            try
            {
                eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "CheckHealth", "checkLevel:" + Enum.GetName(typeof(HealthCheckLevel), checkLevel));

                // Requires the device claimed and enabled; VerifyState throws otherwise, and the
                // catch below logs that error and rethrows it.
                VerifyState(true, true);

                // Each level calls its own Do method and the returned text is kept in
                // checkHealthText and returned. In this class DoCheckHealthExternal throws
                // Illegal, so External works only where a model overrides it.
                if (checkLevel == HealthCheckLevel.Internal)
                {
                    checkHealthText = DoCheckHealthInternal();
                }
                else if (checkLevel == HealthCheckLevel.External)
                {
                    checkHealthText = DoCheckHealthExternal();
                }
                else if (checkLevel == HealthCheckLevel.Interactive)
                {
                    checkHealthText = DoCheckHealthInteractive();
                }
                else
                {
                    // A level value outside the three defined ones, such as a cast integer, ends
                    // here.
                    throw new PosControlException(String.Empty, ErrorCode.Illegal);
                }
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, AssemblyName, ClassName, "CheckHealth", ex.Message);
                eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "CheckHealth", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                    + "(" + (int)ex.ErrorCode + ")" + ",Extended:" + ex.ErrorCodeExtended.ToString());
                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, AssemblyName, ClassName, "CheckHealth", ex.Message);
                eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "CheckHealth", "ErrorCode:Illegal(106),Extended:0");
                // Any non-POS exception is reported as Illegal with an empty message.
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
            // Reached only when nothing was thrown, so the success line and the return always go
            // together.
            eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "CheckHealth", "ErrorCode:Success(0),Extended:0");
            return checkHealthText;
        }

        /// <summary>
        /// Claims the device. A network printer is pinged and its socket opened here, and its
        /// status thread set up; other ports are opened when the device is enabled.
        /// </summary>
        public override void Claim(int timeout)
        {
            // A non-network port never touches retStatus, so the claim then succeeds with this
            // untouched value.
            ErrorInfo retStatus = new ErrorInfo();
            // Decides whether a loop that runs out of time ends as Timeout; a failed ping clears
            // it so the LAN error is kept instead.
            bool timeoutFlag = true;
            bool claimedFlag = false;
            Stopwatch watch = new Stopwatch();
            long ticks = 0;
            CheckCommon.PortType portType;
            bool pingRet = false;

            eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "Claim", "timeout:" + timeout.ToString());

            watch.Start();
            // The base claim comes first; if it throws, no port has been opened yet.
            base.Claim(timeout);
            // Example: timeout 1000 with base.Claim taking 30 ms leaves 1000 - 60 = 940 ms for the
            // loop; timeout 50 with the same 30 ms gives -10, so the loop still runs once.
            ticks = watch.ElapsedMilliseconds;
            // The budget left for the port loop is the caller's timeout minus twice the time
            // base.Claim took.
            ticks = timeout - (ticks * 2);
            watch.Reset();

            watch.Start();
            // The port kind is worked out once from PortName; only NET takes the open steps inside
            // the loop.
            portType = checkCommon.PortCheck(PortName);
            // A timeout of zero, or one already used up by base.Claim, still gets one pass.
            do
            {
                // Each pass starts as claimed; only a failed network attempt clears it.
                claimedFlag = true;

                // Only a network port is opened during Claim.
                if (base.DeviceEnabled == false && portType == CheckCommon.PortType.NET)
                {
                    PortRef.IPAddr = IPAddr;
                    PortRef.PortNo = PortNo;
                    PortRef.PingCheck = PingCheck;
                    timeoutFlag = true;
                    if (PortRef.PingCheck == true)
                    {
                        pingRet = portMonitor.PMNetIcmPing(PortRef.IPAddr);
                    }
                    else
                    {
                        pingRet = portMonitor.PMNetSnmPing(PortRef.IPAddr);
                    }
                    // Outcomes, traced: if the ping fails on the last pass the result is Extended
                    // with LANFunctionDisable, turned into Illegal below; if the ping works but
                    // the open keeps failing, timeoutFlag stays true and the claim ends as Timeout
                    // with no extended code.
                    if (pingRet)
                    {
                        // A 100 ms pause after a successful ping before the port is opened.
                        Thread.Sleep(100);

                        // PMOpenPort fills PortRef for the port; a failed open leaves its error in
                        // retStatus and the pass is retried.
                        retStatus = portMonitor.PMOpenPort(PortName, AccessMode, PortRef, PhysicalDeviceID);
                        if (retStatus.errorCode == ErrorCode.Success)
                        {
                            retStatus = SetPortTimeOuts();
                            if (retStatus.errorCode != ErrorCode.Success)
                            {
                                portMonitor.PMClosePort(PortRef);
                            }
                            retStatus = SetPortOther();
                            if (retStatus.errorCode != ErrorCode.Success)
                            {
                                portMonitor.PMClosePort(PortRef);
                            }
                        }
                    }
                    else
                    {
                        retStatus.errorCode = ErrorCode.Extended;
                        retStatus.errorExtendedCode = (int)ExceptionErrorExtended.LANFunctionDisable;
                        timeoutFlag = false;
                        // After a failed ping the pass waits 200 ms here and 100 ms more at the
                        // end of the loop before the next try.
                        Thread.Sleep(200);
                    }
                    if (retStatus.errorCode != ErrorCode.Success)
                    {
                        claimedFlag = false;
                    }
                }

                // A non-network port, or a network port that opened, ends the loop on the first
                // pass that succeeds.
                if (claimedFlag)
                {
                    timeoutFlag = false;
                    break;
                }

                Thread.Sleep(100);
            } while (((timeout == ConstManager.Forever) || ((ticks - watch.ElapsedMilliseconds) > 0)));
            // Only a loop that ran out with timeoutFlag still set becomes Timeout; the codes of
            // its last pass are replaced.
            if (timeoutFlag)
            {
                retStatus.errorCode = ErrorCode.Timeout;
                retStatus.errorExtendedCode = ErrorCodeExtended.None;
            }
            // The status thread is set up only after a successful network open, and only if the
            // printer answers CheckIsDeviceConnected first.
            if (retStatus.errorCode == ErrorCode.Success && base.DeviceEnabled == false && portType == CheckCommon.PortType.NET)
            {
                // The printer must answer before its status thread is started.
                retStatus = checkCommon.CheckIsDeviceConnected(portMonitor, PortRef, SkipVendorCheck, WTotalTimeoutConstant);
                if (retStatus.errorCode == ErrorCode.Success)
                {
                    // The handlers are attached before PMSetStatusObject starts the thread, so its
                    // first reports already reach them.
                    myStatus = new ThermalStatusObjectASBCommand();
                    myStatus.PowerStateEvent += new StatusObject.SetDeviceStatusPowerStateEventHandler(SetDeviceStatusPowerState);
                    myStatus.PrinterStatusEvent += new StatusObject.SetDeviceStatusPrinterStatusEventHandler(SetDeviceStatusPrinterStatus);
                    myStatus.AutoCutterErrorEvent += new StatusObject.SetAutoCutterErrorEventHandler(SetAutoCutterError);
                    // SetStatisticsInfo is attached to portMonitor itself, not to the status
                    // object.
                    portMonitor.SetStatisticsInfoEvent += new PortMonitor.SetStatisticsInfoEventHandler(SetStatisticsInfo);
                    myStatus.StatusCmd = new byte[] { 0x10, 0x04, 0x01 };
                    myStatus.StatusCmdSize = 3;
                    // Status polling stays paused until the device is enabled.
                    portMonitor.SituateStatusThreadNet = false;
                    // StatusBackInterval gives the polling interval in ms.
                    portMonitor.PMSetStatusObject(PortRef, myStatus, (int)StatusBackInterval);
                    // Waits up to 1500 ms for the thread to signal it is ready; the result of the
                    // wait is not checked, so Claim goes on either way.
                    portMonitor.StatusThreadReady.WaitOne(1500);
                }
            }
            // On any failure the port is closed, with errors from closing ignored, and the base
            // claim is undone, so a failed Claim leaves the device unclaimed.
            if (retStatus.errorCode != ErrorCode.Success)
            {
                try
                {
                    portMonitor.PMClosePort(PortRef);
                }
                catch
                {
                }
                // Claimed can be true here because base.Claim succeeded before the port work
                // failed.
                if (Claimed)
                {
                    base.Release();
                }

                // These four port and LAN failures are reported as Illegal while keeping their
                // extended code; other errors, such as Timeout, keep their own code.
                switch (retStatus.errorExtendedCode)
                {
                    case (int)ExceptionErrorExtended.PortNotSetPreferences:
                    case (int)ExceptionErrorExtended.OpenPortFailed:
                    case (int)ExceptionErrorExtended.LANFunctionDisable:
                    case (int)ExceptionErrorExtended.UnsupportedStatus:
                        retStatus.errorCode = ErrorCode.Illegal;
                        break;
                    default:
                        break;
                }
                eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "Claim", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), retStatus.errorCode)
                    + "(" + (int)retStatus.errorCode + "),Extended:" + retStatus.errorExtendedCode);
                throw new PosControlException(String.Empty, retStatus.errorCode, retStatus.errorExtendedCode);
            }
            eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "Claim", "ErrorCode:Success(0),Extended:0");
        }

        /// <summary>Disables, releases and closes the port, closes the device, then its channel to PortService.</summary>
        public override void Close()
        {
            eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "Close", "");
            // Disabling goes through the DeviceEnabled setter, so a failure there throws and Close
            // stops before the release and the port close.
            if (DeviceEnabled)
            {
                DeviceEnabled = false;
            }

            if (Claimed == true)
            {
                // The claim is released before the port is closed; for a network port the handle
                // and socket fields are then set to zero so a later Claim starts from empty
                // values.
                Release();
                portMonitor.PMClosePort(PortRef);
                if (checkCommon.PortCheck(PortName) == CheckCommon.PortType.NET)
                {
                    PortRef.PortHandleId = IntPtr.Zero;
                    PortRef.SocketId = IntPtr.Zero;
                }
            }

            // base.Close runs whether or not the device was claimed.
            base.Close();
            // The channel is named after the device, so the next Open can register it again.
            portMonitor.PMUnRegisterChannel();
            eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "Close", "ErrorCode:Success(0),Extended:0");
        }

        /// <summary>No DirectIO command is supported: it logs its arguments and fails with Illegal.</summary>
        public override DirectIOData DirectIO(int command, int data, object obj)
        {
            // obj is joined in as text, so null adds nothing to the log line; every call then ends
            // with Illegal whatever the command.
            eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "DirectIO", "command:" + command.ToString()
                + ",data:" + data.ToString() + ",obj:" + obj);

            eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "DirectIO", "ErrorCode:Illegal(" + (int)ErrorCode.Illegal + ")" + ",Extended:0");
            throw new PosControlException(String.Empty, ErrorCode.Illegal);
        }

        /// <summary>
        /// Drops the output not yet printed and tells the printer to clear its buffer. An
        /// asynchronous print in progress is stopped at its next error.
        /// </summary>
        public override void ClearOutput()
        {
            try
            {
                eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "ClearOutput", "");
                // The flag is raised only while output is in progress or stopped on an error, so
                // that asynchronous print sees it; when idle, clearing is enough.
                if (Properties.State == ControlState.Busy || Properties.State == ControlState.Error)
                {
                    ClearOutputFlg = true;
                }
                // The base clears its own queue first; OutputClear then runs only when the device
                // is enabled.
                base.ClearOutput();
                if (base.DeviceEnabled)
                {
                    OutputClear();
                }
            }
            catch (PosControlException ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, AssemblyName, ClassName, "ClearOutput", ex.Message);
                eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "ClearOutput", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode)
                    + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                throw ex;
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(TraceLogLevel.ERR, AssemblyName, ClassName, "ClearOutput", ex.Message);
                eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "ClearOutput", "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException(String.Empty, ErrorCode.Illegal);
            }
            eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "ClearOutput", "ErrorCode:Success(0),Extended:0");
        }

        /// <summary>Enabling opens a local port (DoDeviceEnabled); a failure is thrown.</summary>
        public override bool DeviceEnabled
        {
            get
            {
                return base.DeviceEnabled;
            }
            set
            {
                eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "DeviceEnabled", "Set:" + value.ToString());
                // Setting the current value does nothing beyond the log line; DoDeviceEnabled runs
                // only on a real change.
                if (value != base.DeviceEnabled)
                {
                    ErrorInfo errorInfo = DoDeviceEnabled(value);
                    if (errorInfo.errorCode != ErrorCode.Success)
                    {
                        eventLog.Logput(TraceLogLevel.RES, AssemblyName, ClassName, "DeviceEnabled", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), errorInfo.errorCode)
                            + "(" + (int)errorInfo.errorCode + "),Extended:" + errorInfo.errorExtendedCode);
                        // The error and extended codes from DoDeviceEnabled are passed on
                        // unchanged.
                        throw new PosControlException(String.Empty, errorInfo.errorCode, errorInfo.errorExtendedCode);
                    }
                }
            }
        }

        /// <summary>A property this printer does not let the application change.</summary>
        protected void InvalidProperties()
        {
            // An empty message and no extended code, as with the other Illegal throws here.
            throw new PosControlException("", ErrorCode.Illegal);
        }

        /// <summary>True when the character set is in CharacterSetList.</summary>
        protected bool CheckCharacterSet(int characterSet)
        {
            // Array.IndexOf throws ArgumentNullException on a null array, so CharacterSetList must
            // be set before this check is used.
            return Array.IndexOf(Properties.CharacterSetList, characterSet) >= 0;
        }

        /// <summary>The character set used when the configuration names none this printer has: the system code page (255).</summary>
        protected int DefaultCharacterSet()
        {
            return 255;
        }

        /// <summary>The bitmap SetBitmap stored under this number, or null.</summary>
        protected BitmapObject FindSetBitmap(uint bitmapNumber)
        {
            // List.Find gives null when no entry has this number.
            return SetBitmapList.Find(b => b.DataID == bitmapNumber);
        }

        #endregion

        #region Print commands

        /// <summary>
        /// Turns print data into printer commands: text is copied, CR dropped, and each escape
        /// sequence (ESC|...) goes to GetPrinterCommand under its ConstManager.ESCxx ID. With
        /// checkForSupport an unsupported sequence is an error; otherwise it is left out.
        /// </summary>
        protected ErrorInfo DoValidateData(PrinterStation station, byte[] data, ref byte[] prnCmd, ref uint prnCmdSize,
            bool checkForSupport, uint length, PrinterStateInfo printerStateInfo, bool pageMode,
            GetQRCodeWidth getQRCodeWidth, ref uint qrcodeWidthListRemoveCnt)
        {
            // A bad station returns CheckStation's error; null data with a good station becomes
            // Illegal.
            ErrorInfo errorInfo = CheckStation(station);
            if (errorInfo.errorCode != ErrorCode.Success || data == null)
            {
                if (errorInfo.errorCode == ErrorCode.Success)
                {
                    errorInfo.errorCode = ErrorCode.Illegal;
                }
                return errorInfo;
            }
            // The prefix from BeginOutputString is added only when real output is built from at
            // least one byte; a support check or empty data adds none.
            if (!checkForSupport && 0 < length)
            {
                errorInfo = BeginOutputString(ref prnCmd, ref prnCmdSize, printerStateInfo);
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    return errorInfo;
                }
            }
            // logos is true only on this outer call, so ESC|tL and ESC|bL are expanded one level
            // deep.
            return ParseEscapeSequences(station, data, length, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode,
                getQRCodeWidth, ref qrcodeWidthListRemoveCnt, true);
        }

        /// <summary>
        /// Scans data up to length, copying plain bytes in runs and handing each ESC| sequence to
        /// GetPrinterCommand; textStart marks the first byte not yet copied. Example: "AB", ESC,
        /// "|2uC", CR, "x" copies AB, sends key uC with param1 2, drops the CR and copies x.
        /// </summary>
        private ErrorInfo ParseEscapeSequences(PrinterStation station, byte[] data, uint length, ref byte[] prnCmd, ref uint prnCmdSize,
            bool checkForSupport, PrinterStateInfo printerStateInfo, bool pageMode,
            GetQRCodeWidth getQRCodeWidth, ref uint qrcodeWidthListRemoveCnt, bool logos)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            uint textStart = 0;
            uint i = 0;

            // A length past the end of data is cut to data.Length, so every index stays in range.
            if (length > data.Length)
            {
                length = (uint)data.Length;
            }
            while (i < length)
            {
                // Only ESC and CR stop the scan; all other bytes wait to be copied in one run.
                if (data[i] != 0x1B && data[i] != 0x0D)
                {
                    i++;
                    continue;
                }
                // Text before the control byte goes out as it is.
                ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, data, textStart, i - textStart);
                // A CR, an ESC in the last byte, or an ESC not followed by '|' is handled on its
                // own.
                if (data[i] == 0x0D || i + 1 >= length || data[i + 1] != '|')
                {
                    // CR is dropped; an ESC that starts no sequence is passed on.
                    if (data[i] == 0x1B)
                    {
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, data, i, 1);
                    }
                    i++;
                    textStart = i;
                    continue;
                }

                // ESC | [!] [number] [lower case letters] Upper case letter
                uint j = i + 2;
                // off is 1 when '!' follows the bar and goes to GetPrinterCommand as param2;
                // number stays -1 when no digits follow, so each key can pick its own default.
                int off = 0;
                int number = -1;
                string key = string.Empty;
                if (j < length && data[j] == '!')
                {
                    off = 1;
                    j++;
                }
                while (j < length && '0' <= data[j] && data[j] <= '9')
                {
                    // The first digit replaces the -1. Example: "12" gives 1, then 1 * 10 + 2 =
                    // 12.
                    number = ((number < 0) ? 0 : number * 10) + (data[j] - '0');
                    j++;
                }
                // Lower-case letters and the closing upper-case letter form key, e.g. "uC" or
                // "rvC".
                while (j < length && 'a' <= data[j] && data[j] <= 'z')
                {
                    key += (char)data[j];
                    j++;
                }
                // Example: ESC|3x? stops at '?', which is not upper case; without checkForSupport
                // the bytes before '?' are dropped and '?' starts the next text run.
                if (j >= length || data[j] < 'A' || 'Z' < data[j])
                {
                    // Not a complete sequence.
                    errorInfo.errorCode = ErrorCode.Illegal;
                    if (checkForSupport)
                    {
                        return errorInfo;
                    }
                    i = j;
                    textStart = i;
                    errorInfo = new ErrorInfo();
                    continue;
                }
                key += (char)data[j];
                i = j + 1;
                textStart = i;

                // appCmd 0 means no ID matched the key. Defaults when no number is given: P and fP
                // 100, lF, uF, rF and uC 1, rC 2; other keys keep -1, which becomes 0 below.
                int appCmd = 0;
                int param1 = number;
                switch (key)
                {
                    case "P": appCmd = ConstManager.ESCNP; param1 = (number < 0) ? 100 : number; break;
                    case "fP": appCmd = ConstManager.ESCNfP; param1 = (number < 0) ? 100 : number; break;
                    case "sP": appCmd = ConstManager.ESCNsP; break;
                    case "sL": appCmd = ConstManager.ESCsL; break;
                    case "B": appCmd = ConstManager.ESCNB; break;
                    case "lF": appCmd = ConstManager.ESCNlF; param1 = (number < 0) ? 1 : number; break;
                    case "uF": appCmd = ConstManager.ESCNuF; param1 = (number < 0) ? 1 : number; break;
                    case "rF": appCmd = ConstManager.ESCNrF; param1 = (number < 0) ? 1 : number; break;
                    case "fT": appCmd = ConstManager.ESCNfT; break;
                    case "bC": appCmd = ConstManager.ESCbC; break;
                    case "uC": appCmd = ConstManager.ESCNuC; param1 = (number < 0) ? 1 : number; break;
                    case "iC": appCmd = ConstManager.ESCiC; break;
                    case "rC": appCmd = ConstManager.ESCNrC; param1 = (number < 0) ? 2 : number; break;
                    case "rvC": appCmd = ConstManager.ESCrvC; break;
                    case "sC": appCmd = ConstManager.ESCNsC; break;
                    // Only ESC|1C to ESC|4C map, to ESC1C plus number - 1; e.g. ESC|3C gives ESC1C
                    // + 2, while ESC|5C or ESC|C leave appCmd 0.
                    case "C":
                        if (1 <= number && number <= 4)
                        {
                            appCmd = ConstManager.ESC1C + (number - 1);
                        }
                        break;
                    case "hC": appCmd = ConstManager.ESCNhC; break;
                    case "vC": appCmd = ConstManager.ESCNvC; break;
                    case "tbC": appCmd = ConstManager.ESCtbC; break;
                    case "tpC": appCmd = ConstManager.ESCtpC; break;
                    case "cA": appCmd = ConstManager.ESCcA; break;
                    case "rA": appCmd = ConstManager.ESCrA; break;
                    case "lA": appCmd = ConstManager.ESClA; break;
                    case "N": appCmd = ConstManager.ESCNORMAL; break;
                    // The logo's own sequences are parsed with logos false, so a logo containing
                    // ESC|tL or ESC|bL is not expanded again and the recursion stops; a failure
                    // inside a logo only counts in a support check.
                    case "tL":
                    case "bL":
                        {
                            // The logo set by SetLogo, in the same way as the data around it.
                            byte[] logo = (key == "tL") ? printerStateInfo.TopLogo : printerStateInfo.BottomLogo;
                            if (logos && logo != null && 0 < logo.Length)
                            {
                                errorInfo = ParseEscapeSequences(station, logo, (uint)logo.Length, ref prnCmd, ref prnCmdSize, checkForSupport,
                                    printerStateInfo, pageMode, getQRCodeWidth, ref qrcodeWidthListRemoveCnt, false);
                                if (errorInfo.errorCode != ErrorCode.Success && checkForSupport)
                                {
                                    return errorInfo;
                                }
                            }
                            errorInfo = new ErrorInfo();
                            continue;
                        }
                    // ESC|#R takes the next # bytes as the barcode description, cut to the bytes
                    // left, e.g. ESC|10R with 6 bytes left uses 6; scanning resumes after them
                    // whatever CheckBarcodeData returns.
                    case "R":
                        {
                            // Barcode: the # bytes that follow are its description.
                            int n = (number < 0) ? 0 : number;
                            if (textStart + n > length)
                            {
                                n = (int)(length - textStart);
                            }
                            errorInfo = CheckBarcodeData(station, ref data, textStart, n, ref prnCmd, ref prnCmdSize, checkForSupport,
                                printerStateInfo, pageMode, getQRCodeWidth, ref qrcodeWidthListRemoveCnt);
                            i = textStart + (uint)n;
                            textStart = i;
                            if (errorInfo.errorCode != ErrorCode.Success && checkForSupport)
                            {
                                return errorInfo;
                            }
                            errorInfo = new ErrorInfo();
                            continue;
                        }
                }
                // A key with no ID, such as an unknown letter, is handled like an unsupported
                // command.
                if (appCmd == 0)
                {
                    errorInfo.errorCode = ErrorCode.Illegal;
                }
                else
                {
                    // Keys without a default pass 0 when no number was given.
                    if (param1 < 0)
                    {
                        param1 = 0;
                    }
                    errorInfo = GetPrinterCommand(appCmd, param1, off, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);
                }
                // In a support check the first failure is returned; when building output the
                // sequence is only logged and left out.
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    if (checkForSupport)
                    {
                        return errorInfo;
                    }
                    eventLog.Logput(TraceLogLevel.DBG, AssemblyName, ClassName, "DoValidateData", "Escape sequence left out:" + key);
                    errorInfo = new ErrorInfo();
                }
            }
            // Text after the last control byte is added at the end.
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, data, textStart, length - textStart);
            return errorInfo;
        }

        /// <summary>Paper cut: ESC|#P (GS V 0 full, GS V 1 partial) from the model's command table.</summary>
        protected ErrorInfo GetCutPaperCommand(int percentage, ref byte[] prnCmd, ref uint prnCmdSize)
        {
            byte[] cmd = null;
            uint cmdSize = 0;
            PrinterStateInfo state = CurrentStateInfo();
            // The cut is built in its own buffer from the current properties, outside page mode,
            // with percentage as the sequence's number; prnCmd is replaced only on success, so a
            // failure leaves the caller's buffer as it was.
            ErrorInfo errorInfo = GetPrinterCommand(ConstManager.ESCNP, percentage, 0, ref cmd, ref cmdSize, false, state, false);
            if (errorInfo.errorCode == ErrorCode.Success)
            {
                prnCmd = cmd;
                prnCmdSize = cmdSize;
            }
            return errorInfo;
        }

        /// <summary>The print state from the current properties.</summary>
        protected PrinterStateInfo CurrentStateInfo()
        {
            // RotateText and the two logos come from fields, everything else from Properties as
            // they are at the moment of the call.
            return new PrinterStateInfo(Properties.CharacterSet, Properties.MapCharacterSet, Properties.MapMode, Properties.PageModePrintArea,
                Properties.PageModePrintDirection, Properties.PageModeHorizontalPosition, Properties.PageModeVerticalPosition,
                Properties.RecLineChars, Properties.RecLineHeight, Properties.RecLineSpacing, RotateText, Properties.RotateSpecial,
                Properties.RecCurrentCartridge, TopLogo, BottomLogo);
        }

        /// <summary>Barcode command; the thermal family builds them.</summary>
        protected virtual ErrorInfo GetPrintBarCodeCommand(PrinterStation station, string data, BarCodeSymbology symbology,
            int height, int width, int alignment, BarCodeTextPosition textPosition,
            ref byte[] prnCmd, ref uint prnCmdSize, ref uint barcodeWidth, ref uint barcodeHeight, ref byte moduleWidth,
            bool checkForSupport, PrinterStateInfo printerStateInfo, bool pageMode)
        {
            // Always Illegal here, so page-mode barcodes fail unless a model overrides it.
            ErrorInfo ret = new ErrorInfo();
            ret.errorCode = ErrorCode.Illegal;
            return ret;
        }

        /// <summary>
        /// Raster image (GS v 0) of a bitmap: width -11 prints it as it is, any other width scales
        /// it to that many MapMode units; alignment -1/-2/-3 is left/center/right (ESC a), a
        /// distance is a left margin (GS L). Dark pixels print.
        /// </summary>
        protected ErrorInfo GetPrintBitmapCommand(PrinterStation station, Bitmap bitmap, int width, int alignment,
            ref byte[] prnCmd, ref uint prnCmdSize, PrinterStateInfo printerStateInfo)
        {
            // The printed width in dots is worked out by BitmapCommand but not handed back by this
            // method.
            uint dotsWidth = 0;
            return BitmapCommand(station, bitmap, width, alignment, ref prnCmd, ref prnCmdSize, printerStateInfo, ref dotsWidth, null);
        }

        /// <summary>The same raster image turned by 180 degrees, for RotatePrint Rotate180 with Bitmap.</summary>
        protected ErrorInfo GetPrintBitmapCommandRotate180(PrinterStation station, string fileName, Bitmap bitmap, int width, int alignment,
            ref byte[] prnCmd, ref uint prnCmdSize, PrinterStateInfo printerStateInfo, bool memoryBitmap)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            Bitmap source = bitmap;
            // A file bitmap is loaded by CreateBitmap; with memoryBitmap the given Bitmap is used.
            if (!memoryBitmap)
            {
                errorInfo = CreateBitmap(fileName, ref source);
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    return errorInfo;
                }
            }
            if (source == null)
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }
            // Only the copy is turned, so the caller's bitmap keeps its orientation; the copy is
            // disposed once the command is built.
            using (Bitmap turned = new Bitmap(source))
            {
                // Example: alignment -1 (left) becomes -3 (right) and the reverse; -2 and margin
                // distances stay as they are.
                turned.RotateFlip(RotateFlipType.Rotate180FlipNone);
                // Left and right swap when the paper comes out upside down.
                int turnedAlignment = (alignment == -1) ? -3 : (alignment == -3) ? -1 : alignment;
                uint dotsWidth = 0;
                return BitmapCommand(station, turned, width, turnedAlignment, ref prnCmd, ref prnCmdSize, printerStateInfo, ref dotsWidth, null);
            }
        }

        /// <summary>Builds the raster command; dotsWidth returns the printed width, raw (if given) the 1-bit rows padded to 4 bytes.</summary>
        private ErrorInfo BitmapCommand(PrinterStation station, Bitmap bitmap, int width, int alignment,
            ref byte[] prnCmd, ref uint prnCmdSize, PrinterStateInfo printerStateInfo, ref uint dotsWidth, BitmapObject raw)
        {
            ErrorInfo errorInfo = CheckStation(station);
            if (errorInfo.errorCode != ErrorCode.Success)
            {
                return errorInfo;
            }
            if (bitmap == null)
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }
            // The line width and a requested width are converted from the state's MapMode into
            // dots; -11 keeps the bitmap's own pixel width.
            int lineWidth = ConvertMode((int)printerStateInfo.MapMode, (int)MapMode.Dots, Properties.RecLineWidth);
            int w = (width == -11) ? bitmap.Width : ConvertMode((int)printerStateInfo.MapMode, (int)MapMode.Dots, width);
            if (w <= 0)
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }
            // A bitmap wider than the line fails with Extended and extended code 206 before any
            // pixel work.
            if (w > lineWidth)
            {
                // too big
                errorInfo.errorCode = ErrorCode.Extended;
                errorInfo.errorExtendedCode = 206;
                return errorInfo;
            }
            // The height keeps the aspect ratio, is computed in long so a large product cannot
            // overflow int, and is at least one row. Example: a 200 x 100 bitmap at width 300
            // gives 100 * 300 / 200 = 150 rows.
            int h = Math.Max(1, (int)((long)bitmap.Height * w / bitmap.Width));
            int margin = 0;
            byte align = 0;
            // -1, -2 and -3 go to ESC a as 0, 1 and 2; 0 or more is a left margin in MapMode units
            // that must fit with the image, e.g. margin 250 plus width 300 on a 512-dot line is
            // 550 and fails; any other negative value is Illegal.
            if (alignment == -2)
            {
                align = 1;
            }
            else if (alignment == -3)
            {
                align = 2;
            }
            else if (alignment >= 0)
            {
                margin = ConvertMode((int)printerStateInfo.MapMode, (int)MapMode.Dots, alignment);
                if (margin + w > lineWidth)
                {
                    errorInfo.errorCode = ErrorCode.Illegal;
                    return errorInfo;
                }
            }
            else if (alignment != -1)
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }

            // Printed rows are padded to whole bytes, the raw copy to whole 4-byte words. Example:
            // w 300 gives xBytes 38 and rawStride ((300 + 31) / 32) * 4 = 40.
            int xBytes = (w + 7) / 8;
            byte[] image = new byte[xBytes * h];
            int rawStride = ((w + 31) / 32) * 4;
            byte[] rawBits = new byte[rawStride * h];
            // The source is drawn scaled onto a white canvas, so transparent areas come out white
            // and do not print.
            using (Bitmap scaled = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(scaled))
                {
                    g.Clear(Color.White);
                    g.DrawImage(bitmap, 0, 0, w, h);
                }
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color c = scaled.GetPixel(x, y);
                        // A pixel prints when its brightness, weighted 299, 587 and 114 per
                        // thousand, is under 128: grey 128,128,128 stays blank, 127,127,127
                        // prints. The bit for x is 0x80 >> (x % 8) in byte x / 8, e.g. x 10 sets
                        // 0x20 in byte 1.
                        if ((c.R * 299 + c.G * 587 + c.B * 114) / 1000 < 128)
                        {
                            image[y * xBytes + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                            rawBits[y * rawStride + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                        }
                    }
                }
            }
            dotsWidth = (uint)w;

            // ESC a with the alignment, then GS L with the margin low byte first; a margin of 300
            // gives 44 and 1.
            byte[] header = { 0x1B, 0x61, align, 0x1D, 0x4C, (byte)(margin % 256), (byte)(margin / 256) };
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, header, (uint)header.Length);
            // GS v 0 with mode 0, followed by the row width in bytes and the row count, each low
            // byte first.
            byte[] raster = { 0x1D, 0x76, 0x30, 0x00, (byte)(xBytes % 256), (byte)(xBytes / 256), (byte)(h % 256), (byte)(h / 256) };
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, raster, (uint)raster.Length);
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, image, (uint)image.Length);
            // The margin goes back to 0 and alignment to left, so text after the image is not
            // shifted.
            byte[] trailer = { 0x1D, 0x4C, 0x00, 0x00, 0x1B, 0x61, 0x00 };
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, trailer, (uint)trailer.Length);

            // For SetBitmap the header, the 4-byte padded rows, the size in dots and the image
            // byte count are also kept in raw.
            if (raw != null)
            {
                raw.HeaderCommand = header;
                raw.RawData = rawBits;
                raw.x = w;
                raw.y = h;
                raw.ImageSize = (uint)image.Length;
            }
            return errorInfo;
        }

        /// <summary>Stores the bitmap printed by ESC|#B (numbers 1 to 20); an empty file name removes it.</summary>
        protected void StoreSetBitmap(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment)
        {
            // A number outside 1 to 20 or a bad station throws Illegal before anything changes.
            if (bitmapNumber < 1 || 20 < bitmapNumber || CheckStation(station).errorCode != ErrorCode.Success)
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // The old bitmap of this number goes first, so a failed load also leaves the number
            // empty.
            SetBitmapList.RemoveAll(b => b.DataID == (uint)bitmapNumber);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            Bitmap bitmap = null;
            ErrorInfo errorInfo = CreateBitmap(fileName, ref bitmap);
            if (errorInfo.errorCode == ErrorCode.Success)
            {
                BitmapObject bitmapObject = new BitmapObject();
                bitmapObject.DataID = (uint)bitmapNumber;
                uint dotsWidth = 0;
                // The loaded bitmap is disposed once its command is built; the stored object keeps
                // the command bytes, not the Bitmap.
                using (bitmap)
                {
                    // The command is built with the properties in force now, so a later MapMode
                    // change does not alter a stored bitmap.
                    errorInfo = BitmapCommand(station, bitmap, width, alignment, ref bitmapObject.Data, ref bitmapObject.DataSize, CurrentStateInfo(), ref dotsWidth, bitmapObject);
                }
                if (errorInfo.errorCode == ErrorCode.Success)
                {
                    SetBitmapList.Add(bitmapObject);
                }
            }
            // A failure from loading or building is thrown with its codes, and nothing is added to
            // the list.
            if (errorInfo.errorCode != ErrorCode.Success)
            {
                throw new PosControlException("", errorInfo.errorCode, errorInfo.errorExtendedCode);
            }
        }

        #endregion

        #region Page mode commands

        /// <summary>
        /// Text laid out by DoRotateText, in page mode (pageMode) or turned by 90 degrees for
        /// RotatePrint; width returns the widest line.
        /// </summary>
        protected ErrorInfo GetPageModePrintNormalCommand(ref byte[] prnCmd, ref uint prnCmdSize, ref uint width, PrinterStation station,
            string data, PrinterStateInfo printerStateInfo, bool pageMode, GetQRCodeWidth getQRCodeWidth, ref uint qrcodeWidthListRemoveCnt)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            byte[] dataBytes;
            byte[] cmd = null;
            uint cmdSize = 0;
            uint maxLineWidth = 0;

            if (data == null)
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }
            try
            {
                // A failing GetEncoding or GetBytes, e.g. for a code page .NET cannot provide,
                // becomes Illegal.
                dataBytes = System.Text.Encoding.GetEncoding(EncodingCodePage).GetBytes(data);
            }
            catch
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }
            // checkForSupport is false, so unsupported sequences are dropped rather than failing
            // the call.
            errorInfo = DoValidateData(station, dataBytes, ref cmd, ref cmdSize, false, (uint)dataBytes.Length, printerStateInfo, pageMode,
                getQRCodeWidth, ref qrcodeWidthListRemoveCnt);
            // When no command bytes were made, cmd is still null and the call returns with nothing
            // added and width unchanged.
            if (errorInfo.errorCode != ErrorCode.Success || cmd == null)
            {
                return errorInfo;
            }
            // maxWidth is 0 here; this class's DoRotateText returns Illegal, so a model must
            // override it for this path to work.
            errorInfo = DoRotateText(cmd, cmdSize, ref maxLineWidth, ref prnCmd, ref prnCmdSize, printerStateInfo, pageMode, 0);
            width = maxLineWidth;
            return errorInfo;
        }

        /// <summary>A barcode in page mode; width and height return its size in dots.</summary>
        protected ErrorInfo GetPageModePrintBarcodeCommand(ref byte[] prnCmd, ref uint prnCmdSize, ref uint width, ref uint height, ref byte moduleWidth,
            PrinterStation station, string data, BarCodeSymbology symbology, int barHeight, int barWidth, int alignment,
            BarCodeTextPosition textPosition, PrinterStateInfo printerStateInfo, bool isNoPageModeData, uint areaWidth, bool pageMode)
        {
            // Forwards without a support check; isNoPageModeData and areaWidth are not passed on.
            return GetPrintBarCodeCommand(station, data, symbology, barHeight, barWidth, alignment, textPosition,
                ref prnCmd, ref prnCmdSize, ref width, ref height, ref moduleWidth, false, printerStateInfo, pageMode);
        }

        /// <summary>A bitmap (file or memory) in page mode; width returns its width in dots.</summary>
        protected ErrorInfo GetPageModePrintBitmapCommand(ref byte[] prnCmd, ref uint prnCmdSize, ref uint width, PrinterStation station,
            string fileName, Bitmap bitmap, int bitmapWidth, int alignment, PrinterStateInfo printerStateInfo, bool memoryBitmap,
            uint areaWidth, bool pageMode)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            Bitmap source = bitmap;
            if (!memoryBitmap)
            {
                errorInfo = CreateBitmap(fileName, ref source);
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    return errorInfo;
                }
            }
            // width receives the printed width in dots; a null memory bitmap ends as Illegal
            // inside BitmapCommand.
            return BitmapCommand(station, source, bitmapWidth, alignment, ref prnCmd, ref prnCmdSize, printerStateInfo, ref width, null);
        }

        /// <summary>
        /// A page: ESC L (page mode), ESC T (direction), ESC W (print area in dots), the
        /// operations, then FF (print and back to standard mode) and GS a (status on).
        /// </summary>
        protected ErrorInfo GetPageModePrintCommand(PageModePrintCollection collection, ref byte[] prnCmd, ref uint prnCmdSize, ref uint qrcodeWidthListRemoveCnt)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            byte[] body = null;
            uint bodySize = 0;
            PrinterStateInfo pageState = null;
            bool isNoPageModeData = true;
            int lastX = 0;
            int lastY = 0;

            // Each operation is built from its own saved state, and the state of the first
            // operation alone decides the page's direction and area.
            foreach (PrintOperation o in collection)
            {
                PrinterStateInfo state = null;
                byte[] cmd = null;
                uint cmdSize = 0;
                uint width = 0;
                uint height = 0;
                byte moduleWidth = 0;
                if (o is PrintNormalOperation)
                {
                    PrintNormalOperation op = (PrintNormalOperation)o;
                    state = new PrinterStateInfo(op.State);
                    pageState = pageState ?? state;
                    errorInfo = GetPageModePrintNormalCommand(ref cmd, ref cmdSize, ref width, op.Station, op.Data, state, true,
                        GetQRCodeWidth.GetAndDelete, ref qrcodeWidthListRemoveCnt);
                }
                else if (o is PrintBarCodeOperation)
                {
                    PrintBarCodeOperation op = (PrintBarCodeOperation)o;
                    state = new PrinterStateInfo(op.State);
                    pageState = pageState ?? state;
                    // For symbology 505 the entry at qrcodeWidthListRemoveCnt is split into width,
                    // height and module width, and the counter moves on; a missing or malformed
                    // entry throws rather than returning an ErrorInfo.
                    if ((int)op.Symbology == 505)
                    {
                        string[] qrcodeWidth = QRCodeWidthList[(int)qrcodeWidthListRemoveCnt].Split(',');
                        width = UInt32.Parse(qrcodeWidth[0]);
                        height = UInt32.Parse(qrcodeWidth[1]);
                        moduleWidth = byte.Parse(qrcodeWidth[2]);
                        qrcodeWidthListRemoveCnt++;
                    }
                    errorInfo = GetPageModePrintBarcodeCommand(ref cmd, ref cmdSize, ref width, ref height, ref moduleWidth, op.Station, op.Data,
                        op.Symbology, op.Height, op.Width, op.Alignment, op.TextPosition, state, isNoPageModeData, 0, true);
                }
                else if (o is PrintBitmapOperation)
                {
                    PrintBitmapOperation op = (PrintBitmapOperation)o;
                    state = new PrinterStateInfo(op.State);
                    pageState = pageState ?? state;
                    errorInfo = GetPageModePrintBitmapCommand(ref cmd, ref cmdSize, ref width, op.Station, op.FileName, null, op.Width, op.Alignment,
                        state, false, 0, true);
                }
                else if (o is PrintMemoryBitmapOperation)
                {
                    PrintMemoryBitmapOperation op = (PrintMemoryBitmapOperation)o;
                    state = new PrinterStateInfo(op.State);
                    pageState = pageState ?? state;
                    errorInfo = GetPageModePrintBitmapCommand(ref cmd, ref cmdSize, ref width, op.Station, "", op.Bitmap, op.Width, op.Alignment,
                        state, true, 0, true);
                }
                // The first failing operation stops the page before anything has been written to
                // prnCmd.
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    return errorInfo;
                }
                isNoPageModeData = false;
                // An operation whose page position was moved starts there: ESC $ (horizontal) and
                // GS $ (vertical), in dots; otherwise it goes on where the one before ended.
                int posX = ConvertMode((int)state.MapMode, (int)MapMode.Dots, state.PageModeHorizontalPosition);
                int posY = ConvertMode((int)state.MapMode, (int)MapMode.Dots, state.PageModeVerticalPosition);
                // Positions are written only when they change; lastX and lastY start at 0, so a
                // first operation at 0,0 gets none. Example: posX 300 sends ESC $ 44 1.
                if (posX != lastX)
                {
                    ConstManager.AppendChunk(ref body, ref bodySize, new byte[] { 0x1B, 0x24, (byte)(posX % 256), (byte)(posX / 256) }, 4);
                }
                if (posY != lastY)
                {
                    ConstManager.AppendChunk(ref body, ref bodySize, new byte[] { 0x1D, 0x24, (byte)(posY % 256), (byte)(posY / 256) }, 4);
                }
                lastX = posX;
                lastY = posY;
                ConstManager.AppendChunk(ref body, ref bodySize, cmd, cmdSize);
            }
            // With no operations nothing is written and the result stays success.
            if (body == null || pageState == null)
            {
                return errorInfo;
            }

            // ESC T values: left-to-right, the default, 0; bottom-to-top 1; right-to-left 2;
            // top-to-bottom 3.
            byte direction;
            switch (pageState.PageModePrintDirection)
            {
                case PageModePrintDirection.BottomToTop: direction = 1; break;
                case PageModePrintDirection.RightToLeft: direction = 2; break;
                case PageModePrintDirection.TopToBottom: direction = 3; break;
                default: direction = 0; break;
            }
            System.Drawing.Rectangle area = pageState.PageModePrintArea;
            int x = ConvertMode((int)pageState.MapMode, (int)MapMode.Dots, area.X);
            int y = ConvertMode((int)pageState.MapMode, (int)MapMode.Dots, area.Y);
            int dx = ConvertMode((int)pageState.MapMode, (int)MapMode.Dots, area.Width);
            int dy = ConvertMode((int)pageState.MapMode, (int)MapMode.Dots, area.Height);
            // An area without width or height takes PageModeArea's X and Y as its size, keeping
            // the origin from the state.
            if (dx <= 0 || dy <= 0)
            {
                dx = ConvertMode((int)Properties.MapMode, (int)MapMode.Dots, Properties.PageModeArea.X);
                dy = ConvertMode((int)Properties.MapMode, (int)MapMode.Dots, Properties.PageModeArea.Y);
            }
            byte[] header = {
                0x1B, 0x4C,                                         // ESC L
                0x1B, 0x54, direction,                              // ESC T n
                0x1B, 0x57,                                         // ESC W xL xH yL yH dxL dxH dyL dyH
                (byte)(x % 256), (byte)(x / 256), (byte)(y % 256), (byte)(y / 256),
                (byte)(dx % 256), (byte)(dx / 256), (byte)(dy % 256), (byte)(dy / 256)
            };
            // The page is appended after whatever the caller already put in prnCmd.
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, header, (uint)header.Length);
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, body, bodySize);
            byte[] trailer = { 0x0C, 0x1D, 0x61, 0x0F };           // FF, GS a 15
            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, trailer, (uint)trailer.Length);
            return errorInfo;
        }

        #endregion

        #region Virtual methods the models override

        /// <summary>Printer command of one escape sequence ID (ConstManager.ESCxx); unsupported here.</summary>
        protected virtual ErrorInfo GetPrinterCommand(int appCmd, int param1, int param2, ref byte[] prnCmd, ref uint prnCmdSize, bool checkForSupport, PrinterStateInfo printerStateInfo, bool pageMode)
        {
            // With this default every escape sequence is dropped when output is built and fails a
            // support check.
            ErrorInfo ret = new ErrorInfo();
            ret.errorCode = ErrorCode.Illegal;
            return ret;
        }

        /// <summary>
        /// Lays out converted print data for rotated or page-mode output and returns the widest
        /// line in maxLineWidth; Illegal unless a model overrides it.
        /// </summary>
        protected virtual ErrorInfo DoRotateText(byte[] data, uint length, ref uint maxLineWidth,
            ref byte[] tempData, ref uint tempDataSize, PrinterStateInfo printerStateInfo,
            bool pageMode, uint maxWidth)
        {
            ErrorInfo ret = new ErrorInfo();
            ret.errorCode = ErrorCode.Illegal;
            return ret;
        }

        /// <summary>
        /// RotatePrint output; Illegal unless a model overrides it.
        /// </summary>
        protected virtual ErrorInfo GetRotatePrintCommand(RotatePrintCollection collection, ref byte[] prnCmd, ref uint prnCmdSize, ref uint qrcodeWidthListRemoveCnt)
        {
            ErrorInfo ret = new ErrorInfo();
            ret.errorCode = ErrorCode.Illegal;
            return ret;
        }

        /// <summary>
        /// Mark-feed command; Illegal unless a model overrides it.
        /// </summary>
        protected virtual ErrorInfo GetMarkFeedCommand(PrinterMarkFeeds type, ref byte[] prnCmd, ref uint prnCmdSize)
        {
            ErrorInfo ret = new ErrorInfo();
            ret.errorCode = ErrorCode.Illegal;
            return ret;
        }

        /// <summary>Printer state as an error code; the families read it from the printer's status.</summary>
        protected virtual ErrorInfo PrinterStatus(PrinterStation station)
        {
            // The default reports success, so a family that does not override it never holds back
            // a print on status.
            return new ErrorInfo();
        }

        protected virtual string DoCheckHealthExternal()
        {
            // Throws rather than returning an ErrorInfo; CheckHealth logs the exception and passes
            // it on.
            throw new PosControlException("", ErrorCode.Illegal);
        }

        /// <summary>Character heights in dots for each RecLineCharsList entry, one per byte from the low byte.</summary>
        protected virtual int GetCharHeightList()
        {
            // If MAKEWORD and MAKELONG put their first argument in the low half, as the Win32
            // macros do, the bytes from low up are 24, 17, 16 and 0.
            return ConstManager.MAKELONG(ConstManager.MAKEWORD((char)24, (char)17), ConstManager.MAKEWORD((char)16, (char)0));
        }

        /// <summary>NV memory size in bytes.</summary>
        protected virtual uint GetNVmaxSize()
        {
            // 0 here, meaning no NV memory unless a model gives a size.
            return 0;
        }

        /// <summary>NV memory an image of imageSize bytes takes.</summary>
        protected virtual uint GetNVSize(uint imageSize)
        {
            // The image size as it is; models can add their own overhead.
            return imageSize;
        }

        /// <summary>NV memory an image takes as an FS q image: the xL xH yL yH header and the data.</summary>
        protected uint GetNVSizeLegacy(uint imageSize)
        {
            // Adds 4 for the xL xH yL yH header. Example: 1000 image bytes take 1004.
            return imageSize + 4;
        }

        #endregion
    }
}
