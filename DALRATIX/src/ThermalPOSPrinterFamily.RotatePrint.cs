/*
 * Produces printer command bytes for a thermal POS printer family. It builds a rotated print block
 * from a collection of text, bitmap and barcode operations, and also a feed-to-cutter command, a
 * status-clear write, and an error code taken from the port monitor's status bits. The rotated
 * block comes from two passes over the same collection: the first only measures the items that
 * will be rotated to find the widest, and the second builds their commands with that width while
 * sending unrotated items at once through DoPrinting. Both passes walk QRCodeWidthList, the first
 * with a local index and the second with the caller's counter. Private helpers set pixels in
 * locked 1-bit bitmap data, shift bitmap rows right by a number of dots, and ask an unmanaged
 * library for barcode widths.
 */
using PriraVex;
using System;
using System.Collections.Generic;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

using System.Reflection;



namespace DALRATIX
{
    public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
    {
        /// <summary>
        /// Returns the rotated block in prnCmd and prnCmdSize. Any rotation other than Right90 or
        /// Left90 returns null, zero and success. qrcodeWidthListRemoveCnt is both the starting
        /// index into QRCodeWidthList and, on return, the counter as advanced by the second pass.
        /// An error part way through returns early, but items already sent through DoPrinting stay
        /// printed.
        /// </summary>
        protected override ErrorInfo GetRotatePrintCommand(RotatePrintCollection collection, ref byte[] prnCmd, ref uint prnCmdSize, ref uint qrcodeWidthListRemoveCnt)
        {
            ErrorInfo _eInfo = new ErrorInfo();

            Rotation rotation = collection.Rotation;

            byte[] printBuf = new byte[32];				// 印字データ作業領域(32バイト)
            byte[] prnCmdBuf = null;					// コマンド(ｸﾞﾛｰﾊﾞﾙ)
            byte[] bmpData = null;						// ビットマップデータ
            byte[] tempData = new byte[4];					// データ作業領域(4バイト)
            byte[] tempData2 = new byte[2];					// データ作業領域(2バイト)
            UInt32 prnCmdSizeBuf = 0;						// コマンドサイズ(ｸﾞﾛｰﾊﾞﾙ)
            UInt32 prnCmdSize0 = 0;						// コマンドサイズ(ローカル)
            UInt32 pbuf_Size = 0;						// コマンドサイズ(ローカル)
            // Largest size reported by the first pass. It is passed to the bitmap and barcode
            // page-mode builders in the second pass and, capped at 936, written into the page-mode
            // setup header.
            UInt32 bmpWidthMax = 0;						// ビットマップ横幅（簡易Line印字用）
            PrinterStation Station = collection.Station;	// 給紙指定
            // Buffer for PAGE MODE
            byte[] prnCmdBufPM = null;					// コマンド(ｸﾞﾛｰﾊﾞﾙ)
            UInt32 prnCmdSizeBufPM = 0;					// コマンドサイズ(ｸﾞﾛｰﾊﾞﾙ)
            UInt32 prnCmdSize0PM = 0;					// コマンドサイズ(ローカル)
            byte moduleWidth = 0;
            Bitmap bm = null;

            if (rotation != Rotation.Right90 && rotation != Rotation.Left90)
            {
                prnCmd = null;
                prnCmdSize = 0;
                return _eInfo;
            }

            // Passed only to the barcode page-mode builder to mark the first item with page-mode
            // data. It is cleared once any item produces such data and reset to true before the
            // second pass.
            bool isNoPageModeData = true;
            uint qrcodeWidthIdx = qrcodeWidthListRemoveCnt;

            // First Loop
            foreach (PrintOperation poc in collection)
            {
                // The first pass builds each item only to read the size the builder leaves in
                // prnCmdSize0PM; the bytes themselves are thrown away at the end of the iteration.
                // Text uses GetAndNoDelete, so QR widths met inside text are read without being
                // removed and stay in place for the second pass.
                if (poc is PrintNormalOperation)
                {
                    // print text
                    Station = ((PrinterStation)(((PrintNormalOperation)poc).Station));
                    string strData = ((PrintNormalOperation)poc).Data;
                    PrinterState State = ((PrintNormalOperation)poc).State;
                    PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                    pStateInfo.PageModeHorizontalPosition = 0;
                    pStateInfo.PageModeVerticalPosition = 0;

                    _eInfo = GetPageModePrintNormalCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, (PrinterStation)(Station), strData, pStateInfo, false,
                                POSPrinterCommon.GetQRCodeWidth.GetAndNoDelete, ref qrcodeWidthListRemoveCnt);

                    // Example: sizes 384, 512 and 256 from three items leave bmpWidthMax at 512.
                    if (bmpWidthMax < prnCmdSize0PM)
                    {
                        bmpWidthMax = prnCmdSize0PM;
                    }

                    isNoPageModeData = false;
                }
                else if (poc is PrintBitmapOperation)
                {
                    // print bitmap
                    Station = ((PrinterStation)(((PrintBitmapOperation)poc).Station));
                    string strData = ((PrintBitmapOperation)poc).FileName;
                    int iWidth = ((PrintBitmapOperation)poc).Width;
                    int iAlign = ((PrintBitmapOperation)poc).Alignment;
                    PrinterState State = ((PrintBitmapOperation)poc).State;
                    PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                    pStateInfo.PageModeHorizontalPosition = 0;
                    pStateInfo.PageModeVerticalPosition = 0;

                    // Bitmaps without the Bitmap bit in RecRotationMode are left out of the
                    // measurement and printed unrotated in the second pass, so they never widen
                    // the rotated block.
                    if (((int)State.RecRotationMode & (int)Rotation.Bitmap) != (int)Rotation.Bitmap)
                    {
                        continue;
                    }

                    _eInfo = GetPageModePrintBitmapCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, (PrinterStation)(Station), strData, null, iWidth, iAlign,
                                pStateInfo, false, (uint)0, false);

                    if (bmpWidthMax < prnCmdSize0PM)
                    {
                        bmpWidthMax = prnCmdSize0PM;
                    }

                    isNoPageModeData = false;
                }
                else if (poc is PrintBarCodeOperation)
                {
                    // print barcode
                    Station = ((PrinterStation)(((PrintBarCodeOperation)poc).Station));
                    string strData = ((PrintBarCodeOperation)poc).Data;
                    BarCodeSymbology symbology = ((PrintBarCodeOperation)poc).Symbology;
                    int iHeight = ((PrintBarCodeOperation)poc).Height;
                    int iWidth = ((PrintBarCodeOperation)poc).Width;
                    int iAlign = ((PrintBarCodeOperation)poc).Alignment;
                    BarCodeTextPosition iPos = ((PrintBarCodeOperation)poc).TextPosition;
                    PrinterState State = ((PrintBarCodeOperation)poc).State;
                    PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                    pStateInfo.PageModeHorizontalPosition = 0;
                    pStateInfo.PageModeVerticalPosition = 0;

                    // A non-rotated QR code still moves the local index, because the second pass
                    // takes one QR width entry for every symbology 505 item, rotated or not.
                    // Without this the two passes would read different entries.
                    if (((int)State.RecRotationMode & (int)Rotation.Barcode) != (int)Rotation.Barcode)
                    {
                        if ((int)symbology == 505)
                        {
                            qrcodeWidthIdx++;
                        }
                        continue;
                    }

                    // Symbology 505 is handled as a QR code. Its sizes come precomputed from
                    // QRCodeWidthList as comma-separated fields, not from a command build. In this
                    // pass only a local copy of the index is advanced, so the second pass reads the
                    // same entries.
                    if ((int)symbology == 505)
                    {
                        // QRCode 
                        string[] QRCodeSpl = QRCodeWidthList[(int)qrcodeWidthIdx++].Split(',');
                        // Field 0 serves as the measured size and field 1 as the buffer size;
                        // field 2, the module width, is read only in the second pass.
                        prnCmdSize0PM = UInt32.Parse(QRCodeSpl[0]);
                        pbuf_Size = UInt32.Parse(QRCodeSpl[1]);
                    }
                    else
                    {
                        // 1d barcode
                        _eInfo = GetPageModePrintBarcodeCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, ref pbuf_Size, ref moduleWidth,
                                Station, strData, symbology, iHeight, iWidth, iAlign, iPos, pStateInfo, isNoPageModeData, (UInt32)0, false);
                    }

                    if (bmpWidthMax < prnCmdSize0PM)
                    {
                        bmpWidthMax = prnCmdSize0PM;
                    }

                    isNoPageModeData = false;
                }
                else if (poc is PrintMemoryBitmapOperation)
                {
                    Station = ((PrinterStation)(((PrintMemoryBitmapOperation)poc).Station));
                    Bitmap pBitmap = ((PrintMemoryBitmapOperation)poc).Bitmap;
                    int iWidth = ((PrintMemoryBitmapOperation)poc).Width;
                    int iAlign = ((PrintMemoryBitmapOperation)poc).Alignment;
                    PrinterState State = ((PrintMemoryBitmapOperation)poc).State;
                    PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                    pStateInfo.PageModeHorizontalPosition = 0;
                    pStateInfo.PageModeVerticalPosition = 0;

                    if (((int)State.RecRotationMode & (int)Rotation.Bitmap) != (int)Rotation.Bitmap)
                    {
                        continue;
                    }

                    // The empty name, the Bitmap object and true set this in-memory case apart
                    // from the file-based call above, which passes a name, null and false.
                    _eInfo = GetPageModePrintBitmapCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, (PrinterStation)(Station), "", pBitmap, iWidth, iAlign, pStateInfo,
                                true, (UInt32)0, false);

                    if (bmpWidthMax < prnCmdSize0PM)
                    {
                        bmpWidthMax = prnCmdSize0PM;
                    }

                    isNoPageModeData = false;
                }
                // A skipped item reaches this check with the previous result, which is success
                // because any failure has already returned here. A builder error therefore stops
                // the whole collection before anything is printed, since this pass never calls
                // DoPrinting.
                if (_eInfo.errorCode != Microsoft.PointOfService.ErrorCode.Success)
                {
                    return _eInfo;
                }
                // init for next
                prnCmdBufPM = null;
                // Clearing the buffer and size gives the next builder an empty buffer, so no
                // measurement bytes are carried into later items.
                prnCmdSizeBufPM = 0;
            }

            // Second Loop
            isNoPageModeData = true;
            // The second pass builds the real commands. Rotated items go into prnCmdBufPM and are
            // appended to prnCmdBuf at the end of each iteration. Non-rotated bitmaps and barcodes
            // are built with the normal commands and sent at once, so they print ahead of the
            // whole rotated block.
            foreach (PrintOperation poc in collection)
            {
                if (poc is PrintNormalOperation)
                {
                    // print text
                    Station = ((PrinterStation)(((PrintNormalOperation)poc).Station));
                    string strData = ((PrintNormalOperation)poc).Data;
                    PrinterState State = ((PrintNormalOperation)poc).State;
                    PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                    pStateInfo.PageModeHorizontalPosition = 0;
                    pStateInfo.PageModeVerticalPosition = 0;

                    // Unlike in the first pass, text gets GetAndDelete and the caller's counter
                    // itself. The QR barcode branch below advances the same counter.
                    _eInfo = GetPageModePrintNormalCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, (PrinterStation)(Station), strData, pStateInfo, false,
                                POSPrinterCommon.GetQRCodeWidth.GetAndDelete, ref qrcodeWidthListRemoveCnt);

                    isNoPageModeData = false;
                }
                else if (poc is PrintBitmapOperation)
                {
                    // print bitmap
                    Station = ((PrinterStation)(((PrintBitmapOperation)poc).Station));
                    string strData = ((PrintBitmapOperation)poc).FileName;
                    int iWidth = ((PrintBitmapOperation)poc).Width;
                    int iAlign = ((PrintBitmapOperation)poc).Alignment;
                    PrinterState State = ((PrintBitmapOperation)poc).State;

                    // The file is loaded for both paths, but only the unrotated path uses bm. A
                    // load failure ends the method at the check below. A null bitmap with success
                    // skips the item and leaves nothing to append.
                    _eInfo = CreateBitmap(strData, ref bm);

                    if ((_eInfo.errorCode == Microsoft.PointOfService.ErrorCode.Success) && (bm != null))
                    {
                        PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                        pStateInfo.PageModeHorizontalPosition = 0;
                        pStateInfo.PageModeVerticalPosition = 0;

                        // An item without the rotation flag is printed immediately and unrotated
                        // through DoPrinting, so it goes out before the page-mode block built at
                        // the end. Printing happens only when the command builder succeeds, so
                        // either error reaches the check below.
                        if (((int)State.RecRotationMode & (int)Rotation.Bitmap) != (int)Rotation.Bitmap)
                        {
                            _eInfo = GetPrintBitmapCommand((PrinterStation)(Station), bm, iWidth, iAlign, ref prnCmdBufPM, ref prnCmdSizeBufPM, pStateInfo);

                            if (_eInfo.errorCode == Microsoft.PointOfService.ErrorCode.Success)
                            {
                                _eInfo = this.DoPrinting(((PrintOperationCollection)collection).Station,
                                        prnCmdBufPM, prnCmdSizeBufPM, true, true);
                            }

                            // init for next
                            prnCmdBufPM = null;
                            prnCmdSizeBufPM = 0;
                        }
                        else
                        {
                            // The rotated path builds from the file name rather than from bm. It
                            // now passes bmpWidthMax instead of the 0 used when measuring.
                            _eInfo = GetPageModePrintBitmapCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, (PrinterStation)(Station), strData, null, iWidth, iAlign,
                                        pStateInfo, false, bmpWidthMax, false);

                            isNoPageModeData = false;
                        }
                    }
                }
                else if (poc is PrintBarCodeOperation)
                {
                    // print barcode
                    Station = ((PrinterStation)(((PrintBarCodeOperation)poc).Station));
                    string strData = ((PrintBarCodeOperation)poc).Data;
                    BarCodeSymbology symbology = ((PrintBarCodeOperation)poc).Symbology;
                    int iHeight = ((PrintBarCodeOperation)poc).Height;
                    int iWidth = ((PrintBarCodeOperation)poc).Width;
                    int iAlign = ((PrintBarCodeOperation)poc).Alignment;
                    BarCodeTextPosition iPos = ((PrintBarCodeOperation)poc).TextPosition;
                    PrinterState State = ((PrintBarCodeOperation)poc).State;
                    PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                    pStateInfo.PageModeHorizontalPosition = 0;
                    pStateInfo.PageModeVerticalPosition = 0;

                    // The QR entry is taken before the rotation check, so rotated and unrotated QR
                    // codes each consume one entry and advance the caller's counter, for example
                    // from 4 to 5; the extra increment in the first pass mirrors this.
                    // UInt32.Parse throws on negative or non-numeric fields, byte.Parse throws
                    // when field 2 is outside 0 to 255, and a counter past the end of the list
                    // throws.
                    if ((int)symbology == 505)
                    {
                        // QRCode 
                        string[] QRCodeSpl = QRCodeWidthList[(int)qrcodeWidthListRemoveCnt].Split(',');
                        prnCmdSize0PM = UInt32.Parse(QRCodeSpl[0]);
                        pbuf_Size = UInt32.Parse(QRCodeSpl[1]);
                        moduleWidth = byte.Parse(QRCodeSpl[2]);
                        qrcodeWidthListRemoveCnt++;
                    }

                    // Non-rotated barcodes are built with the normal barcode command and sent
                    // through DoPrinting only when the build succeeded. The buffer is then
                    // cleared, so none of their bytes reach the rotated block.
                    if (((int)State.RecRotationMode & (int)Rotation.Barcode) != (int)Rotation.Barcode)
                    {
                        _eInfo = GetPrintBarCodeCommand((PrinterStation)(Station), strData, symbology, iHeight, iWidth, iAlign, iPos,
                                                        ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM,
                                                        ref pbuf_Size, ref moduleWidth, false, pStateInfo, false);

                        if (_eInfo.errorCode == Microsoft.PointOfService.ErrorCode.Success)
                        {
                            _eInfo = this.DoPrinting(((PrintOperationCollection)collection).Station,
                                    prnCmdBufPM, prnCmdSizeBufPM, true, true);
                        }

                        // init for next
                        prnCmdBufPM = null;
                        prnCmdSizeBufPM = 0;
                    }
                    else
                    {
                        _eInfo = GetPageModePrintBarcodeCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, ref pbuf_Size, ref moduleWidth,
                                Station, strData, symbology, iHeight, iWidth, iAlign, iPos, pStateInfo, isNoPageModeData, bmpWidthMax, false);

                        isNoPageModeData = false;
                    }
                }
                else if (poc is PrintMemoryBitmapOperation)
                {
                    Station = ((PrinterStation)(((PrintMemoryBitmapOperation)poc).Station));
                    Bitmap pBitmap = ((PrintMemoryBitmapOperation)poc).Bitmap;
                    int iWidth = ((PrintMemoryBitmapOperation)poc).Width;
                    int iAlign = ((PrintMemoryBitmapOperation)poc).Alignment;
                    PrinterState State = ((PrintMemoryBitmapOperation)poc).State;

                    // A null in-memory bitmap is skipped without error, as a null bitmap loaded
                    // from a file is above.
                    if (pBitmap != null)
                    {
                        PrinterStateInfo pStateInfo = new PrinterStateInfo(State);
                        pStateInfo.PageModeHorizontalPosition = 0;
                        pStateInfo.PageModeVerticalPosition = 0;

                        if (((int)State.RecRotationMode & (int)Rotation.Bitmap) != (int)Rotation.Bitmap)
                        {
                            _eInfo = GetPrintBitmapCommand((PrinterStation)(Station), pBitmap, iWidth, iAlign, ref prnCmdBufPM, ref prnCmdSizeBufPM, pStateInfo);

                            if (_eInfo.errorCode == Microsoft.PointOfService.ErrorCode.Success)
                            {
                                _eInfo = this.DoPrinting(((PrintOperationCollection)collection).Station,
                                        prnCmdBufPM, prnCmdSizeBufPM, true, true);
                            }

                            // init for next
                            prnCmdBufPM = null;
                            prnCmdSizeBufPM = 0;
                        }
                        else
                        {
                            _eInfo = GetPageModePrintBitmapCommand(ref prnCmdBufPM, ref prnCmdSizeBufPM, ref prnCmdSize0PM, (PrinterStation)(Station), "", pBitmap, iWidth, iAlign,
                                        pStateInfo, true, bmpWidthMax, false);

                            isNoPageModeData = false;
                        }
                    }
                }

                // After this check the item's page-mode chunk is appended to prnCmdBuf. For items
                // already printed, the buffer is null and the append is given a size of zero.
                if (_eInfo.errorCode != Microsoft.PointOfService.ErrorCode.Success)
                {
                    return _eInfo;
                }

                // init for next
                ConstManager.AppendChunk(ref prnCmdBuf, ref prnCmdSize0, prnCmdBufPM, prnCmdSizeBufPM);
                prnCmdBufPM = null;
                prnCmdSizeBufPM = 0;
            }

            // The block is wrapped only when some bytes were collected. Otherwise bmpData stays
            // null and the method returns null with size zero. Items printed through DoPrinting
            // add nothing here.
            if (prnCmdBuf != null && prnCmdSize0 != 0)
            {
                // Only the header value is capped; the items in prnCmdBuf were already built with
                // the uncapped bmpWidthMax.
                if (936 < bmpWidthMax)
                {
                    bmpWidthMax = 936;
                }

                // set page mode 
                printBuf = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD('\x001B', 'J'), ConstManager.MAKEWORD('\x0000', '\x0000')));
                // Only the first 3 of the 4 bytes that GetBytes returns for the uint are appended.
                ConstManager.AppendChunk(ref bmpData, ref prnCmdSizeBuf, printBuf, 3);
                if (0 < bmpWidthMax)
                {
                    // The 20-byte setup is filled with fields of 2, 4, 2, 4, 4 and 4 bytes.
                    // pbuf_Size tracks the write offset and ends at 19 after the last field's 3
                    // counted bytes.
                    printBuf = new byte[20];
                    pbuf_Size = 0;
                    tempData2 = BitConverter.GetBytes(ConstManager.MAKEWORD('\x001B', 'L'));
                    tempData2.CopyTo(printBuf, pbuf_Size);
                    pbuf_Size += (uint)tempData2.Length;
                    tempData = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD('\x001D', 'P'), ConstManager.MAKEWORD('\x00CB', '\x00CB')));
                    tempData.CopyTo(printBuf, pbuf_Size);
                    pbuf_Size += (uint)tempData.Length;
                    tempData2 = BitConverter.GetBytes(ConstManager.MAKEWORD('\x001B', 'W'));
                    tempData2.CopyTo(printBuf, pbuf_Size);
                    pbuf_Size += (uint)tempData2.Length;
                    tempData = BitConverter.GetBytes(ConstManager.MAKELONG(0, 0));
                    tempData.CopyTo(printBuf, pbuf_Size);
                    pbuf_Size += (uint)tempData.Length;
                    // This field pairs the line width that ConvertMode derives from the current
                    // MapMode with the capped bmpWidthMax, each cut to 16 bits by the ushort
                    // casts.
                    tempData = BitConverter.GetBytes(ConstManager.MAKELONG((ushort)ConvertMode((int)Properties.MapMode, 1, Properties.RecLineWidth), (ushort)bmpWidthMax));
                    tempData.CopyTo(printBuf, pbuf_Size);
                    pbuf_Size += (uint)tempData.Length;
                    // Right90 and Left90 differ only in the direction value in this last field, 3
                    // versus 1. No other rotation gets this far because of the check at the top.
                    if (rotation == Rotation.Right90)
                    {
                        tempData = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD('\x001B', 'T'), ConstManager.MAKEWORD('\x0003', '\x0000')));
                    }
                    else
                    {
                        tempData = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD('\x001B', 'T'), ConstManager.MAKEWORD('\x0001', '\x0000')));
                    }
                    tempData.CopyTo(printBuf, pbuf_Size);
                    pbuf_Size += 3;
                    // Appends printBuf.Length - 1 = 19 bytes, so the fourth byte of the last field
                    // is left out.
                    ConstManager.AppendChunk(ref bmpData, ref prnCmdSizeBuf, printBuf, (uint)(printBuf.Length - 1));
                }
                // set value to bmpData 
                ConstManager.AppendChunk(ref bmpData, ref prnCmdSizeBuf, prnCmdBuf, prnCmdSize0);
                // The body now follows the header in bmpData, so the working buffer is dropped.
                prnCmdBuf = null;

                // rel page mode 
                printBuf = null;
                // The closing sequence follows the same width test as the header: 4 bytes when the
                // setup was written, and 3 bytes when only the 3-byte prefix was.
                if (0 < bmpWidthMax)
                {
                    printBuf = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD('\x000C', '\x001D'), ConstManager.MAKEWORD('a', '\x000F')));
                    ConstManager.AppendChunk(ref bmpData, ref prnCmdSizeBuf, printBuf, 4);
                }
                else
                {
                    printBuf = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD('\x001D', 'a'), ConstManager.MAKEWORD('\x000F', '\x0000')));
                    ConstManager.AppendChunk(ref bmpData, ref prnCmdSizeBuf, printBuf, 3);
                }
            }

            // Every path that reaches here overwrites both outputs, with null and zero when
            // nothing was collected.
            prnCmd = bmpData;
            prnCmdSize = prnCmdSizeBuf;

            return _eInfo;
        }


        //MARK送り
        protected override ErrorInfo GetMarkFeedCommand(PrinterMarkFeeds type, ref byte[] prnCmd, ref uint prnCmdSize)
        {
            ErrorInfo ret = new ErrorInfo();
            // Only ToCutter has a command. Every other feed type returns Illegal and leaves prnCmd
            // and prnCmdSize as the caller passed them.
            switch (type)
            {
                case PrinterMarkFeeds.ToCutter:
                    // パルス幅かからないので 指定せずに単体で排出指示
                    prnCmd = BitConverter.GetBytes(ConstManager.MAKEWORD('\x001D', '\x000C'));
                    prnCmdSize = 2;
                    break;

                default:
                    ret.errorCode = ErrorCode.Illegal;
                    break;
            }
            return ret;
        }

        // オーバーライド
        protected override ErrorInfo OutputClear()
        {
            //TT20各種ステータスクリアコマンド
            byte[] outdata = { 0x10, 0x14, 8, 1, 3, 20, 1, 6, 2, 8 };

            // The fixed 10-byte sequence goes straight to the port rather than into a command
            // buffer, and the port monitor's ErrorInfo is returned unchanged.
            return portMonitor.PMWritePort(this.PortRef, outdata, (uint)outdata.Length);
        }

        // オーバーライド
        protected override ErrorInfo PrinterStatus(PrinterStation station)
        {

            ErrorInfo _eInfo = new ErrorInfo();
            
            // Only bits inside this mask count, and with none set the printer is reported ready.
            // The result depends only on the last ASB status held by portMonitor, not on station.
            uint status = portMonitor.ASBdata & (UInt32)ConstManager.MAKELONG4('\x0028', '\x0000', '\x000C', '\x0000');

            if (status == 0)
            {
                return _eInfo;
            }
            else if ((status & ConstManager.MAKELONG4('\x0020', '\x0000', '\x0000', '\x0000')) != 0)
            {        // Bit5 : カバー開
                // Cover open is tested first, so with both the cover bit and a paper bit set the
                // result is 201, not 203.
                _eInfo.errorCode = ErrorCode.Extended;
                _eInfo.errorExtendedCode = 201;
            }
            else if ((status & ConstManager.MAKELONG4('\x0000', '\x0000', '\x000C', '\x0000')) != 0)
            {        // Bit2,3 : ペーパ無し

                _eInfo.errorCode = ErrorCode.Extended;
                _eInfo.errorExtendedCode = 203;
            }
            else
            {
                // Reached when the only masked bit set is the 0x08 in the mask's first argument,
                // which belongs to neither the cover test nor the paper test.
                _eInfo.errorCode = ErrorCode.Offline;
            }

            return _eInfo;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Private Method

        /// <summary>
        /// Bitpairに描画している。
        /// 改行ありなしの区別はしていない
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="bmd"></param>
        private void ToMonoData(int x, int y, BitmapData bmd)
        {
            // Each row starts at y * Stride and packs 8 pixels per byte, with the leftmost pixel
            // in the high bit. Example: x = 10, y = 2 and Stride = 8 give byte 17 and mask 0x80 >>
            // 2 = 0x20. The bit is only ever set, never cleared, and Marshal reads and writes
            // without bounds checks, so x and y must lie inside the locked 1-bit-per-pixel area.
            int pointer = (y * bmd.Stride) + (x >> 3);

            byte tmpData = Marshal.ReadByte(bmd.Scan0, pointer);
            byte mask = (byte)(0x80 >> (x & 0x7));
            tmpData |= mask;
            Marshal.WriteByte(bmd.Scan0, pointer, tmpData);
        }

        /// <summary>
        /// ビットマップデータを右へシフトする
        /// </summary>
        /// <param name="bmpData"></param>
        /// <param name="xBytes"></param>
        /// <param name="rows"></param>
        /// <param name="dots"></param>
        private void ShiftRight(ref byte[] bmpData, int xBytes, int rows, byte dots)
        {
            int i, j, k;
            byte carryBit;

            byte[] srcbuf = new byte[xBytes];

            // Returns with the data untouched for a null buffer, a zero row length or a zero
            // shift. A rows value of zero or less also changes nothing because the row loop never
            // runs.
            if ((bmpData == null) || (xBytes == 0) || (dots == 0))
            {
                return;
            }

            for (j = 0; j < rows; j++)
            {
                // Array.Copy throws if rows * xBytes exceeds the buffer length.
                Array.Copy(bmpData, xBytes * j, srcbuf, 0, xBytes);

                // Each dot is one full one-bit pass over the row, so each row costs dots × xBytes
                // steps, with dots at most 255.
                for (k = 0; k < dots; k++)
                {
                    // Bytes are walked right to left, so a carry is ORed into byte i + 1 after
                    // that byte has already been shifted in this pass; walking left to right would
                    // shift the carried bit again. Example: row {0x01, 0x00} shifted by 1 becomes
                    // {0x00, 0x80}. Bits leaving the last byte are dropped and zeros enter at the
                    // left.
                    for (i = xBytes - 1; 0 <= i; i--)
                    {
                        carryBit = srcbuf[i];
                        srcbuf[i] = (byte)(srcbuf[i] >> 1);

                        if (i != xBytes - 1)
                        {
                            if ((carryBit & (byte)0x01) == (byte)0x01)
                            {
                                srcbuf[i + 1] |= (byte)0x80;
                            }
                        }
                    }
                }
                Array.Copy(srcbuf, 0, bmpData, xBytes * j, xBytes);
            }
        }

        /// <summary>
        /// 印刷バーコードの幅を計算する
        /// </summary>
        /// <param name="barcodeData"></param>
        /// <param name="length"></param>
        /// <param name="sym"></param>
        /// <param name="elemWidth">読み取りたいバーコードの幅が入っている 0以外の場合はその数値から読み取りたいバーコードの幅をTryする</param>
        /// <param name="recLineWidth">印刷できる１行の最大の長さ</param>
        /// <param name="width">いまの印刷で使える幅</param>
        /// <param name="barcodeWidth">バーコードの幅</param>
        /// <returns></returns>
        private ErrorInfo GetBarCodeWidth(byte[] barcodeData, uint length, int sym, int textPos, int recLineWidth, int width, ref int elemWidth, ref uint barcodeWidth)
        {
            ErrorInfo _eInfo = new ErrorInfo();

            int ret = 0;
            // Symbology codes are rebased so that 0x41 maps to 0; for example, 0x43 becomes 2.
            int conv_sym = sym - 0x41;

            // i holds the last accepted module width. If the entry point is not found, it stays 2,
            // elemWidth becomes 2 and barcodeWidth is left unchanged.
            int i = 2;

            // The library is loaded from the folder of the assembly that defines the running type.
            // The using block disposes it after the calls, and the delegate is used only inside
            // that block.
            string dllPath = System.IO.Path.GetDirectoryName(
               System.Reflection.Assembly.GetAssembly(this.GetType()).Location) + "\\BcWidth.dll";

            using (UnManagedDll unmanaged = new UnManagedDll(dllPath))
            {
                getBarCodeWidthHandler getBarCodeWidth =
                        (getBarCodeWidthHandler)unmanaged.GetProcDelegate("getBarCodeWidth", typeof(getBarCodeWidthHandler));

                if (getBarCodeWidth != null)
                {
                    // Module width 2 is the baseline. It is checked only against recLineWidth, not
                    // width, and a failure returns Illegal before elemWidth is written.
                    ret = getBarCodeWidth(barcodeData, (int)length, conv_sym, 2, textPos, 0, 0);
                    if (ret < 0 || ret > recLineWidth)
                    {
                        _eInfo.errorCode = ErrorCode.Illegal;
                        return _eInfo;
                    }

                    barcodeWidth = (uint)ret;

                    // Widths 3 to 6 are tried in turn, keeping the last that fits both
                    // recLineWidth and width. A nonzero elemWidth caps the search at that value,
                    // and a negative result ends it.
                    for (i = 3; i <= 6; i++)
                    {
                        if (elemWidth != 0 && elemWidth < i)
                        {
                            break;
                        }

                        ret = getBarCodeWidth(barcodeData, (int)length, conv_sym, i, textPos, 0, 0);
                        if (ret < 0)
                        {
                            break;
                        }

                        if (ret > recLineWidth || ret > width)
                        {
                            break;
                        }
                        barcodeWidth = (uint)ret;
                    }

                    // The loop leaves i one past the last accepted width, so it is stepped back.
                    // Example: with elemWidth 0, width 450 and results 300, 400 and 500 for 3, 4
                    // and 5, the loop breaks at 5, i becomes 4 and barcodeWidth is 400. If 6 also
                    // fits, the loop ends at 7 and i becomes 6.
                    i--;
                }
            }
            // elemWidth is overwritten with the chosen module width, so a request can come back
            // changed. For example, a request of 5 comes back as 3 when width 4 already exceeds
            // width.
            elemWidth = i;
            eventLog.Logput(TraceLogLevel.Detail, "DALRATIX.dll", ClassName, "GetBarCodeWidth", "width=" + width.ToString() + ",n=" + elemWidth.ToString() + ",BarCodeWidth=" + barcodeWidth.ToString());

            return _eInfo;
        }
        #endregion
    }
}
