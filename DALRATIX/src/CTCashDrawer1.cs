/*
 * Implements a POS for .NET cash drawer service object for a drawer that is driven through a
 * thermal printer. The constructor sets defaults, ReadConfigurationProperties turns the CapStatus
 * setting into the Status field, and Open copies that field into Properties.CapStatus after
 * base.Open succeeds. Open also turns off send-buffer clearing for two physical device IDs.
 * GetCashDrawerCommands appends the drawer-open byte sequence to a buffer the caller supplies.
 * Every method logs its errors, rethrows a PosControlException as it is, and replaces any other
 * exception with an Illegal PosControlException.
 */
using System;
using System.Diagnostics;
using Microsoft.PointOfService;

namespace DALRATIX
{
    /// <summary>
    /// サーマルプリンタ内蔵ドロアサービスオブジェクト
    /// </summary>
    [ServiceObject(DeviceType.CashDrawer, "CTCashDrawer1", "Contoso Service Object for Cash Drawer ver ", 1, 12)]
    public class CTCashDrawer1 : ThermalCashDrawerFamily
    {
        /// <summary>
        /// This is the drawer built into the thermal printer. It has no connection of its own and
        /// opens through the printer.
        /// </summary>
        private const String ClassName = "CTCashDrawer1";

        //------------------------------------------------------------------------------------
        //  Variable Define
        //------------------------------------------------------------------------------------
        #region Variable Define
        Boolean Status;
        #endregion

        //------------------------------------------------------------------------------------
        //  Constructor
        //------------------------------------------------------------------------------------
        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CTCashDrawer1()
        {
            // Status starts false here, so CapStatus stays off unless the configuration supplies
            // exactly "001".
            try
            {
                // 初期化 
                Status = false;
                // EquipType 2 marks the drawer as attached through a serial printer.
                EquipType = 0x02;       // 2:Serial Printer
                // The send buffer is cleared on error by default. Open turns this off for the two
                // printer models listed there.
                SendBufferClearAtError = true;
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, ClassName, exc.Message);

                throw exc;
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, ClassName, exc.Message);

                // Any non-POS exception becomes Illegal with an empty message, so its original
                // text survives only in the log written just above.
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        #endregion

        //------------------------------------------------------------------------------------
        //  Destructor
        //------------------------------------------------------------------------------------
        #region Destructor
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CTCashDrawer1()
        {
            try
            {
                // Passing false marks the call as coming from the finalizer. The override only
                // forwards to base.Dispose.
                Dispose(false);
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                // Both catch blocks log and swallow the exception, because an exception that
                // escapes a finalizer ends the process.
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "~CTCashDrawer1", exc.Message);
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "~CTCashDrawer1", exc.Message);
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

                // base.Open runs first. If it throws, neither CapStatus nor SendBufferClearAtError
                // is changed, and the error is logged and rethrown.
                base.Open();

                // PhysicalDeviceDescriptionに設定する値
                base.Properties.CapStatus = Status;

                // オープン時の最終処理の実施
                if (String.Compare(PhysicalDeviceID, "CITIZENCT-S2000", true) == 0 ||              // CT-S300/600用と同じ                                     
                    String.Compare(PhysicalDeviceID, "CITIZENCT-S310", true) == 0)                 // CTS310が接続されている場合
                {
                    // The comparisons ignore case, so any casing of either ID matches. For every
                    // other ID the value set in the constructor stays as it is.
                    SendBufferClearAtError = false;
                }

                // Open writes this event-level line only when base.Open and the model check have
                // both completed.
                eventLog.Logput(PriraVex.TraceLogLevel.Eve, "DALRATIX.dll", ClassName, "Open", "DeviceName:" + Properties.DeviceName);

            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "Open", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "Open", "\r\n" + exc.StackTrace);

                // The trace shows the error code's name with its number. For example, an Illegal
                // error is written as "Illegal(106),Extended:0" when the extended code is zero.
                eventLog.Logput(PriraVex.TraceLogLevel.Trc, "DALRATIX.dll", ClassName, "Open",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), exc.ErrorCode) + "(" + ((int)exc.ErrorCode) + "),Extended:" + exc.ErrorCodeExtended.ToString());

                throw exc;
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "Open", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "Open", "\r\n" + exc.StackTrace);

                // This fixed text matches the Illegal exception thrown on the next line, because a
                // non-POS exception carries no POS error code.
                eventLog.Logput(PriraVex.TraceLogLevel.Trc, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Illegal(106),Extended:0");

                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Open reaches this success trace only when no exception was raised, since both catch
            // blocks end by throwing.
            eventLog.Logput(PriraVex.TraceLogLevel.Trc, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Success(0),Extended:0");
        }

        /// <summary>
        /// キャッシュドロアコマンド生成
        /// </summary>
        /// <param name="appCmd">OpenCashDrawer:1　</param>
        /// <param name="reserved">予約</param>
        /// <param name="cdCmd">生成コマンド</param>
        /// <param name="cdCmdSize">生成コマンドサイズ</param>
        /// <returns></returns>
        protected override ErrorInfo GetCashDrawerCommands(Int32 appCmd, Int32 reserved, ref byte[] cdCmd, ref UInt32 cdCmdSize)
        {
            // GetCashDrawerCommands reports failure through the returned ErrorInfo and does not
            // throw. The result stays Success unless the command is not recognized.
            ErrorInfo retInfo = new ErrorInfo();

            retInfo.errorCode = ErrorCode.Success;

            switch (appCmd)
            {
                // For an OnTimeCD of 300, the cast keeps 300 − 256 = 44, so in the default
                // unchecked context the bytes sent are 10 14 01 00 2C. The byte at offset 3 is
                // always 0. The five-byte header is appended after whatever cdCmd already holds.
                case 0x01: //OpenCashDrawer
                    // DLE DC4 with function 1 sends the drawer-open pulse. The bytes at offsets 3
                    // and 4 are its parameters.
                    byte[] header = new byte[]
                        {
                            0x10,       // DLE
                            0x14,       // DC4

                            0x01,       // 機能番号

                            0x00,       // 1

                            0x00        // 2
                        };

                    // OnTimeCD is cast to a byte, so only its low 8 bits reach the printer.
                    header[4] = (byte)OnTimeCD;

                    // コマンドを追加
                    ConstManager.AppendChunk(ref cdCmd, ref cdCmdSize, header, (uint)header.Length);

                    break;

                // Only OpenCashDrawer (1) is supported; any other command yields Illegal and
                // appends nothing.
                default:
                    // その他
                    retInfo.errorCode = ErrorCode.Illegal;
                    // In this branch cdCmd and cdCmdSize are left exactly as the caller passed
                    // them.
                    break;
            }

            return retInfo;
        }
        #endregion

        //------------------------------------------------------------------------------------
        //  Device Dependence properties
        //------------------------------------------------------------------------------------
        #region Device Dependence properties

        #endregion

        //------------------------------------------------------------------------------------
        //  Device Dependence Methods
        //------------------------------------------------------------------------------------
        #region Device Dependence Methods
        //------------------------------------------------------------------------------------
        //  Device Initialize Methods
        //------------------------------------------------------------------------------------
        #region Device Initialize Methods
        /// <summary>
        /// 共通デバイスプロパティの読み込み
        /// </summary>
        protected override void ReadConfigurationProperties()
        {
            try
            {
                // The string starts empty, so the IsNullOrEmpty check below fails when
                // GetConfigurationProperty returns null or an empty value.
                String ConfigurationStr = String.Empty;

                // common process
                base.ReadConfigurationProperties();

                // CapStatus 取得
                ConfigurationStr = GetConfigurationProperty("CapStatus");
                // Open copies whatever Status holds when it runs. A value read here reaches
                // Properties.CapStatus only if this method runs before that copy.
                if (!String.IsNullOrEmpty(ConfigurationStr))
                {
                    // Only "001" turns status reporting on. Other non-empty values turn it off,
                    // and an empty or missing value keeps the current setting.
                    if (ConfigurationStr.CompareTo("001") == 0)
                    {
                        // CompareTo is case- and culture-sensitive, and only the exact text "001"
                        // gives true. For example, "1" or "01" gives false.
                        Status = true;
                    }
                    else
                    {
                        // This branch is reached for any non-empty value other than "001", such as
                        // "000" or "yes".
                        Status = false;
                    }
                }
            }
            catch (Microsoft.PointOfService.PosControlException exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + exc.StackTrace);

                // Errors from base.ReadConfigurationProperties or GetConfigurationProperty also
                // reach this handler and are rethrown. In that case Status keeps its previous
                // value.
                throw exc;
            }
            catch (Exception exc)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Err, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", exc.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.Log, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + exc.StackTrace);

                // This uses the same wrapping as the constructor and Open, so callers only ever
                // receive a PosControlException.
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        #endregion

        //------------------------------------------------------------------------------------
        //  Device Finalize Methods
        //------------------------------------------------------------------------------------
        #region デバイス終了処理
        /// <summary>
        /// デバイスファイナライズ処理
        /// </summary>
        /// <param name="disposing">判断に使用するパラメータ</param>
        protected override void Dispose(Boolean disposing)
        {
            // The class holds no resources of its own, so disposal is handled entirely by the base
            // class, for both the finalizer path and the explicit path.
            base.Dispose(disposing);
        }
        #endregion

        #endregion
    }
}
