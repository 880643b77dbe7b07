using System;
using Microsoft.PointOfService.BaseServiceObjects;
using Microsoft.PointOfService;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections.Generic;
using PriraVex;

namespace DALRATIX
{
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {
        // --- Class/Constant declaration ---

        #region Class/Constant Declaration

        #region Bitmap manegement

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFOHEADER
        {
            public UInt32 biSize;
            public int biWidth;
            public int biHeight;
            public UInt16 biPlanes;
            public UInt16 biBitCount;
            public UInt32 biCompression;
            public UInt32 biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public UInt32 biClrUsed;
            public UInt32 biClrImportant;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BITMAPCOREHEADER
        {
            private UInt32 bcSize;
            private int bcWidth;
            private int bcHeight;
            private int bcPlanes;
            private int bcBitCount;
        }
        
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct RGBQUAD
        {
            private byte rgbBlue;
            private byte rgbGreen;
            private byte rgbRed;
            private byte rgbReserved;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct RGBTRIPLE
        {
            private byte rgbtBlue;
            private byte rgbtGreen;
            private byte rgbtRed;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public UInt16 bmPlanes;
            public UInt16 bmBitsPixel;
            public IntPtr bmBits;
        }

        private enum TernaryRasterOperations : uint
        {
            /// <summary>dest = source</summary>
            SRCCOPY = 0x00CC0020,
            /// <summary>dest = source OR dest</summary>
            SRCPAINT = 0x00EE0086,
            /// <summary>dest = source AND dest</summary>
            SRCAND = 0x008800C6,
            /// <summary>dest = source XOR dest</summary>
            SRCINVERT = 0x00660046,
            /// <summary>dest = source AND (NOT dest)</summary>
            SRCERASE = 0x00440328,
            /// <summary>dest = (NOT source)</summary>
            NOTSRCCOPY = 0x00330008,
            /// <summary>dest = (NOT src) AND (NOT dest)</summary>
            NOTSRCERASE = 0x001100A6,
            /// <summary>dest = (source AND pattern)</summary>
            MERGECOPY = 0x00C000CA,
            /// <summary>dest = (NOT source) OR dest</summary>
            MERGEPAINT = 0x00BB0226,
            /// <summary>dest = pattern</summary>
            PATCOPY = 0x00F00021,
            /// <summary>dest = DPSnoo</summary>
            PATPAINT = 0x00FB0A09,
            /// <summary>dest = pattern XOR dest</summary>
            PATINVERT = 0x005A0049,
            /// <summary>dest = (NOT dest)</summary>
            DSTINVERT = 0x00550009,
            /// <summary>dest = BLACK</summary>
            BLACKNESS = 0x00000042,
            /// <summary>dest = WHITE</summary>
            WHITENESS = 0x00FF0062,
        }

        #endregion

        #endregion

        protected enum GetQRCodeWidth
        {
            NoGet = 0,
            Get   = 1,
            GetAndSave = 2,
            GetAndNoDelete = 3,
            GetAndDelete = 4,
        };

        // --- Method ---

        #region Event

        /// <summary>
        ///     Issue an event of the DeviceErrorEvent class.
        /// </summary>
        /// <param name="posEvent">
        ///     Parameter object of the DeviceErrorEvent type.
        /// </param>
        protected override void PreFireEvent(DeviceErrorEventArgs posEvent)
        {
            eventLog.Logput(TraceLogLevel.Api, "DALRATIX.dll", ClassName,
                "DeviceErrorEvent",
                "ErrorCode:" + posEvent.ErrorCode + "(" + (int)posEvent.ErrorCode + "),Extended:"
                    + posEvent.ErrorCodeExtended);

            // This consumes the flag set by a failed async print. Stored output is discarded
            // before the retry, and the flag is reset so this happens only once.
            if (posEvent.ErrorResponse == ErrorResponse.Retry &&
               CancelOnError == true)
            {
                this.OutputClear();
                CancelOnError = false;
            }

            // A pending clear request overrides the application's response with Clear, and it
            // marks that output was stopped by the clear.
            if (ClearOutputFlg == true)
            {
                posEvent.ErrorResponse = ErrorResponse.Clear;
                ClearOutputFlg = false;
                ClearOutputStoppedFlg = true;
            }


            // There is a fixed 500 ms pause before the error event is delivered to the base class.
            System.Threading.Thread.Sleep(500);
            base.PreFireEvent(posEvent);

            return;
        }

        /// <summary>
        ///     Issue an event of the OutputCompleteEvent class.
        /// </summary>
        /// <param name="posEvent">
        ///     Parameter object of the OutputCompleteEvent type.
        /// </param>
        protected override void PreFireEvent(OutputCompleteEventArgs posEvent)
        {
            eventLog.Logput(TraceLogLevel.Api, "DALRATIX.dll", ClassName,
                "OutputCompleteEvent",
                "OutputID(" + posEvent.OutputId.ToString() + ")");

            base.PreFireEvent(posEvent);

            return;
        }

        /// <summary>
        ///     Issue an event of the StatusUpdateEvent class.
        /// </summary>
        /// <param name="posEvent">
        ///     Parameter object of the StatusUpdateEvent type.
        /// </param>
        /// <remarks>
        ///     Issue contants of StatusCode sream_XXX.
        /// </remarks>
        protected override void PreFireEvent(StatusUpdateEventArgs posEvent)
        {

            StatusNameList.TryGetValue(posEvent.Status,out string StatusName);

            eventLog.Logput(TraceLogLevel.Api, "DALRATIX.dll", ClassName,
                "StatusUpdateEvent",
                StatusName + "(" + posEvent.Status.ToString() + ")");

            base.PreFireEvent(posEvent);

            return;
        }

        #endregion

        #region Printing

        /// <summary>
        /// Print transaction
        /// </summary>
        /// <param name="collection">
        ///     This object combines, to one unit, the order class in the 
        ///     various control method which the application program 
        ///     uses to print on POSPrinter.
        /// </param>
        protected override PrintResults TransactionPrintImpl(PrintOperationCollection collection)
        {
            // Variable definition
            ErrorInfo errorInfo = new ErrorInfo();
            PrintResults result = new PrintResults();

            // define the status parameter.
            PrinterStation station = collection.Station;

            // Print buffer
            byte[] printData = null;                // The printdata address saving print command.
            uint printDataSize = 0;                 // The printdata size.

            // Print concerning 
            byte[] prnCmd = null;                   // Address of a print command.
            uint prnCmdSize = 0;                    // Print command size.

            // Status information
            PrinterStateInfo state = null;

            // Position of the buffer assigned in Dispatch results
            string data = string.Empty;

            // Bitmap file path
            string fileName = string.Empty;
            // Bitmap to be printed
            System.Drawing.Bitmap bmp = null;
            // For specification of the Width of the bit map.
            int bitmapWidth = 0;
            // For specification of the Alignment of the bit map.
            int alignment = 0;

            // barcode information
            string barcodedata = string.Empty;
            BarCodeSymbology barcodesymbology;
            int height = 0;
            int width = 0;
            BarCodeTextPosition barcodetextPosition;
            uint barcodeWidth = 0;
            uint barcodeHeight = 0;
            byte moduleWidth = 0;
            int percentage = 0;
            PrinterMarkFeeds MarkFeedType = default(PrinterMarkFeeds);
            System.Drawing.Bitmap memoryBitmap = null;
            int memoryBitmapWidth = 0;
            int memoryBitmapAlignment = 0;
            uint qrcodeWidthListRemoveCnt = 0;
            string[] qrcodeWidth;

            // The mutex guards QRCodeWidthList for the whole transaction. Each QR barcode consumes
            // the next entry in order, and the entries are removed only in the finally block, so
            // the list must not change while the operations are walked.
            QRCodeWidthListLock.WaitOne();
            try
            {
                // Send a state query to the printer.
                errorInfo = PrinterStatus(station);

                // When the printer status is not OK
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    
                    result.ErrorCode = errorInfo.errorCode;
                    result.ErrorCodeExtended = errorInfo.errorExtendedCode;

                    // Extended codes 201 to 216 are reported as recoverable, with the detail left
                    // in ErrorCodeExtended. Any other failure is fatal, and its extended code is
                    // cleared to 0.
                    if (errorInfo.errorExtendedCode >= 201 && errorInfo.errorExtendedCode <= 216)
                    {
                        result.ErrorString = "See ErrorCodeExtended";
                        result.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        result.ErrorCodeExtended = 0;
                        result.ErrorString = "";
                        result.ErrorLevel = PrinterErrorLevel.Fatal;
                    }
                    return result;
                }

                // All commands are built and concatenated first, and nothing is sent until the
                // end. The first failing operation returns without sending anything, so a
                // transaction prints whole or not at all.
                foreach (PrintOperation o in collection)
                {
                    // Arrange to the syntax to facilitate reading
                    prnCmdSize = 0;
                    // These are reset on each pass so a skipped operation, such as a null bitmap,
                    // appends nothing. A command left over from the previous operation would
                    // otherwise be printed twice.
                    prnCmd = null;

                    // When it is printing the Normal and a memory corresponding.
                    if (o is PrintNormalOperation)
                    {
                        station = ((PrintNormalOperation)o).Station;
                        data = ((PrintNormalOperation)o).Data;
                        state = new PrinterStateInfo(((PrintNormalOperation)o).State);

                        //processing that cannot be done in the print command
                        errorInfo = GetPrintNormalCommand(
                            station,            // Device
                            data,               // Print data
                            ref prnCmd,         // Auto-detect
                            ref prnCmdSize,     // Auto-detect
                            state,              // Status information
                            false,              // PageMode
                            GetQRCodeWidth.GetAndDelete,  // Required operation
                            ref qrcodeWidthListRemoveCnt
                            );
                    }
                    // When Bitmap prints
                    else if (o is PrintBitmapOperation)
                    {
                        station = ((PrintBitmapOperation)o).Station;
                        fileName = ((PrintBitmapOperation)o).FileName;
                        bitmapWidth = ((PrintBitmapOperation)o).Width;
                        alignment = ((PrintBitmapOperation)o).Alignment;
                        errorInfo = CreateBitmap(fileName, ref bmp);
                        // If the file loads but the bitmap is null, no command is built and
                        // errorInfo stays Success, so the operation is silently skipped.
                        if (
                            errorInfo.errorCode == ErrorCode.Success &&
                            bmp != null
                            )
                        {
                            state = new PrinterStateInfo(((PrintBitmapOperation)o).State);
                            //processing that cannot be done in the print command
                            errorInfo = GetPrintBitmapCommand(
                                station,
                                bmp,
                                bitmapWidth,
                                alignment,
                                ref prnCmd,
                                ref prnCmdSize,
                                state);
                        }

                    }
                    // When it is printing Barcode.
                    else if (o is PrintBarCodeOperation)
                    {
                        station = ((PrintBarCodeOperation)o).Station;
                        barcodedata = ((PrintBarCodeOperation)o).Data;
                        barcodesymbology = ((PrintBarCodeOperation)o).Symbology;
                        height = ((PrintBarCodeOperation)o).Height;
                        width = ((PrintBarCodeOperation)o).Width;
                        alignment = ((PrintBarCodeOperation)o).Alignment;
                        barcodetextPosition = ((PrintBarCodeOperation)o).TextPosition;
                        state = new PrinterStateInfo(((PrintBarCodeOperation)o).State);
                        if ((int)barcodesymbology == 505)
                        {                            
                            // Symbology 505 reads its size from the stored list as
                            // "width,height,moduleWidth". The index is the running count of
                            // entries already consumed in this transaction, including those
                            // consumed inside rotate and page mode operations, which share the
                            // same counter.
                            qrcodeWidth = QRCodeWidthList[(int)qrcodeWidthListRemoveCnt].Split(',');
                            barcodeWidth = UInt32.Parse(qrcodeWidth[0]);
                            barcodeHeight = UInt32.Parse(qrcodeWidth[1]);
                            moduleWidth = byte.Parse(qrcodeWidth[2]);
                            // Advancing the counter here keeps later QR codes aligned with their
                            // own list entries, and it tells the finally block how many entries to
                            // remove.
                            qrcodeWidthListRemoveCnt++;
                        }
                        errorInfo = GetPrintBarCodeCommand(
                            station,
                            barcodedata,
                            barcodesymbology,
                            height,
                            width,
                            alignment,
                            barcodetextPosition,
                            ref prnCmd,
                            ref prnCmdSize,
                            ref barcodeWidth,
                            ref barcodeHeight,
                            ref moduleWidth,
                            false,
                            state,
                            false);
                    }
                    // When Rotate Print
                    else if (o is RotatePrintOperation)
                    {
                        errorInfo = GetRotatePrintCommand(
                            ((RotatePrintOperation)o).Collection,
                            ref prnCmd,
                            ref prnCmdSize,
                            ref qrcodeWidthListRemoveCnt
                            );
                    }
                    // When Cut Paper
                    else if (o is CutPaperOperation)
                    {
                        percentage = ((CutPaperOperation)o).Percentage;

                        // The result is not captured, so errorInfo keeps the previous operation's
                        // value.
                        GetCutPaperCommand(
                            percentage,
                            ref prnCmd,
                            ref prnCmdSize
                            );
                    }
                    // When Mark Paper
                    else if (o is MarkFeedOperation)
                    {
                        MarkFeedType = ((MarkFeedOperation)o).Type;
                        errorInfo = GetMarkFeedCommand(
                            MarkFeedType,
                            ref prnCmd,
                            ref prnCmdSize
                            );
                    }
                    // When PageMode
                    else if (o is PageModePrintOperation)
                    {
                        errorInfo = GetPageModePrintCommand(
                            ((PageModePrintOperation)o).Collection,
                            ref prnCmd,
                            ref prnCmdSize,
                            ref qrcodeWidthListRemoveCnt
                          );
                        
                    }
                    // When it is printing the Normal and a memory bitmap corresponding.
                    else if (o is PrintMemoryBitmapOperation)
                    {
                        station = ((PrintMemoryBitmapOperation)o).Station;
                        memoryBitmap = ((PrintMemoryBitmapOperation)o).Bitmap;
                        memoryBitmapWidth = ((PrintMemoryBitmapOperation)o).Width;
                        memoryBitmapAlignment = ((PrintMemoryBitmapOperation)o).Alignment;

                        // A null memory bitmap is skipped without error.
                        if (memoryBitmap != null)
                        {
                            state = new PrinterStateInfo(((PrintMemoryBitmapOperation)o).State);
                            //processing that cannot be done in the print command
                            errorInfo = GetPrintBitmapCommand(
                                station,
                                memoryBitmap,
                                memoryBitmapWidth,
                                memoryBitmapAlignment,
                                ref prnCmd,
                                ref prnCmdSize,
                                state);
                        }

                    }                    

                    // When error has occurred.
                    if (errorInfo.errorCode != ErrorCode.Success)
                    {
                        eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName,
                            "TransactionPrintImpl",
                            "ErrorCode:" + Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) + ", ErrorCodeExtended:" +
                            errorInfo.errorExtendedCode);

                        result.ErrorCode = errorInfo.errorCode;
                        result.ErrorCodeExtended = errorInfo.errorExtendedCode;
                        result.ErrorLevel = PrinterErrorLevel.Fatal;

                        eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                            "TransactionPrintImpl",
                            "ErrorCode:" + Enum.GetName(typeof(ErrorCode), result.ErrorCode) + "(" + (int)result.ErrorCode + "),Extended:"
                                + result.ErrorCodeExtended.ToString());

                        return result;
                    }

                    // Combine the print command in print data.
                    ConstManager.AppendChunk(ref printData, ref printDataSize, prnCmd, prnCmdSize);
                }

                // If it is 0 or more of the output character strings. 
                if (printData != null && 0 < printDataSize)
                {
                    // Print the data for the printer. 
                    errorInfo = DoPrinting(station, printData, printDataSize, true, true);
                }

                // When the print command issue failed.
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    // Set ResultCode(Setting for the ErrorEvent event)
                    eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName,
                        "TransactionPrintImpl",
                        "ErrorCode:" + Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) + ", ErrorCodeExtended:" +
                        errorInfo.errorExtendedCode);

                    result.ErrorCode = errorInfo.errorCode;
                    result.ErrorCodeExtended = errorInfo.errorExtendedCode;

                    // This uses the same 201 to 216 recoverable range as the status check before
                    // printing, so both paths classify errors the same way.
                    if (errorInfo.errorExtendedCode >= 201 && errorInfo.errorExtendedCode <= 216)
                    {
                        result.ErrorString = "See ErrorCodeExtended";
                        result.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        result.ErrorCodeExtended = 0;
                        result.ErrorString = "";
                        result.ErrorLevel = PrinterErrorLevel.Fatal;
                    }

                    // In the asynchronous mode, the data remained behind.
                    if (Properties.AsyncMode)
                    {
                        CancelOnError = true;
                    }
                }
            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName,
                    "TransactionPrintImpl",
                    e.Message);

                eventLog.Logput(TraceLogLevel.Stack, "DALRATIX.dll", ClassName,
                    "TransactionPrintImpl",
                    "\r\n" + e.StackTrace);

                eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                    "TransactionPrintImpl",
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:"
                        + e.ErrorCodeExtended.ToString());

                // The original exception is passed on unchanged after logging. Any other exception
                // is converted to Illegal below.
                throw e;
            }
            catch (Exception e)
            {
                eventLog.Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName,
                    "TransactionPrintImpl",
                    e.Message);

                eventLog.Logput(TraceLogLevel.Stack, "DALRATIX.dll", ClassName,
                    "TransactionPrintImpl",
                    "\r\n" + e.StackTrace);

                eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                    "TransactionPrintImpl",
                    "ErrorCode:Illegal(106),Extended:0");

                throw new PosControlException("", ErrorCode.Illegal);
            }
            finally
            {
                if (result.ErrorCode == ErrorCode.Success || Properties.State == ControlState.Idle)
                {
                    // Entries consumed by this transaction are dropped from the front only on
                    // success or when the device is idle. Otherwise they stay so a retried
                    // transaction reads the same widths again. Example: two QR codes consumed
                    // means two RemoveAt(0) calls.
                    for (int n = 0; n < (long)qrcodeWidthListRemoveCnt; n++)
                    {
                        QRCodeWidthList.RemoveAt(0);
                    }
                }
                QRCodeWidthListLock.ReleaseMutex();
            }
            // return result
            eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                "TransactionPrintImpl",
                "ErrorCode:" + Enum.GetName(typeof(ErrorCode), result.ErrorCode) + "(" + (int)result.ErrorCode + "),Extended:"
                    + result.ErrorCodeExtended.ToString());

            return result;
        }

        protected virtual ErrorInfo GetPrintNormalCommand(
            PrinterStation station,             // Device type
            string data,                        // Print data
            ref byte[] prnCmd,                  // Address of a print command
            ref uint prnCmdSize,                // Print command size
            PrinterStateInfo printerStateInfo,  // Status information
            bool pageMode,                      // PageMode
            GetQRCodeWidth getQrCodeWidth,
            ref uint qrcodeWidthListRemoveCnt
            )
        {
            ErrorInfo errorInfo = new ErrorInfo();
            Encoding encoding = System.Text.Encoding.GetEncoding(EncodingCodePage);
            byte[] data_byte = null;
            byte[] cmd = null;
            uint size = 0;

            // Null data is illegal, while an empty string is accepted with no command.
            if (data == null)
            {
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }

            if (data.Length == 0)
            {
                return errorInfo;
            }

            // Encode.
            try
            {
                // Characters the code page cannot encode make the whole operation illegal.
                data_byte = encoding.GetBytes(data);
            }
            catch
            {
                // When append is failed. 
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }

            // Analyzes the normal print character string you received.
            errorInfo = DoValidateData(
                station,                    // Device type
                data_byte,                  // Data the application wanted to print
                ref cmd,                    // Address of the buffer who stores the print command
                ref size,                   // Input = size of the buffer, Output = Buffer size you used.
                false,                      // Printer command 'true' expect a valid response for the outputCommand
                (uint)data_byte.Length,     // Data size the application wanted to print
                printerStateInfo,           // Status information
                pageMode,                   // PageMode
                getQrCodeWidth,              
                ref qrcodeWidthListRemoveCnt
                );

            // When error is not occured.
            if (errorInfo.errorCode == ErrorCode.Success)
            {
                if (cmd != null && 0 < size)
                {
                    // Duplicate for the print command.
                    prnCmd = (byte[])cmd.Clone();
                    prnCmdSize = size;
                }
            }

            return errorInfo;
        }

        #endregion

        #region Control semantics

        /// <summary>
        ///     Check the contents of the received data.
        /// </summary>
        /// <param name="station">
        ///     One of the values from Microsoft.Pointofservice.
        ///     PrinterStation.
        /// </param>
        /// <param name="data">
        ///     Character string checked.
        /// </param>
        protected override void ValidateDataImpl(
            PrinterStation station,
            string data)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            Encoding encoding = System.Text.Encoding.GetEncoding(EncodingCodePage);
            byte[] data_byte = null;		// Application reception data
            byte[] cmd = null;
            uint size = 0;
            uint dataSize = 0;
            PrinterStateInfo state = null;
            uint qrcodeWidthListRemoveCnt = 0;

            try
            {
                // The station is checked before the data, so an unsupported station fails even
                // when the data is empty.
                errorInfo = CheckStation(station);
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    throw new PosControlException("", errorInfo.errorCode);
                }

                // When data is NULL
                if (data == null)
                {
                    errorInfo.errorCode = ErrorCode.Illegal;
                    throw new PosControlException("", errorInfo.errorCode);
                }

                // When data is a null string
                if (data.Length == 0)
                {
                    return;
                }

                // Encode the data
                try
                {
                    data_byte = encoding.GetBytes(data);
                }
                catch
                {
                    // When encoding Faild
                    errorInfo.errorCode = ErrorCode.Illegal;
                    throw new PosControlException("", errorInfo.errorCode);
                }
                dataSize = (uint)data_byte.Length;

                // The state is built from current properties, so validation uses the same
                // character set, mapping, line and rotation settings that a real print would.
                state = new PrinterStateInfo(Properties.CharacterSet,
                                             Properties.MapCharacterSet,
                                             Properties.MapMode,
                                             Properties.PageModePrintArea,
                                             Properties.PageModePrintDirection,
                                             Properties.PageModeHorizontalPosition,
                                             Properties.PageModeVerticalPosition,
                                             Properties.RecLineChars,
                                             Properties.RecLineHeight,
                                             Properties.RecLineSpacing,
                                             RotateText,
                                             Properties.RotateSpecial,
                                             Properties.RecCurrentCartridge,
                                             TopLogo,
                                             BottomLogo);

                // Analyzes the normal print character string you received.
                errorInfo = DoValidateData(
                    station,        // Device
                    data_byte,      // Data the application wanted to print
                    ref cmd,        // Address of the buffer who stores the print command
                    ref size,       // Input = size of the buffer, Output = Buffer size you used.
                    true,           // Printer command 'true' expect a valid response for the outputCommand
                    dataSize,       // Data size the application wanted to print
                    state,          // Status information
                    false,          // PageMode
                    GetQRCodeWidth.NoGet,   // Required operation
                    ref qrcodeWidthListRemoveCnt
                    );

                cmd = null;
                data_byte = null;

                // When the norma print character string analysis processing ended abnormally.
                if (errorInfo.errorCode != ErrorCode.Success)
                {
                    // If parameter is incorrect, raise an exception
                    throw new PosControlException("", errorInfo.errorCode, errorInfo.errorExtendedCode);
                }

            }
            catch (PosControlException pce)
            {
                eventLog.Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName,
                    "ValidateDataImpl",
                    pce.Message);

                eventLog.Logput(TraceLogLevel.Stack, "DALRATIX.dll", ClassName,
                    "ValidateDataImpl",
                    "\r\n" + pce.StackTrace);

                eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                    "ValidateDataImpl",
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), pce.ErrorCode) + "(" + (int)pce.ErrorCode + "),Extended:"
                        + pce.ErrorCodeExtended.ToString());

                throw pce;
            }
            catch (Exception e)
            {
                eventLog.Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName,
                    "ValidateDataImpl",
                    e.Message);

                eventLog.Logput(TraceLogLevel.Stack, "DALRATIX.dll", ClassName,
                    "ValidateDataImpl",
                    "\r\n" + e.StackTrace);

                eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                    "ValidateDataImpl",
                    "ErrorCode:Illegal(106),Extended:0");

                throw new PosControlException("", ErrorCode.Illegal);
            }

            eventLog.Logput(TraceLogLevel.Trace, "DALRATIX.dll", ClassName,
                "ValidateDataImpl",
                "ErrorCode:" + Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) + "(" + (int)errorInfo.errorCode + "),Extended:"
                    + errorInfo.errorExtendedCode.ToString());

        }

        #endregion

        #region Local method

        ///<summary>
        ///     Get the CurrentFontSelected from the RecLineChars value
        /// </summary>
        /// <param name="recLineChars">
        ///     Value of the RecLineChars set.
        /// </param>
        protected virtual uint GetCurrentFontSelected(int recLineChars)
        {
            uint idx = 0;
            int paperLine = 0;

            // This returns the index of the first RecLineCharsList entry that is at least
            // recLineChars. If none is, it returns the list length, an index one past the last
            // entry. Example: with list {42,56} and 50, it returns 1.
            paperLine = Properties.RecLineCharsList.Length;

            for (idx = 0; idx < paperLine; idx++)
            {
                if (recLineChars <= Properties.RecLineCharsList[idx])
                {
                    break;
                }
            }

            return idx;
        }

        /// <summary>
        ///     Setting of the Statistics information.
        /// </summary>
        /// <param name="statisticsInfo">
        ///     Buffer who stored the statistics information obtained from the printer.
        /// </param>
        protected virtual bool SetStatisticsInfo(byte[][] statisticsInfo)
        {
            string[] statisticsInfoStr = new string[4];
            string S_key=null;
            string S_value;
            bool returnValue = true;
            bool success;

            // An unrecognised port type leaves Interface null and makes the result false, but the
            // other statistics are still set.
            switch (checkCommon.PortCheck(PortName))
            {
                case CheckCommon.PortType.COM:
                    statisticsInfoStr[3] = "Serial";
                    break;
                case CheckCommon.PortType.LPT:
                    statisticsInfoStr[3] = "Parallel";
                    break;
                case CheckCommon.PortType.PnPUSB:
                case CheckCommon.PortType.NoPnPUSB:
                    statisticsInfoStr[3] = "USB";
                    break;
                case CheckCommon.PortType.NET:
                    statisticsInfoStr[3] = "Ethernet";
                    break;
                default:
                    returnValue = false;
                    break;
            }

            for (int i = 0; i < 4; i++)
            {
                if (i < 3)
                {
                    // Only the first three arrays are read, so statisticsInfo must hold at least
                    // three entries. Each entry is decoded with the current code page, cut to 15
                    // characters, then trimmed.
                    statisticsInfoStr[i] = System.Text.Encoding.GetEncoding(EncodingCodePage).GetString(statisticsInfo[i]);
                    if (15 < statisticsInfoStr[i].Length)
                    {
                        statisticsInfoStr[i] = statisticsInfoStr[i].Substring(0, 15);
                    }
                    statisticsInfoStr[i] = statisticsInfoStr[i].Trim();
                }

                switch (i)
                {
                    case 0:
                        S_key = "FirmwareRevision";
                        break;
                    case 1:
                        S_key = "ManufacturerName";
                        break;
                    case 2:
                        S_key = "ModelName";
                        break;
                    case 3:
                        S_key = "Interface";
                        break;
                }
                S_value = statisticsInfoStr[i];
                success = base.SetStatisticValue(S_key, S_value);
                // A failed SetStatisticValue does not stop the loop. The remaining keys are still
                // written and only the result becomes false.
                if (!success)
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }


        /// <summary>
        ///     Check the receiving bar code data.
        /// </summary>
        /// <param name="station">
        ///     Device type.
        /// </param>
        /// <param name="barcodeData">
        ///     Bar code print data string / print command is stored
        /// </param>
        /// <param name="prnCmd">
        ///     For storing print command
        /// </param>
        /// <param name="prnCmdSize">
        ///     Input  :  size of the buffer who stored the print command
        ///     Output :  stored the print command size
        /// </param>
        /// <param name="barcodeDataIndex">
        ///     Start position of the barCode data
        /// </param>
        /// <param name="nbarCodeData">
        ///     Print bar code data size
        /// </param>
        /// <param name="checkForSupport">
        ///     For distinguishing whether to call the OutputCommand ()
        /// </param>
        /// <param name="printerStateInfo">
        ///     Status information
        /// </param>
        /// <param name="pageMode">
        ///     PageMode
        /// </param>
        protected virtual ErrorInfo CheckBarcodeData(
            PrinterStation station,
            ref byte[] barcodeData,
            uint barcodeDataIndex,
            int nbarCodeData,
            ref byte[] prnCmd,
            ref uint prnCmdSize,
            bool checkForSupport,
            PrinterStateInfo printerStateInfo,
            bool pageMode,
            GetQRCodeWidth getQRCodeWidth,
            ref uint qrcodeWidthListRemoveCnt
            )
        {
            // The base implementation rejects all barcode data as Illegal. Any support has to be
            // provided by an override.
            ErrorInfo errorInfo = new ErrorInfo();
            errorInfo.errorCode = ErrorCode.Illegal;
            return errorInfo;
        }

        /// <summary>
        ///     Delete of each section of Statistics information.
        /// </summary>
        /// <param name="stats">
        ///     XML string of the Statistics information
        /// </param>
        private string EditStatistics(string stats)
        {

            string returnString = stats;

            // "<SerialNumber></SerialNumber>" section delete.
            int SerialNumberStartIndex = returnString.IndexOf("<SerialNumber>");
            int SerialNumberLastIndex = returnString.IndexOf("</SerialNumber>");
            if (SerialNumberStartIndex != -1 && SerialNumberLastIndex != -1)
            {
                returnString = returnString.Remove(SerialNumberStartIndex, (SerialNumberLastIndex - SerialNumberStartIndex) + "</SerialNumber>".Length);
            }

            // "<ManufactureDate></ManufactureDate>" section delete.
            int ManufactureDateStartIndex = returnString.IndexOf("<ManufactureDate>");
            int ManufactureDateLastIndex = returnString.IndexOf("</ManufactureDate>");
            if (ManufactureDateStartIndex != -1 && ManufactureDateLastIndex != -1)
            {
                returnString = returnString.Remove(ManufactureDateStartIndex, (ManufactureDateLastIndex - ManufactureDateStartIndex) + "</ManufactureDate>".Length);
            }

            // "<MechanicalRevision></MechanicalRevision>" section delete.
            int MechanicalRevisionStartIndex = returnString.IndexOf("<MechanicalRevision>");
            int MechanicalRevisionLastIndex = returnString.IndexOf("</MechanicalRevision>");
            if (MechanicalRevisionStartIndex != -1 && MechanicalRevisionLastIndex != -1)
            {
                returnString = returnString.Remove(MechanicalRevisionStartIndex, (MechanicalRevisionLastIndex - MechanicalRevisionStartIndex) + "</MechanicalRevision>".Length);
            }

            return returnString;
        }


        //Set to event log.
        protected void Logput(TraceLogLevel loglevel, string dllName, string className, string methodName, string msg)
        {
            //If log level is default(zero), do nothing
            if(eventLog.TraceLogLevel != TraceLogLevel.Off)
                if (eventLog.TraceLogLevel <= loglevel)
                {

                    // Frame 2 is the caller of this method's caller. Its module decides whether
                    // the entry is logged. The Stack level logs regardless of module.
                    StackTrace st = new StackTrace();
                    StackFrame frame = st.GetFrame(2);
                    System.Reflection.MethodBase cm = frame.GetMethod() as System.Reflection.MethodBase;

                    if ((MyModuleName == cm.ReflectedType.Module.Name ||
                        SdkPointOfServiceDllName == cm.ReflectedType.Module.Name ||
                        SdkControlBaseDllName == cm.ReflectedType.Module.Name) ||
                        eventLog.TraceLogLevel == TraceLogLevel.Stack)

                    {
                        eventLog.Logput(loglevel, dllName, className, methodName, msg);
                    }

                }

        }

        /// <summary>
        /// Delete of the print data kept by device control.
        /// </summary>
        protected virtual ErrorInfo OutputClear()
        {
            ErrorInfo errorInfo = new ErrorInfo();

            return errorInfo;
        }

        //This method is called when OpenProperty
        public void setEncodingCodePage()
        {
            bool ret = false;
            int codePage = Properties.CharacterSet;

            //System Default Codepage
            if (codePage == 255)
            {
                codePage = Encoding.Default.CodePage;
            }
            else
            {
                foreach (EncodingInfo info in Encoding.GetEncodings())
                {
                    if (codePage == info.CodePage)
                    {
                        ret = true;
                        break;
                    }
                }
                if(!ret)
                {
                    //set system Default Codepage
                    codePage = Encoding.Default.CodePage;
                }
            }

            EncodingCodePage = codePage;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }

}
