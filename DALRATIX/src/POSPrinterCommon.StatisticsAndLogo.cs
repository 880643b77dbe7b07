/*
 * Adds trace logging and device checks to a set of POS for .NET printer operations and capability
 * properties before handing them to PosPrinterBase. The three RetrieveStatistics overloads follow
 * one path: check the statistics capability, require a successful receipt-station status, raise
 * portMonitor.GetStatisticsInfo, and poll portMonitor.SetStatisticsFinished before reading the
 * base statistics and passing them through EditStatistics. SetLogo encodes the logo text with the
 * EncodingCodePage encoding and rejects data that contains a logo-print escape. It stores the
 * bytes in TopLogo or BottomLogo with their sizes, then forwards the call to the base. The
 * remaining methods and getters log the call, delegate to the base, and log the resulting error
 * code or success, turning non-POS exceptions into Illegal where they catch them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;

namespace DALRATIX
{
    /*******************/
    /*POSPrinter共通定義*/
    /*******************/
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {
        #region メソッド
        /*******************/
        /* RetrieveStatistics*/
        /*******************/
        public override string RetrieveStatistics()
        {
            // errorInfo is overwritten by PrinterStatus below, so this first instance only gives
            // the variable a value before the capability check.
            ErrorInfo errorInfo = new ErrorInfo();
            // The module-level entry trace is written before any check, so even a refused call
            // leaves an entry line that pairs with the TRACE_MAIN result line logged on each exit
            // path.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "RetrieveStatistics", "");
            
            // 実装 Retrieve all statistic values for the device.
            String statistics = String.Empty;
            // Statistics are refused with Illegal when CapStatisticsReporting is false, and in
            // that case no status query or port request is made.
            if (!(base.Properties.CapStatisticsReporting))
            {
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "RetrieveStatistics",
                    "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Only the receipt station status is checked, whatever statistics are requested. A
            // non-Success code is logged and then thrown to the caller together with its extended
            // code.
            errorInfo = PrinterStatus(PrinterStation.Receipt);
            if (errorInfo.errorCode != ErrorCode.Success)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "RetrieveStatistics",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) +
                    "(" + (int)errorInfo.errorCode + "),Extended:" + errorInfo.errorExtendedCode);
                throw new PosControlException("", errorInfo.errorCode, errorInfo.errorExtendedCode);

            }
            
            // Raising GetStatisticsInfo is the request to portMonitor. The loop below then waits
            // for SetStatisticsFinished, which this method only reads and never sets or clears.
            portMonitor.GetStatisticsInfo = true;
            // The flag is polled at most 12 times, with a 500 ms sleep after each miss. It is
            // checked at 0, 0.5 … 5.5 s, and Offline is thrown after the twelfth sleep, about 6 s
            // after the request.
            for (int i = 0; i < 12; i++ )
            {
                if (portMonitor.SetStatisticsFinished)
                {
                    // The base builds the statistics string from the values it holds, and
                    // EditStatistics then reworks that string before it is returned.
                    statistics = base.RetrieveStatistics();
                    statistics = EditStatistics(statistics);
                    eventLog.Logput(PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "RetrieveStatistics",
                        "ErrorCode:Success(0),Extended:0");
                    return statistics;
                }
                System.Threading.Thread.Sleep(500);
            }
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "RetrieveStatistics",
                "ErrorCode:Offline(108),Extended:0");
            // A timeout is reported as Offline with extended code 0. The trace line written just
            // before it marks that the failure came from the polling loop and not from
            // PrinterStatus.
            throw new PosControlException("", ErrorCode.Offline); 

           }

        /******************************/
        /* RetrieveStatistics Overload*/
        /******************************/
        public override string RetrieveStatistics(StatisticCategories statistics)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            // Enum.GetName gives the category name for the trace. It returns null for a value
            // outside the enumeration, and null concatenates as an empty string.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "RetrieveStatistics", "statistics:" + System.Enum.GetName(typeof(StatisticCategories), statistics));

            // 実装 Retrieve provided statistic value for the device.
            String stats = String.Empty;
            // Same capability rule as the parameterless overload: without CapStatisticsReporting
            // the call is Illegal.
            if (!(base.Properties.CapStatisticsReporting))
            {
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "RetrieveStatistics",
                    "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // A non-Success receipt status is thrown unchanged, so a printer error stops the
            // request before portMonitor is asked.
            errorInfo = PrinterStatus(PrinterStation.Receipt);
            if (errorInfo.errorCode != ErrorCode.Success)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "RetrieveStatistics",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) +
                    "(" + (int)errorInfo.errorCode + "),Extended:" + errorInfo.errorExtendedCode);
                throw new PosControlException("", errorInfo.errorCode, errorInfo.errorExtendedCode);
            }
            
            // Same request flag and 12 × 500 ms wait as the parameterless overload, about 6 s
            // before Offline is thrown.
            portMonitor.GetStatisticsInfo = true;
            for (int i = 0; i < 12; i++)
            {
                if (portMonitor.SetStatisticsFinished)
                {
                    // The category is passed unchanged to the base, which picks the matching
                    // statistics, and EditStatistics then handles the result as in the other
                    // overloads.
                    stats = base.RetrieveStatistics(statistics);
                    stats = EditStatistics(stats);
                    eventLog.Logput(PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "RetrieveStatistics",
                       "ErrorCode:Success(0),Extended:0");
                    return stats;
                }
                System.Threading.Thread.Sleep(500);
            }
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "RetrieveStatistics",
                "ErrorCode:Offline(108),Extended:0");
            // Reached only when SetStatisticsFinished stayed false on all 12 checks.
            throw new PosControlException("", ErrorCode.Offline); 


        }

        /******************************/
        /* RetrieveStatistics Overload*/
        /******************************/
        public override string RetrieveStatistics(string[] statistics)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            // String.Join writes the requested names separated by commas; for example, {"A","B"}
            // is logged as statistics:A,B.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "RetrieveStatistics", "statistics:" + String.Join(",", statistics));
            
            // 実装 Retrieve provided statistic values for the device.
            String stats = String.Empty;
            if (!(base.Properties.CapStatisticsReporting))
            {
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "RetrieveStatistics",
                    "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // The receipt status gates this overload too, even when the names requested are about
            // other parts of the device.
            errorInfo = PrinterStatus(PrinterStation.Receipt);
            if (errorInfo.errorCode != ErrorCode.Success)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "RetrieveStatistics",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) +
                    "(" + (int)errorInfo.errorCode + "),Extended:" + errorInfo.errorExtendedCode);
                throw new PosControlException("", errorInfo.errorCode, errorInfo.errorExtendedCode);
            }
            
            // The request, wait and timeout behave exactly as in the other two overloads.
            portMonitor.GetStatisticsInfo = true;
            for (int i = 0; i < 12; i++)
            {
                if (portMonitor.SetStatisticsFinished)
                {
                    // The array of names goes to the base as given, and its result goes through
                    // EditStatistics like the others.
                    stats = base.RetrieveStatistics(statistics);
                    stats = EditStatistics(stats);
                    eventLog.Logput(PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "RetrieveStatistics",
                       "ErrorCode:Success(0),Extended:0");
                    return stats;
                }
                System.Threading.Thread.Sleep(500);
            }
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "RetrieveStatistics",
                "ErrorCode:Offline(108),Extended:0");
            throw new PosControlException("", ErrorCode.Offline);
        }
        
        /**************/
        /* RotatePrint*/
        /**************/
        public override void RotatePrint(PrinterStation station, PrintRotation rotation)
        {
            // Issue a Rotation control command to the printer.
            base.RotatePrint(station, rotation);
        }

        /*************/
        /* SetBitmap */
        /*************/
        public override void SetBitmap(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment)
        {
            // Associate a bitmap in the specified Printer Station with the value specified in BitmapNumber
            base.SetBitmap(bitmapNumber, station, fileName, width, alignment);
        }
        /**********/
        /* SetLogo*/
        /**********/

        public override void SetLogo(PrinterLogoLocation location, string data)
        {
            // The logo data is written to the trace exactly as passed, before any validation.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "SetLogo", "location:" + System.Enum.GetName(typeof(PrinterLogoLocation), location) 
                 + ",data:" + data);
            int i = 0;
            uint dataCount = 0;
            
            // The code page in EncodingCodePage decides how each character becomes bytes, so both
            // the escape scan and the stored logo work on that byte form.
            Encoding enc = System.Text.Encoding.GetEncoding(EncodingCodePage);
            byte[] dataByte = null;
            // data2Byte holds each 4-byte window of the encoded data as an int during the escape
            // scan.
            int data2Byte = 0;
            // cmdlen carries the buffer length into AppendChunk by reference and receives the new
            // length back.
            uint cmdlen = 0;
            uint topLogoSize = 0;
            uint bottomLogoSize = 0;

            try
            {
                // State is verified first, so a device in the wrong state fails before the data
                // argument is examined.
                VerifyState(true, true);
                
                // A null string is Illegal. An empty string is accepted and leaves the logo empty
                // further down.
                if (data == null)
                {
                    throw new PosControlException("", ErrorCode.Illegal);
                }
                /* byte列へ変換 */
                try
                {
                    // Any exception from the encoder is reported as Illegal rather than passed on
                    // as an encoding exception.
                    dataByte = enc.GetBytes(data);
                }
                catch
                {
                    throw new PosControlException("", ErrorCode.Illegal);
                }

                // dataCount is the encoded byte length, which can differ from data.Length when the
                // code page uses multibyte characters.
                dataCount = (uint)dataByte.Length;

                /* コマンド文字チェック */
                if (dataCount > 3)
                {
                    // The dataCount > 3 guard keeps the unsigned subtraction dataCount - 3 from
                    // wrapping around. Each i then starts a 4-byte window that ends inside the
                    // array. For 8 bytes, i runs from 0 to 4 and the last window covers bytes 4 to
                    // 7; data of 3 bytes or fewer is never scanned.
                    for (i = 0; i < (dataCount - 3); i++)
                    {
                        // BitConverter reads four bytes at offset i in the machine's byte order.
                        // The value is compared with the two values ConstManager builds from ESC |
                        // t L and ESC | b L, so logo data may not contain either logo-print
                        // sequence.
                        data2Byte = System.BitConverter.ToInt32(dataByte, i);
                        /*「ESC|tL」または「ESC|bL」*/
                        if ((data2Byte == ConstManager.MAKELONG(ConstManager.MAKEWORD('\x1B', '|'), ConstManager.MAKEWORD('t', 'L'))) ||
                            (data2Byte == ConstManager.MAKELONG(ConstManager.MAKEWORD('\x1B', '|'), ConstManager.MAKEWORD('b', 'L'))))
                        {
                            /* Illegal */
                            throw new PosControlException("", ErrorCode.Illegal);
                        }
                    }
                }
                // Only Top and Bottom are stored; any other location value is Illegal.
                switch (location)
                {
                    case PrinterLogoLocation.Top:
                        // An existing top logo is dropped and its size zeroed. The cmdlen then
                        // seeded from TopLogoSize is 0, so the new bytes replace the old logo
                        // rather than extending it.
                        if (TopLogo != null)
                        {
                            TopLogo = null;
                            TopLogoSize = 0;
                        }
                        if (dataCount != 0)
                        {
                            /* バッファの後ろに追加する */
                            cmdlen = TopLogoSize;
                            // AppendChunk gets the buffer and its length by reference plus the new
                            // bytes and their count. After a cleared logo, cmdlen goes in as 0,
                            // and the length it comes back with is stored as TopLogoSize.
                            ConstManager.AppendChunk(ref TopLogo, ref cmdlen, dataByte, dataCount);
                            TopLogoSize = cmdlen;
                            
                        }
                        else if(dataCount == 0) 
                        {
                            // With no bytes, the top logo becomes the empty array from GetBytes
                            // rather than null, with size 0.
                            TopLogo = dataByte;
                            TopLogoSize = 0;
                        }
                        break;
                    // The bottom logo follows the same replace-then-append rules as the top logo,
                    // using BottomLogo and BottomLogoSize.
                    case PrinterLogoLocation.Bottom:
                        if (BottomLogo != null)
                        {
                            // Clearing first makes the following AppendChunk start from an empty
                            // bottom buffer whenever a logo was present.
                            BottomLogo = null;
                            BottomLogoSize = 0;
                         }
                        if (dataCount != 0)
                        {
                            /* バッファの後ろに追加する */
                            cmdlen = BottomLogoSize;
                            // The length AppendChunk returns in cmdlen becomes BottomLogoSize, so
                            // the size field matches the bytes stored.
                            ConstManager.AppendChunk(ref BottomLogo, ref cmdlen, dataByte, dataCount);
                            BottomLogoSize = cmdlen;
                            
                          }
                        else if (dataCount == 0)
                        {
                            // Empty data leaves an empty, non-null bottom buffer with size 0.
                            BottomLogo = dataByte;
                            BottomLogoSize = 0;
                         }
                        break;
                    default:
                        throw new PosControlException("", ErrorCode.Illegal);
                }

                if (dataByte != null)
                {
                    dataByte = null;
                }
                // The base receives the original string, not the bytes. The local buffer has
                // already been replaced by this point, so if the base call throws, the new logo
                // stays stored here while the exception is reported.
                base.SetLogo(location, data);
            }
            catch (PosControlException ex)
            {
                // A PosControlException from the checks, VerifyState or the base is logged with
                // its message, stack trace and codes, and then rethrown with the same codes.
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_ERROR, "DALRATIX.dll",
                ClassName, "SetLogo", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_PARAMETER, "DALRATIX.dll",
                ClassName, "SetLogo", "\r\n" + ex.StackTrace);
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "SetLogo",
                 "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                    "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                throw ex;
            }
            catch (System.Exception ex)
            {
                // Any other exception from the try block is logged and replaced by Illegal with
                // extended code 0, so the try block only lets PosControlException reach the
                // caller.
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_ERROR, "DALRATIX.dll",
                ClassName, "SetLogo", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_PARAMETER, "DALRATIX.dll",
                ClassName, "SetLogo", "\r\n" + ex.StackTrace);
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "SetLogo",
                 "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // The success line is written only when neither catch ran.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "SetLogo",
                "ErrorCode:Success(0),Extended:0");
        }

        /**********************/
        /* TransactionPrint   */
        /**********************/
        public override void TransactionPrint(PrinterStation station, PrinterTransactionControl control)
        {
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "TransactionPrint",
                "station:" + System.Enum.GetName(typeof(PrinterStation), station)
                + ",control:" + System.Enum.GetName(typeof(PrinterTransactionControl), control));

            // Transaction control is left entirely to the base; this override adds tracing around
            // it.
            try
            {
                // トランザクション制御を行います。
                base.TransactionPrint(station, control);
            }
            catch (PosControlException ex)
            {
                // POS errors keep their own codes: they are logged in three trace lines and
                // rethrown.
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_ERROR, "DALRATIX.dll",
                ClassName, "TransactionPrint", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_PARAMETER, "DALRATIX.dll",
                ClassName, "TransactionPrint", "\r\n" + ex.StackTrace);
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "TransactionPrint",
                 "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                    "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                throw ex;
            }
            catch (System.Exception ex)
            {
                // Other exceptions become Illegal with extended code 0 after the same three trace
                // lines.
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_ERROR, "DALRATIX.dll",
                ClassName, "TransactionPrint", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_PARAMETER, "DALRATIX.dll",
                ClassName, "TransactionPrint", "\r\n" + ex.StackTrace);
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "TransactionPrint",
                 "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Success is logged only after the base call returns normally.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "TransactionPrint",
                "ErrorCode:Success(0),Extended:0");

        }

        /***************/
        /* UpdateStatistic*/
        /***************/
        public override void UpdateStatistic(string name, object value)
        {
            // The name and value are traced before the capability check, so refused calls still
            // show what was requested.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "UpdateStatistic", "name:" + name + ",value:" + value.ToString());
            // Both CapStatisticsReporting and CapUpdateStatistics must be true; if either is
            // false, the call is Illegal.
            if (!(base.Properties.CapStatisticsReporting) || !(base.Properties.CapUpdateStatistics))
            {
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "UpdateStatistic",
                    "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // When both capabilities are present the call logs success. The name and value are not
            // passed on to the base here.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "UpdateStatistic",
                "ErrorCode:Success(0),Extended:0");
	    }

        /******************/
        /* UpdateStatistics*/
        /******************/
        public override void UpdateStatistics(Statistic[] statistics)
        {
            // stats is built only for the trace text.
            String stats = String.Empty;
            // The length check keeps Remove from being called with -1 on an empty array, which
            // would throw. For an empty array, stats stays empty.
            if (statistics.Length != 0)
            {
                for (int i = 0; i < statistics.Length; i++)
                {
                    // Each entry adds "Name=<n> Value=<v>,", so two entries give "Name=A
                    // Value=1,Name=B Value=2,".
                    stats = stats + "Name=" + statistics[i].Name + " Value=" + statistics[i].Value + ",";
                }
                // Removing the last character drops the trailing comma, giving "Name=A
                // Value=1,Name=B Value=2".
                stats = stats.Remove(stats.Length - 1);
            }
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "UpdateStatistics", "statistics:" + stats.ToString());
            // The same two capabilities are required here as for the single-name update.
            if (!(base.Properties.CapStatisticsReporting) || !(base.Properties.CapUpdateStatistics))
            {
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "UpdateStatistics",
                    "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Success is logged without forwarding the statistics to the base.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "UpdateStatistics",
                "ErrorCode:Success(0),Extended:0");

        }

        /*******************************/
        /* UpdateStatistics OverLoad   */
        /******************************/
        public override void UpdateStatistics(StatisticCategories statistics, object value)
        {
            // The category name and the value are traced before any capability check.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "UpdateStatistics", "statistics:" + System.Enum.GetName(typeof(StatisticCategories), statistics) + ",value:" + value.ToString());
            // Either capability being false makes the category update Illegal.
            if (!(base.Properties.CapStatisticsReporting) || !(base.Properties.CapUpdateStatistics))
            {
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                    ClassName, "UpdateStatistics",
                    "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // As in the other update methods, success is logged without handing the value to the
            // base.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "UpdateStatistics",
                "ErrorCode:Success(0),Extended:0");
        }

        /******************/
        /* ValidateData   */
        /******************/
        public override void ValidateData(PrinterStation station, string data)
        {

            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                ClassName, "ValidateData",
                "station:" + System.Enum.GetName(typeof(PrinterStation), station) + ",data:" + data);
            // The base decides whether the data is valid for the station. This override only
            // traces the call and maps the result.
            try
            {
                base.ValidateData(station, data);
            }
            catch (PosControlException ex)
            {
                // A PosControlException from validation keeps its code and extended code when it
                // is rethrown.
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_ERROR, "DALRATIX.dll",
                ClassName, "ValidateData", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_PARAMETER, "DALRATIX.dll",
                ClassName, "ValidateData", "\r\n" + ex.StackTrace);
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "ValidateData",
                 "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                    "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                throw ex;
            }
            catch (System.Exception ex)
            {
                // Any other exception during validation is reported as Illegal with extended code
                // 0.
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_ERROR, "DALRATIX.dll",
                ClassName, "ValidateData", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.TRACE_PARAMETER, "DALRATIX.dll",
                ClassName, "ValidateData", "\r\n" + ex.StackTrace);
                eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "ValidateData",
                 "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // Reaching this line means the base accepted the data for the station.
            eventLog.Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                ClassName, "ValidateData", "ErrorCode:Success(0),Extended:0");

        }
        #endregion メソッド

        #region オーバーライドプロパティ
        /***********/
        /* AsyncMode */
        /***********/
        public override bool AsyncMode
        {
            get
            {
                // Only the trace is inside the try. A PosControlException raised while reading
                // base.AsyncMode for the log text is logged and rethrown.
                try
                {
                     Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "AsyncMode", "Get:" + base.AsyncMode.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "AsyncMode",
                        "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The base value is read a second time for the result, outside the try, so an
                // exception from this read is not logged here.
                return base.AsyncMode;
            }
            set
            {
                // The requested value is logged before it is assigned, so the trace shows the
                // attempt even if the base setter refuses it.
                try
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "AsyncMode", "Set:" + value.ToString());
                    // A PosControlException from the base setter is logged with its codes and
                    // rethrown. Other exceptions are not caught here.
                    base.AsyncMode = value;
                }
                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "AsyncMode",
                         "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
            }
        }
        /*******************/
        /* CapCharacterSet */
        /*******************/
        public override CharacterSetCapability CapCharacterSet
        {
            get
            {
                try
                {
                    // The trace shows both the enum name and its integer value, formatted as
                    // Name(number).
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapCharacterSet", "Get:" + System.Enum.GetName(typeof(CharacterSetCapability), base.CapCharacterSet)
                        + "(" + ((int)base.CapCharacterSet).ToString() + ")");
                }
                
                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "CapCharacterSet",
                        "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The returned value comes from a fresh read of the base property, not from the
                // value used in the trace.
                return base.CapCharacterSet;
            }
        }
        /**********************/
        /* CapConcurrentJrnRec */
        /*********************/
        public override bool CapConcurrentJrnRec
        {
            get
            {
                try
                {
                    // Same pattern as the other getters: the base value is read for the log, and a
                    // PosControlException from that read is traced and rethrown.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapConcurrentJrnRec", "Get:" + base.CapConcurrentJrnRec.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "CapConcurrentJrnRec",
                       "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The return reads the base property again, outside the try.
                return base.CapConcurrentJrnRec;
            }
        }
        /**********************/
        /* ConcurrentJrnSlp */
        /*********************/
        public override bool CapConcurrentJrnSlp
        {
            get
            {
                try
                {
                    // Logging wraps the base read, and a POS exception during the read is traced
                    // with its codes before propagating.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapConcurrentJrnSlp", "Get:" + base.CapConcurrentJrnSlp.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "CapConcurrentJrnSlp",
                        "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The result comes straight from the base; nothing is changed here.
                return base.CapConcurrentJrnSlp;
            }
        }
        /**************************/
        /* CapConcurrentPageMode */
        /*************************/
        public override bool CapConcurrentPageMode
        {
            get
            {
                try
                {
                    // The base value is read once for the trace inside the try.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                       ClassName, "CapConcurrentPageMode", "Get:" + base.CapConcurrentPageMode.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "CapConcurrentPageMode",
                         "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The base value is read again for the return.
                return base.CapConcurrentPageMode;
            }
        }
        /**********************/
        /* ConcurrentRecSlp */
        /*********************/
        public override bool CapConcurrentRecSlp
        {
            get
            {
                try
                {
                    // A PosControlException thrown while formatting the trace is logged and
                    // rethrown to the caller.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapConcurrentRecSlp", "Get:" + base.CapConcurrentRecSlp.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "CapConcurrentRecSlp",
                        "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The base value is returned unchanged.
                return base.CapConcurrentRecSlp;
            }
        }
        /*****************/
        /* CapCoverSensor */
        /*****************/
        public override bool CapCoverSensor
        {
            get
            {
                try
                {
                    // The cover-sensor capability is traced from the base value before being
                    // returned.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapCoverSensor", "Get:" + base.CapCoverSensor.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN, "DALRATIX.dll",
                        ClassName, "CapCoverSensor",
                         "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The value comes from a second read of the base property, outside the try.
                return base.CapCoverSensor;
            }
        }
        /*****************/
        /* CapJrn2Color */
        /*****************/
        public override bool CapJrn2Color
        {
            get
            {
                try
                {
                    // The base value is read once for the module trace.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapJrn2Color", "Get:" + base.CapJrn2Color.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN , "DALRATIX.dll",
                        ClassName, "CapJrn2Color",
                        "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The two-color journal capability is returned as the base reports it.
                return base.CapJrn2Color;
            }
        }
        /*****************/
        /* CapJrnBold */
        /*****************/
        public override bool CapJrnBold
        {
            get
            {
                try
                {
                    // Only the trace step is guarded by the try, as in the other capability
                    // getters.
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MODULE, "DALRATIX.dll",
                        ClassName, "CapJrnBold", "Get:" + base.CapJrnBold.ToString());
                }

                catch (PosControlException ex)
                {
                    Logput((PriraVex.TraceLogLevel)PriraVex.TraceLogLevel.TRACE_MAIN , "DALRATIX.dll",
                        ClassName, "CapJrnBold",
                        "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) +
                        "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended);
                    throw ex;
                }
                // The result is a fresh read of base.CapJrnBold, outside the try.
                return base.CapJrnBold;
            }
        }
        #endregion オーバーライドプロパティ

    }
}
