/*
 * Overrides the Slp-prefixed properties of PosPrinterBase, plus State, so that each read, and each
 * write where a setter exists, is first traced through Logput. Getters then return the base value,
 * and setters call InvalidProperties. Any PosControlException raised inside the traced part is
 * logged at ERROR level with its name, numeric code and extended code, then rethrown. The helper
 * region builds the command prefix that BeginOutputString appends before output. It works from the
 * saved PrinterStateInfo and the shared RotatePrinted, MapModeTable, PrinterModel and CodePages
 * state, and uses ConvertMode and CodePage2Esct to turn map mode, line spacing and character set
 * into command parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using PriraVex;


namespace DALRATIX
{
    /// <summary>
    /// POSPrinterサービスオブジェクト共通クラス
    /// </summary>
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {

        #region プロパティ

            /// <summary>
            /// Read-only override: the getter only adds tracing around the base value and never
            /// changes it.
            /// </summary>
            public override PrinterCartridgeStates SlpCartridgeState
            {
                
                get
                {
                    try
                    {
                        // Enum.GetName returns null for a value outside PrinterCartridgeStates, so
                        // such a value is logged as an empty name followed by its number in
                        // parentheses.
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpCartridgeState"
                        , "Get:" + Enum.GetName(typeof(PrinterCartridgeStates), base.SlpCartridgeState) + "(" + ((int)base.SlpCartridgeState).ToString() + ")");
                    }
                    catch (PosControlException ex)
                    {
                        // Only a PosControlException thrown while reading base.SlpCartridgeState
                        // for the log line reaches this catch. The same name-and-number format is
                        // used for the error code.
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpCartridgeState"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        // Rethrowing lets the caller see the same error code that was just logged.
                        throw ex;
                    }

                    // base.SlpCartridgeState is read again here, outside the try. An exception
                    // from this second read is passed on without an ERROR log entry.
                    return base.SlpCartridgeState;
                }
            }

            /// <summary>
            /// Same tracing pattern as SlpCartridgeState. The getter returns the base value, and
            /// the setter only logs and defers to InvalidProperties.
            /// </summary>
            public override PrinterColors SlpCurrentCartridge
            {
                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpCurrentCartridge"
                        , "Get:" + Enum.GetName(typeof(PrinterColors), base.SlpCurrentCartridge) + "(" + ((int)base.SlpCurrentCartridge).ToString() + ")");
                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpCurrentCartridge"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }
                    return base.SlpCurrentCartridge;
                }

                // The incoming value is never passed to base.SlpCurrentCartridge. It appears only
                // in the log line, and InvalidProperties decides what the caller gets back.
                set
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpCurrentCartridge"
                        , "Set:" + Enum.GetName(typeof(PrinterColors), value) + "(" + ((int)value) + ")");

                        // A PosControlException from InvalidProperties is logged below and
                        // rethrown. Any other exception type passes through without an ERROR
                        // entry.
                        InvalidProperties();
                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpCurrentCartridge"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }
                }
            }

            /// <summary>
            /// Read-only trace wrapper. The boolean is logged through its ToString form, "True" or
            /// "False".
            /// </summary>
            public override bool SlpEmpty
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpEmpty", "Get:" + base.SlpEmpty.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpEmpty"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpEmpty;
                }
            }

            /// <summary>
            /// The getter traces and returns the base value. The setter, like every setter in this
            /// file, logs the requested value and then calls InvalidProperties without storing it.
            /// </summary>
            public override bool SlpLetterQuality
            {
                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLetterQuality", "Get:" + base.SlpLetterQuality.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLetterQuality"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpLetterQuality;
                }

                // The value is not forwarded to base.SlpLetterQuality, so a later get still
                // returns whatever the base holds.
                set
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLetterQuality", "Set:" + value.ToString());

                        InvalidProperties();

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLetterQuality"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }
                }
            }

            /// <summary>
            /// Integer property traced in both directions. The logged number is the base value on
            /// get and the caller's requested value on set.
            /// </summary>
            public override int SlpLineChars
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineChars", "Get:" + base.SlpLineChars.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineChars"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpLineChars;
                }

                set
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineChars", "Set:" + value.ToString());

                        // The requested line-character count is not applied here. The outcome
                        // depends entirely on InvalidProperties.
                        InvalidProperties();

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineChars"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }
                }
            }

            /// <summary>
            /// Read-only trace wrapper that logs the whole array as a comma-separated list. For
            /// example, a base list of 40 and 56 logs as "Get:40,56".
            /// </summary>
            public override int[] SlpLineCharsList
            {

                get
                {

                    try
                    {
                        // Array.ConvertAll throws ArgumentNullException if the base list is null.
                        // That exception type is not caught by the PosControlException handler, so
                        // it propagates without an ERROR entry. An empty array logs as just
                        // "Get:".
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineCharsList", "Get:" + string.Join(",", Array.ConvertAll(base.SlpLineCharsList, Convert.ToString)));

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineCharsList"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpLineCharsList;
                }
            }

            /// <summary>
            /// Traces the base line height on get. On set it logs the value and calls
            /// InvalidProperties without storing it.
            /// </summary>
            public override int SlpLineHeight
            {

                get
                {

                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineHeight", "Get:" + base.SlpLineHeight.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineHeight"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                       
                        throw ex;
                    }

                    return base.SlpLineHeight;
                }


                set
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineHeight", "Set:" + value.ToString());

                        InvalidProperties();

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineHeight"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }
                }
            }

            /// <summary>
            /// Read-only trace wrapper around the base value.
            /// </summary>
            public override int SlpLinesNearEndToEnd
            {

                get
                {

                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLinesNearEndToEnd", "Get:" + base.SlpLinesNearEndToEnd.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLinesNearEndToEnd"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpLinesNearEndToEnd;
                }
            }

            /// <summary>
            /// Traces the base line spacing on get. The setter does not store the value; it only
            /// logs it and calls InvalidProperties.
            /// </summary>
            public override int SlpLineSpacing
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineSpacing", "Get:" + base.SlpLineSpacing.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineSpacing"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpLineSpacing;
                }

                set
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineSpacing", "Set:" + value.ToString());

                        InvalidProperties();

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineSpacing"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                       
                        throw ex;
                    }
                }
            }

            /// <summary>
            /// Read-only trace wrapper around the base line width.
            /// </summary>
            public override int SlpLineWidth
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpLineWidth", "Get:" + base.SlpLineWidth.ToString());
                   
                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpLineWidth"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }

                    return base.SlpLineWidth;
                }
            }

            /// <summary>
            /// Read-only trace wrapper around the base maximum line count.
            /// </summary>
            public override int SlpMaxLines
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpMaxLines", "Get:" + base.SlpMaxLines.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpMaxLines"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    return base.SlpMaxLines;
                }
            }

            /// <summary>
            /// Read-only trace wrapper. The boolean is logged as "True" or "False".
            /// </summary>
            public override bool SlpNearEnd
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpNearEnd", "Get:" + base.SlpNearEnd.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpNearEnd"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                       
                        throw ex;
                    }

                    return base.SlpNearEnd;
                }
            }

            /// <summary>
            /// Read-only trace wrapper. The enum is logged by name and number, so an undefined
            /// value shows only its number.
            /// </summary>
            public override PrinterSide SlpPrintSide
            {
                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpPrintSide"
                        , "Get:" + Enum.GetName(typeof(PrinterSide), base.SlpPrintSide) + "(" + ((int)base.SlpPrintSide).ToString() + ")");

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpPrintSide"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }
                    return base.SlpPrintSide;
                }
            }

            /// <summary>
            /// Read-only trace wrapper around the base value.
            /// </summary>
            public override int SlpSidewaysMaxChars
            {
                
                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpSidewaysMaxChars", "Get:" + base.SlpSidewaysMaxChars.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpSidewaysMaxChars"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }

                    return base.SlpSidewaysMaxChars;
                }
            }

            /// <summary>
            /// Read-only trace wrapper around the base value.
            /// </summary>
            public override int SlpSidewaysMaxLines
            {

                get
                {
                    try
                    {
                        Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "SlpSidewaysMaxLines", "Get:" + base.SlpSidewaysMaxLines.ToString());

                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "SlpSidewaysMaxLines"
                       , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        throw ex;
                    }

                    return base.SlpSidewaysMaxLines;
                }
            }

            /// <summary>
            /// Unlike the Slp properties, the trace line for State is built only when tracing is
            /// enabled at a level other than USER.
            /// </summary>
            public override ControlState State
            {

                get
                {
                    try
                    {
                        // When the level is OFF or USER, neither the log text nor the extra reads
                        // of base.State are done. The getter then costs only the final read.
                        if ((eventLog.TraceLogLevel != TraceLogLevel.OFF) && (eventLog.TraceLogLevel != TraceLogLevel.USER))
                        {
                            Logput(TraceLogLevel.API, "DALRATIX.dll", ClassName, "State"
                            , "Get:" + Enum.GetName(typeof(ControlState), base.State) + "(" + ((int)base.State).ToString() + ")");
                        }
                    }
                    catch (PosControlException ex)
                    {
                        Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "State"
                      , "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + ")," + "Extended:" + ex.ErrorCodeExtended);
                        
                        throw ex;
                    }

                    // This read sits outside the try, so a failure here is rethrown to the caller
                    // without being logged.
                    return base.State;
                }
            }
        #endregion

        #region　内部処理メソッド

        /// <summary>
        /// 印字開始前EPSON制御文字列作成処理
        /// </summary>
        /// <param name="prnCmdString">EPSON制御文字列</param>
        /// <param name="prnCmdSize">EPSON制御文字列サイズ</param>
        /// <param name="printerStateInfo">プリンタ状態エンティティ</param>
        /// <returns>成功=ErrorCode.Success 失敗=ErrorCode</returns>
        protected virtual ErrorInfo BeginOutputString(ref byte[] prnCmdString, ref uint prnCmdSize, PrinterStateInfo printerStateInfo)
        {
            // Err is returned unchanged at the end. This method therefore never reports a failure
            // through its return value; only exceptions from the helpers it calls can interrupt
            // it.
            ErrorInfo Err = new ErrorInfo();
            // Scratch buffer for the whole prefix. On the longest path (rotation reset plus the
            // character set 932 block) count ends at 67, and on the shortest at 52, so 128 bytes
            // leaves room.
            byte[] byteCmdList = new byte[128];
            byte[] byteCmd = new byte[4];
            byte[] byteCmdWord = new byte[2];
            uint count = 0;

            // count starts at 3. Every later write lands after the first three bytes of
            // byteCmdList.
            count += 3;    /*  ESC @       */
            //回転モード解除
            if (RotatePrinted)
            {
                // Each command is packed into a 32-bit value and split into four bytes with
                // BitConverter.GetBytes. Only as many bytes as the command needs are then copied.
                byteCmd = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD(ConstManager.ESC, (char)0x4A), ConstManager.MAKEWORD((char)0x00, (char)0x00)));
                Array.Copy(byteCmd, 0, byteCmdList, count, 3);
                count += 3;    /* <ESC>J<00>       用紙全面を印字           */
                // The flag is cleared so the reset sequence is emitted once per rotated print. It
                // is not repeated until something sets RotatePrinted again.
                RotatePrinted = false;
            }
            //MapModeをDotに変更
            byteCmd = BitConverter.GetBytes(ConstManager.MAKELONG(
            ConstManager.MAKEWORD(ConstManager.GS, (char)0x50),
            ConstManager.MAKEWORD((char)MapModeTable[(int)MapMode.Dots - 1], (char)MapModeTable[(int)MapMode.Dots - 1])));
            // Both parameters of this command use the Dots entry of MapModeTable. MapMode values
            // are 1-based, which is why 1 is subtracted before indexing.
            Array.Copy(byteCmd, 0, byteCmdList, count, 4);
            count += 4;    /* <GS>P<Mode>           MapMode(StandardPrinter,Control Mode)                */

            //右スペース解除
            byteCmd = BitConverter.GetBytes(ConstManager.MAKELONG(ConstManager.MAKEWORD(ConstManager.ESC, (char)0x20), ConstManager.MAKEWORD((char)0x00, (char)0x00)));
            // Three of the four packed bytes are copied, so the last byte of the packed value is
            // not sent.
            Array.Copy(byteCmd, 0, byteCmdList, count, 3);
            count += 3;    /* <ESC><SP><n>     Right Space Count                 */

            //行間設定
            byteCmdWord = BitConverter.GetBytes(ConstManager.MAKEWORD(ConstManager.ESC, (char)0x33));
            // The two-byte command header is written here. Its one-byte parameter follows
            // immediately on the next line.
            Array.Copy(byteCmdWord, 0, byteCmdList, count, 2);
            count += 2;    /* <ESC>3           Line Feed Amount(Standard difinition:32)*/
            // The saved line spacing is expressed in the state's map mode, so ConvertMode rescales
            // it to dot units before it is stored as a single byte. ConvertMode throws
            // PosControlException with Illegal if either mode is outside MapModeTable.
            byteCmdList[count++] = (byte)ConvertMode((int)printerStateInfo.MapMode,
                (int)MapMode.Dots,
                printerStateInfo.RecLineSpacing);

            // GetCurrentFontSelected turns the saved receipt line-character count into the font
            // parameter. The same call decides a parameter byte in the character set 932 block
            // below.
            byteCmd = BitConverter.GetBytes(
                    ConstManager.MAKELONG(
                        ConstManager.MAKEWORD(ConstManager.ESC, (char)0x4D),
                        ConstManager.MAKEWORD((char)GetCurrentFontSelected(printerStateInfo.RecLineChars), (char)0x00)
                    )
                );
            Array.Copy(byteCmd, 0, byteCmdList, count, 3);
            count += 3;    /* ESC M S           */

            // Character set 932 gets a longer sequence built from several packed values copied
            // side by side. Every other character set gets a short five-byte sequence.
            if (printerStateInfo.CharacterSet == 932)
            {
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD(ConstManager.FS, (char)0x43),
                            ConstManager.MAKEWORD((char)0x01, ConstManager.FS)
                        )
                    );
                Array.Copy(byteCmd, 0, byteCmdList, count, 4);
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD((char)0x2d, (char)0x00),
                            ConstManager.MAKEWORD(ConstManager.FS, (char)0x28)
                        )
                    );
                Array.Copy(byteCmd,0,byteCmdList,count+4,4);
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD((char)0x41, (char)0x02),
                            ConstManager.MAKEWORD((char)0x00, (char)0x30)
                        )
                    );

                Array.Copy(byteCmd, 0, byteCmdList, count + 8, 4);
                // A non-zero font selection puts 0x02 at this position and font zero puts 0x00, so
                // this byte follows the font chosen for ESC M above.
                if (GetCurrentFontSelected(printerStateInfo.RecLineChars)!=0)
                {
                    byteCmdList[count + 12] = 0x02;
                }
                else
                {
                    byteCmdList[count + 12] = 0x00;
                }
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD(ConstManager.FS, (char)0x53),
                            ConstManager.MAKEWORD((char)0x00, (char)0x00)
                        )
                    );
                Array.Copy(byteCmd, 0, byteCmdList, count + 13, 3);
                // Writes in this block are placed at fixed offsets from count, and count is
                // advanced past the block only once, here.
                count += 13 + 4;
            }
            else
            {
                // Non-932 path: four packed bytes plus one extra byte, for five bytes in total.
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD(ConstManager.FS, (char)0x43),
                            ConstManager.MAKEWORD((char)0x00, ConstManager.FS)
                        )
                    );
                Array.Copy(byteCmd,0,byteCmdList,count,4);
                byteCmdList[count + 4] = 0x2e;
                // Advances count by exactly the five bytes just written.
                count += 4 + 1;
            }
            
            //Underline off
            byteCmd = BitConverter.GetBytes(
                    ConstManager.MAKELONG(
                        ConstManager.MAKEWORD(ConstManager.ESC, (char)0x2d),
                        ConstManager.MAKEWORD((char)0x00, ConstManager.ESC)
                    )
                );
            // The next six copies fill count..count+23 at offsets 0, 4, 8, 12, 16 and 20. The
            // packed values run into one another, so each command can straddle two copies.
            Array.Copy(byteCmd,0,byteCmdList,count, 4);
            // emphasized, reverse and character size off
            byteCmd = BitConverter.GetBytes(
                    ConstManager.MAKELONG(
                        ConstManager.MAKEWORD((char)0x45, (char)0x00),
                        ConstManager.MAKEWORD(ConstManager.GS, (char)0x42)
                    )
                );
            Array.Copy(byteCmd, 0, byteCmdList, count+4, 4);
            byteCmd = BitConverter.GetBytes(
                    ConstManager.MAKELONG(
                        ConstManager.MAKEWORD((char)0x00, ConstManager.GS),
                        ConstManager.MAKEWORD((char)0x21, (char)0x00)
                    )
                );
            Array.Copy(byteCmd, 0, byteCmdList, count + 8, 4);
            // aliment left
            byteCmd = BitConverter.GetBytes(ConstManager.MAKELONG(
                    ConstManager.MAKEWORD(ConstManager.ESC, (char)0x61),
                    ConstManager.MAKEWORD((char)0x00, ConstManager.ESC)
                )
                );
            Array.Copy(byteCmd,0,byteCmdList,count+12,4);
            //Character format reset
            if (((int)printerStateInfo.RecRotationMode & 0x1ff) == 0x103)
            {
                // The two variants differ only in one parameter byte. Which one is used depends on
                // the low nine bits of RecRotationMode.
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD((char)0x7b, (char)0x01),
                            ConstManager.MAKEWORD(ConstManager.ESC, (char)0x52)
                        )
                    );
            }
            else
            {
                byteCmd = BitConverter.GetBytes(
                        ConstManager.MAKELONG(
                            ConstManager.MAKEWORD((char)0x7b, (char)0x00),
                            ConstManager.MAKEWORD(ConstManager.ESC, (char)0x52)
                        )
                    );
            }
            // Whichever variant was chosen lands at offset 16 of the 24-byte run.
            Array.Copy(byteCmd, 0, byteCmdList, count + 16, 4);

            //character set
            byteCmd = BitConverter.GetBytes(
                    ConstManager.MAKELONG(
                        ConstManager.MAKEWORD((char)PrinterModel, ConstManager.ESC),
                        ConstManager.MAKEWORD((char)0x74, (char)CodePage2Esct((uint)printerStateInfo.CharacterSet))
                    )
                );
            // The last four bytes of the run combine PrinterModel with the character-table
            // command. CodePage2Esct supplies the table byte, and it yields 0xff for a character
            // set it does not know.
            Array.Copy(byteCmd, 0, byteCmdList, count + 20, 4);
            // One advance covers all six four-byte copies above, so the offsets and this 24 must
            // change together.
            count += 24;


            // Both palette commands are seven bytes and differ only in the last byte. Custom1
            // selects one value, and every other cartridge colour selects the other.
            if (printerStateInfo.RecCurrentCartridge == PrinterColors.Custom1)
            {
                byteCmd = new byte[] { 0x1d, 0x28, 0x4e, 0x02, 0x00, 0x30, 0x32 };         /* 使用するパレットの設定  GS ( N pL pH m n */
                Array.Copy(byteCmd, 0, byteCmdList, count, 7);      /* 使用するパレットの設定  GS ( N pL pH m n   */
                count += 7;
            }
            else
            {
                byteCmd = new byte[] { 0x1d, 0x28, 0x4e, 0x02, 0x00, 0x30, 0x31 };         /* 使用するパレットの設定  GS ( N pL pH m n */
                Array.Copy(byteCmd, 0, byteCmdList, count, 7);      /* 使用するパレットの設定  GS ( N pL pH m n   */
                count += 7;
            }
            
            // Only the first count bytes of the scratch buffer are passed, together with the
            // caller's ref buffer and size, to ConstManager.AppendChunk.
            ConstManager.AppendChunk(ref prnCmdString, ref prnCmdSize, byteCmdList, count);
            return Err;
        }

        /// <summary>
        /// プリンタステーション設定確認処理
        /// </summary>
        /// <param name="Station">プリンタステーション</param>
        /// <returns>成功=ErrorCode.Success 失敗=ErrorCode</returns>
        protected virtual ErrorInfo CheckStation(PrinterStation Station)
        {
            // The only accepted station is Receipt. Any other PrinterStation value gets Illegal in
            // the returned ErrorInfo rather than an exception.
            ErrorInfo Err = new ErrorInfo();
            if (Station == PrinterStation.Receipt)
            {
                return Err;
            }
            // The error is reported through the return value, so callers must inspect errorCode
            // themselves.
            Err.errorCode = ErrorCode.Illegal;
            return Err;
        }

        /// <summary>
        /// キュークリア処理
        /// </summary>
        /// <param name="queue">キューインスタンス</param>
        protected void ClearQueue(Queue queue)
        {
            // A null queue makes this call throw NullReferenceException. Calling it on an already
            // empty queue has no effect.
            queue.Clear();
        }

        /// <summary>
        /// CodePage to EPSON CMD
        /// </summary>
        /// <param name="codePage">codePage</param>
        /// <returns>ESC/POSコード</returns>
        protected virtual byte CodePage2Esct(uint codePage)
        {
            // CodePages maps a code page number to the byte used as the character-table parameter
            // in BeginOutputString.
            if (CodePages.ContainsKey((uint)codePage))
            {
                return CodePages[(uint)codePage];
            }
            // Any code page missing from CodePages falls back to 0xff. No exception is raised, so
            // the unmatched value reaches the printer command unchanged.
            return 0xff;
        }

        /// <summary>
        /// Rescales number from one 1-based map mode to another using MapModeTable entries,
        /// rounding halves up. For example, with a target entry of 3 and a source entry of 2,
        /// number 5 becomes 5*6=30, then 30/2=15. The odd bit of 15 is 1, 15&gt;&gt;1=7, and 7+1=8,
        /// so 7.5 rounds to 8.
        /// </summary>
        protected int ConvertMode(int mappingModeFrom, int mappingModeTo, int number)
        {
            uint mapNumber = (uint)number;
            // A mode value of 0 wraps to the largest uint here. That fails the bounds check below,
            // so it is rejected with Illegal rather than indexing out of range.
            uint mapFrom = (uint)mappingModeFrom - 1;
            uint mapTo = (uint)mappingModeTo - 1;
            uint oddEven;
            // When both modes are equal, number is returned unchanged and neither mode is checked
            // against MapModeTable.
            if (mappingModeFrom != mappingModeTo)
            {
                if ((mapTo < MapModeTable.Length)
                    && (mapFrom < MapModeTable.Length))
                {
                    // The target entry is doubled before the division so that one extra binary
                    // digit survives. That digit is used below to round the quotient.
                    mapNumber *= (MapModeTable[mapTo] << 1);
                    mapNumber /= MapModeTable[mapFrom];
                    // The lowest bit is the half-unit remainder. Adding it back after the shift
                    // rounds x.5 up to the next whole number.
                    oddEven = (uint)(mapNumber & 1);
                    mapNumber >>= 1;
                    mapNumber += oddEven;
                }
                else
                {
                    // Either mode lies outside MapModeTable. Illegal is thrown so that
                    // BeginOutputString aborts before any bytes are appended.
                    throw new PosControlException("", ErrorCode.Illegal);
                }

            }
            // The uint result is cast back to int for callers, which store it in a single command
            // byte.
            return (int)mapNumber;
        }

        #endregion

    }
}
