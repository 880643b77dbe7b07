/*
 * Holds shared printer operations used by the derived printer classes: loading an image file into
 * a Bitmap, opening and closing the device port when the device is enabled or disabled, converting
 * stored sizes when the map mode changes, sending receipt data with a status wait after a write
 * timeout, reading from the port, and choosing the receipt characters per line. Several virtual
 * members only throw ErrorCode.Illegal, so a derived class must override them before they do
 * anything. Properties, PortRef and portMonitor are shared state: enabling fills PortRef, and
 * printing and reading use it only after PrinterStatus reports Success. DoRecLineChars ends by
 * calling DoRecLineSpacing.
 */
using PriraVex;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using Microsoft.PointOfService.BaseServiceObjects;
using Microsoft.PointOfService;

namespace DALRATIX
{
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {
        #region Methods

        /// <summary>
        /// Each step runs only while retError is still Success, so the first failure decides the
        /// result. A missing file gives NoExist. An extension error, an unlisted extension or a
        /// failed load gives Extended 207. The ref bitmap is assigned only on full success, so on
        /// failure the caller keeps whatever it passed in.
        /// </summary>
        protected virtual ErrorInfo CreateBitmap(string fileName, ref Bitmap bitmap)
        {
            ErrorInfo retError = new ErrorInfo();
            string ext = string.Empty;
            Bitmap bmp = null;

            if (!File.Exists(fileName))
            {
                // file not found
                retError.errorCode = ErrorCode.NoExist;
            }

            if (retError.errorCode == ErrorCode.Success)
            {
                //get extension
                try
                {
                    ext = Path.GetExtension(fileName);
                }
                catch
                {
                    retError.errorCode = ErrorCode.Extended;
                    retError.errorExtendedCode = 207;
                }

                if (retError.errorCode == ErrorCode.Success)
                {
                    // The compare ignores case (third argument true), so "LOGO.JPG" passes, while
                    // ".png" or a name with no extension goes to the else branch. Only the name is
                    // checked here; content that cannot be decoded is caught by the Bitmap
                    // constructor below.
                    if (string.Compare(ext, ".jpg", true) == 0 || string.Compare(ext, ".jpeg", true) == 0 ||
                        string.Compare(ext, ".gif", true) == 0 || string.Compare(ext, ".bmp", true) == 0)
                    {
                        //create bitmap object
                        try
                        {
                            bmp = new Bitmap(fileName);
                        }
                        catch
                        {
                            retError.errorCode = ErrorCode.Extended;
                            retError.errorExtendedCode = 207;
                        }
                        if (retError.errorCode == ErrorCode.Success)
                        {
                            bitmap = bmp;
                        }
                    }
                    else
                    {
                        //file format error (not unsupported)
                        retError.errorCode = ErrorCode.Extended;
                        retError.errorExtendedCode = 207;
                    }
                }
            }

            return retError;
        }

        /// <summary>
        /// Returns a fresh PrintResults and sends nothing to the device.
        /// </summary>
        protected override PrintResults CutPaperImpl(int percentage)
        {
            PrintResults result = new PrintResults();

            return result;
        }

        /// <summary>
        /// Gives the palette size of a DIB header. A nonzero biClrUsed wins, so biClrUsed 12
        /// returns 12 whatever the bit count. Otherwise 1, 4 or 8 bits give 2, 16 or 256 entries.
        /// Other depths, such as 24, return 0, since such bitmaps carry no color table.
        /// </summary>
        protected uint DibNumColors(BITMAPINFOHEADER bitmapInfoHeader)
        {
            if(bitmapInfoHeader.biClrUsed != 0)
            {
                return bitmapInfoHeader.biClrUsed;
            }

            switch (bitmapInfoHeader.biBitCount)
            {
                case 1:
                    return 2;

                case 4:
                    return 16;

                case 8:
                    return 256;

                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Callers get ErrorCode.Illegal unless a derived class overrides this. The same holds for
        /// both health check methods below.
        /// </summary>
        protected virtual void DoCharacterSet(int characterSet)
        {
            throw new PosControlException("", ErrorCode.Illegal);
        }

        protected virtual string DoCheckHealthInteractive()
        {
            throw new PosControlException("", ErrorCode.Illegal);
        }

        protected virtual string DoCheckHealthInternal()
        {
            throw new PosControlException("", ErrorCode.Illegal);
        }

        /// <summary>
        /// The port type is read before base.DeviceEnabled is set, and the flag is set before the
        /// port is touched. Any open or setup failure afterwards resets DeviceEnabled to false
        /// through the PosCommon cast. For NET ports, enabling opens nothing here, and disabling
        /// only sets SituateStatusThreadNet to false.
        /// </summary>
        protected virtual ErrorInfo DoDeviceEnabled(bool enabled)
        {
            ErrorInfo retError = new ErrorInfo();
            CheckCommon.PortType iType;

            iType = checkCommon.PortCheck(this.PortName);   //Checks type of port.

            //Set DeviceEnabled attribute
            base.DeviceEnabled = enabled;

            if (enabled)
            {
                //Port Open                   
                if (iType != CheckCommon.PortType.NET)
                {
                    // PortRef is the same object later given to PMClosePort and whose PortHandleId
                    // is cleared on disable.
                    retError = portMonitor.PMOpenPort(PortName, AccessMode, PortRef, PhysicalDeviceID);
                    if (retError.errorCode != ErrorCode.Success)
                    {
                        ((PosCommon)this).DeviceEnabled = false;

                        //port is busy
                        if (iType == CheckCommon.PortType.PnPUSB || iType == CheckCommon.PortType.NoPnPUSB)
                        {
                            // On USB ports, every open failure except Extended 60004 is reported
                            // as Extended 60002. A plain Failure becomes 60002, while 60004 passes
                            // through unchanged. On other port types the open error is returned as
                            // it is.
                            if (retError.errorCode != ErrorCode.Extended ||
                                retError.errorExtendedCode != 60004)
                            {
                                retError.errorCode = ErrorCode.Extended;
                                retError.errorExtendedCode = 60002;
                            }
                        }
                    }
                    else
                    {
                        //Set Timeouts
                        retError = SetPortTimeOuts();
                        // When the timeouts fail, SetPortOther is skipped and the timeout
                        // failure is returned. Otherwise the result of SetPortOther is returned.
                        if (retError.errorCode != ErrorCode.Success)
                        {
                            //Set of Timeout failed
                            ((PosCommon)this).DeviceEnabled = false;  //Port Close
                        }
                        else
                        {
                            //Set of something
                            retError = SetPortOther();
                            if (retError.errorCode != ErrorCode.Success)
                            {
                                //Set of something failed
                                ((PosCommon)this).DeviceEnabled = false;  //Port Close
                            }
                        }
                    }
                }
            }
            else
            {
                //port Close
                if (iType == CheckCommon.PortType.NET)
                {
                    portMonitor.SituateStatusThreadNet = false;
                }
                else
                {
                    portMonitor.PMClosePort(PortRef);
                    // Clearing the handle means PortRef no longer holds the closed handle value.
                    PortRef.PortHandleId = System.IntPtr.Zero;   //Set Null      
                }
            }
            return retError;
        }

        /// <summary>
        /// For a new mode, each stored line size and each page-mode value is converted from the
        /// current Properties.MapMode to the requested one. A request equal to the current mode
        /// changes nothing. Any value outside the four listed modes throws Illegal.
        /// </summary>
        protected virtual void DoMapMode(MapMode mapmode)
        {
            int x = 0;

            switch (mapmode)
            {
                case MapMode.Dots:
                case MapMode.Metric:
                case MapMode.English:
                case MapMode.Twips:
                    {
                        if (mapmode != Properties.MapMode)
                        {
                            // A line value whose conversion yields 0 keeps its old number, which
                            // is still in the old unit.
                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.RecLineWidth);
                            if (x != 0)
                                Properties.RecLineWidth = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.RecLineHeight);
                            if (x != 0)
                                Properties.RecLineHeight = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.RecLineSpacing);
                            if (x != 0)
                                Properties.RecLineSpacing = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.JrnLineWidth);
                            if (x != 0)
                                Properties.JrnLineWidth = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.JrnLineHeight);
                            if (x != 0)
                                Properties.JrnLineHeight = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.JrnLineSpacing);
                            if (x != 0)
                                Properties.JrnLineSpacing = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.SlpLineWidth);
                            if (x != 0)
                                Properties.SlpLineWidth = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.SlpLineHeight);
                            if (x != 0)
                                Properties.SlpLineHeight = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, (int)Properties.SlpLineSpacing);
                            if (x != 0)
                                Properties.SlpLineSpacing = x;

                            // Unlike the line values, page-mode results are assigned even when
                            // they are 0.
                            int x2 = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModeArea.X);
                            int y2 = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModeArea.Y);
                            Properties.PageModeArea = new Point(x2, y2);

                            int x3 = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModePrintArea.X);
                            int y3 = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModePrintArea.Y);
                            int width3 = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModePrintArea.Width);
                            int height3 = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModePrintArea.Height);
                            Properties.PageModePrintArea = new Rectangle(x3, y3, width3, height3);

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModeHorizontalPosition);
                            Properties.PageModeHorizontalPosition = x;

                            x = ConvertMode((int)Properties.MapMode, (int)mapmode, Properties.PageModeVerticalPosition);
                            Properties.PageModeVerticalPosition = x;

                            // This must come last, because every ConvertMode call above reads
                            // Properties.MapMode as the source unit. Updating it earlier would
                            // make the later conversions use the new mode as their source.
                            Properties.MapMode = mapmode;
                        }
                        break;
                    }
                default:
                    {
                        throw new PosControlException("", ErrorCode.Illegal);
                    }
            }
        }

        /// <summary>
        /// Only stores the value on the base class; nothing is sent to the device.
        /// </summary>
        protected virtual void DoPowerNotifyEnable(PowerNotification powerNotification)
        {
            base.PowerNotify = powerNotification;
        }

        /// <summary>
        /// Accepts only the Receipt station with non-null data. The outer while runs at most once,
        /// because every path ends in break. If PrinterStatus fails first, that error is returned
        /// and nothing is printed. Any print result other than Timeout is returned directly.
        /// </summary>
        protected ErrorInfo DoPrinting(PrinterStation station, byte[] data, uint buffSize, bool logFlag, bool responseCheck)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            ErrorInfo retryError = new ErrorInfo();
            long maxWaitingTime = 0;
            Stopwatch retrySW = new Stopwatch();

            if (station != PrinterStation.Receipt || data == null)
            {
                //The selection of Station is mistake.
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }

            //Preparation of printing data
            AsyncPrintData printData = new AsyncPrintData();
            if (printData == null)
            {
                //printData is null
                errorInfo.errorCode = ErrorCode.Failure;
                return errorInfo;
            }

            printData.Data = data;
            printData.BuffSize = buffSize;
            printData.Station = station;
            printData.ResponseCheck = responseCheck;

            // Log (Hex)
            if (logFlag)
            {
                eventLog.Logput(TraceLogLevel.ControlCommand, "DALRATIX.dll", ClassName, "DoPrinting", "--- Hex ---");
                // BitConverter gives "1B-40" for bytes 0x1B 0x40, and the Replace turns it into
                // "1B 40".
                eventLog.Logput(TraceLogLevel.ControlCommand, "DALRATIX.dll", ClassName, "DoPrinting", BitConverter.ToString(data).Replace("-", " "));
            }
            while ((errorInfo = PrinterStatus(station)).errorCode == ErrorCode.Success)
            {
                eventLog.Logput(TraceLogLevel.TraceLevel2, "DALRATIX.dll", ClassName, "DoPrinting", "State:" + Enum.GetName(typeof(ControlState), Properties.State) + "(" + Properties.State + ")");

                //Printing
                errorInfo = PrintOnPrinter(printData);

                if (errorInfo.errorCode != ErrorCode.Timeout)
                {
                    break;
                }

                // The wait window is PortWriteTimeout plus 2000 ms, compared against
                // ElapsedMilliseconds. For example, 3000 gives 5000 ms. If status reports an error
                // inside the window, that error replaces Timeout after a 500 ms sleep. If status
                // stays Success for the whole window, Timeout is returned.
                maxWaitingTime = PortWriteTimeout + 2000;
                retrySW.Start();

                while (retrySW.ElapsedMilliseconds <= maxWaitingTime)
                {
                    retryError = PrinterStatus(station);
                    if (retryError.errorCode != ErrorCode.Success)
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(500));
                        errorInfo = retryError;
                        break;
                    }
                }
                break;
            }

            //Memory Release
            if (printData != null)
            {
                printData = null;
            }
            return errorInfo;
        }

        /// <summary>
        /// Only the Receipt station with a nonzero readDataSize is accepted. If the status check
        /// fails, the port is not read, readData is left untouched, and the status error is
        /// returned. Otherwise readData and readDataSize are whatever PMReadPort sets them to.
        /// </summary>
        protected ErrorInfo DoReceiving(PrinterStation station, ref byte[] readData, ref uint readDataSize)
        {
            ErrorInfo errorInfo = new ErrorInfo();

            if (station != PrinterStation.Receipt || readDataSize == 0)
            {
                //The selection of Station is mistake. or Wrong data size for read
                errorInfo.errorCode = ErrorCode.Illegal;
                return errorInfo;
            }

            //Status check
            errorInfo = PrinterStatus(station);
            if (errorInfo.errorCode == ErrorCode.Success)
            {
                //read data
                errorInfo = portMonitor.PMReadPort(PortRef, ref readData, ref readDataSize);
            }

            return errorInfo;
        }

        /// <summary>
        /// The first list entry that is at least the requested count picks index i. That index
        /// selects both a height byte from GetCharHeightList and a divisor from dividScale. For
        /// example, with a list {42, 56} and a request of 50, i is 1 and the divisor is 9. A
        /// request of 0 or less, or above the last entry, throws Illegal.
        /// </summary>
        protected virtual void DoRecLineChars(int recLineChars)
        {
            byte[] heightBytes = new byte[4];
            int[] dividScale = { 12, 9, 8 };
            uint i = 0;
            int recLineCharsCnt = 0;

            VerifyState(true, true);
            recLineCharsCnt = ((PosPrinter)this).RecLineCharsList.Length;

            for (i = 0; i < recLineCharsCnt; i++)
            {
                if (recLineChars <= Properties.RecLineCharsList[i]) break;
            }

            if ((recLineChars <= 0) || (i >= recLineCharsCnt))
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
            else
            {
                // The int from GetCharHeightList is split into its four bytes in the machine's
                // byte order, and byte i is the dot height for that choice.
                heightBytes = BitConverter.GetBytes(GetCharHeightList());

                Properties.RecLineHeight = ConvertMode((int)MapMode.Dots, (int)Properties.MapMode, heightBytes[(int)i]);
                Properties.RecLineChars = Properties.RecLineCharsList[(int)i];
                // 936 is divided by the divisor, so index 0 gives 936 / 12 = 78.
                Properties.RecSidewaysMaxChars = (int)(936 / dividScale[(int)i]);
                // This overwrites the value set two lines above with the line width in dots
                // divided by the divisor. For example, 576 dots / 9 = 64.
                Properties.RecLineChars = ConvertMode((int)Properties.MapMode, (int)MapMode.Dots, Properties.RecLineWidth) / dividScale[(int)i];
                Properties.RecLineHeight = ConvertMode((int)MapMode.Dots, (int)Properties.MapMode, heightBytes[(int)i]);

                // DoRecLineSpacing as defined in this class throws Illegal. Without an override,
                // the call throws after all of the properties above have already been assigned.
                DoRecLineSpacing(Properties.RecLineSpacing);
            }
        }

        /// <summary>
        /// Callers get ErrorCode.Illegal unless a derived class overrides this.
        /// </summary>
        protected virtual void DoRecLineSpacing(int recLineSpacing)
        {
            throw new PosControlException("", ErrorCode.Illegal);
        }

        #endregion Methods
    }
}
