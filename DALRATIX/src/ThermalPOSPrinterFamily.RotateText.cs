/*
 * Re-lays out a buffer of printer command bytes and text into tempData one printed line at a time.
 * Font metrics, barcode sizing and auto line feed detection come from members of the class.
 * DoRotateText walks data once, copying or dropping each command as it goes. It collects a line's
 * bytes in command and barcode setup bytes in barcodeCommand, and wraps text when the next
 * character would pass the line limit. On each flush it writes any extra height feed, barcode
 * spacing and position commands ahead of the line and then the line itself; after a line break it
 * writes feed commands sized by what ended the line. The widest horizontal extent seen at any
 * flush is returned through maxLineWidth.
 */
using System;
using System.Text;
using Microsoft.PointOfService;

namespace DALRATIX
{
    //This class contains the data and functionality common to the POSPrinter family of JavaPOS devices
	public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
	{
		// Fix Start RotateText 2017/06/22
		protected override ErrorInfo DoRotateText(byte[] data, uint length, ref uint maxLineWidth,
			ref byte[] tempData, ref uint tempDataSize, PrinterStateInfo printerStateInfo,
			bool pageMode, uint maxWidth)
		{
			// ei is returned as constructed; no path in this method sets an error on it.
			ErrorInfo ei = new ErrorInfo();

			// Horizontal advance of one single-byte character at the current magnification,
			// recomputed whenever xMag or the font changes.
			int unitMoveX = 0;
			// Horizontal advance of one double-byte character at the current magnification,
			// moveXBar times xMag.
			int unitMoveXCJK = 0;
			int unitMoveY = 0;
			// Doubles as the running horizontal position of the pending line and, once lfFlag is
			// handled, as the remaining feed amount that is split into feed commands.
			uint moveX = 0;
			// Magnification factors, 1 until a 29,33 command sets them.
			byte xMag = 1;
			byte yMag = 1;
			// outputFlag asks the block after the switch to flush the pending line into tempData;
			// lfFlag asks for feed commands after it. Both are cleared once acted on.
			bool outputFlag = false;
			bool lfFlag = false;
			// charmoveXCJK is the single-byte character width, moveXBar the double-byte width and
			// charmoveY the font height, all before magnification.
			int moveXBar = 0;
			int charmoveXCJK = 0;
			int charmoveY = 0;
			int lineSpace = 0;
			uint readLen;
			uint ySpacing = 0;
			uint lineHeight = 0;
			uint moveX_2 = 0;
			byte barDataLen = 0;
			// -1 means no position command for the pending line; 0, 1 and 2 come from a 27,97
			// command and select a fixed, centered or right-aligned offset that is computed at
			// flush time.
			int mode = -1;
			// Set by a newline that follows a bitmap or barcode, or by a plain line break. While
			// it is set, the next newline that looks ahead to a graphic does not flush and clears
			// it instead.
			bool kuousakaffgs = false;
			bool lastIsShtmrk = false;
			bool lastIsQR = false;
			// lastIfkaigyou makes the next feed exactly recLineHeight; lastIflastText marks a line
			// ended by checkAutoLF, so the following newline only feeds instead of flushing again.
			bool lastIfkaigyou = false;
			bool lastIflastText = false;
			bool lfAfterAutoLF = false;
			// lastGsCode1 marks a barcode line for the right-to-left offset adjustment;
			// lastGsCode4 marks a bitmap line so its position command is placed after the bitmap
			// bytes.
			bool lastGsCode1 = false;
			bool lastGsCode4 = false;
			// moveYCnt is the data byte count of the last 29,42 bitmap and moveYBar a value
			// derived from its second parameter; the newline handler uses both to find where that
			// bitmap started.
			uint moveYCnt = 0;
			int moveYBar = 0;
			// Second 16-bit value of a 29,40,107 action 67 command; it is added to the feed after
			// a following action 81 command.
			uint lastMoveY = 0;
			// Parameter of the last 29,72 command; it selects which barcode spacing feeds are
			// written at flush.
			byte hriPosition = 0;
			int barcodeWidth = 0;
			// A 16-bit offset from a 29,76 command; when positive it is used once as the offset of
			// the next mode-0 line and then cleared.
			int lastGsLCode_mode0 = 0;

            // Add Start 2017/04/10
            byte[] command = null;
            // command accumulates the bytes of the line being built; it is copied into tempData at
            // each flush and then reset.
            uint commandLen = 0;
            // Add 2017/04/10 End

            int charmoveX = ConvertMode((int)printerStateInfo.MapMode, 1, Properties.RecLineWidth);
			// Converted from Properties.RecLineHeight; it is the base for the feeds after
			// barcodes, auto line feeds and QR-style commands.
			int recLineHeight = ConvertMode((int)printerStateInfo.MapMode, 1, Properties.RecLineHeight);

			// Barcode setup and data bytes are held apart from command so they can be written
			// after the position commands and around the barcode spacing feeds.
			byte[] barcodeCommand = null;
			uint barcodeCommandLen = 0;
			// True only until the first feed block runs. Before then the newline look-ahead never
			// flushes, and barcode spacing with hriPosition 1 uses a margin of 6 instead of 5.
			bool UseLastBarcodeSetting = true;
			int barcodeHeight = 0;
			// Also true only until the first feed: the first line's fixed offset comes from
			// PageModeHorizontalPosition, and later lines use 0.
			bool usePageHorizontalPosition = true;

			// Scratch buffer that holds the two-byte prefix during parsing and the small commands
			// built at flush and feed time.
			byte[] commandBuffer = null;

			// Fix Start 2017/2/2
			uint maxWtmp = 0;

			// maxWtmp is the wrap limit for text. In page mode, TopToBottom and BottomToTop use
			// the print area's Height and the other directions use its Width, each converted
			// through ConvertMode.
			if(pageMode)
			{
				switch(printerStateInfo.PageModePrintDirection)
				{
					case Microsoft.PointOfService.PageModePrintDirection.TopToBottom:
					case Microsoft.PointOfService.PageModePrintDirection.BottomToTop:
						maxWtmp = (uint)ConvertMode((int)printerStateInfo.MapMode, 1,
							printerStateInfo.PageModePrintArea.Height);
						break;
					default:
						maxWtmp = (uint)ConvertMode((int)printerStateInfo.MapMode, 1,
							printerStateInfo.PageModePrintArea.Width);
						break;
				} // end switch PageModePrintDirection
			} // end if pageMode
			else
			{
				// Outside page mode the wrap limit is a fixed value and is not read from
				// printerStateInfo.
				maxWtmp = 936;
			} // end else pageMode
			// Fix End 2017/2/2

            // Add Start 2017/04/10
            byte[] charHeightList = System.BitConverter.GetBytes(GetCharHeightList());
            // Add 2017/04/10 End
            // Add Start 2017/04/05
            if (NumberOfFontSupported == 3)
            {
                // With three fonts, font 0 gives 12 per single-byte and 24 per double-byte
                // character, font 1 gives 9 and QRCodeModuleWidthMaxValue, and any other font
                // gives 8 and that same double-byte width. With fewer fonts only 0 and non-zero
                // are told apart, giving 12/24 or 9/20.
                switch (GetCurrentFontSelected(printerStateInfo.RecLineChars))
				{
					case 0:
						charmoveXCJK = 12;
						moveXBar = 24;
						break;
					case 1:
						charmoveXCJK = 9;
						moveXBar = QRCodeModuleWidthMaxValue;
						break;
					default:
						charmoveXCJK = 8;
						moveXBar = QRCodeModuleWidthMaxValue;
						break;
				}

            }
            else
            {
                if (GetCurrentFontSelected(printerStateInfo.RecLineChars) == 0)
				{
					charmoveXCJK = 12;
					moveXBar = 24;
				}
				else
				{
					charmoveXCJK = 9;
					moveXBar = 20;
				}
            }
            // Add 2017/04/05 End
            charmoveY = charHeightList[GetCurrentFontSelected(printerStateInfo.RecLineChars)];


			// charmoveY was read from the bytes of GetCharHeightList, one byte per font index.
			// Magnification starts at 1, so the unit moves begin as the raw font sizes; the 29,33
			// and 27,77 handlers recompute them.
			unitMoveX = xMag * charmoveXCJK; // moveX/20
			unitMoveY = yMag * charmoveY; //moveX/40

			unitMoveXCJK = xMag * moveXBar;

			// Stored scaling is cleared before parsing; within this method magnification is
			// tracked in the local xMag and yMag.
			CurrentHorizontalScaling = 0;
			CurrentVerticalScaling = 0;
			// The converted spacing is cast to byte, so only its low byte survives; a 27,51
			// command later replaces it with its own parameter.
			lineSpace = (byte)ConvertMode((int)printerStateInfo.MapMode, 1, printerStateInfo.RecLineSpacing);

			int i = 0;
            // Each pass handles one command, one character or one newline and advances i past it,
            // then checks for a flush and a feed. Commands that are not copied into command or
            // barcodeCommand are left out of the output.
            while (i < length)
            {
                byte[] dat;
                // The first byte picks the handler: 0x1b, 0x1c and 0x1d start a command, 0x0a is a
                // newline, and anything else is text or another control byte.
                switch (data[i])
                {
                    case 0x1b:
                    case 0x1c:
                    case 0x1d:
                        // The prefix byte and the byte after it are compared, as one 16-bit value,
                        // against each known two-byte command.
                        dat = new byte[2];
                        dat[0] = data[i];
                        dat[1] = data[i + 1];
                        commandBuffer = dat;
                        if (System.BitConverter.ToUInt16(commandBuffer, 0)
                                == ConstManager.MAKEWORD((char)27, (char)29))
                        {
                            // This command carries a 32-bit byte count at i + 2. The 6-byte header
                            // is skipped and only the counted payload is copied, so a count of 10
                            // moves i forward 16 and adds 10 bytes to command.
                            uint ulCount = System.BitConverter.ToUInt32(data, i + 2);
                            i = i + 6;
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, ulCount);
                            i = i + (int)ulCount;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)86))
                        {
                            // Dropped without output: three bytes, plus one more when the third
                            // byte is 65 or 66.
                            i = i + 3;
                            if (data[i - 1] == 65 || data[i - 1] == 66)
                            {
                                i = i + 1;
                            }
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)100)
                                || System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)74))
                        {
                            // Copied with its parameter byte. It then ends the pending line: the
                            // flush writes the line with this command at its end, but no feed is
                            // added.
                            outputFlag = true;
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)118))
                        {
                            // Dropped without output. Its size is the product of the two 16-bit
                            // values at i + 4 and i + 6 plus an 8-byte header; for example, 10 and
                            // 20 skip 208 bytes.
                            uint ulCount = System.BitConverter.ToUInt16(data, i + 4);
                            ulCount *= System.BitConverter.ToUInt16(data, i + 6);
                            ulCount += 8;
                            i = i + (int)ulCount;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)33))
                        {
                            // The parameter's low nibble plus one is the vertical magnification
                            // and its high nibble plus one the horizontal. For 0x11 both become 2,
                            // and every unit move doubles.
                            yMag = (byte)((data[i + 2] & 0x0f) + 1);
                            xMag = (byte)((data[i + 2] >> 4) + 1);
                            unitMoveX = xMag * charmoveXCJK;
                            unitMoveXCJK = xMag * moveXBar;
                            unitMoveY = yMag * charmoveY;
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)66))
                        {
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)28, (char)40))
                        {
                            // Only a block whose four bytes at i + 2 match the packed value is
                            // forwarded, as its first seven bytes. Its byte at i + 6 sets the
                            // double-byte width to QRCodeModuleWidthMaxValue when non-zero or 24
                            // when zero. In every case the 16-bit length at i + 3 plus 5 bytes is
                            // skipped.
                            if (System.BitConverter.ToInt32(data, i + 2)
                                    == ConstManager.MAKELONG(
                                        ConstManager.MAKEWORD('A', (char)2),
                                        ConstManager.MAKEWORD('\u0000', '0')
                                    )
                            )
                            {
                                if (data[i + 6] != 0)
                                {
                                    moveXBar = QRCodeModuleWidthMaxValue;
                                }
                                else
                                {
                                    moveXBar = 24;
                                }
                                unitMoveXCJK = xMag * moveXBar;
                                ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 7);
                                uint ulCount = System.BitConverter.ToUInt16(data, i + 3);
                                i = i + (int)(ulCount + 5);
                            }
                            else
                            {
                                // Other parameter blocks are dropped whole.
                                uint ulCount = System.BitConverter.ToUInt16(data, i + 3);
                                i = i + (int)(ulCount + 5);
                            }
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)40)
                                 && data[i + 2] == 78)
                        {
                            // Forwarded whole: the 16-bit length at i + 3 plus the 5 bytes before
                            // the payload.
                            uint ulCount = (uint)(5 + System.BitConverter.ToUInt16(data, i + 3));
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, ulCount);
                            i = i + (int)ulCount;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)77))
                        {
                            // Add Start 2017/04/07
                            if (NumberOfFontSupported == 3) {
                                if ((data[i + 2]) == 0) {
                                    charmoveXCJK = 12;
                                }
                                else if ((data[i + 2]) == 1){
                                    charmoveXCJK = 9;
                                }
                                else
                                {
                                    // An out-of-range font number is written back into data as the
                                    // highest supported font. This keeps the index into
                                    // charHeightList valid, and the printer receives the same
                                    // value.
                                    data[i + 2] = 2;
                                    charmoveXCJK = 8;
                                }
                            } else {
                                if ((data[i + 2]) == 0) {
                                    charmoveXCJK = 12;
                                }
                                else{
                                    data[i + 2] = 1;
                                    charmoveXCJK = 9;
                                }
                            }

                            // Both branches leave data[i + 2] at a valid font index, so the height
                            // is read for the font just selected; for example, font 1 reads the
                            // second byte of the height list.
                            charmoveY= charHeightList[(data[i + 2])];
                            unitMoveX = xMag * charmoveXCJK;
                            unitMoveY = yMag * charmoveY;
                            // Add End 2017/04/07

                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)32)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)27, (char)69)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)27, (char)116)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)27, (char)82)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)27, (char)45)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)28, (char)45)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)28, (char)67)
                        )
                        {
                            // These 3-byte commands are copied unchanged and do not affect widths
                            // or positions here.
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)123))
                        {
                            // Copied whole with its parameter byte.
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)51))
                        {
                            // Not forwarded: the parameter becomes lineSpace, and line spacing is
                            // then produced by the feed commands this method writes after each
                            // line.
                            lineSpace = (data[i + 2]);
                            i = i + 3;
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)126)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                        == ConstManager.MAKEWORD((char)28, (char)113)
                                 || System.BitConverter.ToUInt16(commandBuffer, 0)
                                         == ConstManager.MAKEWORD((char)29, (char)80)
                        )
                        {
                            // 4-byte commands copied unchanged.
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 4);
                            i = i + 4;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)28, (char)46))
                        {
                            // Two-byte command without a parameter, copied unchanged.
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 2);
                            i = i + 2;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)27, (char)97))
                        {
                            // The alignment command itself is not copied. It only sets mode, and
                            // the matching offset is computed when the line is flushed and its
                            // width is known. Centered and right modes restart moveX at 0.
                            if ((data[i + 2]) == 1)
                            {
                                moveX = 0;
                                mode = 1;
                            } // ^^
                            else if ((data[i + 2]) == 2)
                            {
                                moveX = 0;
                                mode = 2;
                            } // ^^
                            else
                            {
                                // Mode 0 starts moveX at PageModeHorizontalPosition only on the
                                // first line; after the first feed it starts at 0.
                                if (usePageHorizontalPosition)
                                {
                                    moveX = (uint)ConvertMode((int)printerStateInfo.MapMode, 1,
                                            printerStateInfo.PageModeHorizontalPosition);
                                }
                                else
                                {
                                    moveX = 0;
                                }
                                mode = 0;
                                // Mode 0 asks for a flush unless data ends within four bytes, or
                                // the next byte is 29, or the one after it is 42.
                                if ((data.Length > (i + 4)) && data[i + 3] != 29 && data[i + 4] != 42)
                                {
                                    outputFlag = true;
                                }
                            }
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)42))
                        {
                            // The bytes at i + 2 and i + 3 give a data length of their product
                            // times 8 after a 4-byte header, and moveX becomes the first times 8.
                            // With 2 and 3, that is 48 data bytes, 52 bytes copied and moveX 16.
                            moveYCnt = (uint)((data[i + 2]) * (data[i + 3]) * 8);

                            // With a second parameter of 24 and recLineHeight 30, this is (192 -
                            // 27) / 255 + 1 = 1. It is used only to locate this bitmap from a
                            // later newline.
                            moveYBar = (data[i + 3] * 8 - (recLineHeight - 3)) / 0xff + 1;

                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, moveYCnt + 4);

                            moveX = (uint)((data[i + 2]) * 8);

                            i = i + (int)moveYCnt + 4;
                            // Makes the next position command go after the bitmap in the line
                            // buffer instead of ahead of the line.
                            lastGsCode4 = true;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)47))
                        {
                            // Copied, then ends the line with a flush and a feed of recLineHeight
                            // - 3.
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 3);
                            i = i + 3;
                            outputFlag = true;
                            lfFlag = true;
                            lastIsShtmrk = true;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)72))
                        {
                            // Barcode setup commands go to barcodeCommand. Their parameters are
                            // kept because the spacing feeds at flush depend on hriPosition and
                            // barcodeHeight.
                            hriPosition = data[i + 2];
                            ConstManager.AppendChunk(ref barcodeCommand, ref barcodeCommandLen, data, (uint)i, 3);
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)104))
                        {
                            barcodeHeight = data[i + 2];
                            ConstManager.AppendChunk(ref barcodeCommand, ref barcodeCommandLen, data, (uint)i, 3);
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)119))
                        {
                            barcodeWidth = data[i + 2];
                            ConstManager.AppendChunk(ref barcodeCommand, ref barcodeCommandLen, data, (uint)i, 3);
                            i = i + 3;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)107))
                        {
                            // The byte at i + 2 selects the barcode type, i + 3 holds the data
                            // length, and the data follows at i + 4; with a length of 12 the whole
                            // command is 16 bytes.
                            barDataLen = data[i + 3];

                            byte[] barcodeData = null;
                            uint barcodeDataLen = 0;
                            ConstManager.AppendChunk(ref barcodeData, ref barcodeDataLen, data, (uint)(i + 4),
                                (uint)barDataLen);
                            // GetBarCodeWidth receives the data, type and hriPosition and updates
                            // barcodeWidth and moveX through ref. The barcode's extent therefore
                            // takes part in positioning and in maxLineWidth.
                            GetBarCodeWidth(barcodeData, barDataLen, data[i + 2], hriPosition,
                                    charmoveX, charmoveX, ref barcodeWidth, ref moveX);

                            ConstManager.AppendChunk(ref barcodeCommand, ref barcodeCommandLen, data, (uint)i, 4u + barDataLen);

                            i = i + 4 + barDataLen;
                            // The barcode ends the line with a flush and a feed of recLineHeight -
                            // 3. lastGsCode1 allows the right-to-left offset adjustment at flush.
                            outputFlag = true;
                            lfFlag = true;
                            lastIsShtmrk = true;
                            lastGsCode1 = true;
                        }
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)76))
                        {
                            // The 16-bit value after the prefix is not forwarded. -1, -2 and -3
                            // leave mode as it was; any other value sets mode 0 and is kept in
                            // lastGsLCode_mode0 for the flush.
                            lastGsLCode_mode0 = System.BitConverter.ToInt16(data, i + 2);
                            switch (lastGsLCode_mode0)
                            {
                                case -1:
                                    break;
                                case -3:
                                    break;
                                case -2:
                                    break;
                                default:
                                    mode = 0;
                                    break;
                            }
                            i = i + 4;
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)40)
                                 && data[i + 2] == 107)
                        {
                            // The byte at i + 6 selects the action, and the 16-bit length at i + 3
                            // plus 5 gives the size. For action 80, 8 + length - 3 is that same
                            // size, so a length of 10 copies 15 bytes.
                            if (data[i + 6] == 80)
                            {
                                ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i,
                                        (uint)(8 + (data[i + 3]) + (data[i + 4]) * 256 - 3));
                                i = i + 8 + (data[i + 3]) + (data[i + 4]) * 256 - 3;
                            }
                            else if (data[i + 6] == 67)
                            {
                                // Only the 8-byte header is forwarded. The two 16-bit values after
                                // it, low byte first, set moveX and lastMoveY.
                                ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 8);
                                moveX = (uint)(data[i + 8] + data[i + 9] * 256);
                                lastMoveY = (uint)(data[i + 10] + data[i + 11] * 256);
                                i = i + 12;
                            }
                            else if (data[i + 6] == 81)
                            {
                                // The 8-byte command is copied, then the line is flushed and
                                // followed by a feed of recLineHeight plus lastMoveY.
                                ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 8);
                                i = i + 8;
                                outputFlag = true;
                                lfFlag = true;
                                lastIsQR = true;
                            } // ^^
                            else
                            {
                                // Any other action is copied whole using the same length rule.
                                uint ulCount = (uint)(5 + System.BitConverter.ToUInt16(data, i + 3));
                                ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, ulCount);
                                i = i + (int)ulCount;
                            }
                        } // ^^
                        else if (System.BitConverter.ToUInt16(commandBuffer, 0) == ConstManager.MAKEWORD((char)29, (char)92))
                        {
                            // 4-byte command copied as is.
                            ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, 4);
                            i = i + 4;
                        } // ^^
                        else
                        {
                            // Unknown prefix: only its two bytes are skipped, so any parameters it
                            // has are read as text or as further commands.
                            i = i + 2;
                        }
                        break;
                    case 0x0a:
                        i = i + 1;
                        // Looks for a 29,42 command DownloadBitmapCommandHeaderSize bytes after
                        // the newline. Such a newline flushes only after the first feed, while
                        // kuousakaffgs is clear and the line was not ended by an auto line feed;
                        // otherwise it emits nothing and clears kuousakaffgs.
                        if (i <= data.Length - 11
                                && data[i + DownloadBitmapCommandHeaderSize] == 0x1d
                                && data[i + DownloadBitmapCommandHeaderSize + 1] == 0x2a)
                        {
                            if (!kuousakaffgs && !UseLastBarcodeSetting && !lastIflastText)
                            {
                                outputFlag = lfFlag = true;
                                // Makes this feed exactly recLineHeight.
                                lastIfkaigyou = true;
                            }
                            else
                            {
                                kuousakaffgs = false;
                            }
                        } // ^^
                        else if (i > 7 + 3 * moveYBar + moveYCnt + 4
                                 && data[i - (7 + 3 * moveYBar + moveYCnt + 4) - 1] == 29
                                 && data[i - (7 + 3 * moveYBar + moveYCnt + 3) - 1] == 42)
                        {
                            // The newline follows the last 29,42 bitmap, found at an offset
                            // computed from moveYCnt and moveYBar. It emits nothing but sets
                            // kuousakaffgs, so the next look-ahead newline is also silent.
                            kuousakaffgs = true;
                        }
                        else if ((i <= data.Length - (BarCodeCommandHeaderSize + 2)
                                 && data[i + BarCodeCommandHeaderSize] == 0x1d
                                 && data[i + BarCodeCommandHeaderSize + 1] == 0x48)
                                 || (i <= data.Length - (DownloadBitmapCommandHeaderSize + 2)
                                 && data[i + BarCodeCommandHeaderSize - 4] == 0x1d
                                 && data[i + BarCodeCommandHeaderSize - 4 + 1] == 0x48))
                        { // GS H点在時
                            // Same rule as the bitmap look-ahead, for a 29,72 barcode setup
                            // command starting BarCodeCommandHeaderSize bytes, or four fewer,
                            // after the newline.
                            if (!kuousakaffgs && !UseLastBarcodeSetting && !lastIflastText)
                            {
                                outputFlag = lfFlag = true;
                                lastIfkaigyou = true;
                            }
                            else
                            {
                                kuousakaffgs = false;
                            }
                        } // ^^
                        else if (i > 7 + barDataLen + 4
                                 && data[i - (7 + barDataLen + 4) - 1] == 0x1d
                                 && data[i - (7 + barDataLen + 3) - 1] == 0x6b)
                        {
                            // GS k点在時
                            barDataLen = 0;
                            // The newline follows a 29,107 barcode at a distance computed from
                            // barDataLen, which is then reset. kuousakaffgs silences the next
                            // look-ahead newline.
                            kuousakaffgs = true;
                        }
                        else if ((i <= data.Length - (BarCodeCommandHeaderSize + 3)
                                 && data[i + BarCodeCommandHeaderSize] == 0x1d
                                 && data[i + BarCodeCommandHeaderSize + 1] == 0x28
                                 && data[i + BarCodeCommandHeaderSize + 2] == 0x6b)
                                 || (i <= data.Length - (DownloadBitmapCommandHeaderSize + 3)
                                 && data[i + BarCodeCommandHeaderSize - 4] == 0x1d
                                 && data[i + BarCodeCommandHeaderSize - 4 + 1] == 0x28
                                 && data[i + BarCodeCommandHeaderSize - 4 + 2] == 0x6b))
                        { // GS (k点在時
                            // Before an upcoming 29,40,107 command, a 29,92 command is added
                            // carrying -(charmoveY - 11) as a 16-bit value, low byte first. With
                            // charmoveY 24 that is -13, written as 0xF3, 0xFF.
                            dat = new byte[4];
                            dat[0] = 0x1d;
                            dat[1] = 0x5c;
                            dat[2] = (byte)((ushort)(-(charmoveY - 3 - 8)) % 0x100);
                            dat[3] = (byte)((ushort)(-(charmoveY - 3 - 8)) / 0x100);
                            commandBuffer = dat;
                            ConstManager.AppendChunk(ref command, ref commandLen, commandBuffer, 4);
                            // Unlike the other look-aheads, this one does not set lastIfkaigyou,
                            // so its feed falls through to the later feed rules.
                            if (!kuousakaffgs && !UseLastBarcodeSetting && !lastIflastText)
                            {
                                outputFlag = lfFlag = true;
                            }
                            else
                            {
                                kuousakaffgs = false;
                            }
                        } // ^^
                        else if (i > 15 && data[i - 15 - 1] == 0x1d
                                 && data[i - 14 - 1] == 0x28
                                 && data[i - (BarCodeCommandHeaderSize) - 1] == 0x6b)
                        {
                            // A newline right after a 29,40,107 command, found by its first bytes
                            // 15 bytes back, emits nothing and sets kuousakaffgs.
                            kuousakaffgs = true;
                        }
                        else
                        {
                            // A plain newline flushes the line and feeds. If checkAutoLF already
                            // ended the line just before it, that line was flushed then, so only a
                            // feed of lineSpace - recLineHeight follows.
                            if (!lastIflastText)
                            {
                                outputFlag = lfFlag = true;
                            }
                            else
                            {
                                lfFlag = true;
                                lfAfterAutoLF = true;
                            }
                            kuousakaffgs = true;
                        }
                        // Every newline clears lastIflastText, so only the first newline after an
                        // auto line feed gets that treatment.
                        lastIflastText = false;
                        break;
                    default:
                        // Bytes above 31 are text. lineHeight keeps the largest yMag used on the
                        // line, so tall characters get an extra feed at flush.
                        if (data[i] > 31)
                        { //line textの場合
                            if (yMag > lineHeight)
                            {
                                lineHeight = yMag; // 最大の高さを出す
                            } // ^^

                            readLen = 1;

                            // The loop runs at most once and serves as a block to break out of.
                            // Under code page 932, a pair is read as one character only when a
                            // second byte exists, the lead byte is 0x81–0x9F or 0xE0–0xFC, and the
                            // trail byte is 0x40–0x7E or 0x80–0xFC.
                            while (printerStateInfo.CharacterSet == 932)
                            {
                                if (data.Length - 1 < i + 1)
                                {
                                    break;
                                } // ^^
                                byte hbyte = data[i];
                                byte lbyte = data[i + 1];
                                if (hbyte < 0x81 || 0xfc < hbyte)
                                {
                                    break;
                                } // ^^
                                if (0x9f < hbyte && hbyte < 0xe0)
                                {
                                    break;
                                } // ^^
                                if (lbyte < 0x40 || 0xfc < lbyte)
                                {
                                    break;
                                } // ^^
                                if (0x7e < lbyte && lbyte < 0x80)
                                {
                                    break;
                                } // ^^
                                readLen = 2;
                                break;
                            }
                            if (readLen == 1)
                            {
                                moveX_2 = (uint)unitMoveX;
                            }
                            else
                            {
                                moveX_2 = (uint)unitMoveXCJK;
                            } // ^^

                            // The character is not consumed when it does not fit, so it is read
                            // again at the start of the next line. With a limit of 576, moveX 570
                            // and a width of 12, 6 < 12 forces a flush and feed first.
                            if (maxWtmp - moveX < moveX_2)
                            {

                                outputFlag = true;
                                lfFlag = true;

                                // Fix Start 2016/12/19
                                if (moveX == 0)
                                {
                                    // When even an empty line cannot hold the character, it is
                                    // skipped; otherwise the same byte would fail on every pass.
                                    // If a newline follows, the flush is cancelled and that
                                    // newline ends the line.
                                    i = i + 1;
                                    if (data[i] == 0x0A)
                                    {
                                        outputFlag = false;
                                        lfFlag = false;
                                    } // ^^
                                } // ^^
                                // Fix End 2016/12/19
                            }
                            else
                            {
                                // The character's one or two bytes are copied, and moveX grows by
                                // the matching single-byte or double-byte width.
                                ConstManager.AppendChunk(ref command, ref commandLen, data, (uint)i, readLen);
                                i = i + (int)readLen;
                                if (readLen == 1)
                                {
                                    moveX = moveX + (uint)unitMoveX;
                                }
                                else
                                {
                                    moveX = moveX + (uint)unitMoveXCJK;
                                } // ^^

                                // When a control byte follows text, checkAutoLF, which receives
                                // data by ref, decides whether the line ends here. A true result
                                // flushes, feeds recLineHeight and marks the next newline as
                                // following an auto line feed.
                                if (i < data.Length)
                                {
                                    if (data[i] <= 0x1F)
                                    {
                                        if (checkAutoLF(ref data, i))
                                        {
                                            outputFlag = true;
                                            lfFlag = true;
                                            lastIfkaigyou = true;
                                            lastIflastText = true;
                                        } // ^^
                                    } // ^^
                                } // ^^
                            }
                        }
                        else
                        { //制御コードまたはバーコードの場合
                            // Other control bytes below 32 are dropped.
                            i = i + 1;
                        } // ^^
                        break;
                } // end switch

                // At the end of data, a non-empty pending line is flushed and fed, so a last line
                // without a newline is still written.
                if (i >= (long)length)
                { //最後に、command を出力
                    if (0 < commandLen)
                    {
                        outputFlag = lfFlag = true;
                    } // ^^
                }

                // The flush writes, in order: an extra feed for magnified text, barcode spacing
                // feeds, position commands, barcode bytes, an optional feed for hriPosition 2, and
                // finally the line bytes. It then resets the per-line state.
                if (outputFlag)
                {
                    // maxLineWidth only grows. It keeps the largest moveX seen at any flush,
                    // whether that came from text, a bitmap or a barcode, and includes any
                    // starting offset held in moveX.
                    if (maxLineWidth < moveX)
                    {
                        maxLineWidth = moveX;
                    } // ^^
                    // lineHeight is 1 after any flush, so this feed appears only when a character
                    // used yMag of 2 or more. ySpacing becomes 3 × lineHeight and the count is
                    // charmoveY × (lineHeight - 1) - ySpacing; with charmoveY 24 and lineHeight 2
                    // that is 24 - 6 = 18.
                    if (lineHeight > 0x1)
                    {
                        ySpacing = 3 * lineHeight;
                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                ConstManager.MAKEWORD((char)27, (char)74),
                                ConstManager.MAKEWORD((char)(charmoveY * (long)(lineHeight - 1) - ySpacing), '\0')));
                        ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                    }
                    // For any hriPosition other than 1, a feed of barcodeHeight - (recLineHeight -
                    // 3) is added only when the barcode is taller than recLineHeight - 3; with
                    // recLineHeight 30 and barcodeHeight 50 that is 23.
                    if (barcodeCommand != null)
                    {
                        if (pageMode == false)
                        {
                            if (hriPosition != 1)
                            {
                                if (recLineHeight - 3 < barcodeHeight)
                                {
                                    commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD(
                                                    (char)27, 'J'),
                                            ConstManager.MAKEWORD(
                                                    (char)(barcodeHeight - (recLineHeight - 3)),
                                                    '\0'))
                                    );
                                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                                } // ^^
                            }
                            else
                            {
                                // With hriPosition 1, both arms of each pair reduce to the same
                                // count. It is barcodeHeight + 6 while UseLastBarcodeSetting is
                                // true and barcodeHeight + 5 after the first feed; with
                                // barcodeHeight 20 that gives 26 and 25.
                                if (UseLastBarcodeSetting == true)
                                {
                                    if (recLineHeight - 3 > barcodeHeight)
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                // 28 -> 27
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                ConstManager.MAKEWORD(
                                                        (char)(barcodeHeight - (recLineHeight - 3)
                                                                + (recLineHeight + 3)), //add
                                                        '\0')));
                                    }
                                    else
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                // 28 -> 27
                                                ConstManager.MAKEWORD(
                                                        (char)(recLineHeight + 3
                                                                - (recLineHeight - 3 - barcodeHeight)), //add
                                                        '\0')));
                                    }
                                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                                }
                                else
                                {
                                    if (recLineHeight - 3 > barcodeHeight)
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                // 28 -> 27
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                ConstManager.MAKEWORD(
                                                        (char)(barcodeHeight - (recLineHeight - 3)
                                                                + (recLineHeight + 2)),
                                                        '\0')));
                                    }
                                    else
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                // 28 -> 27
                                                ConstManager.MAKEWORD(
                                                        (char)(recLineHeight + 2
                                                                - (recLineHeight - 3 - barcodeHeight)),
                                                        '\0')));
                                    }
                                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                                } // ^^
                            } // ^^
                        }
                        else
                        { // ^^
                            // Page mode applies the same spacing rules.
                            if (hriPosition != 1)
                            {
                                if (recLineHeight - 3 < barcodeHeight)
                                {
                                    commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                            // 28 -> 27
                                            ConstManager.MAKEWORD((char)27, 'J'),
                                            ConstManager.MAKEWORD(
                                                    (char)(barcodeHeight - (recLineHeight - 3)), '\0')));
                                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                                } // ^^
                            }
                            else
                            { // ^^
                                // In page mode, the +6 count needs both the first-line setting and
                                // a print direction of LeftToRight, BottomToTop or TopToBottom;
                                // RightToLeft always gets the +5 count.
                                if (UseLastBarcodeSetting == true
                                        && (printerStateInfo.PageModePrintDirection
                                                == Microsoft.PointOfService.PageModePrintDirection.LeftToRight
                                                || printerStateInfo.PageModePrintDirection
                                                == Microsoft.PointOfService.PageModePrintDirection.BottomToTop
                                                || printerStateInfo.PageModePrintDirection
                                                == Microsoft.PointOfService.PageModePrintDirection.TopToBottom))
                                {
                                    if (recLineHeight - 3 > barcodeHeight)
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                // 28 -> 27
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                ConstManager.MAKEWORD(
                                                        (char)(barcodeHeight - (recLineHeight - 3)
                                                                + (recLineHeight + 3)), //add
                                                        '\0')));
                                    }
                                    else
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                // 28 -> 27
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                ConstManager.MAKEWORD(
                                                        (char)(recLineHeight + 3
                                                                - (recLineHeight - 3 - barcodeHeight)),
                                                        '\0') //add
                                        ));
                                    }
                                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                                }
                                else
                                {
                                    if (recLineHeight - 3 > barcodeHeight)
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                // 28 -> 27
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                ConstManager.MAKEWORD(
                                                        (char)(barcodeHeight - (recLineHeight - 3)
                                                                + (recLineHeight + 2)),
                                                        '\0')));
                                    }
                                    else
                                    {
                                        commandBuffer = System.BitConverter.GetBytes(ConstManager.MAKELONG(
                                                // 28 -> 27
                                                ConstManager.MAKEWORD((char)27, 'J'),
                                                ConstManager.MAKEWORD(
                                                        (char)(recLineHeight + 2
                                                                - (recLineHeight - 3 - barcodeHeight)),
                                                        '\0'
                                                )));
                                    }
                                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                                }
                            }
                        }
                        // Cleared once the feeds are written, so the next barcode starts from 0
                        // unless its setup commands set new values.
                        barcodeHeight = 0;
                        barcodeWidth = 0;
                    }

                    // Position commands are written only when maxWidth is non-zero and mode is not
                    // -1. Mode is reset to -1 after every flush, so a line gets one only after a
                    // 27,97 or a 29,76 whose value is not -1, -2 or -3.
                    if (maxWidth != 0)
                    {
                        switch (mode)
                        {
                            case 0:
                                // Mode 0 becomes a fixed offset: a positive 29,76 value is used
                                // once; otherwise the page horizontal position is used on the
                                // first line, and 0 after that.
                                if (0 < lastGsLCode_mode0)
                                {
                                    mode = lastGsLCode_mode0;
                                    lastGsLCode_mode0 = 0;
                                }
                                else
                                {
                                    if (usePageHorizontalPosition)
                                    {
                                        mode = (ushort)ConvertMode((int)printerStateInfo.MapMode, 1, printerStateInfo.PageModeHorizontalPosition);
                                    }
                                    else
                                    {
                                        mode = 0;
                                    }
                                }

                                // Add Start 2017/04/12
                                if (lastGsCode1 == true)
                                {
                                    // In RightToLeft page mode, a barcode line that would end
                                    // exactly at maxWidth is moved back one unit, unless its
                                    // offset is already 0.
                                    if (pageMode
                                            && printerStateInfo.PageModePrintDirection
                                            == Microsoft.PointOfService.PageModePrintDirection.RightToLeft)
                                    {
                                        if (maxWidth == moveX + mode)
                                        {
                                            if (mode != 0)
                                            {
                                                mode--;
                                            } // ^^
                                        } // ^^
                                    } // ^^
                                    lastGsCode1 = false;
                                } // ^^
                                  // Add End   2017/04/12 
                                break;
                            // Centered: with maxWidth 576 and moveX 200, the offset is 188. An
                            // empty line, or one at least as wide as maxWidth, gets no position
                            // command.
                            case 1:
                                if (moveX < maxWidth && moveX > 0)
                                {
                                    mode = (int)(maxWidth - moveX) / 2;
                                } // ^^
                                else
                                {
                                    mode = -1;
                                } // ^^
                                break;
                            // Right-aligned: with the same numbers, the offset is 376. The
                            // RightToLeft barcode adjustment below matches the one for mode 0.
                            case 2:
                                if (moveX < maxWidth && moveX > 0)
                                {
                                    mode = (int)(maxWidth - moveX);

                                    // Add  Start 2017/01/12
                                    if (lastGsCode1 == true)
                                    {
                                        if (pageMode
                                                && printerStateInfo.PageModePrintDirection
                                                == Microsoft.PointOfService.PageModePrintDirection.RightToLeft)
                                        {
                                            if (maxWidth == moveX + mode)
                                            {
                                                if (mode != 0)
                                                {
                                                    mode--;
                                                } // ^^
                                            } // ^^
                                        } // ^^
                                        lastGsCode1 = false;
                                    } // ^^
                                      // Add  End   2017/01/12
                                }
                                else
                                {
                                    mode = -1;
                                } // ^^
                                break;
                        } // ^^
                        // Two commands are written: 27,'$' with a 0 value, then 27,92 carrying the
                        // offset in mode as a 16-bit value.
                        if (!(0 > mode))
                        {
                            commandBuffer = System.BitConverter.GetBytes(
                                    ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD((char)27, '$'), 0)
                            );
                            ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 4);

                            commandBuffer = System.BitConverter.GetBytes(
                                    ConstManager.MAKELONG(
                                            ConstManager.MAKEWORD((char)27, (char)92),
                                            (ushort)mode)
                            );
                            // After a bitmap, the second command goes to the end of the line
                            // buffer, behind the bitmap bytes, instead of into tempData ahead of
                            // the line.
                            if (lastGsCode4 == true)
                            {
                                ConstManager.AppendChunk(ref command, ref commandLen, commandBuffer, 4);
                                lastGsCode4 = false;
                            }
                            else
                            {
                                ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 4);
                            }
                        }
                    }
                    // Barcode setup and data follow the position commands and precede the line
                    // buffer, and the barcode buffer is then discarded.
                    if (barcodeCommand != null)
                    {
                        ConstManager.AppendChunk(ref tempData, ref tempDataSize, barcodeCommand, barcodeCommandLen);
                        // hriPosition 2 gets a further feed of recLineHeight + 2 right after the
                        // barcode bytes.
                        if (hriPosition == 2)
                        {
                            dat = new byte[3];
                            dat[0] = 0x1b;
                            dat[1] = 0x4a;
                            dat[2] = (byte)(recLineHeight + 2);
                            commandBuffer = dat;
                            ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                        }
                        barcodeCommand = null;
                        barcodeCommandLen = 0;
                    }
                    // The line buffer is written last. lineHeight is set to 1, not 0, so the
                    // magnified-text feed still needs a character with yMag above 1.
                    ConstManager.AppendChunk(ref tempData, ref tempDataSize, command, commandLen);
                    lineHeight = 1;

                    command = null;
                    commandLen = 0;

                    moveX = 0;
                    outputFlag = false;
                    mode = -1;
                } // ^^

                // The feed amount comes from the first matching rule, in this order. It is
                // recLineHeight - 3 after 29,47 or a barcode, and recLineHeight after a look-ahead
                // newline or an auto line feed. After magnified text it is a gap based on
                // ySpacing, and after a newline following an auto line feed it is lineSpace -
                // recLineHeight. After action 81 it is recLineHeight + lastMoveY; otherwise it is
                // lineSpace.
                if (lfFlag)
                {
                    if (command != null)
                    {
                        command = null;
                    }
                    if (lastIsShtmrk == true)
                    {
                        moveX = (uint)(recLineHeight - 3);
                    }
                    else if (lastIfkaigyou == true)
                    {
                        moveX = (uint)recLineHeight;
                    }
                    else if (ySpacing > 0)
                    {
                        // With charmoveY 24 and ySpacing 6 (lineHeight 2), gapSize is 24 × 2 - 6 =
                        // 42. If lineSpace is 60, the feed is 60 - (24 - 6) = 42; if lineSpace is
                        // 30, it is 24 + 6 = 30.
                        uint gapSize = (uint)(charmoveY * (long)(ySpacing / 3) - ySpacing); // GAPの大きさを出す
                        if ((long)gapSize < lineSpace)
                        {
                            moveX = (uint)(lineSpace - (charmoveY * (long)((ySpacing / 3) - 1) - ySpacing));
                        }
                        else
                        {
                            moveX = (uint)charmoveY + ySpacing;
                        }
                    }
                    else if (lfAfterAutoLF == true)
                    {
                        moveX = (uint)(lineSpace - recLineHeight);
                    }
                    else if (lastIsQR == true)
                    {
                        moveX = (uint)recLineHeight + lastMoveY;
                    }
                    else
                    {
                        moveX = (uint)lineSpace;
                    }
                    // The amount is sent as 3-byte commands of at most 255 each, so 600 becomes
                    // 255, 255 and 90; an amount of 0 still produces one command with a count of
                    // 0.
                    do
                    {
                        if (moveX > 255)
                        {
                            commandLen = 255;
                        }
                        else
                        {
                            commandLen = moveX;
                        }
                        commandBuffer = System.BitConverter.GetBytes(
                                ConstManager.MAKELONG(
                                        ConstManager.MAKEWORD((char)27, (char)74),
                                        ConstManager.MAKEWORD((char)commandLen, '\n'))
                        );
                        moveX -= commandLen;
                        ConstManager.AppendChunk(ref tempData, ref tempDataSize, commandBuffer, 3);
                    } while (moveX != 0);
                    // All per-line feed markers are cleared, so the next line falls back to the
                    // lineSpace rule unless it sets them again.
                    ySpacing = 0;
                    commandLen = 0;
                    lfFlag = false;
                    lastIsShtmrk = false;
                    lastIfkaigyou = false;
                    lfAfterAutoLF = false;
                    // These two are cleared here and never set again, so they affect only the text
                    // before the first feed.
                    UseLastBarcodeSetting = false;
                    usePageHorizontalPosition = false;
                    lastIsQR = false;
                }
            }
            // If no flush ever raised maxLineWidth, it falls back to whatever moveX holds at the
            // end.
            if (maxLineWidth == 0)
            {
                maxLineWidth = moveX;
            } // ^^
            if (command != null)
            {
                command = null;
            } // ^^

            return ei;
		}
		// Fix End RotateText 2017/06/22
	}
}
