// Stand-in for the printer base class of POS for .NET (Microsoft.PointOfService.BaseServiceObjects):
// PosPrinterBase, the class a printer service object derives from, with its property store and the
// operation records it hands to the service object. Written from the callers in this repository
// only. What it does: checks the device state, snapshots the print properties into a PrinterState,
// gathers TransactionPrint, RotatePrint (Left90/Right90) and PageModePrint operations into
// collections, and calls the *Impl methods, at once or, with AsyncMode on, from an output thread
// that raises OutputComplete or DeviceError events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using Microsoft.PointOfService;

namespace Microsoft.PointOfService.BaseServiceObjects
{
    public abstract class PosPrinterBase : PosPrinter
    {
        private PrintOperationCollection transaction;       // open TransactionPrint
        private RotatePrintCollection rotation;             // open RotatePrint Left90/Right90
        private PageModePrintCollection pageMode;           // open PageModePrint
        private PrintRotation recRotationMode = PrintRotation.Normal;
        private string topLogo = string.Empty;
        private string bottomLogo = string.Empty;
        private readonly Queue<KeyValuePair<int, Func<PrintResults>>> outputQueue = new Queue<KeyValuePair<int, Func<PrintResults>>>();
        private Thread outputThread;
        private int lastOutputId;

        private DeviceErrorEventArgs pendingError;             // DeviceError waiting for the application's response
        private readonly ManualResetEvent errorAnswered = new ManualResetEvent(false);

        protected override CommonProperties CreateProperties()
        {
            PrinterProperties printerProperties = new PrinterProperties();
            printerProperties.StatusChanged = status =>
            {
                if (printerProperties.DeviceEnabled)
                    QueueEvent(new StatusUpdateEventArgs(status));
            };
            return printerProperties;
        }

        protected new PrinterProperties Properties { get { return (PrinterProperties)BaseProperties; } }

        public override bool AsyncMode { get { return Properties.AsyncMode; } set { Properties.AsyncMode = value; } }
        public override CharacterSetCapability CapCharacterSet { get { return Properties.CapCharacterSet; } }
        public override bool CapConcurrentJrnRec { get { return Properties.CapConcurrentJrnRec; } }
        public override bool CapConcurrentJrnSlp { get { return Properties.CapConcurrentJrnSlp; } }
        public override bool CapConcurrentPageMode { get { return Properties.CapConcurrentPageMode; } }
        public override bool CapConcurrentRecSlp { get { return Properties.CapConcurrentRecSlp; } }
        public override bool CapCoverSensor { get { return Properties.CapCoverSensor; } }
        public override bool CapJrn2Color { get { return Properties.CapJrn2Color; } }
        public override bool CapJrnBold { get { return Properties.CapJrnBold; } }
        public override PrinterCartridgeSensors CapJrnCartridgeSensor { get { return Properties.CapJrnCartridgeSensor; } }
        public override PrinterColors CapJrnColor { get { return Properties.CapJrnColor; } }
        public override bool CapJrnDHigh { get { return Properties.CapJrnDHigh; } }
        public override bool CapJrnDWide { get { return Properties.CapJrnDWide; } }
        public override bool CapJrnDWideDHigh { get { return Properties.CapJrnDWideDHigh; } }
        public override bool CapJrnEmptySensor { get { return Properties.CapJrnEmptySensor; } }
        public override bool CapJrnItalic { get { return Properties.CapJrnItalic; } }
        public override bool CapJrnNearEndSensor { get { return Properties.CapJrnNearEndSensor; } }
        public override bool CapJrnPresent { get { return Properties.CapJrnPresent; } }
        public override bool CapJrnUnderline { get { return Properties.CapJrnUnderline; } }
        public override bool CapMapCharacterSet { get { return Properties.CapMapCharacterSet; } }
        public override bool CapRec2Color { get { return Properties.CapRec2Color; } }
        public override bool CapRecBarCode { get { return Properties.CapRecBarCode; } }
        public override bool CapRecBitmap { get { return Properties.CapRecBitmap; } }
        public override bool CapRecBold { get { return Properties.CapRecBold; } }
        public override PrinterCartridgeSensors CapRecCartridgeSensor { get { return Properties.CapRecCartridgeSensor; } }
        public override PrinterColors CapRecColor { get { return Properties.CapRecColor; } }
        public override bool CapRecDHigh { get { return Properties.CapRecDHigh; } }
        public override bool CapRecDWide { get { return Properties.CapRecDWide; } }
        public override bool CapRecDWideDHigh { get { return Properties.CapRecDWideDHigh; } }
        public override bool CapRecEmptySensor { get { return Properties.CapRecEmptySensor; } }
        public override bool CapRecItalic { get { return Properties.CapRecItalic; } }
        public override bool CapRecLeft90 { get { return Properties.CapRecLeft90; } }
        public override PrinterMarkFeeds CapRecMarkFeed { get { return Properties.CapRecMarkFeed; } }
        public override bool CapRecNearEndSensor { get { return Properties.CapRecNearEndSensor; } }
        public override bool CapRecPageMode { get { return Properties.CapRecPageMode; } }
        public override bool CapRecPaperCut { get { return Properties.CapRecPaperCut; } }
        public override bool CapRecPresent { get { return Properties.CapRecPresent; } }
        public override bool CapRecRight90 { get { return Properties.CapRecRight90; } }
        public override bool CapRecRotate180 { get { return Properties.CapRecRotate180; } }
        public override bool CapRecStamp { get { return Properties.CapRecStamp; } }
        public override bool CapRecUnderline { get { return Properties.CapRecUnderline; } }
        public override bool CapSlp2Color { get { return Properties.CapSlp2Color; } }
        public override bool CapSlpBarCode { get { return Properties.CapSlpBarCode; } }
        public override bool CapSlpBitmap { get { return Properties.CapSlpBitmap; } }
        public override bool CapSlpBold { get { return Properties.CapSlpBold; } }
        public override bool CapSlpBothSidesPrint { get { return Properties.CapSlpBothSidesPrint; } }
        public override PrinterCartridgeSensors CapSlpCartridgeSensor { get { return Properties.CapSlpCartridgeSensor; } }
        public override PrinterColors CapSlpColor { get { return Properties.CapSlpColor; } }
        public override bool CapSlpDHigh { get { return Properties.CapSlpDHigh; } }
        public override bool CapSlpDWide { get { return Properties.CapSlpDWide; } }
        public override bool CapSlpDWideDHigh { get { return Properties.CapSlpDWideDHigh; } }
        public override bool CapSlpEmptySensor { get { return Properties.CapSlpEmptySensor; } }
        public override bool CapSlpFullSlip { get { return Properties.CapSlpFullSlip; } }
        public override bool CapSlpItalic { get { return Properties.CapSlpItalic; } }
        public override bool CapSlpLeft90 { get { return Properties.CapSlpLeft90; } }
        public override bool CapSlpNearEndSensor { get { return Properties.CapSlpNearEndSensor; } }
        public override bool CapSlpPageMode { get { return Properties.CapSlpPageMode; } }
        public override bool CapSlpPresent { get { return Properties.CapSlpPresent; } }
        public override bool CapSlpRight90 { get { return Properties.CapSlpRight90; } }
        public override bool CapSlpRotate180 { get { return Properties.CapSlpRotate180; } }
        public override bool CapSlpUnderline { get { return Properties.CapSlpUnderline; } }
        public override bool CapTransaction { get { return Properties.CapTransaction; } }
        public override PrinterCartridgeNotify CartridgeNotify { get { return Properties.CartridgeNotify; } set { Properties.CartridgeNotify = value; } }
        public override int CharacterSet { get { return Properties.CharacterSet; } set { Properties.CharacterSet = value; } }
        public override int[] CharacterSetList { get { return Properties.CharacterSetList; } }
        public override bool CoverOpen { get { return Properties.CoverOpen; } }
        public override PrinterErrorLevel ErrorLevel { get { return Properties.ErrorLevel; } }
        public override PrinterStation ErrorStation { get { return Properties.ErrorStation; } }
        public override string ErrorString { get { return Properties.ErrorString; } }
        public override bool FlagWhenIdle { get { return Properties.FlagWhenIdle; } set { Properties.FlagWhenIdle = value; } }
        public override string[] FontTypefaceList { get { return Properties.FontTypefaceList; } }
        public override PrinterCartridgeStates JrnCartridgeState { get { return Properties.JrnCartridgeState; } }
        public override PrinterColors JrnCurrentCartridge { get { return Properties.JrnCurrentCartridge; } set { Properties.JrnCurrentCartridge = value; } }
        public override bool JrnEmpty { get { return Properties.JrnEmpty; } }
        public override bool JrnLetterQuality { get { return Properties.JrnLetterQuality; } set { Properties.JrnLetterQuality = value; } }
        public override int JrnLineChars { get { return Properties.JrnLineChars; } set { Properties.JrnLineChars = value; } }
        public override int[] JrnLineCharsList { get { return Properties.JrnLineCharsList; } }
        public override int JrnLineHeight { get { return Properties.JrnLineHeight; } set { Properties.JrnLineHeight = value; } }
        public override int JrnLineSpacing { get { return Properties.JrnLineSpacing; } set { Properties.JrnLineSpacing = value; } }
        public override int JrnLineWidth { get { return Properties.JrnLineWidth; } }
        public override bool JrnNearEnd { get { return Properties.JrnNearEnd; } }
        public override bool MapCharacterSet { get { return Properties.MapCharacterSet; } set { Properties.MapCharacterSet = value; } }
        public override MapMode MapMode { get { return Properties.MapMode; } set { Properties.MapMode = value; } }
        public override Point PageModeArea { get { return Properties.PageModeArea; } }
        public override PageModeDescriptors PageModeDescriptor { get { return Properties.PageModeDescriptor; } }
        public override int PageModeHorizontalPosition { get { return Properties.PageModeHorizontalPosition; } set { Properties.PageModeHorizontalPosition = value; } }
        public override Rectangle PageModePrintArea { get { return Properties.PageModePrintArea; } set { Properties.PageModePrintArea = value; } }
        public override PageModePrintDirection PageModePrintDirection { get { return Properties.PageModePrintDirection; } set { Properties.PageModePrintDirection = value; } }
        public override PrinterStation PageModeStation { get { return Properties.PageModeStation; } set { Properties.PageModeStation = value; } }
        public override int PageModeVerticalPosition { get { return Properties.PageModeVerticalPosition; } set { Properties.PageModeVerticalPosition = value; } }
        public override Rotation[] RecBarCodeRotationList { get { return Properties.RecBarCodeRotationList; } }
        public override Rotation[] RecBitmapRotationList { get { return Properties.RecBitmapRotationList; } }
        public override PrinterCartridgeStates RecCartridgeState { get { return Properties.RecCartridgeState; } }
        public override PrinterColors RecCurrentCartridge { get { return Properties.RecCurrentCartridge; } set { Properties.RecCurrentCartridge = value; } }
        public override bool RecEmpty { get { return Properties.RecEmpty; } }
        public override bool RecLetterQuality { get { return Properties.RecLetterQuality; } set { Properties.RecLetterQuality = value; } }
        public override int RecLineChars { get { return Properties.RecLineChars; } set { Properties.RecLineChars = value; } }
        public override int[] RecLineCharsList { get { return Properties.RecLineCharsList; } }
        public override int RecLineHeight { get { return Properties.RecLineHeight; } set { Properties.RecLineHeight = value; } }
        public override int RecLineSpacing { get { return Properties.RecLineSpacing; } set { Properties.RecLineSpacing = value; } }
        public override int RecLinesToPaperCut { get { return Properties.RecLinesToPaperCut; } }
        public override int RecLineWidth { get { return Properties.RecLineWidth; } }
        public override bool RecNearEnd { get { return Properties.RecNearEnd; } }
        public override int RecSidewaysMaxChars { get { return Properties.RecSidewaysMaxChars; } }
        public override int RecSidewaysMaxLines { get { return Properties.RecSidewaysMaxLines; } }
        public override Rotation RotateSpecial { get { return Properties.RotateSpecial; } set { Properties.RotateSpecial = value; } }
        public override Rotation[] SlpBarCodeRotationList { get { return Properties.SlpBarCodeRotationList; } }
        public override Rotation[] SlpBitmapRotationList { get { return Properties.SlpBitmapRotationList; } }
        public override PrinterCartridgeStates SlpCartridgeState { get { return Properties.SlpCartridgeState; } }
        public override PrinterColors SlpCurrentCartridge { get { return Properties.SlpCurrentCartridge; } set { Properties.SlpCurrentCartridge = value; } }
        public override bool SlpEmpty { get { return Properties.SlpEmpty; } }
        public override bool SlpLetterQuality { get { return Properties.SlpLetterQuality; } set { Properties.SlpLetterQuality = value; } }
        public override int SlpLineChars { get { return Properties.SlpLineChars; } set { Properties.SlpLineChars = value; } }
        public override int[] SlpLineCharsList { get { return Properties.SlpLineCharsList; } }
        public override int SlpLineHeight { get { return Properties.SlpLineHeight; } set { Properties.SlpLineHeight = value; } }
        public override int SlpLineSpacing { get { return Properties.SlpLineSpacing; } set { Properties.SlpLineSpacing = value; } }
        public override int SlpLinesNearEndToEnd { get { return Properties.SlpLinesNearEndToEnd; } }
        public override int SlpLineWidth { get { return Properties.SlpLineWidth; } }
        public override int SlpMaxLines { get { return Properties.SlpMaxLines; } }
        public override bool SlpNearEnd { get { return Properties.SlpNearEnd; } }
        public override PrinterSide SlpPrintSide { get { return Properties.SlpPrintSide; } }
        public override int SlpSidewaysMaxChars { get { return Properties.SlpSidewaysMaxChars; } }
        public override int SlpSidewaysMaxLines { get { return Properties.SlpSidewaysMaxLines; } }
        public override int OutputId { get { return Properties.OutputId; } }

        // ---- the service object's part ----
        protected abstract PrintResults PrintNormalImpl(PrinterStation station, PrinterState state, string data);
        protected abstract PrintResults PrintImmediateImpl(PrinterStation station, string data, PrinterState state);
        protected abstract PrintResults PrintBarCodeImpl(PrinterStation station, string data, BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition, PrinterState state);
        protected abstract PrintResults PrintBitmapImpl(PrinterStation station, string fileName, int width, int alignment, PrinterState state);
        protected abstract PrintResults PrintMemoryBitmapImpl(PrinterStation station, Bitmap bitmap, int width, int alignment, PrinterState state);
        protected abstract PrintResults CutPaperImpl(int percentage);
        protected abstract PrintResults RotatePrintImpl(RotatePrintCollection collection);
        protected abstract PrintResults PageModePrintImpl(PageModePrintCollection collection);
        protected abstract PrintResults TransactionPrintImpl(PrintOperationCollection collection);
        protected abstract void SetBitmapImpl(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment);
        protected abstract void ValidateDataImpl(PrinterStation station, string data);

        // ---- methods ----
        public override void PrintNormal(PrinterStation station, string data)
        {
            VerifyState(true, true);
            PrinterState state = CurrentState();
            Output(new PrintNormalOperation(station, data, state), () => PrintNormalImpl(station, state, data), true);
        }

        public override void PrintImmediate(PrinterStation station, string data)
        {
            VerifyState(true, true);
            ThrowOnError(PrintImmediateImpl(station, data, CurrentState()));
        }

        /// <summary>Checks the state only: a service object that prints two stations overrides it.</summary>
        public override void PrintTwoNormal(PrinterStation stations, string data1, string data2)
        {
            VerifyState(true, true);
        }

        public override void PrintBarCode(PrinterStation station, string data, BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition)
        {
            VerifyState(true, true);
            PrinterState state = CurrentState();
            Output(new PrintBarCodeOperation(station, data, symbology, height, width, alignment, textPosition, state),
                () => PrintBarCodeImpl(station, data, symbology, height, width, alignment, textPosition, state), true);
        }

        public override void PrintBitmap(PrinterStation station, string fileName, int width, int alignment)
        {
            VerifyState(true, true);
            PrinterState state = CurrentState();
            Output(new PrintBitmapOperation(station, fileName, width, alignment, state), () => PrintBitmapImpl(station, fileName, width, alignment, state), true);
        }

        public override void PrintMemoryBitmap(PrinterStation station, Bitmap data, int width, int alignment)
        {
            VerifyState(true, true);
            PrinterState state = CurrentState();
            Output(new PrintMemoryBitmapOperation(station, data, width, alignment, state), () => PrintMemoryBitmapImpl(station, data, width, alignment, state), true);
        }

        public override void CutPaper(int percentage)
        {
            VerifyState(true, true);
            Output(new CutPaperOperation(percentage), () => CutPaperImpl(percentage), false);
        }

        /// <summary>There is no MarkFeedImpl: a mark feed on its own goes out as a one-operation transaction.</summary>
        public override void MarkFeed(PrinterMarkFeeds type)
        {
            VerifyState(true, true);
            MarkFeedOperation op = new MarkFeedOperation(type);
            PrintOperationCollection single = new PrintOperationCollection(PrinterStation.Receipt);
            single.Add(op);
            Output(op, () => TransactionPrintImpl(single), false);
        }

        public override void SetBitmap(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment)
        {
            VerifyState(true, true);
            SetBitmapImpl(bitmapNumber, station, fileName, width, alignment);
        }

        public override void SetLogo(PrinterLogoLocation location, string data)
        {
            VerifyState(true, true);
            if (location == PrinterLogoLocation.Top)
                topLogo = data ?? string.Empty;
            else if (location == PrinterLogoLocation.Bottom)
                bottomLogo = data ?? string.Empty;
            else
                throw new PosControlException("", ErrorCode.Illegal);
        }

        public override void ValidateData(PrinterStation station, string data)
        {
            VerifyState(true, true);
            ValidateDataImpl(station, data);
        }

        /// <summary>Transaction starts gathering; Normal hands the gathered operations to TransactionPrintImpl.</summary>
        public override void TransactionPrint(PrinterStation station, PrinterTransactionControl control)
        {
            VerifyState(true, true);
            if (control == PrinterTransactionControl.Transaction)
            {
                if (transaction != null)
                    throw new PosControlException("", ErrorCode.Illegal);
                transaction = new PrintOperationCollection(station);
            }
            else if (control == PrinterTransactionControl.Normal)
            {
                // After ClearOutput there is nothing left to print.
                PrintOperationCollection ops = transaction;
                transaction = null;
                if (ops != null)
                    Submit(() => TransactionPrintImpl(ops));
            }
            else
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }

        /// <summary>
        /// Left90/Right90 gather the following prints into a RotatePrintCollection until Normal;
        /// Rotate180 only changes the state every following print carries.
        /// </summary>
        public override void RotatePrint(PrinterStation station, PrintRotation rotation)
        {
            VerifyState(true, true);
            int direction = (int)rotation & 0x1FF;
            if (direction == (int)PrintRotation.Right90 || direction == (int)PrintRotation.Left90)
            {
                if (this.rotation != null)
                    throw new PosControlException("", ErrorCode.Illegal);
                this.rotation = new RotatePrintCollection(station, (Rotation)direction);
            }
            else if (direction == (int)PrintRotation.Normal)
            {
                RotatePrintCollection ops = this.rotation;
                this.rotation = null;
                recRotationMode = PrintRotation.Normal;
                if (ops != null)
                    Output(new RotatePrintOperation(ops), () => RotatePrintImpl(ops), false);
                return;
            }
            else if (direction != (int)PrintRotation.Rotate180)
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
            recRotationMode = rotation;
        }

        /// <summary>PageMode starts gathering; PrintSave prints and stays in page mode; Normal prints and leaves; Cancel drops.</summary>
        public override void PageModePrint(PageModePrintControl control)
        {
            VerifyState(true, true);
            switch (control)
            {
                case PageModePrintControl.PageMode:
                    if (pageMode != null)
                        throw new PosControlException("", ErrorCode.Illegal);
                    pageMode = new PageModePrintCollection(Properties.PageModeStation == PrinterStation.None ? PrinterStation.Receipt : Properties.PageModeStation);
                    break;
                case PageModePrintControl.PrintSave:
                case PageModePrintControl.Normal:
                    {
                        PageModePrintCollection ops = pageMode;
                        if (ops == null)
                            throw new PosControlException("", ErrorCode.Illegal);
                        pageMode = control == PageModePrintControl.PrintSave ? new PageModePrintCollection(ops.Station) : null;
                        Output(new PageModePrintOperation(ops), () => PageModePrintImpl(ops), false);
                        break;
                    }
                case PageModePrintControl.Cancel:
                    pageMode = null;
                    break;
                default:
                    throw new PosControlException("", ErrorCode.Illegal);
            }
        }

        /// <summary>Drops queued asynchronous output and any open transaction, rotation or page.</summary>
        public override void ClearOutput()
        {
            VerifyState(true, false);
            lock (outputQueue)
            {
                outputQueue.Clear();
            }
            transaction = null;
            rotation = null;
            pageMode = null;
        }

        // ---- helpers ----
        private PrinterState CurrentState()
        {
            return new PrinterState(Properties, recRotationMode, topLogo, bottomLogo);
        }

        /// <summary>Puts an operation into the innermost open collection, or prints it.</summary>
        private void Output(PrintOperation op, Func<PrintResults> job, bool rotatable)
        {
            if (rotatable && rotation != null)
                rotation.Add(op);
            else if (pageMode != null && !(op is PageModePrintOperation))
                pageMode.Add(op);
            else if (transaction != null)
                transaction.Add(op);
            else
                Submit(job);
        }

        private void Submit(Func<PrintResults> job)
        {
            if (!Properties.AsyncMode)
            {
                ThrowOnError(job());
                return;
            }
            lock (outputQueue)
            {
                lastOutputId++;
                Properties.OutputId = lastOutputId;
                outputQueue.Enqueue(new KeyValuePair<int, Func<PrintResults>>(lastOutputId, job));
                Properties.State = ControlState.Busy;
                if (outputThread == null)
                {
                    outputThread = new Thread(OutputLoop);
                    outputThread.IsBackground = true;
                    outputThread.Start();
                }
            }
        }

        private void ThrowOnError(PrintResults result)
        {
            if (result == null || result.ErrorCode == ErrorCode.Success)
                return;
            Properties.ErrorLevel = result.ErrorLevel;
            Properties.ErrorString = result.ErrorString ?? string.Empty;
            throw new PosControlException(result.ErrorString ?? string.Empty, result.ErrorCode, result.ErrorCodeExtended);
        }

        /// <summary>
        /// Runs queued jobs in order. A failed job raises DeviceError; Retry runs it again, any
        /// other response drops the rest of the queue. Each finished job raises OutputComplete.
        /// </summary>
        private void OutputLoop()
        {
            while (true)
            {
                KeyValuePair<int, Func<PrintResults>> item;
                lock (outputQueue)
                {
                    if (outputQueue.Count == 0)
                    {
                        outputThread = null;
                        if (Properties.State != ControlState.Closed)
                            Properties.State = ControlState.Idle;
                        if (Properties.FlagWhenIdle)
                        {
                            Properties.FlagWhenIdle = false;
                            QueueEvent(new StatusUpdateEventArgs(PosPrinterStatusIdle));
                        }
                        return;
                    }
                    item = outputQueue.Peek();
                }
                PrintResults result = RunJob(item.Value);
                while (result.ErrorCode != ErrorCode.Success)
                {
                    Properties.State = ControlState.Error;
                    Properties.ErrorLevel = result.ErrorLevel;
                    // This stub always sets ErrorStation to Receipt, whatever station the failed
                    // job printed on. In UnifiedPOS, which POS for .NET follows, ErrorStation
                    // holds the station or stations that were printing when the error was
                    // detected.
                    Properties.ErrorStation = PrinterStation.Receipt;
                    Properties.ErrorString = result.ErrorString ?? string.Empty;
                    DeviceErrorEventArgs args = new DeviceErrorEventArgs(result.ErrorCode, result.ErrorCodeExtended, ErrorLocus.Output, ErrorResponse.Retry);
                    FireErrorEvent(args);
                    Properties.State = ControlState.Busy;
                    if (args.ErrorResponse != ErrorResponse.Retry)
                        break;
                    result = RunJob(item.Value);
                }
                lock (outputQueue)
                {
                    if (result.ErrorCode != ErrorCode.Success)
                        outputQueue.Clear();
                    else if (outputQueue.Count > 0 && outputQueue.Peek().Key == item.Key)
                        outputQueue.Dequeue();
                }
                if (result.ErrorCode == ErrorCode.Success)
                    QueueEvent(new OutputCompleteEventArgs(item.Key));
            }
        }

        private static PrintResults RunJob(Func<PrintResults> job)
        {
            try
            {
                return job() ?? new PrintResults();
            }
            catch (PosControlException e)
            {
                return new PrintResults { ErrorCode = e.ErrorCode, ErrorCodeExtended = e.ErrorCodeExtended, ErrorLevel = PrinterErrorLevel.Fatal };
            }
        }

        /// <summary>Raises DeviceError and waits until the application's handler has set its response.</summary>
        private void FireErrorEvent(DeviceErrorEventArgs args)
        {
            errorAnswered.Reset();
            pendingError = args;
            QueueEvent(args);
            while (!errorAnswered.WaitOne(500))
            {
                if (Properties.State == ControlState.Closed)
                {
                    args.ErrorResponse = ErrorResponse.Clear;
                    break;
                }
            }
            pendingError = null;
        }

        protected override void PostFireEvent(EventArgs posEvent)
        {
            if (posEvent != null && posEvent == pendingError)
                errorAnswered.Set();
            base.PostFireEvent(posEvent);
        }

        private const int PosPrinterStatusIdle = 1001;
    }

    /// <summary>The property store behind PosPrinterBase.</summary>
    public class PrinterProperties : CommonProperties
    {
        // The page-mode positions are kept in private fields a service object may write directly.
        private int pagemodehorizontalposition;
        private int pagemodeverticalposition;

        public int PageModeHorizontalPosition { get { return pagemodehorizontalposition; } set { pagemodehorizontalposition = value; } }
        public int PageModeVerticalPosition { get { return pagemodeverticalposition; } set { pagemodeverticalposition = value; } }
        public int OutputId;

        // The printer's state: a change raises its StatusUpdate (cover 11/12, paper 24/25/26, power
        // 2001-2004 while PowerNotify is on) through the base that made this object.
        internal Action<int> StatusChanged;
        private bool coverOpen;
        private bool recEmpty;
        private bool recNearEnd;

        public bool CoverOpen
        {
            get { return coverOpen; }
            set { if (coverOpen != value) { coverOpen = value; Raise(value ? 11 : 12); } }
        }

        public bool RecEmpty
        {
            get { return recEmpty; }
            set { if (recEmpty != value) { recEmpty = value; Raise(value ? 24 : (recNearEnd ? 25 : 26)); } }
        }

        public bool RecNearEnd
        {
            get { return recNearEnd; }
            set { if (recNearEnd != value) { recNearEnd = value; if (!recEmpty) Raise(value ? 25 : 26); } }
        }

        public new PowerState PowerState
        {
            get { return base.PowerState; }
            set
            {
                if (base.PowerState != value)
                {
                    base.PowerState = value;
                    if (PowerNotify == PowerNotification.Enabled && value != PowerState.Unknown) Raise((int)value);
                }
            }
        }

        private void Raise(int status)
        {
            if (StatusChanged != null) StatusChanged(status);
        }
        public bool AsyncMode;
        public CharacterSetCapability CapCharacterSet;
        public bool CapConcurrentJrnRec;
        public bool CapConcurrentJrnSlp;
        public bool CapConcurrentPageMode;
        public bool CapConcurrentRecSlp;
        public bool CapCoverSensor;
        public bool CapJrn2Color;
        public bool CapJrnBold;
        public PrinterCartridgeSensors CapJrnCartridgeSensor;
        public PrinterColors CapJrnColor;
        public bool CapJrnDHigh;
        public bool CapJrnDWide;
        public bool CapJrnDWideDHigh;
        public bool CapJrnEmptySensor;
        public bool CapJrnItalic;
        public bool CapJrnNearEndSensor;
        public bool CapJrnPresent;
        public bool CapJrnUnderline;
        public bool CapMapCharacterSet;
        public bool CapRec2Color;
        public bool CapRecBarCode;
        public bool CapRecBitmap;
        public bool CapRecBold;
        public PrinterCartridgeSensors CapRecCartridgeSensor;
        public PrinterColors CapRecColor;
        public bool CapRecDHigh;
        public bool CapRecDWide;
        public bool CapRecDWideDHigh;
        public bool CapRecEmptySensor;
        public bool CapRecItalic;
        public bool CapRecLeft90;
        public PrinterMarkFeeds CapRecMarkFeed;
        public bool CapRecNearEndSensor;
        public bool CapRecPageMode;
        public bool CapRecPaperCut;
        public bool CapRecPresent;
        public bool CapRecRight90;
        public bool CapRecRotate180;
        public bool CapRecStamp;
        public bool CapRecUnderline;
        public bool CapSlp2Color;
        public bool CapSlpBarCode;
        public bool CapSlpBitmap;
        public bool CapSlpBold;
        public bool CapSlpBothSidesPrint;
        public PrinterCartridgeSensors CapSlpCartridgeSensor;
        public PrinterColors CapSlpColor;
        public bool CapSlpDHigh;
        public bool CapSlpDWide;
        public bool CapSlpDWideDHigh;
        public bool CapSlpEmptySensor;
        public bool CapSlpFullSlip;
        public bool CapSlpItalic;
        public bool CapSlpLeft90;
        public bool CapSlpNearEndSensor;
        public bool CapSlpPageMode;
        public bool CapSlpPresent;
        public bool CapSlpRight90;
        public bool CapSlpRotate180;
        public bool CapSlpUnderline;
        public bool CapTransaction;
        public PrinterCartridgeNotify CartridgeNotify;
        public int CharacterSet;
        public int[] CharacterSetList;
        public PrinterErrorLevel ErrorLevel;
        public PrinterStation ErrorStation;
        public string ErrorString;
        public bool FlagWhenIdle;
        public string[] FontTypefaceList;
        public PrinterCartridgeStates JrnCartridgeState;
        public PrinterColors JrnCurrentCartridge;
        public bool JrnEmpty;
        public bool JrnLetterQuality;
        public int JrnLineChars;
        public int[] JrnLineCharsList;
        public int JrnLineHeight;
        public int JrnLineSpacing;
        public int JrnLineWidth;
        public bool JrnNearEnd;
        public bool MapCharacterSet;
        public MapMode MapMode;
        public Point PageModeArea;
        public PageModeDescriptors PageModeDescriptor;
        public Rectangle PageModePrintArea;
        public PageModePrintDirection PageModePrintDirection;
        public PrinterStation PageModeStation;
        public Rotation[] RecBarCodeRotationList;
        public Rotation[] RecBitmapRotationList;
        public PrinterCartridgeStates RecCartridgeState;
        public PrinterColors RecCurrentCartridge;
        public bool RecLetterQuality;
        public int RecLineChars;
        public int[] RecLineCharsList;
        public int RecLineHeight;
        public int RecLineSpacing;
        public int RecLinesToPaperCut;
        public int RecLineWidth;
        public int RecSidewaysMaxChars;
        public int RecSidewaysMaxLines;
        public Rotation RotateSpecial;
        public Rotation[] SlpBarCodeRotationList;
        public Rotation[] SlpBitmapRotationList;
        public PrinterCartridgeStates SlpCartridgeState;
        public PrinterColors SlpCurrentCartridge;
        public bool SlpEmpty;
        public bool SlpLetterQuality;
        public int SlpLineChars;
        public int[] SlpLineCharsList;
        public int SlpLineHeight;
        public int SlpLineSpacing;
        public int SlpLinesNearEndToEnd;
        public int SlpLineWidth;
        public int SlpMaxLines;
        public bool SlpNearEnd;
        public PrinterSide SlpPrintSide;
        public int SlpSidewaysMaxChars;
        public int SlpSidewaysMaxLines;

        public PrinterProperties()
        {
            CharacterSetList = JrnLineCharsList = RecLineCharsList = SlpLineCharsList = new int[0];
            FontTypefaceList = new string[0];
            RecBarCodeRotationList = RecBitmapRotationList = SlpBarCodeRotationList = SlpBitmapRotationList = new Rotation[0];
            ErrorString = string.Empty;
            ErrorLevel = PrinterErrorLevel.None;
            MapMode = MapMode.Dots;
            RotateSpecial = Rotation.Normal;
            PageModePrintDirection = PageModePrintDirection.LeftToRight;
        }
    }

    /// <summary>The print properties as they stood when an operation was called.</summary>
    public class PrinterState
    {
        public int CharacterSet;
        public bool MapCharacterSet;
        public MapMode MapMode;
        public Rectangle PageModePrintArea;
        public PageModePrintDirection PageModePrintDirection;
        public int PageModeHorizontalPosition;
        public int PageModeVerticalPosition;
        public PrinterColors RecCurrentCartridge;
        public int RecLineChars;
        public int RecLineHeight;
        public int RecLineSpacing;
        public PrintRotation RecRotationMode;
        public Rotation RotateSpecial;
        public string TopLogo;
        public string BottomLogo;

        public PrinterState(PrinterProperties p, PrintRotation recRotationMode, string topLogo, string bottomLogo)
        {
            CharacterSet = p.CharacterSet;
            MapCharacterSet = p.MapCharacterSet;
            MapMode = p.MapMode;
            PageModePrintArea = p.PageModePrintArea;
            PageModePrintDirection = p.PageModePrintDirection;
            PageModeHorizontalPosition = p.PageModeHorizontalPosition;
            PageModeVerticalPosition = p.PageModeVerticalPosition;
            RecCurrentCartridge = p.RecCurrentCartridge;
            RecLineChars = p.RecLineChars;
            RecLineHeight = p.RecLineHeight;
            RecLineSpacing = p.RecLineSpacing;
            RecRotationMode = recRotationMode;
            RotateSpecial = p.RotateSpecial;
            TopLogo = topLogo;
            BottomLogo = bottomLogo;
        }
    }

    /// <summary>What an *Impl method reports; a non-Success code becomes an exception or a DeviceError event.</summary>
    public class PrintResults
    {
        public ErrorCode ErrorCode = ErrorCode.Success;
        public int ErrorCodeExtended;
        public PrinterErrorLevel ErrorLevel = PrinterErrorLevel.None;
        public string ErrorString = string.Empty;
    }

    public abstract class PrintOperation
    {
    }

    public class PrintNormalOperation : PrintOperation
    {
        public PrintNormalOperation(PrinterStation station, string data, PrinterState state) { Station = station; Data = data; State = state; }
        public PrinterStation Station { get; private set; }
        public string Data { get; private set; }
        public PrinterState State { get; private set; }
    }

    public class PrintBarCodeOperation : PrintOperation
    {
        public PrintBarCodeOperation(PrinterStation station, string data, BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition, PrinterState state)
        {
            Station = station; Data = data; Symbology = symbology; Height = height; Width = width; Alignment = alignment; TextPosition = textPosition; State = state;
        }
        public PrinterStation Station { get; private set; }
        public string Data { get; private set; }
        public BarCodeSymbology Symbology { get; private set; }
        public int Height { get; private set; }
        public int Width { get; private set; }
        public int Alignment { get; private set; }
        public BarCodeTextPosition TextPosition { get; private set; }
        public PrinterState State { get; private set; }
    }

    public class PrintBitmapOperation : PrintOperation
    {
        public PrintBitmapOperation(PrinterStation station, string fileName, int width, int alignment, PrinterState state) { Station = station; FileName = fileName; Width = width; Alignment = alignment; State = state; }
        public PrinterStation Station { get; private set; }
        public string FileName { get; private set; }
        public int Width { get; private set; }
        public int Alignment { get; private set; }
        public PrinterState State { get; private set; }
    }

    public class PrintMemoryBitmapOperation : PrintOperation
    {
        public PrintMemoryBitmapOperation(PrinterStation station, Bitmap bitmap, int width, int alignment, PrinterState state) { Station = station; Bitmap = bitmap; Width = width; Alignment = alignment; State = state; }
        public PrinterStation Station { get; private set; }
        public Bitmap Bitmap { get; private set; }
        public int Width { get; private set; }
        public int Alignment { get; private set; }
        public PrinterState State { get; private set; }
    }

    public class CutPaperOperation : PrintOperation
    {
        public CutPaperOperation(int percentage) { Percentage = percentage; }
        public int Percentage { get; private set; }
    }

    public class MarkFeedOperation : PrintOperation
    {
        public MarkFeedOperation(PrinterMarkFeeds type) { Type = type; }
        public PrinterMarkFeeds Type { get; private set; }
    }

    public class RotatePrintOperation : PrintOperation
    {
        public RotatePrintOperation(RotatePrintCollection collection) { Collection = collection; }
        public RotatePrintCollection Collection { get; private set; }
    }

    public class PageModePrintOperation : PrintOperation
    {
        public PageModePrintOperation(PageModePrintCollection collection) { Collection = collection; }
        public PageModePrintCollection Collection { get; private set; }
    }

    /// <summary>Operations gathered for one station, in call order.</summary>
    public class PrintOperationCollection : Collection<PrintOperation>
    {
        public PrintOperationCollection(PrinterStation station) { Station = station; }
        public PrinterStation Station { get; private set; }
    }

    public class RotatePrintCollection : PrintOperationCollection
    {
        public RotatePrintCollection(PrinterStation station, Rotation rotation) : base(station) { Rotation = rotation; }
        public Rotation Rotation { get; private set; }
    }

    public class PageModePrintCollection : PrintOperationCollection
    {
        public PageModePrintCollection(PrinterStation station) : base(station) { }
    }
}
