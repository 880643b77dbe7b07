/*
 * Classifies port names by prefix and probes whether a printer answers on a port.
 * CheckIsDeviceConnected holds the shared PortMonitor.ReadWrite mutex, shortens the write timeout
 * and first calls SendPrinterStatus, which repeatedly writes a status request until it gets a
 * single stable status byte that must pass two bit tests. Unless the vendor check is skipped, it
 * then writes an identification request and scans the replies for a 0x5F marker followed by the
 * expected identification words. Both methods report through ErrorInfo, with extended codes 60000
 * to 60003 telling the failure points apart. SendPrinterStatus takes the same mutex again while
 * the caller already holds it, which a Mutex allows for its owning thread as long as every WaitOne
 * is matched by a ReleaseMutex.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.PointOfService.BaseServiceObjects;
using Microsoft.PointOfService;
using DALRATIX;

namespace DALRATIX
{
    /// <summary>
    /// Class that process common processing..
    /// </summary>
    public class CheckCommon
    {
        /// <summary>
        /// Port type definition
        /// </summary>
        public enum PortType { ILLEGAL, PnPUSB, NoPnPUSB, LPT, COM, NET };

        /// <summary>
        /// Constructot
        /// </summary>
        public CheckCommon()
        {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CheckCommon()
        {
        }

        /// <summary>
        /// Check what a port is.
        /// </summary>
        /// <param name="portName">Port name to be checked</param>
        /// <returns>Err type</returns>
        public PortType PortCheck(string portName)
        {

            // Prefixes are tested in this order and the first match wins; StartsWith is
            // case-sensitive, so "COM3" gives COM while "com3" gives ILLEGAL, and a null name
            // throws NullReferenceException.
            if (portName.StartsWith("\\?"))
            {
                return PortType.PnPUSB;
            }
            else if (portName.StartsWith("USB"))
            {
                return PortType.NoPnPUSB;
            }
            else if (portName.StartsWith("LPT"))
            {
                return PortType.LPT;
            }
            else if (portName.StartsWith("COM"))
            {
                return PortType.COM;
            }
            else if (portName.StartsWith("NET"))
            {
                return PortType.NET;
            }
            else return PortType.ILLEGAL;
        }


        /// <summary>
        /// Check whether the port is connected to printer.
        /// </summary>
        /// <param name="portMonitor">port monitor class</param>
        /// <param name="portRef">Object of port name to check</param>
        /// <param name="writeTimeout">Waiting time on write of a now setting data</param>
        /// <returns>Hr</returns>
        public ErrorInfo CheckIsDeviceConnected(PortMonitor portMonitor, PortInfo portRef, bool skipVendorCheck, uint writeTimeout)
        {
            // Failure is only the starting value; it is replaced by SendPrinterStatus's result, so
            // a failed status check is returned as is and the identification exchange never runs.
            ErrorInfo HRESULT = new ErrorInfo();
            HRESULT.errorCode = ErrorCode.Failure;

            int writeText = 0;
            int identification = 0;
            long sw = 0;
            // Collects the identification reply across several reads; each read lands in
            // byteReadTemp first and is then appended at offset reqSize.
            byte[] byteRead = new byte[64];
            byte[] byteReadTemp = new byte[64];
            uint totalSize = (uint)byteRead.Length;
            uint realSize = 0;
            uint reqSize = 0;
            ErrorInfo hrRead = new ErrorInfo();
            ErrorInfo hrWrite = new ErrorInfo();
            int indexI = -1;

            // Eight 0xFF bytes that are copied over the first eight bytes of byteRead before the
            // reply is read.
            byte[] output = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

            Stopwatch stopWatch = new Stopwatch();

            // It is necessary to put offseting a user such as CLMonitor and to be exclusive.
            PortMonitor.ReadWrite.WaitOne();

            try
            {
                // The write timeout stays at the short value during the probe and is restored to
                // writeTimeout in the finally block, even when an exception escapes.
                portMonitor.PMSetWritePortTimeOuts(portRef, 0, 500);

                HRESULT = SendPrinterStatus(portMonitor, portRef);
                if (HRESULT.errorCode == ErrorCode.Success)
                {
                    // With skipVendorCheck, a passing status reply alone counts as a connected
                    // device.
                    if (skipVendorCheck)
                    {
                        // Normal response object exists under a USB Line
                        HRESULT.errorCode = ErrorCode.Success;
                        HRESULT.errorExtendedCode = 0;
                    }
                    else
                    {
                        // Printer existence confirmation
                        HRESULT.errorCode = ErrorCode.NoHardware;
                        // NoHardware remains the result if the identification command cannot be
                        // written.
                        HRESULT.errorExtendedCode = 0;

                        // byteRead is still all zeros at this point, so its first element
                        // contributes a zero character; only the first 3 bytes of the packed value
                        // are written.
                        writeText = ConstManager.MAKELONG(ConstManager.MAKEWORD('\u001D', 'I'), ConstManager.MAKEWORD('B', (char)byteRead[0]));
                        hrWrite = portMonitor.PMWritePort(portRef, BitConverter.GetBytes(writeText), 3);

                        if (hrWrite.errorCode == ErrorCode.Success) // Printing command execution success
                        {
                            // 最終の応答格納領域を（FFFFFFFF）で初期化する。／　
                            Array.Copy(output, byteRead, output.Length);
                            // The reply is awaited for at most 2000 ms from here, and each pass
                            // sleeps 150 ms before reading, so at most about 13 passes fit.
                            stopWatch.Reset();
                            sw = 2000;
                            stopWatch.Start();

                            do
                            {
                                // Requests only the space left in byteRead, e.g. 64 - 10 = 54
                                // bytes after a first read of 10, so the append below stays inside
                                // the buffer.
                                realSize = totalSize - reqSize;

                                Thread.Sleep(150);

                                // Set at the top of every pass, so a read failure, a timeout or an
                                // unmatched reply all leave 60001 as the result.
                                HRESULT.errorCode = ErrorCode.Extended;
                                HRESULT.errorExtendedCode = 60001;

                                hrRead = portMonitor.PMReadPort(portRef, ref byteReadTemp, ref realSize);
                                if (hrRead.errorCode != ErrorCode.Success)
                                {
                                    break;
                                }

                                // copy all response.
                                Array.Copy(byteReadTemp, 0, byteRead, reqSize, realSize);
                                // Initialize temporary storage
                                Array.Clear(byteReadTemp, 0, byteReadTemp.Length);

                                reqSize += realSize;

                                // Nothing received yet; continue jumps to the while condition, so
                                // the 2000 ms limit still ends the loop.
                                if (reqSize == 0)
                                {
                                    continue;
                                }

                                // A printing command might not be received with a time-out generating from a model.
                                if (reqSize >= totalSize)
                                {
                                    // A full buffer ends the wait with 60001, because no room is
                                    // left for further reads.
                                    break;
                                }

                                // Finds the first 0x5F byte in the data received so far.
                                for (indexI = 0; indexI < reqSize; indexI++)
                                {
                                    if (byteRead[indexI] == 0x5F)
                                    {
                                        break;
                                    }
                                }

                                // No marker yet, so keep reading; the next pass rescans from index
                                // 0 over the longer data.
                                if (indexI == reqSize)
                                {
                                    // Return code not found
                                    indexI = -1;
                                    continue;
                                }

                                if (reqSize < totalSize)
                                {
                                    // Places 0xFF just past the received data, so the byte after
                                    // the reply differs from the zero characters that appear in
                                    // the expected words.
                                    byteRead[reqSize] = 0xFF;
                                }

                                // The four bytes after the marker form the identification word and
                                // the next four form the second word; e.g. a marker at index 2
                                // reads bytes 3 to 6 and 7 to 10.
                                identification = BitConverter.ToInt32(byteRead, indexI + 1);
                                writeText = BitConverter.ToInt32(byteRead, indexI + 5);

                                // Either of two identification words is accepted, each paired with
                                // the same second word; any other reply leaves 60001 and reading
                                // continues until the timeout.
                                if ((identification == ConstManager.MAKELONG(ConstManager.MAKEWORD('C', 'B'), ConstManager.MAKEWORD('M', '\0')) ||
                                    (identification == ConstManager.MAKELONG(ConstManager.MAKEWORD('C', 'I'), ConstManager.MAKEWORD('T', 'I')))) &&
                                    (writeText == ConstManager.MAKELONG(ConstManager.MAKEWORD('Z', 'E'), ConstManager.MAKEWORD('N', '\0'))))
                                {
                                    HRESULT.errorCode = ErrorCode.Success;

                                    // Cut Return
                                    writeText = ConstManager.MAKELONG(ConstManager.MAKEWORD('\u001D', 'I'), ConstManager.MAKEWORD('\u0002', '\0'));
                                    // The result of this write is not checked, so Success stands
                                    // even if it fails.
                                    portMonitor.PMWritePort(portRef, BitConverter.GetBytes(writeText), 3);

                                    // do it in order to wait for a printing end.
                                    Thread.Sleep(200);
                                    break;
                                }
                            } while (0 < sw - stopWatch.ElapsedMilliseconds);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // It is necessary to put offseting a user such as CLMonitor and to be exclusive.
                PortMonitor.ReadWrite.ReleaseMutex();
                // Runs after the mutex is released and restores the caller's write timeout on
                // every exit path.
                portMonitor.PMSetWritePortTimeOuts(portRef, 0, writeTimeout);
            }

            stopWatch.Reset();
            return HRESULT;
        }

        /// <summary>
        /// Read PrinterStatus and check the connected state
        /// </summary>
        /// <param name="portMonitor">port monitor class</param>
        /// <param name="portRef">Object of port name to check</param>
        /// <returns>Hr</returns>
        public ErrorInfo SendPrinterStatus(PortMonitor portMonitor, PortInfo portRef)
        {
            // Left as constructed unless a check below fails, so a fully passing status returns
            // this object untouched.
            ErrorInfo HRESULT = new ErrorInfo();
            int writeText = 0;
            long sw = 0;
            byte[] byteRead = new byte[64];
            byte[] byteReadTemp = new byte[64];
            uint totalSize = (uint)byteRead.Length;
            uint realSize = 0;
            int indexI = 0;
            int indexJ = 0;
            ErrorInfo hrRead = new ErrorInfo();
            ErrorInfo hrWrite = new ErrorInfo();

            Stopwatch stopWatch = new Stopwatch();

            // It is necessary to put offseting a user such as CLMonitor and to be exclusive.
            PortMonitor.ReadWrite.WaitOne();

            try
            {
                // The status request, whose first 3 packed bytes are written on every attempt.
                writeText = ConstManager.MAKELONG(ConstManager.MAKEWORD('\u0010', '\u0004'), ConstManager.MAKEWORD('\u0001', '\0'));

                stopWatch.Start();

                // One 5000 ms budget covers all five rounds, because the stopwatch is started once
                // and not reset between them.
                sw = 5000;

                // Each of the five rounds must end with a one-byte reply, so the status is judged
                // only after five settled reads, and the last of them is the one tested.
                for (indexI = 0; indexI < 5; indexI++)
                {
                    do
                    {

                        // A failed write ends the check at once with 60002.
                        hrWrite = portMonitor.PMWritePort(portRef, BitConverter.GetBytes(writeText), 3);
                        if (hrWrite.errorCode != ErrorCode.Success)
                        {
                            HRESULT.errorCode = ErrorCode.Extended;
                            HRESULT.errorExtendedCode = 60002;
                            stopWatch.Reset();
                            return HRESULT;
                        }

                        Thread.Sleep(100);

                        realSize = totalSize;
                        // The whole buffer is offered every time; this read's error code is not
                        // examined until after the loop.
                        hrRead = portMonitor.PMReadPort(portRef, ref byteRead, ref realSize);
                        // The timeout is checked after the read, so a reply that arrives late is
                        // discarded and 60002 is returned.
                        if (sw - stopWatch.ElapsedMilliseconds < 0)
                        {
                            HRESULT.errorCode = ErrorCode.Extended;
                            HRESULT.errorExtendedCode = 60002;
                            stopWatch.Reset();
                            return HRESULT;
                        }

                        // If a response has a plural index of 1, it tries to gather them to 1.
                        if (realSize > 1)
                        {
                            // A reply such as {0x16, 0x16, 0x16}, whose bytes all equal the first,
                            // counts as one byte; {0x16, 0x1E} stays at size 2 and the request is
                            // sent again, as it is after a zero-length reply.
                            for (indexJ = 1; indexJ < realSize; indexJ++)
                            {
                                if (byteRead[0] != byteRead[indexJ])
                                {
                                    break;
                                }
                            }

                            if (indexJ == realSize)
                            {
                                realSize = 1;
                            }
                        }
                    } while (realSize != 1);
                }

                //One time judgment
                if ((byteRead[realSize - 1] & 0x93) != 0x12)
                {
                    // Reached when the bits selected by 0x93 are not exactly 0x12; e.g. 0x16 &
                    // 0x93 = 0x12 passes, while 0x17 & 0x93 = 0x13 fails with 60000.
                    HRESULT.errorCode = ErrorCode.Extended;
                    HRESULT.errorExtendedCode = 60000;
                    stopWatch.Reset();
                    return HRESULT;
                }

                // The error of the final read is checked only after the mask test, so a failed
                // read reports 60000 or 60002 depending on what the buffer holds.
                if (hrRead.errorCode != ErrorCode.Success)
                {
                    HRESULT.errorCode = ErrorCode.Extended;
                    HRESULT.errorExtendedCode = 60002;
                    stopWatch.Reset();
                    return HRESULT;
                }

                if ((byteRead[realSize - 1] & 0x08) != 0)
                {
                    // Bit 0x08 set in a byte that passed the mask gives 60003; e.g. 0x1E passes
                    // the mask (0x1E & 0x93 = 0x12), but 0x1E & 0x08 = 0x08.
                    HRESULT.errorCode = ErrorCode.Extended;
                    HRESULT.errorExtendedCode = 60003;
                    stopWatch.Reset();
                    return HRESULT;
                }

                stopWatch.Reset();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // It is necessary to put offseting a user such as CLMonitor and to be exclusive.
                PortMonitor.ReadWrite.ReleaseMutex();
            }
            return HRESULT;
        }
    }
}
