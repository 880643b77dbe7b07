/*
 * Configures a thermal receipt printer service object on top of ThermalPOSPrinterFamily, supplying
 * the device-specific values the shared family code works from. ReadConfigurationProperties turns
 * the PaperModel and Column configuration strings into the PaperModel and Columns fields. Open
 * then snaps those fields to a supported pair, derives the line-width, sideways and page-mode
 * properties from Columns, and picks the character set. GetPrinterCommand takes over the cut
 * command (15) and the page-mode command (30) to emit this printer's own cut bytes, and hands
 * every other command code to the base class. Each override logs its errors and rethrows them as
 * PosControlException.
 */
using System;
using Microsoft.PointOfService;
using System.Drawing;

namespace DALRATIX
{
    /// <summary>
    ///  CTS310用POSPrinterサービスオブジェクト
    /// </summary>
    [ServiceObject(DeviceType.PosPrinter, "CTS310POSPrinter", "Contoso Service Object for Thermal PosPrinter ver ", 1, 12)]

    public class CTS310POSPrinter : ThermalPOSPrinterFamily
    {
        /// <summary>
        /// Class name written into every log entry from this class; the constructor also uses it as
        /// the method field.
        /// </summary>
        private const String ClassName = "CTS310POSPrinter";

        //------------------------------------------------------------------------------------
        //  Constructor
        //------------------------------------------------------------------------------------
        #region Constructor
        public CTS310POSPrinter()
        {
            // Sets the device defaults the family base works from. A PosControlException is logged
            // and rethrown as is; any other exception is logged and replaced by a
            // PosControlException with ErrorCode.Illegal, so this body only ever lets
            // PosControlException out.
            try
            {
                // Three typefaces, matching the three entries Open puts in FontTypefaceList.
                NumberOfFontSupported = 0x03;
                PhysicalDeviceID = "CITIZENCT-S310";
                CheckResponse = false;              // STへのレスポンス返却無し
                SendBufferClearAtError = false;     // スクリプトでドロワコマンドが失敗してしまう為ここは”メソッドを続行する”とする
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, ClassName, exc.Message);

                throw exc;
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, ClassName, exc.Message);

                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        #endregion

        //------------------------------------------------------------------------------------
        //  Destructor
        //------------------------------------------------------------------------------------
        #region Destructor
        ~CTS310POSPrinter()
        {
            // Finalizer path: releases through Dispose(false) and only logs exceptions, since an
            // exception escaping the finalizer thread would end the process.
            try
            {
                Dispose(false);
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "~CTS310POSPrinter", exc.Message);
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "~CTS310POSPrinter", exc.Message);
            }
        }
        #endregion

        //------------------------------------------------------------------------------------
        //  Device Respond Overrides
        //------------------------------------------------------------------------------------
        #region Device Respond Overrides


        // デバイスを有効にする
        public override void Open()
        {
            try
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Dbg, "DALRATIX.dll", ClassName, "Open", "");

                String ConfigurationStr = String.Empty;
                int CharacterSet = 0;
                int CSTemp = -1;

                // The common open runs first; everything below sets device properties from the
                // PaperModel and Columns fields as they stand at this point.
                base.Open();

                // PhysicalDeviceDescriptionに設定する値
                base.Properties.CapRec2Color = true;
                // Two-colour receipt: primary plus one custom colour, with primary as the loaded
                // cartridge.
                base.Properties.CapRecColor = PrinterColors.Primary | PrinterColors.Custom1;
                base.Properties.RecCurrentCartridge = PrinterColors.Primary;

                // プロパティの初期化　
                // CTS310
                base.Properties.CharacterSetList = new int[] {
                    0xff,   // CP255
		            437,	// PC437
                    850,    // PC850
                    852,    // PC852
                    857,    // PC857
                    858,    // PC858
                    860,    // PC860
                    863,    // PC863
                    864,    // PC864
                    865,    // PC865
                    866,    // PC866
                    874,    // WCP874
                    932,    // SHIFT-JIS
                    998,    // WCP998
                    999,    // WCP999
                    1252    // WCP1252
	            };

                // Entry order gives Font A, B and C; the count matches NumberOfFontSupported.
                base.Properties.FontTypefaceList = new String[] {
                    "1 Font A",
                    "2 Font B",
                    "3 Font C"
	            };

                // Normalises Columns to a width supported for the paper model and publishes three
                // line-character choices, with Columns always first in the list. Example:
                // PaperModel 58 with Columns 30 keeps 30 and lists {30, 40, 45}, while PaperModel
                // 58 with any other Columns value is reset to 32. Any paper model other than 58 is
                // handled as 80.
                switch (PaperModel)
                {
                    case 58:
                        switch (Columns)
                        {
                            case 30:
                                base.Properties.RecLineCharsList = new int[] { 30, 40, 45 };
                                break;
                            case 31:
                            case 32:
                            default:
                                base.Properties.RecLineCharsList = new int[] { 32, 42, 48 };
                                Columns = 32;
                                break;
                        }
                        break;

                    case 80:
                    default:
                        switch (Columns)
                        {
                            case 42:
                                base.Properties.RecLineCharsList = new int[] { 42, 56, 63 };
                                break;
                            case 48:
                            default:
                                base.Properties.RecLineCharsList = new int[] { 48, 64, 72 };
                                Columns = 48;
                                break;
                        }
                        break;
                }

                // 印字幅
                base.Properties.RecLineWidth = Columns * 12;

                // 切り取り行数（用紙カット後の約定行数）
                base.Properties.RecLinesToPaperCut = 3;

                // 横向き印刷最大行数（すべての行スペーシングで横向き印刷可能な最大行数を計算する。） 
                base.Properties.RecSidewaysMaxLines = base.Properties.RecLineWidth / base.Properties.RecLineSpacing;

                // 印刷桁数
                base.Properties.RecLineChars = Columns;

                base.Properties.RecSidewaysMaxChars = 78;          // 横向き印刷時は黒マーク検出できない為78

                // Reasserted after base.Open(), so the count is three whatever the common open
                // left in it.
                NumberOfFontSupported = 0x03;

                // ページモードの印刷領域の設定　印刷可能幅　ページモード最大高倍
                // CTS310IIU
                base.Properties.PageModeArea = new Point((int)base.Properties.RecLineWidth, 936);

                // コンフィグレーションからキャラクタセットをNVMに取得する                
                ConfigurationStr = GetConfigurationProperty("CharacterSet");
                // CSTemp stays -1 when the CharacterSet entry is missing or not a decimal integer.
                // Any value that CheckCharacterSet rejects falls back to DefaultCharacterSet().
                if (int.TryParse(ConfigurationStr, out  CharacterSet))
                {
                    CSTemp = CharacterSet;
                }

                // キャラクタセットの判定
                if (!CheckCharacterSet(CSTemp))
                {
                    // 規定値 CP255(0xFF)
                    base.Properties.CharacterSet = DefaultCharacterSet();
                }
                else
                {
                    base.Properties.CharacterSet = CSTemp;
                }

                // Runs only once CharacterSet holds its final value, whether it came from
                // configuration or from the default.
                setEncodingCodePage();

                eventLog.Logput(PriraVex.TraceLogLevel.Eve, "DALRATIX.dll", ClassName, "Open", "DeviceName:" + Properties.DeviceName);
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                // Logs the message, the stack trace, and the error code's name, number and
                // extended code, then rethrows the same PosControlException.
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "Open", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "Open", "\r\n" + exc.StackTrace);

                eventLog.Logput(PriraVex.TraceLogLevel.Trc, "DALRATIX.dll", ClassName, "Open",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), exc.ErrorCode) + "(" + ((int)exc.ErrorCode) + "),Extended:" + exc.ErrorCodeExtended.ToString());

                throw exc;
            }
            catch (Exception exc)
            {
                // Any other failure, whether from base.Open() or a property setter, is logged and
                // replaced by ErrorCode.Illegal, which the trace line records as 106.
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "Open", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "Open", "\r\n" + exc.StackTrace);

                eventLog.Logput(PriraVex.TraceLogLevel.Trc, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Illegal(106),Extended:0");

                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Reached only when the try block completed, so a success trace is never written after
            // a failure.
            eventLog.Logput(PriraVex.TraceLogLevel.Trc, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Success(0),Extended:0");
        }

        // バーコードや文字列印刷用ブレークスペースのフォントごとの値を設定する
        protected override int GetCharHeightList()
        {
            // Packs the per-font values into one int via ConstManager.MAKEWORD/MAKELONG: 24 and 17
            // form the Font A word, and 16 and 0 form the Font B word.
            return ConstManager.MAKELONG(
                    ConstManager.MAKEWORD((char)24, (char)17),	// Font A
                    ConstManager.MAKEWORD((char)16, (char)0));	// Font B

            // Font C は 横向き印字コマンド(ESC V)は値も指定も出来ない様になっていた為、削除
        }

        protected override uint GetNVSize(uint imageSize)
        {
            // Delegates to GetNVSizeLegacy with the image size unchanged.
            return (GetNVSizeLegacy(imageSize));
        }

        // プリンタコマンドを作る
        protected override ErrorInfo GetPrinterCommand(
                                            int appCmd,
                                            int param1,
                                            int param2,
                                            ref byte[] prnCmd,
                                            ref uint prnCmdSize,
                                            Boolean checkForSupport,
                                            PrinterStateInfo printerStateInfo,
                                            Boolean pageMode
                                            )
        {
            ErrorInfo retInf = new ErrorInfo();

            byte[] header;

            // Only command codes 15 and 30 get device-specific handling; every other code goes
            // straight to the base implementation with all arguments unchanged.
            switch (appCmd)
            {
                // フルカット
                case 15:
                    // A param1 of 0 is treated as 1, so the default cut feeds paper first. After
                    // that, only 1 and 2 are accepted; anything else returns ErrorCode.Illegal
                    // without touching prnCmd.
                    if (param1 == 0)
                    {
                        param1 = 1;     // 紙送り後カット
                    }

                    switch (param1)
                    {
                        case 1:         // 紙送り後カット
                        case 2:         // カットのみ
                            break;

                        default:
                            retInf.errorCode = ErrorCode.Illegal;

                            return retInf;
                    }

                    // With checkForSupport set, the call only validates param1 and appends
                    // nothing. Otherwise it appends one of two seven-byte sequences, whose 0x02,
                    // 0x00 length pair matches the two function bytes after it.
                    if (!checkForSupport)
                    {
                        if (param1 == 2)
                        {
                            // カットのみ指定
                            header = new byte[] {
                                0x1D, 0x28, 0x4E,   // GS ( N
                                0x02, 0x00,         // pL pH
                                0x30, 0x32,         // 機能番号 印字位置口認識 + パーシャルカットのみ
                            };

                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, header, (uint)header.Length);
                        }
                        else
                        {
                            // カット部上で紙送り
                            header = new byte[] {
                                0x1D, 0x28, 0x4E,   // GS ( N
                                0x02, 0x00,         // pL pH
                                0x30, 0x31,         // 機能番号 印字位置口認識 + パーシャルカット
                            };

                            ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, header, (uint)header.Length);
                        }
                    }
                    // Code 15 returns retInf from here without calling the base class, so this
                    // printer replaces the base handling of the cut command entirely.
                    break;

                // ページモード
                case 30:
                    // Same sequence as param1 1 of code 15, written into prnCmd before the same
                    // buffer and size go to the base implementation. In support-check mode nothing
                    // is added here, and the base result alone decides.
                    if (!checkForSupport)
                    {
                        // カット部上で紙送り
                        header = new byte[] {
                            0x1D, 0x28, 0x4E,   // GS ( N
                            0x02, 0x00,         // pL pH
                            0x30, 0x31,         // 機能番号 印字位置口認識 + パーシャルカット
                        };

                        ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, header, (uint)header.Length);
                    }
                    return base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);

                default:
                    return base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);
            }

            // Reached only from the code 15 branch.
            return retInf;
        }

        // コンフィグレーションデータ読込
        protected override void ReadConfigurationProperties()
        {
            // Common configuration is read first. PaperModel must be read before Column, because
            // the column count chosen depends on it.
            try
            {
                String ConfigurationStr = String.Empty;

                // common processing
                base.ReadConfigurationProperties();

                // PaperModel 設定
                ConfigurationStr = GetConfigurationProperty("PaperModel");
                // '000' selects 58 and '001' selects 80; an empty, missing or other value leaves
                // PaperModel as it was.
                if (!String.IsNullOrEmpty(ConfigurationStr))
                {
                    if (ConfigurationStr.CompareTo("000") == 0)
                    {
                        PaperModel = 58;
                    }
                    else if (ConfigurationStr.CompareTo("001") == 0)
                    {
                        PaperModel = 80;
                    }
                }

                // Column 設定 
                // Windows POS for .NETには仕様変更なのでCTS310からColumn(印字可能カラム数)は無くなったが
                // Windows CE 系ではまだ、カラムプロパティがあり、印字桁を変更するプログラムが存在する為（起動パラメータに依存する？）
                // コンフィグレーションの値でカラム数を変更する。
                ConfigurationStr = GetConfigurationProperty("Column");
                // '000' picks the narrower count (30 on 58 paper, 42 otherwise), and any other
                // non-empty value picks the wider one (32 or 48); an empty entry leaves Columns
                // unchanged. Example: PaperModel '000' with Column '001' gives 58 and 32, which
                // Open turns into the list {32, 42, 48} and a width of 384.
                if (!String.IsNullOrEmpty(ConfigurationStr))
                {
                    if (ConfigurationStr.CompareTo("000") == 0)
                    {
                        switch (PaperModel)
                        {
                            case 58:
                                Columns = 30;
                                break;

                            case 80:
                            default:
                                Columns = 42;
                                break;
                        }

                    }
                    else
                    {
                        switch (PaperModel)
                        {
                            case 58:
                                Columns = 32;
                                break;

                            case 80:
                            default:
                                Columns = 48;
                                break;
                        }
                    }
                }
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                // Same log-then-rethrow or wrap pattern as Open, without the error-code trace
                // line.
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + exc.StackTrace);

                throw exc;
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + exc.StackTrace);

                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        #endregion


        //------------------------------------------------------------------------------------
        //  Device Dependence Methods
        //------------------------------------------------------------------------------------
        #region Device Dependence Methods

        //------------------------------------------------------------------------------------
        //  Device Finalize Methods
        //------------------------------------------------------------------------------------
        #region Device Finalize Methods

        /// <summary>
        /// デバイス終了
        /// </summary>
        /// <param name="disposing">マネージリソースも解放する場合 true</param>
        protected override void Dispose(Boolean disposing)
        {
            // Adds no device-specific cleanup; both the finalizer and explicit disposal end in the
            // base implementation.
            base.Dispose(disposing);
        }
        #endregion

        #endregion
    }
}
