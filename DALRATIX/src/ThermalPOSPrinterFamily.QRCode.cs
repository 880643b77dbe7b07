/*
 * Sizes a QR code to a requested width by asking the printer itself. GetQRCodeCommandWidth builds
 * one buffer holding the QR data command, a module-size command and a size-information request,
 * sends it under the shared PortMonitor.ReadWrite mutex, and reads the reply until CheckQRStatus
 * reports a complete answer. It parses the reported width and height and steps the module width
 * down or up, resending each time, until the code fits Width or a limit is reached. The result
 * goes back through the ref parameters. The rest declares a packed BMP file header and enums
 * mirroring Win32 file and GDI raster-operation constants.
 */
using System;
using Microsoft.PointOfService;
using System.Threading;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Diagnostics;

namespace DALRATIX
{
    public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
    {
        //------------------------------------------------------------------------------------
        //  Structure Define
        //------------------------------------------------------------------------------------
        #region Structure Define
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BITMAPFILEHEADER
        {
            /// <summary>
            /// With Pack = 1 the five fields take 14 bytes in declaration order (2+4+2+2+4), the
            /// BMP file header layout; default packing would pad bfSize out to offset 4.
            /// </summary>
            public ushort bfType;               //2
            public uint bfSize;             //4
            public ushort bfReserved1;          //2
            public ushort bfReserved2;          //2
            public uint bfOffBits;          //4
        }
        #endregion

        //------------------------------------------------------------------------------------
        //  Define and Process of Creating QR-Code
        //------------------------------------------------------------------------------------
        #region Define and Process of Creating QR-Code
        //変数定義
        private enum QRCodeWidthDecision                                        // モジュールサイズ 選択値
        {
            /// <summary>
            /// Init means no direction is fixed yet. The search sets Bigger after a first attempt
            /// that came out wider than requested, and Smaller after a first attempt that fit with
            /// the status flag set.
            /// </summary>
            Init = 0,                                                           // 初期化
            Bigger,                                                             // 大きい方
            Smaller                                                             // 小さい方
        }

        //************************************************************************
        /// <summary>
        /// QR-Code コマンド造析
        /// </summary>
        /// <param name="station">印字対象</param>
        /// <param name="Data">QR-Code データ</param>
        /// <param name="nData">QR-Code データサイズ</param>
        /// <param name="Height">要求QR-Code 高さ</param>
        /// <param name="Width">要求QR-Code 幅</param>
        /// <param name="barcodeWidth">QR-Code 幅</param>
        /// <param name="barcodeHeight">QR-Code 高さ</param>
        /// <param name="moduleWidth">モジュール幅</param>
        /// <returns></returns>
        //************************************************************************
        private ErrorInfo GetQRCodeCommandWidth(PrinterStation station, byte[] Data, uint nData,
                                                uint Height, uint Width,
                                                ref uint barcodeWidth, ref uint barcodeHeight, ref byte moduleWidth)
        {
            ErrorInfo retInf = new ErrorInfo();

            uint retSize;                                   // 受信サイズ
            byte[] buffer = null;                           // コマンドバッファ
            uint bufferSize = 0;                            // コマンドサイズ

            uint rSize = 0;
            int width, height, tempw, temph;                // バーコードサイズ
            int idx = 0, index;                             // 受信データ境界位置
            byte ModuleWidth;                               // モジュール幅
            // The whole reply must fit in these 64 bytes; if they fill without a complete answer,
            // the attempt fails.
            byte[] rBuffer = new byte[64];                  // 受信
            byte[] tmp_buffer = null;                       // 作業用バッファ
            QRCodeWidthDecision DecisionFlag = QRCodeWidthDecision.Init;
            // One stopwatch serves the whole search; each attempt's deadline is measured from its
            // elapsed time at send.
            Stopwatch _sw = new Stopwatch();
            long endTime = 0;
            bool QrStatus = false;

            //QR-Code印刷命令

            byte[] header = new byte[] {
                0x1D, 0x28, 0x6B,   // GS ( k
                0x00, 0x00,         // pL pH
                0x31,               // fn=(49)49 : QRcode印刷
                0x50,               // Cn=80(0x50)
                0x30,               // m=48(0x30)
		    };

            // pL/pH carry nData + 3, the data plus the three bytes after pH; e.g. nData 300 gives
            // 303, so pL = 47 and pH = 1.
            header[3] = (byte)((nData + 3) % 256);
            header[4] = (byte)((nData + 3) / 256);

            // Buffer layout: the 8-byte header, then nData data bytes, then the 16-byte block
            // below, which puts the module-size byte at offset 8 + nData + 7.
            ConstManager.AppendChunk(ref buffer, ref bufferSize, header, 8);

            //印字データ（バーコードはASCIIコード配列、2次元は8ビットバイト配列）
            ConstManager.AppendChunk(ref buffer, ref bufferSize, Data, nData);

            // モジュールサイズ指定 + サイズ情報送信要求
            header = new byte[] {
                0x1D, 0x28, 0x6B,   // GS ( k
                ConstManager.LOBYTE(3), ConstManager.HIBYTE(3),
                0x31, 0x43, 0x00,   // モジュールサイズ
                0x1D, 0x28, 0x6B,   // GS ( k
                ConstManager.LOBYTE(3), ConstManager.HIBYTE(3),
                0x31, 0x52, 0x30    // サイズ情報
            };

            // The 0x00 at index 7 of this block is a placeholder that the loop overwrites with
            // ModuleWidth before every send, so one buffer serves all attempts.
            ConstManager.AppendChunk(ref buffer, ref bufferSize, header, 16);

            width = 0;
            height = 0;
            ModuleWidth = 6;

            _sw.Start();
            while (true)
            {
                // Waits without timeout for the port mutex. It is taken before the try, so the
                // finally releases only a mutex this thread holds, including on the early returns
                // inside.
                PortMonitor.ReadWrite.WaitOne(-1);
                try
                {
                    buffer[8 + nData + 0x0007] = ModuleWidth;

                    // A status or write error ends the search and is returned as is.
                    retInf = PrinterStatus(station);
                    if (retInf.errorCode == 0)
                    {
                        retInf = portMonitor.PMWritePort(PortRef, buffer, bufferSize);
                    }

                    if (retInf.errorCode != 0x00)
                    {
                        return retInf;
                    }

                    endTime = _sw.ElapsedMilliseconds + 5000;                                               // 5sec
                    rSize = 0;
                    while (rSize < rBuffer.Length)
                    {
                        // Reads chunks into a fresh buffer and appends them to rBuffer at rSize. A
                        // failed receive adds nothing, but the accumulated data is still checked
                        // and the deadline still applies.
                        tmp_buffer = new byte[rBuffer.Length];
                        retSize = (uint)tmp_buffer.Length;

                        retInf = DoReceiving(station, ref tmp_buffer, ref retSize);

                        if (retInf.errorCode == 0)
                        {
                            Array.Copy(tmp_buffer, 0, rBuffer, rSize, retSize);
                            rSize += retSize;
                        }

                        // 0xffff means no complete reply yet: either the marker pair is missing or
                        // no 0x00 follows it.
                        idx = CheckQRStatus(rBuffer, rSize, ref QrStatus);
                        if (idx != 0xffff)
                        {
                            break;
                        }

                        // 受信データが規定数になるか、もしくは、
                        // 受信時間が一定値以上になったら、終了する。
                        if ((endTime - _sw.ElapsedMilliseconds) < 0)
                        {
                            _sw.Reset();
                            retInf.errorCode = ErrorCode.Timeout;
                            return retInf;
                        }
                    }
                }
                catch (Exception exc)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "QRcodeCommands", exc.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "QRcodeCommands", "\r\n" + exc.StackTrace);

                    throw exc;
                }
                finally
                {
                    PortMonitor.ReadWrite.ReleaseMutex();
                }


                Thread.Sleep(100);
                // Also reached when rBuffer filled without a complete reply. That case returns the
                // last receive error if there was one, and ErrorCode.Failure otherwise.
                if (retInf.errorCode != 0x00 || idx == 0xffff)
                {
                    if (retInf.errorCode == 0x00)
                    {
                        retInf.errorCode = ErrorCode.Failure;
                    }
                    return retInf;
                }

                // 受信データからバーコードサイズのデータを取り出す。
                // バーコードサイズは横、縦の短いサイズを返ってくるので、バーコード印刷要求サイズに合わせる場合は、指定サイズを比較する。

                tempw = width;
                // tempw and temph keep the previous attempt's size, so a step back to the previous
                // module width can restore it.
                width = 0;

                // Skips the two marker bytes and reads decimal digits up to the first non-digit as
                // the width. It then skips exactly one separator byte and reads the height the
                // same way; e.g. '168,168' after the marker gives 168 by 168. Missing digits leave
                // 0.
                index = idx + 2;

                for (; index < rSize; index++)
                {
                    if (rBuffer[index] < '0' || '9' < rBuffer[index])
                    {
                        break;
                    }

                    width *= 10;
                    width += rBuffer[index] - '0';
                }

                temph = height;
                height = 0;
                index += 1;

                for (; index < rSize; index++)
                {
                    if (rBuffer[index] < '0' || '9' < rBuffer[index])
                    {
                        break;
                    }

                    height *= 10;
                    height += rBuffer[index] - '0';
                }

                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "GetQRCodeCommandWidth",
                    string.Format(CultureInfo.InvariantCulture, "ﾓｼﾞｭｰﾙ幅={0},ﾊﾞｰｺｰﾄﾞ幅={1},要求={2},ﾊﾞｰｺｰﾄﾞ高さ={3},要求={4}\n", ModuleWidth, width, Width, height, Height));

                // バーコード横幅クリア
                // バーコードが要求サイズよりも大きければ、モジュールサイズを小さくしてみる。
                if (width > Width)
                {
                    // Too wide: at module width 1 the search stops with this oversized result;
                    // otherwise it shrinks. If it had been growing (Smaller), it restores the
                    // previous, fitting size and module width instead. Example: Width 200, module
                    // 6 reports 240, so the flag becomes Bigger and module 5 is tried.
                    if (ModuleWidth == 1)
                    {
                        break;
                    }
                    else
                    {
                        if (DecisionFlag == QRCodeWidthDecision.Init)
                        {
                            DecisionFlag = QRCodeWidthDecision.Bigger;     // 広がる方向の検索
                            ModuleWidth--;
                        }
                        else if (DecisionFlag == QRCodeWidthDecision.Bigger)
                        {
                            ModuleWidth--;
                        }
                        else
                        {
                            ModuleWidth--;
                            width    = tempw;
                            height   = temph;
                            break;
                        }
                    }
                }
                // バーコードが要求サイズよりも小さければ、モジュールサイズを大きくしてみる。
                else
                {
                    // テスト印字データ横サイズオーバー
                    if (ModuleWidth == QRCodeModuleWidthMaxValue)
                    {
                        // At the maximum module width the search stops. A clear status flag steps
                        // back one module width and restores the previous size; a set flag keeps
                        // this result.
                        if (!QrStatus)
                        {
                            width    = tempw;
                            height   = temph;
                            ModuleWidth--;
                            break;
                        }
                        else
                        {
                            break;
                        }

                    }

                    // Fits: QrStatus, taken from the reply byte before 0x00, decides the
                    // direction. From Init, a clear flag shrinks without fixing a direction
                    // (Illegal at width 1), and a set flag switches to Smaller and grows. Example:
                    // Width 300, module 6 gives 240 with the flag set, so 7 is tried; 280 leads to
                    // 8; 320 is too wide, so module 7 and 280 are restored.
                    if (DecisionFlag == QRCodeWidthDecision.Init)
                    {
                        if (!QrStatus)
                        {
                            if (ModuleWidth == 1)
                            {
                                // 小さくなり過ぎ
                                retInf.errorCode = ErrorCode.Illegal;
                                return retInf;
                            }
                            ModuleWidth--;               // 狭まる方向の検索
                        }
                        else
                        {
                            DecisionFlag = QRCodeWidthDecision.Smaller;    // 狭まる方向の検索
                            ModuleWidth++;
                        }
                    }
                    else if (DecisionFlag == QRCodeWidthDecision.Smaller)
                    {
                        // While growing, a clear flag means the previous module width was the last
                        // good one, so its size is restored.
                        if (!QrStatus)
                        {
                            width = tempw;
                            height = temph;
                            ModuleWidth--;
                            break;
                        }
                        else
                        {
                            ModuleWidth++;
                        }
                    }
                    else
                    {
                        // In the Bigger direction a set flag ends the search with this size (e.g.
                        // module 5 reporting 200 for Width 200), while a clear flag keeps
                        // shrinking, failing with Illegal at width 1.
                        if (!QrStatus)
                        {
                            if (ModuleWidth == 1)
                            {
                                // 小さくなり過ぎ
                                retInf.errorCode = ErrorCode.Illegal;
                                return retInf;
                            }
                            ModuleWidth--;
                        }
                        else
                        {
                            break;
                        }
                    
                    }
                }
            }

            eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "GetQRCodeCommandWidth",
                string.Format(CultureInfo.InvariantCulture, "ﾓｼﾞｭｰﾙ幅={0},ﾊﾞｰｺｰﾄﾞ幅={1},ﾊﾞｰｺｰﾄﾞ高さ={2}に決定\n", ModuleWidth, width, height));

            // Results are written only on this exit; every error return leaves the ref parameters
            // untouched.
            barcodeWidth = (uint)width;
            barcodeHeight = (uint)height;
            moduleWidth = ModuleWidth;

            return retInf;
        }



        // バッファからバーコードのステータスを検索する。
        private int CheckQRStatus(byte[] buffer, uint size, ref bool printEnable)
        {
            // Returns the index where the marker pair starts, or 0xffff while the reply is
            // incomplete. It sets printEnable from the byte just before the terminating 0x00.
            int no = 0xffff;

            int idx;
            int length = (int)size;

            // Puts a 0xff sentinel at buffer[size] and leaves length at size - 1. A terminator
            // search that runs to the end then lands on a non-zero byte and reports the reply as
            // incomplete.
            buffer[length--] = 0xff;

            // レスポンスデータ検索
            for (idx = 0; idx < length; idx++)
            {
                // Compares each two-byte window, read by BitConverter in machine byte order,
                // against MAKEWORD('7','6') and MAKEWORD('7','/'); the first match wins.
                if (BitConverter.ToUInt16(buffer, idx) == ConstManager.MAKEWORD('7', '6') ||
                    BitConverter.ToUInt16(buffer, idx) == ConstManager.MAKEWORD('7', '/'))
                {
                    no = idx;
                    break;
                }
            }

            if (no == 0xffff)
            {
                return 0xffff;
            }

            length++;
            // Searches from the marker onward for 0x00, up to and including index size, where the
            // sentinel stands.
            for (; idx < length; idx++)
            {
                if (buffer[idx] == 0x00)
                {
                    break;
                }
            }

            if (buffer[idx] != 0x00)
            {
                return 0xffff;
            }

            // A '0' (0x30) right before the terminator sets printEnable; any other byte clears it.
            if (buffer[idx - 1] == 0x30)
            {
                printEnable = true;
            }
            else
            {
                printEnable = false;
            }

            return no;
        }

        private enum dataBC : int
        {
            bcNONE      = -1,
            bcSYMBOLOGY = 0,
            bcHEIGHT    = 1,
            bcWIDTH     = 2,
            bcALIGN     = 3,
            bcTXTPOS    = 4,
            bcSTDATA    = 5,
            bcEDDATA    = 6
        }

        private delegate int getBarCodeWidthHandler(byte[] BcText, int length, int BcType, int elemWidth, int HriMode, int HriFont, int funcMode);

        /// <summary>
        /// Values match the Win32 CreateFile flag and attribute constants; the uint base lets
        /// high-bit flags such as 0x80000000 fit.
        /// </summary>
        private enum FlagsAndAttributes : uint
        {
            FILE_FLAG_WRITE_THROUGH = 0x80000000,
            FILE_FLAG_OVERLAPPED = 0x40000000,
            FILE_FLAG_NO_BUFFERING = 0x20000000,
            FILE_FLAG_RANDOM_ACCESS = 0x10000000,
            FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000,
            FILE_FLAG_DELETE_ON_CLOSE = 0x04000000,
            FILE_FLAG_BACKUP_SEMANTICS = 0x02000000,
            FILE_FLAG_POSIX_SEMANTICS = 0x01000000,
            FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000,
            FILE_FLAG_OPEN_NO_RECALL = 0x00100000,
            FILE_FLAG_FIRST_PIPE_INSTANCE = 0x00080000,
            FILE_ATTRIBUTE_READONLY = 0x1,
            FILE_ATTRIBUTE_HIDDEN = 0x2,
            FILE_ATTRIBUTE_SYSTEM = 0x4,
            FILE_ATTRIBUTE_DIRECTORY = 0x10,
            FILE_ATTRIBUTE_ARCHIVE = 0x20,
            FILE_ATTRIBUTE_DEVICE = 0x40,
            FILE_ATTRIBUTE_NORMAL = 0x80,
            FILE_ATTRIBUTE_TEMPORARY = 0x100,
            FILE_ATTRIBUTE_SPARSE_FILE = 0x200,
            FILE_ATTRIBUTE_REPARSE_POINT = 0x400,
            FILE_ATTRIBUTE_COMPRESSED = 0x800,
            FILE_ATTRIBUTE_OFFLINE = 0x1000,
            FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x2000,
            FILE_ATTRIBUTE_ENCRYPTED = 0x4000,
        }


        private enum DesiredAccess : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
            GENERIC_EXECUTE = 0x20000000,
            GENERIC_ALL = 0x10000000,
        }

        private enum ShareMode : uint
        {
            FILE_SHARE_READ = 0x00000001,
            FILE_SHARE_WRITE = 0x00000002,
            FILE_SHARE_DELETE = 0x00000004,
        }

        /// <summary>
        /// Win32 creation-disposition values; unlike the other enums, these are single choices, not
        /// bit flags.
        /// </summary>
        private enum CreationDisposition : uint
        {
            CREATE_NEW = 1,
        CREATE_ALWAYS = 2,
        OPEN_EXISTING = 3,
        OPEN_ALWAYS = 4,
        TRUNCATE_EXISTING = 5,
        }

        /// <summary>
        /// GDI raster-operation codes as passed to BitBlt; for example, SRCCOPY copies the source
        /// unchanged.
        /// </summary>
        private enum TernaryRasterOperations : uint
        {
            SRCCOPY = 0x00CC0020,
            SRCPAINT = 0x00EE0086,
            SRCAND = 0x008800C6,
            SRCINVERT = 0x00660046,
            SRCERASE = 0x00440328,
            NOTSRCCOPY = 0x00330008,
            NOTSRCERASE = 0x001100A6,
            MERGECOPY = 0x00C000CA,
            MERGEPAINT = 0x00BB0226,
            PATCOPY = 0x00F00021,
            PATPAINT = 0x00FB0A09,
            PATINVERT = 0x005A0049,
            DSTINVERT = 0x00550009,
            BLACKNESS = 0x00000042,
            WHITENESS = 0x00FF0062
        }

        #endregion

    }
}
