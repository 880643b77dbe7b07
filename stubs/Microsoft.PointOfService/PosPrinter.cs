// Stand-in for the printer side of POS for .NET (Microsoft.PointOfService): the PosPrinter control
// class a host program (AlmeLin) calls, and the printer enums with their UnifiedPOS numeric values.
// Written from the callers in this repository only; members nothing here uses are left out.
using System;
using System.Drawing;

namespace Microsoft.PointOfService
{
    /// <summary>The printer control a host program holds: PosExplorer.CreateInstance returns it.</summary>
    public abstract class PosPrinter : PosCommon
    {
        public abstract bool AsyncMode { get; set; }
        public abstract CharacterSetCapability CapCharacterSet { get; }
        public abstract bool CapConcurrentJrnRec { get; }
        public abstract bool CapConcurrentJrnSlp { get; }
        public abstract bool CapConcurrentPageMode { get; }
        public abstract bool CapConcurrentRecSlp { get; }
        public abstract bool CapCoverSensor { get; }
        public abstract bool CapJrn2Color { get; }
        public abstract bool CapJrnBold { get; }
        public abstract PrinterCartridgeSensors CapJrnCartridgeSensor { get; }
        public abstract PrinterColors CapJrnColor { get; }
        public abstract bool CapJrnDHigh { get; }
        public abstract bool CapJrnDWide { get; }
        public abstract bool CapJrnDWideDHigh { get; }
        public abstract bool CapJrnEmptySensor { get; }
        public abstract bool CapJrnItalic { get; }
        public abstract bool CapJrnNearEndSensor { get; }
        public abstract bool CapJrnPresent { get; }
        public abstract bool CapJrnUnderline { get; }
        public abstract bool CapMapCharacterSet { get; }
        public abstract bool CapRec2Color { get; }
        public abstract bool CapRecBarCode { get; }
        public abstract bool CapRecBitmap { get; }
        public abstract bool CapRecBold { get; }
        public abstract PrinterCartridgeSensors CapRecCartridgeSensor { get; }
        public abstract PrinterColors CapRecColor { get; }
        public abstract bool CapRecDHigh { get; }
        public abstract bool CapRecDWide { get; }
        public abstract bool CapRecDWideDHigh { get; }
        public abstract bool CapRecEmptySensor { get; }
        public abstract bool CapRecItalic { get; }
        public abstract bool CapRecLeft90 { get; }
        public abstract PrinterMarkFeeds CapRecMarkFeed { get; }
        public abstract bool CapRecNearEndSensor { get; }
        public abstract bool CapRecPageMode { get; }
        public abstract bool CapRecPaperCut { get; }
        public abstract bool CapRecPresent { get; }
        public abstract bool CapRecRight90 { get; }
        public abstract bool CapRecRotate180 { get; }
        public abstract bool CapRecStamp { get; }
        public abstract bool CapRecUnderline { get; }
        public abstract bool CapSlp2Color { get; }
        public abstract bool CapSlpBarCode { get; }
        public abstract bool CapSlpBitmap { get; }
        public abstract bool CapSlpBold { get; }
        public abstract bool CapSlpBothSidesPrint { get; }
        public abstract PrinterCartridgeSensors CapSlpCartridgeSensor { get; }
        public abstract PrinterColors CapSlpColor { get; }
        public abstract bool CapSlpDHigh { get; }
        public abstract bool CapSlpDWide { get; }
        public abstract bool CapSlpDWideDHigh { get; }
        public abstract bool CapSlpEmptySensor { get; }
        public abstract bool CapSlpFullSlip { get; }
        public abstract bool CapSlpItalic { get; }
        public abstract bool CapSlpLeft90 { get; }
        public abstract bool CapSlpNearEndSensor { get; }
        public abstract bool CapSlpPageMode { get; }
        public abstract bool CapSlpPresent { get; }
        public abstract bool CapSlpRight90 { get; }
        public abstract bool CapSlpRotate180 { get; }
        public abstract bool CapSlpUnderline { get; }
        public abstract bool CapTransaction { get; }
        public abstract PrinterCartridgeNotify CartridgeNotify { get; set; }
        public abstract int CharacterSet { get; set; }
        public abstract int[] CharacterSetList { get; }
        public abstract bool CoverOpen { get; }
        public abstract PrinterErrorLevel ErrorLevel { get; }
        public abstract PrinterStation ErrorStation { get; }
        public abstract string ErrorString { get; }
        public abstract bool FlagWhenIdle { get; set; }
        public abstract string[] FontTypefaceList { get; }
        public abstract PrinterCartridgeStates JrnCartridgeState { get; }
        public abstract PrinterColors JrnCurrentCartridge { get; set; }
        public abstract bool JrnEmpty { get; }
        public abstract bool JrnLetterQuality { get; set; }
        public abstract int JrnLineChars { get; set; }
        public abstract int[] JrnLineCharsList { get; }
        public abstract int JrnLineHeight { get; set; }
        public abstract int JrnLineSpacing { get; set; }
        public abstract int JrnLineWidth { get; }
        public abstract bool JrnNearEnd { get; }
        public abstract bool MapCharacterSet { get; set; }
        public abstract MapMode MapMode { get; set; }
        public abstract Point PageModeArea { get; }
        public abstract PageModeDescriptors PageModeDescriptor { get; }
        public abstract int PageModeHorizontalPosition { get; set; }
        public abstract Rectangle PageModePrintArea { get; set; }
        public abstract PageModePrintDirection PageModePrintDirection { get; set; }
        public abstract PrinterStation PageModeStation { get; set; }
        public abstract int PageModeVerticalPosition { get; set; }
        public abstract Rotation[] RecBarCodeRotationList { get; }
        public abstract Rotation[] RecBitmapRotationList { get; }
        public abstract PrinterCartridgeStates RecCartridgeState { get; }
        public abstract PrinterColors RecCurrentCartridge { get; set; }
        public abstract bool RecEmpty { get; }
        public abstract bool RecLetterQuality { get; set; }
        public abstract int RecLineChars { get; set; }
        public abstract int[] RecLineCharsList { get; }
        public abstract int RecLineHeight { get; set; }
        public abstract int RecLineSpacing { get; set; }
        public abstract int RecLinesToPaperCut { get; }
        public abstract int RecLineWidth { get; }
        public abstract bool RecNearEnd { get; }
        public abstract int RecSidewaysMaxChars { get; }
        public abstract int RecSidewaysMaxLines { get; }
        public abstract Rotation RotateSpecial { get; set; }
        public abstract Rotation[] SlpBarCodeRotationList { get; }
        public abstract Rotation[] SlpBitmapRotationList { get; }
        public abstract PrinterCartridgeStates SlpCartridgeState { get; }
        public abstract PrinterColors SlpCurrentCartridge { get; set; }
        public abstract bool SlpEmpty { get; }
        public abstract bool SlpLetterQuality { get; set; }
        public abstract int SlpLineChars { get; set; }
        public abstract int[] SlpLineCharsList { get; }
        public abstract int SlpLineHeight { get; set; }
        public abstract int SlpLineSpacing { get; set; }
        public abstract int SlpLinesNearEndToEnd { get; }
        public abstract int SlpLineWidth { get; }
        public abstract int SlpMaxLines { get; }
        public abstract bool SlpNearEnd { get; }
        public abstract PrinterSide SlpPrintSide { get; }
        public abstract int SlpSidewaysMaxChars { get; }
        public abstract int SlpSidewaysMaxLines { get; }
        public abstract int OutputId { get; }

        public abstract void PrintNormal(PrinterStation station, string data);
        public abstract void PrintImmediate(PrinterStation station, string data);
        public abstract void PrintTwoNormal(PrinterStation stations, string data1, string data2);
        public abstract void PrintBarCode(PrinterStation station, string data, BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition);
        public abstract void PrintBitmap(PrinterStation station, string fileName, int width, int alignment);
        public abstract void PrintMemoryBitmap(PrinterStation station, Bitmap data, int width, int alignment);
        public abstract void SetBitmap(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment);
        public abstract void SetLogo(PrinterLogoLocation location, string data);
        public abstract void CutPaper(int percentage);
        public abstract void MarkFeed(PrinterMarkFeeds type);
        public abstract void RotatePrint(PrinterStation station, PrintRotation rotation);
        public abstract void TransactionPrint(PrinterStation station, PrinterTransactionControl control);
        public abstract void PageModePrint(PageModePrintControl control);
        public abstract void ValidateData(PrinterStation station, string data);
        public abstract void ClearOutput();
    }

    public enum PrinterStation { None = 0, Journal = 1, Receipt = 2, Slip = 4, TwoReceiptJournal = 0x8003, TwoSlipJournal = 0x8005, TwoSlipReceipt = 0x8006 }

    /// <summary>The direction is held in the low bits (mask 0x1FF); Barcode and Bitmap are added flags.</summary>
    [Flags]
    public enum PrintRotation { Normal = 0x0001, Right90 = 0x0101, Left90 = 0x0102, Rotate180 = 0x0103, Barcode = 0x1000, Bitmap = 0x2000 }

    [Flags]
    public enum Rotation { Normal = 0x0001, Right90 = 0x0101, Left90 = 0x0102, Rotate180 = 0x0103, Barcode = 0x1000, Bitmap = 0x2000 }

    public enum BarCodeSymbology
    {
        Unknown = 0, Upca = 101, Upce = 102, EanJan8 = 103, EanJan13 = 104, TF = 105, Itf = 106, Codabar = 107,
        Code39 = 108, Code93 = 109, Code128 = 110, UpcaS = 111, UpceS = 112, Upcd1 = 113, Upcd2 = 114, Upcd3 = 115,
        Upcd4 = 116, Upcd5 = 117, Ean8S = 118, Ean13S = 119, Ean128 = 120, Ocra = 121, Ocrb = 122, Code128Parsed = 123,
        Gs1DataBar = 131, Gs1DataBarExpanded = 132, Gs1DataBarStackedOmnidirectional = 133, Gs1DataBarExpandedStacked = 134,
        Cca = 151, Ccb = 152, Ccc = 153, Pdf417 = 201, Maxicode = 202, DataMatrix = 203, QRCode = 204, UQRCode = 205,
        Aztec = 206, UPdf417 = 207, Other = 501
    }

    public enum BarCodeTextPosition { None = -11, Above = -12, Below = -13 }
    public enum PrinterTransactionControl { Transaction = 11, Normal = 12 }
    public enum PageModePrintControl { PageMode = 1, PrintSave = 2, Normal = 3, Cancel = 4 }
    [Flags]
    public enum PrinterMarkFeeds { None = 0, ToTakeUp = 1, ToCutter = 2, ToCurrentTopOfForm = 4, ToNextTopOfForm = 8 }
    public enum PrinterLogoLocation { Top = 1, Bottom = 2 }
    public enum PrinterErrorLevel { None = 1, Recoverable = 2, Fatal = 3 }
    public enum PrinterCartridgeNotify { Disabled = 0, Enabled = 1 }
    [Flags]
    public enum PrinterCartridgeSensors { None = 0, Removed = 1, Empty = 2, HeadCleaning = 4, NearEnd = 8 }
    public enum PrinterCartridgeStates { Ok = 0, Removed = 1, Empty = 2, NearEnd = 4, Cleaning = 8, Unknown = 0x10000000 }
    [Flags]
    public enum PrinterColors { None = 0, Primary = 1, Custom1 = 2, Custom2 = 4, Custom3 = 8, Custom4 = 16, Custom5 = 32, Custom6 = 64, Cyan = 256, Magenta = 512, Yellow = 1024, Full = unchecked((int)0x80000000) }
    public enum PrinterSide { Unknown = 0, Side1 = 1, Side2 = 2 }
    [Flags]
    public enum PageModeDescriptors { None = 0, Bitmap = 1, Barcode = 2, BitmapRotate = 4, BarcodeRotate = 8 }
    public enum PageModePrintDirection { LeftToRight = 1, BottomToTop = 2, RightToLeft = 3, TopToBottom = 4 }
    public enum MapMode { Dots = 1, Twips = 2, English = 3, Metric = 4 }
    public enum CharacterSetCapability { Alpha = 1, Ascii = 998, Kana = 10, Kanji = 11, Unicode = 997 }
}
