/*
 * Turns numbered application printer commands into byte sequences for a thermal receipt printer in
 * the ESC/POS style, and scans outgoing data to decide whether a line feed must follow it.
 * GetPrinterCommand switches on the command ID and adds each fragment to the caller's prnCmd
 * buffer through ConstManager.AppendChunk, which also advances prnCmdSize. IDs it does not handle
 * go to the base class. The character-size cases share CurrentHorizontalScaling and
 * CurrentVerticalScaling, so a later width or height change keeps the other axis.
 * BeginOutputString resets both fields to zero before each string. checkAutoLF works on its own:
 * it steps over known command sequences until it reaches printable data, an image or barcode
 * command, or the end of the buffer.
 */
using System;
using System.Text;
using Microsoft.PointOfService;

namespace DALRATIX
{
    public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
    {
        /// <summary>
        /// 制御コードチェック(LF非対応対応)
        /// </summary>
        /// <param name="data">送出するデータ</param>
        /// <param name="startIndex">読み出しを開始する、data内のバイナリ配列位置</param>
        /// <returns>制御コードを抽出した結果(true)か、非制御データだった(false)かの判定</returns>
        private bool checkAutoLF(ref byte[] data, int startIndex)
        {
            // Holds the two bytes at the current position, so they can be read as one word and
            // compared with the MAKEWORD pairs below.
            byte[] cmd = null;
            int offset = 0;
                // Each branch moves i past the whole sequence it recognises, so the next pass
                // starts on a new command or data byte. If i reaches or passes the end of the
                // buffer, the loop exits and the method returns false.
                for (int i = startIndex; i < data.Length; )
                {
                    // Only the first byte picks the branch. The three command prefixes are told
                    // apart by the word built from the first two bytes.
                    switch (data[i])
                    {
                        // These three prefix bytes start multi-byte commands. They are lower than
                        // a space, so without this case the default branch would skip them one
                        // byte at a time.
                        case 0x1B:
                        case 0x1C:
                        case 0x1D:
                            if (i == (data.Length - 1))
                            {
                                // A prefix that is the last byte gets a zero second byte. None of
                                // the listed pairs end in zero, so it reaches the final else, i
                                // grows by 2, and the scan ends. For example, a buffer ending in
                                // 0x1B returns false.
                                cmd = new byte[] { data[i], 0x00 };
                            }
                            else
                            {
                                cmd = new byte[] { data[i], data[i + 1] };
                            }

                            // A 0x1B 0x1D pair is treated as a block: a four-byte length read with
                            // BitConverter at i+2, then the payload. A length of 10 moves i
                            // forward 6 + 10 = 16 bytes.
                            if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x1D'))
                            {
                                offset = (int)BitConverter.ToUInt32(data, i + 2);
                                i = i + 6;
                                i += offset;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x56'))
                            {
                                // GS 'V' is the cut form that GetPrinterCommand's cut cases emit.
                                // It normally takes three bytes. When the third byte is 'A' or
                                // 'B', one more parameter byte follows, so 1D 56 41 00 is skipped
                                // as four bytes.
                                i += 3;
                                if (data[i - 1] == 'A' || data[i - 1] == 'B')
                                {
                                    i++;
                                }
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x64') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x4A'))
                            {
                                // Both feed commands are a two-byte code plus one count byte.
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x76'))
                            {
                                // This raster form has two 16-bit dimension words at i+4 and i+6.
                                // Their product is the data length, and 8 covers the header. Words
                                // of 4 and 3 give 4 × 3 + 8 = 20 bytes skipped.
                                offset = BitConverter.ToUInt16(data, i + 4) * BitConverter.ToUInt16(data, i + 6);
                                offset += 8;

                                i = i + offset;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x21'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x42'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1C', '\x28'))
                            {
                                // Only the four-byte pattern matching the kanji-font selector is
                                // skipped, as length word at i+3 plus 5; any other form of this
                                // prefix skips only the two command bytes.
                                if (BitConverter.ToInt32(data, i + 2) == ConstManager.MAKELONG(ConstManager.MAKEWORD('\x41', '\x02'), ConstManager.MAKEWORD('\x00', '\x30')))
                                {
                                    // Example: case 11 of GetPrinterCommand emits 1C 28 41 02 00
                                    // 30 n. The word at i+3 is then 2, so i advances 2 + 5 = 7,
                                    // exactly that sequence.
                                    i += (int)(BitConverter.ToUInt16(data, i + 3) + 5);
                                }
                                else
                                {
                                    i += 2;
                                }
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x28') && data[i + 2] == 'N')
                            {
                                // GS ( N has a two-byte length at i+3 counting the bytes after it.
                                // A length of 3 skips 5 + 3 = 8 bytes.
                                i += (int)(5 + BitConverter.ToUInt16(data, i + 3));
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x4D'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x20') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x45') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x74') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x52') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x2D') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1C', '\x2D') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1C', '\x43'))
                            {
                                // These style switches all have one parameter byte, so each
                                // occupies three bytes. That matches the single-byte settings
                                // GetPrinterCommand emits for bold, underline and reset.
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x7B'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x33'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x7E') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1C', '\x71') ||
                                BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x50'))
                            {
                                // These three commands are skipped as a two-byte code plus two
                                // parameter bytes.
                                i += 4;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1C', '\x2E'))
                            {
                                // FS '.' has no parameter, so only its two bytes are stepped over.
                                i += 2;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1B', '\x61'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x2A'))
                            {
                                // bit image の時には、LFを送出
                                return true;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x2F'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x48'))
                            {
                                // bit image の時には、LFを送出
                                return true;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x68'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x77'))
                            {
                                i += 3;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x6B'))
                            {
                                // GS k takes its data length from the byte at i+3. A length byte
                                // of 12 moves i by 4 + 12 = 16.
                                i += 4 + data[i + 3];
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x4C'))
                            {
                                // GS L carries a two-byte value, so it is four bytes.
                                // GetPrinterCommand emits it this way after a rotated logo.
                                i += 4;
                            }
                            else if (BitConverter.ToUInt16(cmd, 0) == ConstManager.MAKEWORD('\x1D', '\x28') && data[i + 2] == 'k')
                            {
                                // LFをつけて送出
                                return true;
                            }
                            else
                            {
                                // Any other two-byte pair under these prefixes is skipped as two
                                // bytes. A command with parameters not listed above would leave
                                // its parameter bytes to the following passes.
                                i += 2;
                            }
                            // コードの切請はしていないが、処理対象のコードはLF不要であるはずなので、とりあえずスルーするしかない
                            break;

                        // A line feed already in the data is stepped over and does not end the
                        // scan. The result depends on what comes after it.
                        case 0x0A:
                            //LF
                            i++;
                            break;

                        default:
                            // Any other byte below a space is skipped one at a time. The first
                            // byte at or above a space counts as printable data and returns false
                            // at once.
                            if (data[i] < ' ')
                            {
                                //制御文字である場合は、ここに来る前にはじかれているはずなので...
                                i++;
                            }
                            else
                            {
                                return (false);
                            }
                            break;
                    }
                }
                // Reached when the scan runs off the end without finding printable data or an
                // image or barcode command. That includes a startIndex at or beyond the end, which
                // skips the loop entirely.
                return (false);
        }

        /// <summary>
        /// Printer Command取得
        /// </summary>
        /// <param name="appCmd">コマンドID</param>
        /// <param name="param1">パラメータ1(コマンドにより異なる)</param>
        /// <param name="param2">パラメータ2(コマンドにより異なる)</param>
        /// <param name="prnCmd">出力されるコマンド</param>
        /// <param name="prnCmdSize">出力されたコマンドのサイズ</param>
        /// <param name="checkForSupport">サポート確認かどうか(コマンドの有無のみを確認したい場合はtrue)</param>
        /// <param name="printerStateInfo">プリンター状態</param>
        /// <param name="pageMode">ページモード</param>
        /// <returns>コマンドがサポートされているかどうか</returns>
        protected override ErrorInfo GetPrinterCommand(
            int appCmd,
            int param1,
            int param2,
            ref byte[] prnCmd,
            ref uint prnCmdSize,
            bool checkForSupport,
            PrinterStateInfo printerStateInfo,
            bool pageMode
        )
        {
            // Stays the freshly created ErrorInfo unless a case sets errorCode. Success paths
            // return it untouched.
            ErrorInfo ret = new ErrorInfo();
            byte[] cmdFragment = null;
            uint cmdSize = 0;

            // Most cases build bytes only when checkForSupport is false, so a support query
            // returns the untouched ret. Cases 5 and 11 check param1 first, so a support query
            // with a bad parameter still reports Failure. Case 22 and 23 drop out-of-range values
            // without any error.
            switch (appCmd)
            {
                // Feeds, then cuts. The ESC 'J' with a zero count takes three bytes from the
                // packed four-byte value, and the cut then follows as a separate fragment.
                case 2:
                    if (!checkForSupport)
                    {
                        // LF
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', 'J'),
                            ConstManager.MAKEWORD('\0', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        // Cut
                        if ((param1 == 100) ||
                            (param1 == 0))
                        {
                            // カットの種類で違う
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1D', 'V'),
                                ConstManager.MAKEWORD('A', '\0')
                            ));
                        }
                        else
                        {
                            // カットの種類で違う
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1D', 'V'),
                                ConstManager.MAKEWORD('B', '\0')
                            ));
                        }
                        // Four bytes: GS 'V', 'A' or 'B', and a zero parameter. A param1 of 100 or
                        // 0 selects 'A'; any other value, such as 50, selects 'B'.
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 4);
                    }
                    break;

                // Cuts without a feed. GS 'V' takes '0' when param1 is 100 or 0 and '1' otherwise,
                // three bytes in all.
                case 1:
                    if (!checkForSupport)
                    {
                        if ((param1 == 100) ||
                            (param1 == 0))
                        {
                            // カットの種類で違う
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1D', 'V'),
                                ConstManager.MAKEWORD('0', '\0')
                            ));
                        }
                        else
                        {
                            // カットの種類で違う
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1D', 'V'),
                                ConstManager.MAKEWORD('1', '\0')
                            ));
                        }
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 3:
                    // サポートしない
                    ret.errorCode = Microsoft.PointOfService.ErrorCode.Illegal;
                    break;

                case 5:
                    // Takes the first path only outside page mode, and only when the rotation is
                    // Normal or, with UseNVRAM set, when the low nine bits of RecRotationMode
                    // equal Rotate180. Every other case, including page mode, goes to the else
                    // branch.
                    if (!pageMode && ((printerStateInfo.RecRotationMode == PrintRotation.Normal) ||
                                      ((UseNVRAM == true) && (((int)printerStateInfo.RecRotationMode & 0x1FF) == (int)PrintRotation.Rotate180))))
                    {
                        // With UseNVRAM false, this path is only reached at Normal rotation. The
                        // stored bitmap's ready-made Data is therefore sent as it is.
                        if (UseNVRAM == false)
                        {
                            // RAM領域にDLしてあるLOGOの印刷
                            if ((param1 < 1) || (20 < param1))
                            {
                                ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                // パラメータが不正ならばコマンドなしで終了
                                return ret;
                            }

                            if (!checkForSupport)
                            {
                                // A number in range but with no bitmap registered under it gives
                                // Failure, and nothing is appended.
                                BitmapObject bitmapObject = FindSetBitmap(((uint)param1));
                                if (bitmapObject == null)
                                {
                                    ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                    return ret;
                                }

                                if ((bitmapObject.Data != null) && (bitmapObject.DataSize > 0))
                                {
                                    // The prebuilt command bytes are appended for DataSize bytes.
                                    // A null Data or a size of zero gives Failure instead.
                                    ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, bitmapObject.Data, bitmapObject.DataSize);
                                }
                                else
                                {
                                    ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                }
                                return ret;
                            }
                        }
                        else
                        {
                            if ((param1 < 1) || (20 < param1))
                            {
                                ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                // パラメータが不正ならばコマンドなしで終了
                                return ret;
                            }

                            if (!checkForSupport)
                            {
                                // At 180° the sequence is wrapped in ESC '{' 1 and ESC '{' 0, so
                                // the printer inverts only this logo.
                                if (((int)printerStateInfo.RecRotationMode & 0x1FF) == (int)PrintRotation.Rotate180)
                                {
                                    cmdFragment = new byte[] { 0x1B, 0x7B, 0x01 };
                                    cmdSize = (uint)cmdFragment.Length;
                                    ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, cmdSize);
                                }
                                // The template is ESC 'J' 0, then FS 'p' with two placeholder
                                // bytes, then GS 'a' 0x0F. The next two lines fill in the
                                // placeholders.
                                cmdFragment = new byte[] {
                                    0x1B, 0x4A, 0x00,
                                    0x1C, 0x70, 0x00, 0x00,
                                    0x1D, 0x61, 0x0F
                                };
                                // Byte 5 receives the logo number, for example 3 for param1 = 3.
                                // Byte 6 receives BitmapMode cast to a byte.
                                cmdFragment[5] = (byte)param1;
                                cmdFragment[6] = (byte)(BitmapMode);
                                cmdSize = (uint)cmdFragment.Length;
                                ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, cmdSize);
                                if (((int)printerStateInfo.RecRotationMode & 0x1FF) == (int)PrintRotation.Rotate180)
                                {
                                    // A new byte array is all zeros, so this fragment is 1B 7B 00,
                                    // which switches the upside-down mode back off.
                                    cmdFragment = new byte[3];
                                    cmdFragment[0] = (byte)27;
                                    cmdFragment[1] = (byte)0x7B;
                                    cmdSize = (uint)cmdFragment.Length;
                                    ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, cmdSize);
                                }
                                // Blocks the calling thread for 200 milliseconds after building
                                // the stored-logo commands. This happens only when commands are
                                // built, not on a support query.
                                System.Threading.Thread.Sleep(0xC8);
                            }
                        }
                    }
                    else
                    {
                        // Reached in page mode or at a rotation the first branch did not accept.
                        // Stored (UseNVRAM) logos fail here, and RAM logos are rebuilt from
                        // RawData.
                        if (UseNVRAM == true)
                        {
                            // NVRAMのLOGOは印刷出来ない
                            ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                        }
                        else
                        {
                            // RAM領域にDLしてあるLOGOの印刷
                            if ((param1 < 1) || (20 < param1))
                            {
                                ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                // パラメータが不正ならばコマンドなしで終了
                                return ret;
                            }

                            if (!checkForSupport)
                            {
                                BitmapObject bitmapObject = FindSetBitmap((uint)param1);
                                if (bitmapObject == null)
                                {
                                    ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                    return ret;
                                }

                                // This path needs the raw pixel data, not the prebuilt Data used
                                // above. Without RawData it reports Failure.
                                if (bitmapObject.RawData != null)
                                {
                                    // Outside page mode, this branch is reached only with UseNVRAM
                                    // false and a 180° rotation, since the first branch took all
                                    // other non-page cases. Page mode always goes to the else
                                    // path.
                                    if (!pageMode && ((int)printerStateInfo.RecRotationMode & 0x1FF) == (int)PrintRotation.Rotate180)
                                    {
                                        // 90°の時は、ヘッダ無しで下記を実施
                                        // 1)イメージ回転
                                        // 2)データの出力

                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, bitmapObject.HeaderCommand, (uint)bitmapObject.HeaderCommand.Length);

                                        // The three variables start as the bitmap's x and y.
                                        // RotateBufferInBitSlice updates them through ref, and
                                        // they are then used as a bit width, a bit height and a
                                        // rotated data byte count.
                                        uint pixBuffRotated_ByteCountL = 0;
                                        int pixBuffRotated = bitmapObject.x;
                                        int pixBuffRotated_ByteCountH = bitmapObject.y;

                                        // 回転処理(bpp1固定処理)
                                        byte[] pixBuffRotatedData = RotateBufferInBitSlice(bitmapObject.RawData, ref pixBuffRotated, ref pixBuffRotated_ByteCountH, ref pixBuffRotated_ByteCountL);

                                        // bit数⇒point数に変換
                                        pixBuffRotated = (pixBuffRotated + 7) >> 3;
                                        // The width rounds up to whole bytes, and the height
                                        // rounds up to a multiple of 32 bits, expressed in bytes.
                                        // For example, x = 100 gives (100 + 7) >> 3 = 13, and y =
                                        // 50 gives ((50 + 31) / 32) × 4 = 8.
                                        pixBuffRotated_ByteCountH = ((pixBuffRotated_ByteCountH + 31) / 32) * 4;

                                        // GS '*' takes the two dimensions as single bytes. Each
                                        // value must fit in 0–255, or the char cast keeps only
                                        // part of it.
                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD('\x1D', '*'),
                                            ConstManager.MAKEWORD((char)pixBuffRotated, (char)pixBuffRotated_ByteCountH)
                                        ));
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 4);
                                        // Only the ByteCountL bytes that the rotation produced are
                                        // appended. The header promises width × height × 8 bytes,
                                        // and the next step makes up the difference.
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, pixBuffRotatedData, pixBuffRotated_ByteCountL);

                                        // Zeros fill the image to its declared size. With 13 and 8
                                        // the printer expects 13 × 8 × 8 = 832 bytes, so 800
                                        // rotated bytes need 32 zero bytes.
                                        uint pixBuffRotated_PadBytesCount = (uint)((pixBuffRotated * pixBuffRotated_ByteCountH * 8) - pixBuffRotated_ByteCountL);
                                        if (pixBuffRotated_PadBytesCount != 0)
                                        {
                                            cmdFragment = new byte[pixBuffRotated_PadBytesCount];
                                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, pixBuffRotated_PadBytesCount);
                                        }

                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD('\x1D', '/'),
                                            ConstManager.MAKEWORD('\0', '\0')
                                        ));
                                        // GS '/' with mode 0 prints the image just defined. Three
                                        // bytes are taken from the packed value.
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD('\x1D', 'L'),
                                            0
                                        ));
                                        // GS 'L' with a zero word, four bytes. The rotated branch
                                        // ends here, without the feed adjustment the other branch
                                        // adds.
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 4);
                                    }
                                    else
                                    {
                                        // Puts a single DownloadBitmapCommandHeaderSize byte
                                        // before the header and another after the whole sequence
                                        // (the last append of this branch), so the logo bytes are
                                        // bracketed at both ends.
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, new byte[] { DownloadBitmapCommandHeaderSize }, 1);
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, bitmapObject.HeaderCommand, (uint)bitmapObject.HeaderCommand.Length);
                                        //
                                        // 外字のイメージ回転(BMPイメージから取得した場合は回転させる必要がある)
                                        //
                                        uint pixBuffRotated_ByteCountL = 0;
                                        int pixBuffRotated = bitmapObject.x;
                                        int pixBuffRotated_ByteCountH = bitmapObject.y;

                                        // 回転処理(bpp1固定処理)
                                        byte[] pixBuffRotatedData = RotateBufferInBitSlice(bitmapObject.RawData, ref pixBuffRotated, ref pixBuffRotated_ByteCountH, ref pixBuffRotated_ByteCountL);

                                        // bit数⇒point数に変換
                                        pixBuffRotated = (pixBuffRotated + 7) >> 3;
                                        // Same rounding as in the rotated branch: bits to bytes
                                        // for the width, and a height padded to 32-bit groups and
                                        // given in bytes.
                                        pixBuffRotated_ByteCountH = ((pixBuffRotated_ByteCountH + 31) / 32) * 4;

                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD('\x1D', '*'),
                                            ConstManager.MAKEWORD((char)pixBuffRotated, (char)pixBuffRotated_ByteCountH)
                                        ));
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 4);
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, pixBuffRotatedData, pixBuffRotated_ByteCountL);

                                        // Pads with zero bytes to the declared width × height × 8.
                                        // When the rotated data already fills that size, nothing
                                        // is added.
                                        uint pixBuffRotated_PadBytesCount = (uint)((pixBuffRotated * pixBuffRotated_ByteCountH * 8) - pixBuffRotated_ByteCountL);
                                        if (pixBuffRotated_PadBytesCount != 0)
                                        {
                                            cmdFragment = new byte[pixBuffRotated_PadBytesCount];
                                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, pixBuffRotated_PadBytesCount);
                                        }

                                        // print LOGO後のlfは、(外字サイズ+フォントサイズ)分になるよう、修正
                                        int lfCount = ConvertMode((int)printerStateInfo.MapMode, 1, printerStateInfo.RecLineHeight);

                                        // 外字の幅⇒計算して、適切な値を印刷
                                        var pixAdjust = pixBuffRotated_ByteCountH * 8 - (lfCount - 3);

                                        // lfの最大値(255より大きな値は指定出来ない)にする
                                        var PrintCountMax = pixAdjust / 255;
                                        // The feed after the logo is the image height in dots less
                                        // (line height − 3), with the line height from
                                        // ConvertMode. One ESC 'J' can feed at most 255, so whole
                                        // 255 steps come first. For example, 40 bytes gives 320
                                        // dots; with a line height of 24, 320 − 21 = 299, sent as
                                        // one ESC 'J' 255.
                                        for (var j = 0; j < PrintCountMax; j++)
                                        {
                                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                                    ConstManager.MAKEWORD('\x1B', 'J'),
                                                    ConstManager.MAKEWORD('\xFF', '\0')
                                            ));
                                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                                        }
                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                                ConstManager.MAKEWORD('\x1B', 'J'),
                                                ConstManager.MAKEWORD((char)(pixAdjust - (255 * PrintCountMax)), '\0')
                                        ));
                                        // Sends the remainder after the full 255 steps. In the 299
                                        // example this is ESC 'J' 44, and it is sent even when the
                                        // remainder is zero.
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD('\x1D', '/'),
                                            ConstManager.MAKEWORD('\0', '\0')
                                        ));
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD('\x1D', 'L'),
                                            0
                                        ));
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 4);

                                        // Closing marker byte, matching the one appended before
                                        // the header.
                                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, new byte[] { DownloadBitmapCommandHeaderSize }, 1);
                                    }
                                }
                                else
                                {
                                    // RawDataが無い場合は、Failure
                                    ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                                }
                                // The RAM-logo path returns here with either success or Failure.
                                // The break below is reached only by the stored-logo path or by a
                                // support query.
                                return ret;
                            }
                        }
                    }
                    break;

                case 8: //FeedForwad:LineSpacing分空ける
                    if (!checkForSupport)
                    {
                        // Zero lines is treated as one, so the command always feeds at least a
                        // single line.
                        if (param1 == 0)
                        {
                            param1 = 1;
                        }

                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', '3'),
                            ConstManager.MAKEWORD((char)ConvertMode((int)printerStateInfo.MapMode, 1, printerStateInfo.RecLineSpacing), '\0')
                        ));
                        // ESC '3' first sets the line spacing from RecLineSpacing, converted by
                        // ConvertMode from the current MapMode. The following line feeds then use
                        // that spacing.
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                        // ESC 'd' takes at most 255 lines, so larger counts are split. For 600
                        // lines the output is 255, 255 and then 90.
                        while (param1 != 0)
                        {
                            if (param1 > 0xFF)
                            {
                                cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                    ConstManager.MAKEWORD('\x1B', 'd'),
                                    ConstManager.MAKEWORD('\xFF', '\0')
                                ));
                                param1 -= 255;
                            }
                            else
                            {
                                cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                    ConstManager.MAKEWORD('\x1B', 'd'),
                                    ConstManager.MAKEWORD((char)param1, '\0')
                                ));
                                param1 = 0;
                            }
                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                        }
                    }

                    break;

                case 9:
                    if (!checkForSupport)
                    {
                        // Unlike case 8, the amount is a distance. It is converted from the map
                        // mode by ConvertMode and fed with ESC 'J' in the same 255-sized pieces,
                        // so 300 becomes 255 then 45.
                        param1 = ConvertMode((int)printerStateInfo.MapMode, 1, param1);
                        while (param1 != 0)
                        {
                            if (param1 > 0xFF)
                            {
                                cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                    ConstManager.MAKEWORD('\x1B', 'J'),
                                    ConstManager.MAKEWORD('\xFF', '\0')
                                ));
                                param1 -= 255;
                            }
                            else
                            {
                                cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                    ConstManager.MAKEWORD('\x1B', 'J'),
                                    ConstManager.MAKEWORD((char)param1, '\0')
                                ));
                                param1 = 0;
                            }
                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                        }
                    }
                    break;

                case 11:
                    // Font numbers above NumberOfFontSupported fail before checkForSupport is
                    // looked at. Nonzero numbers are 1-based and shifted down, so font 1 becomes
                    // ESC 'M' 0. Zero is passed through unchanged.
                    if (param1 > NumberOfFontSupported)
                    {
                        // 未サポートのフォントが指定された場合は、コマンドを出力せずに終了
                        ret.errorCode = Microsoft.PointOfService.ErrorCode.Failure;
                        return ret;
                    }
                    else if (param1 != 0)
                    {
                        param1--;
                    }

                    if (!checkForSupport)
                    {
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', 'M'),
                            ConstManager.MAKEWORD((char)param1, '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        // Code page 932 (Japanese) also needs a kanji font. Every nonzero font
                        // index collapses to kanji font 2, and index 0 stays 0.
                        if (printerStateInfo.CharacterSet == 932)
                        {
                            if (param1 != 0)
                            {
                                // 26書体(26文字幅)を流用
                                param1 = 2;
                            }

                            // FS '(' 'A' with length 2, function 0x30 and the font number last.
                            // checkAutoLF recognises exactly this seven-byte pattern and skips it.
                            cmdFragment = new byte[] {
                                0x1C, (byte)'(', (byte)'A', (byte)0x02, (byte)0x00, (byte)0x30, (byte)0x00 // Select Kanji font
                            };
                            cmdFragment[6] = (byte)(param1);

                            cmdSize = (uint)cmdFragment.Length;
                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, cmdSize);
                        }
                    }

                    break;

                case 12:
                    if (!checkForSupport)
                    {
                        // The sense is inverted: param2 of zero turns emphasis on (ESC 'E' 1), and
                        // any other value turns it off.
                        if (param2 == 0)
                        {
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1B', 'E'),
                                ConstManager.MAKEWORD('\x01', '\0')
                            ));
                        }
                        else
                        {
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1B', 'E'),
                                ConstManager.MAKEWORD('\0', '\0')
                            ));
                        }
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 13:
                    if (!checkForSupport)
                    {
                        // A nonzero param2 forces underline off. Otherwise param1 is sent as the
                        // underline parameter to ESC '-'. On code page 932, FS '-' repeats it for
                        // kanji.
                        if (param2 != 0)
                        {
                            param1 = 0;
                        }

                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', '-'),
                            ConstManager.MAKEWORD((char)param1, '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        if (printerStateInfo.CharacterSet == 932)
                        {
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1C', '-'),
                                ConstManager.MAKEWORD((char)param1, '\0')
                            ));
                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                        }
                    }
                    break;

                case 16:
                    if (!checkForSupport)
                    {
                        // Same inversion as case 12, for GS 'B': param2 of zero enables it, and
                        // any other value disables it.
                        if (param2 == 0)
                        {
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1D', 'B'),
                                ConstManager.MAKEWORD('\x01', '\0')
                            ));
                        }
                        else
                        {
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1D', 'B'),
                                ConstManager.MAKEWORD('\0', '\0')
                            ));
                        }
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 18:
                    if (!checkForSupport)
                    {
                        // Cases 18 to 21 send GS '!' with fixed values 0x00, 0x10, 0x01 and 0x11.
                        // The high nibble holds the horizontal factor and the low nibble the
                        // vertical one, and the two fields record the values for cases 22 and 23.
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1D', '!'),
                            ConstManager.MAKEWORD('\0', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        CurrentHorizontalScaling = 0;
                        CurrentVerticalScaling = 0;
                    }
                    break;

                case 19: //倍幅
                    if (!checkForSupport)
                    {
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1D', '!'),
                            ConstManager.MAKEWORD('\x10', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        CurrentHorizontalScaling = 1;
                        CurrentVerticalScaling = 0;
                    }
                    break;

                case 20:
                    if (!checkForSupport)
                    {
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1D', '!'),
                            ConstManager.MAKEWORD('\x01', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        CurrentHorizontalScaling = 0;
                        CurrentVerticalScaling = 1;
                    }
                    break;

                case 21:
                    if (!checkForSupport)
                    {
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1D', '!'),
                            ConstManager.MAKEWORD('\x11', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);

                        CurrentHorizontalScaling = 1;
                        CurrentVerticalScaling = 1;
                    }
                    break;

                case 22:
                    // Magnifications above 8 leave the switch with no command and no error code.
                    // The caller cannot tell this apart from success.
                    if (param1 > 8)
                    {
                        // 未サポートの横倍率機能が指定された場合は、コマンドを出力せずに終了
                        break;
                    }

                    if (!checkForSupport)
                    {
                        // Takes a 1-based factor, so 1 becomes 0. The new horizontal value is
                        // combined with the stored vertical value, so the other axis is kept.
                        if (param1 != 0) param1--;
                        CurrentHorizontalScaling = (byte)param1;

                        // Example: param1 = 3 with CurrentVerticalScaling = 1 gives 2 << 4 | 1 =
                        // 0x21.
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1D', '!'),
                            ConstManager.MAKEWORD((char)(CurrentVerticalScaling | (CurrentHorizontalScaling << 4)), '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 23:
                    if (param1 > 8)
                    {
                        // 未サポートの縦倍率機能が指定された場合は、コマンドを出力せずに終了
                        break;
                    }

                    if (!checkForSupport)
                    {
                        // Mirror of case 22: only the vertical factor changes, and the stored
                        // horizontal factor goes back into the high nibble.
                        if (param1 != 0) param1--;
                        CurrentVerticalScaling = (byte)param1;

                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1D', '!'),
                            ConstManager.MAKEWORD((char)(CurrentVerticalScaling | (CurrentHorizontalScaling << 4)), '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 29:
                    if (!checkForSupport)
                    {
                        // Cases 29, 27 and 28 send ESC 'a' with 0, 1 and 2.
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', 'a'),
                            ConstManager.MAKEWORD('\0', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 27:
                    if (!checkForSupport)
                    {
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', 'a'),
                            ConstManager.MAKEWORD('\x01', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 28:
                    if (!checkForSupport)
                    {
                        cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                            ConstManager.MAKEWORD('\x1B', 'a'),
                            ConstManager.MAKEWORD('\x02', '\0')
                        ));
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                    }
                    break;

                case 30:
                    if (!checkForSupport)
                    {
                        // The fields are cleared together with the GS '!' 0 in the reset sequence,
                        // so later case 22 or 23 calls start from normal size.
                        CurrentHorizontalScaling = 0;
                        CurrentVerticalScaling = 0;
                        cmdFragment = new byte[] {
                            0x1B, 0x61, 0x00, // Align Left
                            0x1D, 0x42, 0x00, // Disable Reverse Print
                            0x1D, 0x21, 0x00, // Disable Double Height/Width
                            0x1B, 0x45, 0x00, // Disable Emphasized Printing
                            0x1B, 0x2D, 0x00  // Disable Underlining
                        };
                        cmdSize = (uint)cmdFragment.Length;
                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, cmdSize);

                        // On code page 932, kanji underline is switched off as well.
                        if (printerStateInfo.CharacterSet == 932)
                        {
                            cmdFragment = BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD('\x1C', '-'), ConstManager.MAKEWORD('\0', '\0')
                            ));
                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmdFragment, 3);
                        }
                    }
                    break;

                default:
                    // Any other command ID is built, or refused, by the base class with the same
                    // arguments, and its result is returned directly.
                    return (base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode));
            }
            return (ret);
        }

        protected override ErrorInfo BeginOutputString(ref byte[] prnCmdString, ref uint prnCmdSize, PrinterStateInfo printerStateInfo)
        {
            ErrorInfo ret = new ErrorInfo();
            // Clears the tracked magnification before each string, so a case 22 or 23 call does
            // not carry over a factor from earlier output.
            CurrentVerticalScaling = 0;
            CurrentHorizontalScaling = 0;
            ret = base.BeginOutputString(ref prnCmdString, ref prnCmdSize, printerStateInfo);
            return (ret);
        }

        protected ErrorInfo EndOutputString(byte[] prnCmdString, uint prnCmdSize)
        {
            ErrorInfo ret = new ErrorInfo();

            return (ret);
        }
    }
}
