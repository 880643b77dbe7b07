/*
 * Implements the POS printer service object on top of PosPrinterBase. Open fills every UnifiedPOS
 * property with a default, reads the configuration, enforces a minimum write timeout, registers
 * the port monitor and creates the named mutex that guards QRCodeWidthList. PageModePrint toggles
 * IsPageModePrint, which decides whether PrintNormal builds its bytes with
 * GetPageModePrintNormalCommand or GetPrintNormalCommand before handing off to the base class.
 * Release shuts down the network port state, and RetrieveStatistic asks the port monitor for fresh
 * counters and polls until they arrive. Open has to run before the other methods, because they use
 * the portMonitor and mutex it creates.
 */
using System;
using System.Threading;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Runtime.Remoting;
using PriraVex;

namespace DALRATIX{
    public abstract partial class POSPrinterCommon : PosPrinterBase{

        
        /// <summary>
        /// Runs base.Open first, then overwrites every capability and state property with fixed
        /// defaults. Only after that does it read the configuration and build the port objects.
        /// Each Open creates a new PortMonitor and Mutex instance, so anything set up by an earlier
        /// Open is not reused.
        /// </summary>
        public override void Open(){
            base.Open();

            //Original property initialize
            checkHealthText = "";
            base.FreezeEvents = false;
            // With CapStatisticsReporting true and CapUpdateStatistics false, RetrieveStatistic
            // passes its capability check. ResetStatistic and all ResetStatistics overloads fail
            // theirs and throw Illegal, unless those properties are changed after this point.
            base.Properties.CapStatisticsReporting = true;
            base.Properties.CapUpdateStatistics = false;
            base.PowerNotify = PowerNotification.Disabled;
            base.Properties.State = ControlState.Idle;
            base.Properties.DeviceDescription = "Fabrikam Thermal POSPrinter";
            base.Properties.CapConcurrentJrnRec = false;
            base.Properties.CapConcurrentJrnSlp = false;
            base.Properties.CapConcurrentRecSlp = false;
            base.Properties.CapCoverSensor = true;
            base.Properties.CapMapCharacterSet = true;
            base.Properties.CapTransaction = true;
            base.Properties.CapPowerReporting = PowerReporting.Standard;

            //JRN Station 
            base.Properties.CapJrnPresent = false;
            // The journal station starts fully absent: every journal capability is false or None,
            // and its metrics are zero or empty lists.
            base.Properties.CapJrn2Color = false;
            base.Properties.CapJrnBold = false;
            base.Properties.CapJrnDHigh = false;
            base.Properties.CapJrnDWide = false;
            base.Properties.CapJrnDWideDHigh = false;
            base.Properties.CapJrnEmptySensor = false;
            base.Properties.CapJrnItalic = false;
            base.Properties.CapJrnNearEndSensor = false;
            base.Properties.CapJrnUnderline = false;
            base.Properties.CapJrnCartridgeSensor = PrinterCartridgeSensors.None;
            base.Properties.CapJrnColor = PrinterColors.None;
            //JRN Station 
            base.Properties.JrnLineChars = 0;
            base.Properties.JrnLineCharsList = new int[]{};
            base.Properties.JrnLineHeight = 0;
            base.Properties.JrnLineSpacing = 0;
            base.Properties.JrnLineWidth = 0;
            base.Properties.JrnLetterQuality = false;
            base.Properties.JrnEmpty = false;
            base.Properties.JrnNearEnd = false;
            base.Properties.JrnCartridgeState = PrinterCartridgeStates.Unknown;
            base.Properties.JrnCurrentCartridge = PrinterColors.None;

            //REC Station 
            base.Properties.CapRecPresent = false;
            // Receipt capabilities, including CapRecPresent set just above, all start false here.
            // PrintNormal still accepts only PrinterStation.Receipt and rejects any other station.
            base.Properties.CapRec2Color = false;
            base.Properties.CapRecBarCode = false;
            base.Properties.CapRecBitmap = false;
            base.Properties.CapRecBold = false;
            base.Properties.CapRecDHigh = false;
            base.Properties.CapRecDWide = false;
            base.Properties.CapRecDWideDHigh = false;
            base.Properties.CapRecEmptySensor = false;
            base.Properties.CapRecItalic = false;
            base.Properties.CapRecLeft90 = false;
            base.Properties.CapRecNearEndSensor = false;
            base.Properties.CapRecPaperCut = false;
            base.Properties.CapRecRight90 = false;
            base.Properties.CapRecRotate180 = false;
            base.Properties.CapRecStamp = false;
            base.Properties.CapRecUnderline = false;
            base.Properties.CapRecCartridgeSensor = PrinterCartridgeSensors.None;
            base.Properties.CapRecMarkFeed = PrinterMarkFeeds.ToCutter;
            // Slip station capabilities start false or None, matching the journal defaults.
            base.Properties.CapSlpPresent = false;
            base.Properties.CapSlpFullSlip = false;
            base.Properties.CapSlp2Color = false;
            base.Properties.CapSlpBarCode = false;
            base.Properties.CapSlpBitmap = false;
            base.Properties.CapSlpBold = false;
            base.Properties.CapSlpDHigh = false;
            base.Properties.CapSlpDWide = false;
            base.Properties.CapSlpDWideDHigh = false;
            base.Properties.CapSlpEmptySensor = false;
            base.Properties.CapSlpItalic = false;
            base.Properties.CapSlpLeft90 = false;
            base.Properties.CapSlpNearEndSensor = false;
            base.Properties.CapSlpRight90 = false;
            base.Properties.CapSlpRotate180 = false;
            base.Properties.CapSlpUnderline = false;
            base.Properties.CapSlpBothSidesPrint = false;
            base.Properties.CapSlpCartridgeSensor = PrinterCartridgeSensors.None;
            base.Properties.CapSlpColor = PrinterColors.None;
            //Origanal property
            base.Properties.AsyncMode = false;
            // MapCharacterSet, MapMode, RecLineChars, RecLineHeight, RecLineSpacing and the
            // page-mode area and positions set below are the values PrintNormal later copies into
            // PrinterStateInfo when it builds print data.
            base.Properties.CartridgeNotify = PrinterCartridgeNotify.Disabled;
            base.Properties.CoverOpen = false;
            base.Properties.ErrorLevel = PrinterErrorLevel.None;
            base.Properties.ErrorStation = PrinterStation.None;
            base.Properties.ErrorString = "";
			base.Properties.FontTypefaceList = new string[] {};
            base.Properties.FlagWhenIdle = false;
            base.Properties.MapCharacterSet = true;
            base.Properties.MapMode = MapMode.Dots;
            base.Properties.RotateSpecial = Rotation.Normal;

            //Receipt Station
            base.Properties.RecLineChars = 0;
            base.Properties.RecLineCharsList = new int[] {};
            base.Properties.RecLineHeight = 0;
            base.Properties.RecLineSpacing = 32;          // ESC 3 standard line feed amount (BeginOutputString)
            base.Properties.RecLineWidth = 0;
            base.Properties.RecLetterQuality = false;
            base.Properties.RecEmpty = false;
            base.Properties.RecNearEnd = false;
            base.Properties.RecSidewaysMaxLines = 0;
            base.Properties.RecSidewaysMaxChars = 0;
            base.Properties.RecLinesToPaperCut = 0;
            base.Properties.RecBarCodeRotationList = new Rotation[] { };
            base.Properties.RecBitmapRotationList = new Rotation[] { };
            base.Properties.RecCartridgeState = PrinterCartridgeStates.Unknown;
            //Slip Station
            base.Properties.SlpLineChars = 0;
            base.Properties.SlpLineCharsList = new int[] {};
            base.Properties.SlpLineHeight = 0;
            base.Properties.SlpLineSpacing = 0;
            base.Properties.SlpLineWidth = 0;
            base.Properties.SlpLetterQuality = false;
            base.Properties.SlpEmpty = false;
            base.Properties.SlpNearEnd = false;
            base.Properties.SlpSidewaysMaxLines = 0;
            base.Properties.SlpSidewaysMaxChars = 0;
            base.Properties.SlpMaxLines = 0;
            base.Properties.SlpLinesNearEndToEnd = 0;
            base.Properties.SlpBarCodeRotationList = new Rotation[] { };
            base.Properties.SlpBitmapRotationList = new Rotation[] { };
            base.Properties.SlpPrintSide = PrinterSide.Unknown;
            base.Properties.SlpCartridgeState = PrinterCartridgeStates.Unknown;
            base.Properties.SlpCurrentCartridge = PrinterColors.None;
			//Page mode
            base.Properties.CapRecPageMode = false;
            // Page mode starts unsupported, with an empty area and print area and no station.
            // IsPageModePrint is cleared at the end of Open to match.
            base.Properties.CapSlpPageMode = false;
            base.Properties.CapConcurrentPageMode = false;
            base.Properties.PageModeArea = new Point(0, 0);
            base.Properties.PageModeDescriptor = PageModeDescriptors.None;
            base.Properties.PageModeHorizontalPosition = 0;
            base.Properties.PageModePrintArea = new Rectangle(0, 0, 0, 0);
            base.Properties.PageModePrintDirection = PageModePrintDirection.LeftToRight;
            base.Properties.PageModeStation = PrinterStation.None;
            base.Properties.PageModeVerticalPosition = 0;

            //Read the config information(Other config information are read after printer status is recognized)
            ReadConfigurationProperties();

            // ReadConfigurationProperties runs first, so this uses the configured
            // PortWriteTimeout. Values under 1000 are raised to 1000; for example 300 becomes
            // 1000, while 5000 stays 5000.
            WTotalTimeoutConstant = PortWriteTimeout;
            if(WTotalTimeoutConstant < 1000){
                WTotalTimeoutConstant = 1000; // WriteTimeout minimum checkin 
            }

            // A fresh lock object is created on each Open, before the port monitor that the port
            // code works with.
            PortReadWrite = new object();
            // The monitor is built with the device name read from the properties, then registers
            // its channel straight away.
            portMonitor = new PortMonitor(eventLog, base.Properties.DeviceName);
            portMonitor.PMRegisterChannel();        // open the remote interface
            // The power state stays Unknown until the printer status is actually read.
            InnerPowerState = PowerState.Unknown;        // Status is...
            IsPageModePrint = false;     // printing in page mode is false.
            // The mutex name includes the device name, so every process that opens a printer with
            // the same DeviceName shares one system-wide lock. It starts unowned (false).
            QRCodeWidthListLock = new Mutex(false, "QRCodeWidthListLock_" + base.Properties.DeviceName);

        }


        /// <summary>
        /// Calls the base first, so if the base throws, IsPageModePrint keeps its old value.
        /// PageMode sets the flag, while Normal and Cancel clear it. Any other control value leaves
        /// it unchanged, so page-mode state lasts across calls until it is explicitly ended.
        /// </summary>
        public override void PageModePrint(PageModePrintControl control){
			base.PageModePrint(control);
			// Page-mode printing runs from PageMode until Normal or Cancel.
			if (control == PageModePrintControl.PageMode || control == PageModePrintControl.Normal || control == PageModePrintControl.Cancel)
				IsPageModePrint = (control == PageModePrintControl.PageMode);
		}

        /// <summary>
        /// Pure pass-through: bar code validation and output come entirely from the base class.
        /// </summary>
        public override void PrintBarCode(PrinterStation station, string data,
            BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition){
            base.PrintBarCode(station, data, symbology, height, width, alignment, textPosition);
        }


        /// <summary>
        /// Pass-through to the base bitmap handling with no extra logging or checks.
        /// </summary>
        public override void PrintBitmap(PrinterStation station, string fileName, int width, int alignment){
            base.PrintBitmap(station, fileName, width, alignment);
        }

        
        /// <summary>
        /// Pass-through to the base in-memory bitmap handling.
        /// </summary>
        public override void PrintMemoryBitmap(PrinterStation station, Bitmap data, int width, int alignment){
            base.PrintMemoryBitmap(station, data, width, alignment);
        }


        /// <summary>
        /// Logs the call, writes each line of data to the debug log, and then lets the base class
        /// do the output. A PosControlException is logged and rethrown as is. Any other exception
        /// is logged and replaced with a PosControlException carrying ErrorCode.Illegal and an
        /// empty message. The success RETV entry is only written when no exception escapes.
        /// </summary>
        public override void PrintImmediate(PrinterStation station, string data){
            try{
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintImmediate", "station:" + Enum.GetName(typeof(PrinterStation), station));

                // Null or empty data skips the per-line logging but is still passed to the base.
                // Splitting on CRLF logs "A\r\nB" as two entries, A and B.
                if (data != null && data.Length >0)
                {
                    string[] tempStrings = data.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < tempStrings.Length; i++)
                    {
                        eventLog.Logput(TraceLogLevel.DEBG, "DALRATIX.dll", ClassName, "PrintImmediate", tempStrings[i]);
                    }
                }

                //Output Start
                base.PrintImmediate(station, data);
            }
            catch (PosControlException POSE){
                //Print error log 
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintImmediate", POSE.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintImmediate", "\r\n" + POSE.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintImmediate", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), POSE.ErrorCode) + "(" + (int)POSE.ErrorCode + "),Extended:" + POSE.ErrorCodeExtended);

                //Return error number(PosControlException )
                throw POSE;
            }
            catch (System.Exception e){
                //Print error log 
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintImmediate", e.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintImmediate", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintImmediate", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                // The original exception type and message are not passed to the caller; only the
                // logged text keeps them.
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintImmediate", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Validates state, builds the printer command bytes for data under the QR code width lock,
        /// and only then calls base.PrintNormal. Building first means an encoding or format error
        /// is reported before any output starts. Errors flow through two layers: the inner catch
        /// rolls back QRCodeWidthList and logs, and the outer catches log the return code. The
        /// outer catches also turn anything other than PosControlException into Illegal.
        /// </summary>
        public override void PrintNormal(PrinterStation station, string data){
            try{
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintNormal", "station:" + Enum.GetName(typeof(PrinterStation), station));

                if (data != null && data.Length > 0)
                {
                    string[] tempStrings = data.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < tempStrings.Length; i++)
                    {
                        eventLog.Logput(TraceLogLevel.DEBG, "DALRATIX.dll", ClassName, "PrintNormal", tempStrings[i]);
                    }
                }

                //  State CHECK
                VerifyState(true, true);

                //Check back
                ErrorInfo retInfo = new ErrorInfo();    
                // rawdata, buflen and curQRCodeWidth are filled by reference by the command
                // builders. Here they are only used to check the builders' result.
                byte[] rawdata = null;
                uint buflen = 0;
                int orgWidthListCount = 0;
                uint curQRCodeWidth = 0;
                // Takes a snapshot of the current character set, mapping, page-mode geometry,
                // receipt line metrics, rotation, cartridge and logos. The command builder
                // therefore sees one consistent set of values for this call.
                PrinterStateInfo printerstatus=new PrinterStateInfo(
                    base.Properties.CharacterSet, base.Properties.MapCharacterSet, base.Properties.MapMode, base.Properties.PageModePrintArea, base.Properties.PageModePrintDirection,
                    base.Properties.PageModeHorizontalPosition, base.Properties.PageModeVerticalPosition,
                    base.Properties.RecLineChars, base.Properties.RecLineHeight, base.Properties.RecLineSpacing, RotateText ,base.Properties.RotateSpecial,
                    base.Properties.RecCurrentCartridge , this.TopLogo , this.BottomLogo );

                // Waits with no timeout (-1). A thread or process holding the mutex for the same
                // device name blocks this call until it releases.
                QRCodeWidthListLock.WaitOne(-1,false);

                // Records the list size before building, so the catch below can tell whether this
                // call appended a QR code width entry.
                orgWidthListCount = QRCodeWidthList.Count;
                try{
                    //Create print data
                    if (IsPageModePrint){
                        // Page-mode path, chosen when PageModePrint last received PageMode.
                        // pageModeWidth is an extra output of the page-mode builder that is not
                        // used here.
                        uint pageModeWidth = 0;
                        retInfo = GetPageModePrintNormalCommand(ref rawdata, ref buflen, ref pageModeWidth, station, data, printerstatus, true , GetQRCodeWidth.GetAndSave, ref curQRCodeWidth);
                    }
                    else{             //Receipt print
                        // Normal receipt path. The same GetAndSave mode is passed, but the boolean
                        // argument is false here and true on the page-mode call.
                        retInfo = GetPrintNormalCommand(station, data, ref rawdata, ref buflen, printerstatus, false ,GetQRCodeWidth.GetAndSave , ref curQRCodeWidth);
                    }

                    //Data check
                    if (retInfo.errorCode != ErrorCode.Success){
                        // A builder failure is raised with the builder's own error and extended
                        // codes. The outer catch then rethrows it unchanged.
                        throw new PosControlException("", retInfo.errorCode, retInfo.errorExtendedCode);
                    }
                
                    // The station is checked only after the data has been built and validated. Bad
                    // data for a non-receipt station therefore reports the builder's error rather
                    // than Illegal.
                    if (station != PrinterStation.Receipt){
                        //Only the receipt station is supported
                        throw new PosControlException("", ErrorCode.Illegal);
                    }

                    //Output Start
                    base.PrintNormal(station, data);
                }
                catch (System.Exception e){
                    // If this call grew the list by exactly one (for example from 3 to 4 entries),
                    // that last entry is removed. This keeps QRCodeWidthList in step with data
                    // that was never printed. Any other change in count is left as is.
                    if (orgWidthListCount + 1 == QRCodeWidthList.Count)
                    {
                        QRCodeWidthList.RemoveAt(orgWidthListCount);
                    }
                    eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintNormal", e.Message);
                    eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintNormal", "\r\n" + e.StackTrace);
                    throw e;
                }finally{
                    // Released in finally, so the mutex is freed on success and on every failure
                    // path.
                    QRCodeWidthListLock.ReleaseMutex();
                }

            }
            catch (PosControlException POSE){
                //Print error log 
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintNormal", POSE.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintNormal", "\r\n" + POSE.StackTrace);
                // A PosControlException is logged a second time here with its codes and rethrown,
                // keeping the error and extended codes.
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintNormal", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), POSE.ErrorCode) + "(" + (int)POSE.ErrorCode + "),Extended:" + POSE.ErrorCodeExtended);

                //Return error number(PosControlException )
                throw POSE;
            }
            catch (System.Exception e){
                //Print error log
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintNormal", e.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintNormal", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintNormal", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                // Non-POS exceptions reach the caller as Illegal with an empty message.
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintNormal", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Logs both data strings line by line and lets the base validate the call. Afterwards it
        /// throws Illegal whenever the base returns normally. A base validation error therefore
        /// reaches the caller with its own code, and otherwise the result is Illegal.
        /// </summary>
        public override void PrintTwoNormal(PrinterStation stations, string data1, string data2){
            try{
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintTwoNormal", "station:" + Enum.GetName(typeof(PrinterStation), stations));

                if (data1 != null && data1.Length > 0)
                {
                    string[] tempStrings = data1.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < tempStrings.Length; i++)
                    {
                        eventLog.Logput(TraceLogLevel.DEBG, "DALRATIX.dll", ClassName, "PrintTwoNormal", tempStrings[i]);
                    }
                }
                if (data2 != null && data2.Length > 0)
                {
                    string[] tempStrings = data2.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < tempStrings.Length; i++)
                    {
                        eventLog.Logput(TraceLogLevel.DEBG, "DALRATIX.dll", ClassName, "PrintTwoNormal", tempStrings[i]);
                    }
                }

                //Original code
                base.PrintTwoNormal(stations, data1, data2);
                //PrintTwoNormal is not supported 
                throw new PosControlException("", ErrorCode.Illegal);
            }
            catch (PosControlException POSE){
                //Print error log 
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintTwoNormal", POSE.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintTwoNormal", "\r\n" + POSE.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintTwoNormal", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), POSE.ErrorCode) + "(" + (int)POSE.ErrorCode + "),Extended:" + POSE.ErrorCodeExtended);

                //Return error number(PosControlException )
                throw POSE;
            }
            catch (System.Exception e){
                //Print error log 
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "PrintTwoNormal", e.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "PrintTwoNormal", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "PrintTwoNormal", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }


        /// <summary>
        /// Calls base.Release first, then tears down the network connection state. The teardown
        /// only happens for ports that checkCommon classifies as NET; other port types get only the
        /// base release.
        /// </summary>
        public override void Release(){
            try{
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "Release", "");

                //Original
                base.Release();
                if (checkCommon.PortCheck(PortName) == CheckCommon.PortType.NET)
                {
                    // The status monitor thread is terminated before the port is closed.
                    portMonitor.PMTerminateStatusThread(PortRef);       // Terminate Status monitor thread
                    portMonitor.PMClosePort(PortRef);                   // Close port
                    // Handle and socket ids are set to IntPtr.Zero after closing, so PortRef no
                    // longer holds the closed handles.
                    PortRef.PortHandleId = IntPtr.Zero;
                    PortRef.SocketId = IntPtr.Zero;
                    // Unsubscribes SetStatisticsInfo, so the monitor no longer calls back into
                    // this object. Because Open creates a new PortMonitor each time, the old
                    // monitor is not reused.
                    portMonitor.SetStatisticsInfoEvent -= SetStatisticsInfo;// Release event handler
                    if (myStatus != null)
                        myStatus = null;
                }
            }
            catch (PosControlException POSE){
                //Print error log 
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "Release", POSE.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "Release", "\r\n" + POSE.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "Release", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), POSE.ErrorCode) + "(" + (int)POSE.ErrorCode + "),Extended:" + POSE.ErrorCodeExtended);

                //Return error number(PosControlException )
                throw POSE;
            }
            catch (System.Exception e){
                //Print error log
                eventLog.Logput(TraceLogLevel.ERRR, "DALRATIX.dll", ClassName, "Release", e.Message);
                eventLog.Logput(TraceLogLevel.ERST, "DALRATIX.dll", ClassName, "Release", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "Release", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }
          
            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "Release", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Logs the request and then only checks capabilities. When both capabilities are true, it
        /// reports success without resetting anything in the shown code.
        /// </summary>
        public override void ResetStatistic(string statistic){
            eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "ResetStatistic", "statistic:" + statistic);

            // Both CapStatisticsReporting and CapUpdateStatistics must be true. With the defaults
            // from Open, CapUpdateStatistics is false, so this throws Illegal.
            if (!base.Properties.CapStatisticsReporting || !base.Properties.CapUpdateStatistics){
                //Return Illegal
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistic", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistic", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Same capability gate as ResetStatistic, applied to the overload with no arguments.
        /// </summary>
        public override void ResetStatistics(){
            eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "ResetStatistics", "");

            if (!base.Properties.CapStatisticsReporting || !base.Properties.CapUpdateStatistics){
                //Return Illegal                   
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistics", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistics", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Same capability gate, with the category name logged. A value not defined in the enum
        /// logs as an empty name.
        /// </summary>
        public override void ResetStatistics(StatisticCategories statistics){
            eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "ResetStatistics", "statistics:" + Enum.GetName(typeof(StatisticCategories), statistics));

            if (!base.Properties.CapStatisticsReporting || !base.Properties.CapUpdateStatistics){
                //Return Illegal                   
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistics", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistics", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Same capability gate for a list of statistic names.
        /// </summary>
        public override void ResetStatistics(string[] statistics){
            // string.Join throws ArgumentNullException for a null array, and that happens before
            // the capability check is reached.
            eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "ResetStatistics", "statistics:" + string.Join(",", statistics));

            if (!base.Properties.CapStatisticsReporting || !base.Properties.CapUpdateStatistics){
                //Return Illegal                   
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistics", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //Return NULL;
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "ResetStatistics", "ErrorCode:Success(0),Extended:0");
        }


        /// <summary>
        /// Requires CapStatisticsReporting and a successful receipt status query. It then raises
        /// portMonitor.GetStatisticsInfo and polls SetStatisticsFinished. Once the flag is set, the
        /// base value is read and passed through EditStatistics before being returned. If the flag
        /// never appears, the caller gets Offline.
        /// </summary>
        public override string RetrieveStatistic(string statistic){
            ErrorInfo ret = new ErrorInfo();
            eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "RetrieveStatistic", "statistics:" + statistic);

            string wRSData = String.Empty;
            
            //Original code:
            if (!((CommonProperties)base.Properties).CapStatisticsReporting){
                //Return Illegal
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "RetrieveStatistic", "ErrorCode:Illegal" + "(" + (int)ErrorCode.Illegal + "),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            //check current status
            ret = PrinterStatus(PrinterStation.Receipt);
            // Offline, failure or timeout from PrinterStatus is passed on with its extended code,
            // and no statistics request is made.
            if (ret.errorCode != ErrorCode.Success){
                //Offline,Failure,Timeout
                eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "RetrieveStatistic", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ret.errorCode) + "(" + (int)ret.errorCode + "),Extended:" + ret.errorExtendedCode);
                throw new PosControlException("", ret.errorCode, ret.errorExtendedCode);
            }

            //request statistic value read
            portMonitor.GetStatisticsInfo = true;
            //Wait for read end
            for (int i = 0; i < 12; i++)
            {
                // Checks the flag up to 12 times with 500 ms sleeps between checks. In the worst
                // case that is 12 × 500 = 6000 ms, roughly 6 seconds, before giving up. A flag
                // already set on the first check returns immediately.
                if (portMonitor.SetStatisticsFinished)
                {
                    //original code
                    wRSData = base.RetrieveStatistic(statistic);
                    
                    //Staistic item convert for memcard failure count
                    wRSData = EditStatistics(wRSData);
                    
                    //Return success
                    eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "RetrieveStatistic", "ErrorCode:Success(0),Extended:0");
                    return wRSData;
                }
                else
                {
                    // The thread sleeps between polls, so a slow monitor delays the caller by up
                    // to the full 6 seconds.
                    Thread.Sleep(500);
                }
            }
            //Return Offline
            eventLog.Logput(TraceLogLevel.RETV, "DALRATIX.dll", ClassName, "RetrieveStatistic", "ErrorCode:Offline" + "(" + (int)ErrorCode.Offline + "),Extended:0");
            // A timeout is reported as Offline, not Timeout. The GetStatisticsInfo request flag
            // set above is left as it is.
            throw new PosControlException("", ErrorCode.Offline);
        }
    }
}
