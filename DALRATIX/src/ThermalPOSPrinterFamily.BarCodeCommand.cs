using System;
using System.Drawing;
using System.Text;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using PriraVex;

namespace DALRATIX
{
    /// <summary>
    /// ThermalPOSPrinterFamily: its fields, the line spacing, and the barcode and QR code
    /// commands (GS h / GS w / GS H / GS k, GS ( k) built with the width helpers of the family.
    /// </summary>
    public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
    {
        #region Fields

        private const string ClassName = "ThermalPOSPrinterFamily";
        protected const string lDllName = ConstManager.DllName;

        protected byte CurrentHorizontalScaling;            // Character width scale now in force (GS !)
        protected byte CurrentVerticalScaling;              // Character height scale now in force (GS !)
        protected byte PaperSensor;                         // 0: paper end sensor off, else on (configuration PaperSensor)
        protected int BitmapMode;                           // Print mode of an NV logo (FS p m)
        protected bool UseNVRAM;                            // Logos are kept in NV memory (configuration UseNVRAM)
        /// <summary>Bytes from the LF before a barcode to its GS H (the barcode header).</summary>
        protected const byte BarCodeCommandHeaderSize = 13;
        /// <summary>Bytes from the LF before a downloaded image to its GS * (the image header).</summary>
        protected const byte DownloadBitmapCommandHeaderSize = 9;
        /// <summary>Largest QR code module size (GS ( k fn 67).</summary>
        protected const byte QRCodeModuleWidthMaxValue = 16;

        #endregion

        /// <summary>Line spacing in MapMode units; the printer gets it (ESC 3) with each print.</summary>
        protected override void DoRecLineSpacing(int recLineSpacing)
        {
            VerifyState(true, true);
            if (recLineSpacing < 0 || 255 < ConvertMode((int)Properties.MapMode, (int)MapMode.Dots, recLineSpacing))
            {
                throw new PosControlException("", ErrorCode.Illegal);
            }
            Properties.RecLineSpacing = recLineSpacing;
        }

        /// <summary>
        /// Builds a barcode. A QR code (505) asks the printer for the largest module size that fits
        /// the width, unless moduleWidth already holds one; the size comes back in barcodeWidth,
        /// barcodeHeight and moduleWidth. Other symbologies are printed with GS k.
        /// </summary>
        protected override ErrorInfo GetPrintBarCodeCommand(PrinterStation station, string data, BarCodeSymbology symbology,
            int height, int width, int alignment, BarCodeTextPosition textPosition,
            ref byte[] prnCmd, ref uint prnCmdSize, ref uint barcodeWidth, ref uint barcodeHeight, ref byte moduleWidth,
            bool checkForSupport, PrinterStateInfo printerStateInfo, bool pageMode)
        {
            ErrorInfo ei = new ErrorInfo();
            byte[] cmd = null;
            uint cmdSize = 0;
            byte[] barcodeData;

            ei = CheckStation(station);
            if (ei.errorCode != ErrorCode.Success)
            {
                return ei;
            }
            if (string.IsNullOrEmpty(data) || height <= 0)
            {
                ei.errorCode = ErrorCode.Illegal;
                return ei;
            }
            try
            {
                barcodeData = Encoding.GetEncoding(EncodingCodePage).GetBytes(data);
            }
            catch
            {
                ei.errorCode = ErrorCode.Illegal;
                return ei;
            }

            int lineWidth = ConvertMode((int)printerStateInfo.MapMode, (int)MapMode.Dots, Properties.RecLineWidth);
            int dotsHeight = ConvertMode((int)printerStateInfo.MapMode, (int)MapMode.Dots, height);
            int dotsWidth = (width <= 0) ? lineWidth : ConvertMode((int)printerStateInfo.MapMode, (int)MapMode.Dots, width);

            if ((int)symbology == 505)
            {
                // QR code: GS ( k store, module size, print.
                if (moduleWidth == 0)
                {
                    ei = GetQRCodeCommandWidth(station, barcodeData, (uint)barcodeData.Length, (uint)dotsHeight, (uint)Math.Min(dotsWidth, lineWidth),
                        ref barcodeWidth, ref barcodeHeight, ref moduleWidth);
                    if (ei.errorCode != ErrorCode.Success)
                    {
                        return ei;
                    }
                }
                ConstManager.AppendChunk(ref cmd, ref cmdSize, AlignCommand(alignment), 3);
                byte[] store = { 0x1D, 0x28, 0x6B, (byte)((barcodeData.Length + 3) % 256), (byte)((barcodeData.Length + 3) / 256), 0x31, 0x50, 0x30 };
                ConstManager.AppendChunk(ref cmd, ref cmdSize, store, (uint)store.Length);
                ConstManager.AppendChunk(ref cmd, ref cmdSize, barcodeData, (uint)barcodeData.Length);
                byte[] print = { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, moduleWidth,
                                 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30, 0x0A };
                ConstManager.AppendChunk(ref cmd, ref cmdSize, print, (uint)print.Length);
            }
            else
            {
                // Linear barcode: GS k m n d1..dn with m = 65 (UPC-A) .. 73 (CODE128).
                int sym;
                switch (symbology)
                {
                    case BarCodeSymbology.Upca: sym = 65; break;
                    case BarCodeSymbology.Upce: sym = 66; break;
                    case BarCodeSymbology.EanJan13: sym = 67; break;
                    case BarCodeSymbology.EanJan8: sym = 68; break;
                    case BarCodeSymbology.Code39: sym = 69; break;
                    case BarCodeSymbology.Itf: sym = 70; break;
                    case BarCodeSymbology.Codabar: sym = 71; break;
                    case BarCodeSymbology.Code93: sym = 72; break;
                    case BarCodeSymbology.Code128: sym = 73; break;
                    default:
                        ei.errorCode = ErrorCode.Illegal;
                        return ei;
                }
                if (255 < dotsHeight || 255 < barcodeData.Length)
                {
                    ei.errorCode = ErrorCode.Illegal;
                    return ei;
                }
                byte hri;
                switch (textPosition)
                {
                    case BarCodeTextPosition.None: hri = 0; break;
                    case BarCodeTextPosition.Above: hri = 1; break;
                    case BarCodeTextPosition.Below: hri = 2; break;
                    default:
                        ei.errorCode = ErrorCode.Illegal;
                        return ei;
                }
                int elemWidth = 0;
                uint size = 0;
                ei = GetBarCodeWidth(barcodeData, (uint)barcodeData.Length, sym, hri, lineWidth, dotsWidth, ref elemWidth, ref size);
                if (ei.errorCode != ErrorCode.Success)
                {
                    return ei;
                }
                barcodeWidth = size;
                barcodeHeight = (uint)dotsHeight;
                ConstManager.AppendChunk(ref cmd, ref cmdSize, AlignCommand(alignment), 3);
                byte[] header = { 0x1D, 0x68, (byte)dotsHeight, 0x1D, 0x77, (byte)elemWidth, 0x1D, 0x48, hri, 0x1D, 0x6B, (byte)sym, (byte)barcodeData.Length };
                ConstManager.AppendChunk(ref cmd, ref cmdSize, header, (uint)header.Length);
                ConstManager.AppendChunk(ref cmd, ref cmdSize, barcodeData, (uint)barcodeData.Length);
                ConstManager.AppendChunk(ref cmd, ref cmdSize, new byte[] { 0x0A }, 1);
            }
            // Back to left alignment after the barcode.
            ConstManager.AppendChunk(ref cmd, ref cmdSize, new byte[] { 0x1B, 0x61, 0x00 }, 3);

            if (!checkForSupport)
            {
                ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, cmd, cmdSize);
            }
            return ei;
        }

        /// <summary>ESC a n for the alignment values (-1 left, -2 center, -3 right); a distance starts at the left.</summary>
        private byte[] AlignCommand(int alignment)
        {
            switch (alignment)
            {
                case -2: return new byte[] { 0x1B, 0x61, 0x01 };
                case -3: return new byte[] { 0x1B, 0x61, 0x02 };
                default: return new byte[] { 0x1B, 0x61, 0x00 };
            }
        }
    }
}
