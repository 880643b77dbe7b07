/*
 * Runs the print operations and device enabling for a thermal POS printer service object: paper
 * cut, external health check, enable and disable, barcode, file bitmap and in-memory bitmap. Each
 * print method first asks PrinterStatus about the station and returns the fault in a PrintResults
 * without printing. Otherwise it builds a byte command with a Get...Command helper and sends it
 * through DoPrinting. Extended codes 201 to 216 stay and are marked Recoverable; any other failure
 * is marked Fatal with its extended code cleared. DoDeviceEnabled clears QRCodeWidthList, which
 * PrintBarCodeImpl reads under QRCodeWidthListLock.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using Microsoft.PointOfService.BaseServiceObjects;

using Microsoft.PointOfService;
using System.Collections.Generic;
using TraceLogLevel = PriraVex.TraceLogLevel;

namespace DALRATIX
{
    /// <summary>
    /// Thermal_P_Family 機種 ジャーナル・スリップタイプの POS サービスオブジェクト。
    /// </summary>
    public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
    {
        #region private・protected
        #region CutPaper

        /// <summary>
        /// <para>このメソッドは、制御に渡って <c>CutPaperImpl</c> を呼び出す。
        /// このメソッドのパラメータは標準クラスの検証で実施される。</para>
        /// <para>プリンタ紙をカットする。</para>
        /// </summary>
        /// <param name="percentage">0 から 100 のカット位置を指定する引数。</param>
        /// <returns>印刷結果を含む PrintResults を返す。</returns>
        protected override PrintResults CutPaperImpl(int percentage)
        {
            // The checks run in a fixed order: printer status, then VerifyState, then the 0..100
            // range of percentage. With a faulted printer, a bad percentage such as 150 is never
            // examined and the fault comes back in the result. With a healthy printer, 150 throws
            // Illegal, which the first catch logs and rethrows.
            PrintResults pr = new PrintResults();
            // GetCutPaperCommand fills this six-byte buffer by reference together with cmdSize,
            // and both are then passed to DoPrinting.
            byte[] cmd = new byte[6] { 0, 0, 0, 0, 0, 0 };
            uint cmdSize = 0x00;
            ErrorInfo ei = new ErrorInfo();

            try
            {
                // Cutting always checks and prints on the receipt station, unlike the other print
                // methods here, which use the station they are given.
                ei = PrinterStatus(PrinterStation.Receipt);
                if (ei.errorCode != ErrorCode.Success)
                {
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;

                    // For example, an extended code of 205 keeps its value and yields Recoverable
                    // with the text pointing to ErrorCodeExtended. An extended code of 300 or 0 is
                    // cleared to 0 and the result becomes Fatal, while ErrorCode keeps the status
                    // value.
                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }

                    // Returning here skips VerifyState, the range check, the cut and the final log
                    // line at the end of the method.
                    return pr;
                }

                // VerifyState runs only once the status check has passed; a PosControlException it
                // throws is handled by the first catch.
                VerifyState(true, true);
                if ((percentage > 100) || (percentage < 0))
                {

                    //カット位置の範囲を越えていたら
                    throw new PosControlException("", ErrorCode.Illegal);
                }


                ///////////////////////////////////////////////
                //プリンタに送るカット位置コマンド実体を取得する。
                GetCutPaperCommand(percentage, ref cmd, ref cmdSize);

                //////////////////////////////////////////////
                //印刷する。
                ei = DoPrinting(PrinterStation.Receipt, cmd, cmdSize, true, true);

                // A failed cut copies only the two codes; unlike the status path above,
                // ErrorString and ErrorLevel are left as created.
                if (ei.errorCode != ErrorCode.Success)
                {
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;
                    // Only asynchronous mode raises CancelOnError; a synchronous caller learns of
                    // the failure only through the returned codes.
                    if (this.Properties.AsyncMode)
                    {
                        CancelOnError = true;
                    }
                }
            }
            catch (PosControlException e)
            {
                // A PosControlException from VerifyState, the range check or the helpers is logged
                // at three levels and passed on with its own codes.
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "CutPaperImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "CutPaperImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "CutPaperImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
                throw e;
            }
            catch (Exception e)
            {
                // Any other exception reaches the caller as Illegal with no extended code, losing
                // its own type and message, which match the fixed text in this log line.
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "CutPaperImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "CutPaperImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "CutPaperImpl", "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // Reached after a completed cut or a failed DoPrinting; the final codes in pr are
            // logged at ERROR level in both cases.
            eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "CutPaperImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), pr.ErrorCode) + "(" + (int)pr.ErrorCode + "),Extended:" + pr.ErrorCodeExtended.ToString());
            return pr;
        }

        #endregion

        #region DoCheckHealthExternal
        /// <summary>
        /// 外部チェックを実装する
        /// </summary>
        /// <returns>チェック結果の文字列</returns>
        protected override string DoCheckHealthExternal()
        {
            // Health is judged only by whether DoPrinting of the status request returns Success;
            // the reply is not read here.
            ErrorInfo ret = new ErrorInfo();                            //値返却用
            string retErrMsg = string.Empty;                        //エラーメッセージ返却用
            byte[] getStatus = new byte[7] { 0x1D, 0x28, 0x41, 0x02, 0x00, 0x00, 0x02 };    //プリンタのステータスを得るコマンド
            uint getStatusSize = (uint)getStatus.Length;                                    //プリンタのステータスを得るコマンドの長さ
            // Unlike the print methods, this call passes false as the last argument.
            ret = DoPrinting(PrinterStation.Receipt, getStatus, getStatusSize, true, false);

            if (ret.errorCode == ErrorCode.Success)
            {
                //Okだった場合
                retErrMsg = "External HCheck: Successful";
            }
            else
            {
                retErrMsg = "External HCheck: Not Responding";
            }

            // The calling thread is blocked for 12 seconds after the check on both the success and
            // failure paths, so this method takes at least that long to return.
            System.Threading.Thread.Sleep(12000);

            return retErrMsg;
        }
        #endregion

        #region DoDeviceEnabled
        /// <summary>
        /// Deviceの状態を設定する。
        /// </summary>
        /// <param name="enabled">true：<see cref="DeviceEnabled"/>プロパティをtrue「使用可能」<br></br>
        /// false：<see cref="DeviceEnabled"/>プロパティをfalse「使用不可」</param>
        /// <returns>エラーが発生した場合に<see cref="ErrorInfo"/>を返す。</returns>
        protected override ErrorInfo DoDeviceEnabled(bool enabled)
        {
            //標準POSPrinterの処理
            ErrorInfo ei = new ErrorInfo();
            // getStatus is chosen below from PaperSensor; setupStatus is replaced by the
            // BitConverter result before use, so its initial two bytes are never read.
            byte[] getStatus = null;
            byte[] setupStatus = new byte[2];
            uint getStatusSize = 0x00;
            try
            {

                // The base class changes the enabled state first. Every later failure while
                // enabling must undo it, which is why the error branches call
                // base.DoDeviceEnabled(false) before returning. On disable, the base has already
                // disabled the device when the cleanup below runs.
                ei = base.DoDeviceEnabled(enabled);
                if (ei.errorCode != ErrorCode.Success)
                { return ei; }

                //ポートの種類を調べる
                CheckCommon.PortType portType = checkCommon.PortCheck(PortName);

                //個別の処理
                if (enabled)
                {
                    //使用可能にする場合
                    if (portType != CheckCommon.PortType.NET)
                    {
                        //LAN以外のインターフェイスの場合、存在チェック
                        ei = checkCommon.CheckIsDeviceConnected(portMonitor, PortRef, SkipVendorCheck, WTotalTimeoutConstant);
                        // Undoing the base enable leaves DeviceEnabled false when the device is
                        // not found, and the error from CheckIsDeviceConnected is returned rather
                        // than thrown.
                        if (ei.errorCode != ErrorCode.Success)
                        {
                            //エラーだった場合は使用可能されないままでエラーとして返す。
                            base.DoDeviceEnabled(false);
                            return ei;
                        }
                    }

                    //紙切れセンサーの使用を決める変数確認
                    if (this.PaperSensor == 0x00)
                    {
                        //伝票なし

                        //有効な処理だけを抽出しコマンドに格納
                        //Enable : ペーパーセンサ停止、ペーパーエンドセンサ停止、自動ステータス反映を送信
                        getStatus = new byte[11] { 0x1B, 0x63, 0x33, 0x00,      //紙切れセンサ停止
                                                        0x1B, 0x63, 0x34, 0x00,      //ペーパエンドセンサ停止
                                                        0x1D, 0x61, 0x0F };    //自動ステータス反映
                    }
                    else
                    {
                        //伝票あり

                        //有効な処理だけを抽出しコマンドに格納
                        //Enable : ペーパーセンサ停止、ペーパーエンドセンサ開始、自動ステータス反映を送信
                        getStatus = new byte[11] { 0x1B, 0x63, 0x33, 0x00,      //紙切れセンサ停止
                                                        0x1B, 0x63, 0x34, 0x03,      //ペーパエンドセンサ開始
                                                        0x1D, 0x61, 0x0F };//自動ステータス反映
                    }
                    getStatusSize = (uint)getStatus.Length;         //取得するステータスの長さ

                    // These setup bytes go straight to the port through PMWritePort, not through
                    // DoPrinting, so no print-result mapping applies. A write error disables the
                    // device again and is returned.
                    ei = portMonitor.PMWritePort(PortRef, getStatus, getStatusSize);
                    if (ei.errorCode != ErrorCode.Success)
                    {
                        //エラーだった場合は使用可能されないままでエラーとして返す。
                        base.DoDeviceEnabled(false);
                        return ei;
                    }

                    // Only non-network ports build a new status object and hook its events, so
                    // each enable on such a port makes a fresh ThermalStatusObjectASBCommand.
                    if (portType != CheckCommon.PortType.NET)
                    {
                        //文字倍率を初期化
                        this.CurrentHorizontalScaling = (byte)0x00;
                        this.CurrentVerticalScaling = (byte)0x00;

                        try
                        {
                            // A failing constructor is wrapped as ErrorCode.Failure. The outer
                            // PosControlException catch then logs it, reverts the enable and
                            // rethrows it.
                            myStatus = new ThermalStatusObjectASBCommand();
                        }
                        catch (Exception ee)
                        {
                            throw new PosControlException(ee.Message, ErrorCode.Failure);
                        }
                        // The handlers are attached before the object is registered with
                        // PMSetStatusObject. The statistics handler added here is the one removed
                        // again when a non-network port is disabled.
                        myStatus.PowerStateEvent += new StatusObject.SetDeviceStatusPowerStateEventHandler(SetDeviceStatusPowerState);
                        myStatus.PrinterStatusEvent += new StatusObject.SetDeviceStatusPrinterStatusEventHandler(SetDeviceStatusPrinterStatus);
                        myStatus.AutoCutterErrorEvent += new StatusObject.SetAutoCutterErrorEventHandler(SetAutoCutterError);
                        portMonitor.SetStatisticsInfoEvent += new PortMonitor.SetStatisticsInfoEventHandler(SetStatisticsInfo);

                        // StatusCmd is a 3-byte command. Its leading bytes come from the
                        // BitConverter form of ConstManager.MAKEWORD with the two given
                        // characters, and its third byte is set to 1; StatusCmdSize must match
                        // that length of 3.
                        myStatus.StatusCmd = new byte[3];
                        setupStatus = BitConverter.GetBytes(ConstManager.MAKEWORD('\x10', '\x04'));
                        setupStatus.CopyTo(myStatus.StatusCmd, 0x00);
                        myStatus.StatusCmd[2] = 0x01;
                        myStatus.StatusCmdSize = (uint)3;
                        // StatusBackInterval is passed as the interval argument. WaitOne gives the
                        // status thread up to 1500 ms to signal ready, and its result is not
                        // checked, so enabling continues after a timeout as well.
                        portMonitor.PMSetStatusObject(this.PortRef, myStatus, (int)StatusBackInterval);
                        portMonitor.StatusThreadReady.WaitOne(1500);
                    }
                    else
                    {
                        //ネットワーク用特別処理
                        myStatus.ResetAllStatus();
                        // For a network port, the existing myStatus is reset in place and
                        // SituateStatusThreadNet is set on the port monitor, instead of a new
                        // status object being registered.
                        portMonitor.SituateStatusThreadNet = true;

                    }
                    //QRコードの情報をクリア
                    QRCodeWidthList.Clear();    //バッファをクリア
                }
                else
                {
                    //使用不可にする場合
                    if (portType != CheckCommon.PortType.NET)
                    {
                        // A new delegate for the same method and target compares equal to the one
                        // added on enable, so this removes that subscription.
                        portMonitor.SetStatisticsInfoEvent -= new PortMonitor.SetStatisticsInfoEventHandler(SetStatisticsInfo);
                        if (myStatus != null)
                        {
                            myStatus = null;
                        }
                    }
                    // These resets run for every port type, so after a disable the power state
                    // reads Unknown and the cover, empty and near-end flags read false.
                    portMonitor.SetStatisticsFinished = false;
                    InnerPowerState = PowerState.Unknown;   //プリンタの電源も不明にする
                    this.Properties.CoverOpen = false;
                    this.Properties.RecEmpty = false;
                    this.Properties.RecNearEnd = false;

                }

            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "DoDeviceEnabled", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "DoDeviceEnabled", "\r\n" + e.StackTrace);
                // If the failure happened after the base already switched to the requested state,
                // the method calls itself with the opposite value to roll back. For example, an
                // exception while enabling, after base.DoDeviceEnabled(true), runs the disable
                // branch; the original exception is then rethrown.
                if (base.DeviceEnabled == enabled)
                {
                    this.DoDeviceEnabled(!enabled);
                }
                throw (e);
            }
            catch (Exception e)
            {
                // Non-POS exceptions get the same rollback but reach the caller as Illegal.
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "DoDeviceEnabled", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "DoDeviceEnabled", "\r\n" + e.StackTrace);
                if (base.DeviceEnabled == enabled)
                {
                    this.DoDeviceEnabled(!enabled);
                }
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Reaching this line means the whole enable or disable sequence ran; errors from the
            // base call, the connection check or the setup write returned earlier.
            return ei;
        }
        #endregion
        #region PrintBarCode

        /// <summary>
        /// <para>このメソッドは、制御に渡って <c>PrintBarCodeImpl</c> を呼び出す。
        /// このメソッドのパラメータは標準クラスの検証で実施される。</para>
        /// <para>引数含まれる情報に基づいて、バーコードを印刷する。</para>
        /// </summary>
        /// <param name="station">バーコードを印刷する印刷ステーション。</param>
        /// <param name="data">印刷するバーコードデータ</param>
        /// <param name="symbology">バーコードの表記法。</param>
        /// <param name="height">バーコードの高さ。</param>
        /// <param name="width">バーコードの幅</param>
        /// <param name="alignment">バーコードの位置揃え。</param>
        /// <param name="textPosition">バーコードの下に印刷する注のための場所。</param>
        /// <param name="state">状態情報</param>
        /// <returns>印刷結果を含む <c>PrintResults</c> を返す。</returns>
        protected override PrintResults PrintBarCodeImpl(PrinterStation station, string data,
            BarCodeSymbology symbology, int height, int width,
            int alignment, BarCodeTextPosition textPosition, PrinterState state)
        {
            // Symbology value 505 is handled as QR code: only for it is QRCodeWidthList read
            // before the command is built and trimmed afterwards.
            const int qrCodeSymbology = 505;    //QRコードの表記法
            PrintResults pr = new PrintResults();
            ErrorInfo ei = new ErrorInfo();
            byte[] createCommand = null;
            uint createCommandSize = 0;
            // For non-QR symbologies these three values stay 0 and are still passed by reference
            // to GetPrintBarCodeCommand.
            uint imageWidthVerify = 0x00;
            uint imageHeightVerify = 0x00;
            byte QRErrorCorrection = 0x00;  //QRコードの誤り訂正レベル用

            //排他の確保
            POSPrinterCommon.QRCodeWidthListLock.WaitOne(-1, false);

            // The lock taken just above with an unlimited wait is released in the finally below.
            // The finally also runs on the early status return and on every exception, so each
            // acquire is paired with ReleaseMutex.
            try
            {
                // The status check uses the requested station.
                ei = PrinterStatus(station);
                if (ei.errorCode != ErrorCode.Success)
                {
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;

                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }

                    return pr;
                }

                // PrinterStateInfo wraps the caller's state and is handed to the command builder.
                PrinterStateInfo si = new PrinterStateInfo(state);

                // Each QRCodeWidthList entry is a comma-separated string of width, height and
                // error correction; for example, "200,180,1" gives imageWidthVerify 200,
                // imageHeightVerify 180 and QRErrorCorrection 1. If the list is empty the indexer
                // throws, and a malformed entry makes Parse throw; the general catch turns either
                // into Illegal.
                if ((int)symbology == qrCodeSymbology)
                {
                    //QRコード印字前に情報を取得
                    imageWidthVerify = UInt32.Parse(QRCodeWidthList[0].Split(',')[0]);       //横幅
                    imageHeightVerify = UInt32.Parse(QRCodeWidthList[0].Split(',')[1]);      //縦幅
                    QRErrorCorrection = Byte.Parse(QRCodeWidthList[0].Split(',')[2]);        //誤り訂正
                }

                // The three QR values go in by reference and may be changed by the builder.
                // Printing happens only when it returns Success with a non-empty command. A
                // Success with no command sends nothing and leaves pr as created.
                ei = GetPrintBarCodeCommand(station, data, symbology, height, width, alignment, textPosition, ref createCommand, ref createCommandSize, ref imageWidthVerify, ref imageHeightVerify, ref QRErrorCorrection, false, si, false);
                if (ei.errorCode == ErrorCode.Success
                    && createCommand != null
                    && createCommandSize != 0
                    )
                {

                    //////////////////////////////////////////////
                    //印刷する。
                    ei = DoPrinting(station, createCommand, createCommandSize, true, true);
                }


                // Build errors and print errors share this mapping. The raw codes are logged at
                // WARNING before the extended code may be cleared.
                if (ei.errorCode != ErrorCode.Success)
                {
                    eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ei.errorCode) + ", ErrorCodeExtended:" + ei.errorExtendedCode);
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;

                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }

                    // As in the other print methods, CancelOnError is raised only in asynchronous
                    // mode.
                    if (this.Properties.AsyncMode)
                    {
                        CancelOnError = true;
                    }
                }

            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
                throw e;
            }
            catch (Exception e)
            {
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }
            finally
            {
                // The head QR entry is consumed when the print succeeded or the control is Idle. A
                // failure in any other state leaves it in place, so the next QR call reads the
                // same sizes. On an exception, pr holds whatever values it had when the throw
                // happened.
                if ((int)symbology == qrCodeSymbology)
                {
                    //印字成功時またはアイドル状態の場合は先頭の情報を削除
                    if (pr.ErrorCode == ErrorCode.Success || this.Properties.State == ControlState.Idle)
                    {
                        QRCodeWidthList.RemoveAt(0);
                    }
                }

                //排他の解放
                POSPrinterCommon.QRCodeWidthListLock.ReleaseMutex();
            }

            // Logs the final codes at ERROR level; the early status return above does not reach
            // this line.
            eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintBarCodeImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), pr.ErrorCode) + "(" + (int)pr.ErrorCode + "),Extended:" + pr.ErrorCodeExtended.ToString());
            return pr;
        }
        #endregion
        #region PrintBitmap

        /// <summary>
        /// <para>このメソッドは、制御に渡って <c>PrintBitmapImpl</c> を呼び出す。</para>
        /// <para>指定したファイルを読込み、ビットマップを印刷する。</para>
        /// </summary>
        /// <param name="station">ビットマップを印刷する印刷ステーション。</param>
        /// <param name="fileName">印刷するビットマップのファイル名。</param>
        /// <param name="width">印刷するビットマップの幅。</param>
        /// <param name="alignment">ビットマップの位置揃え。</param>
        /// <param name="state">状態情報。</param>
        /// <returns>印刷結果を含む <c>PrintResults</c> を返す。</returns>
        protected override PrintResults PrintBitmapImpl(PrinterStation station, string fileName,
            int width, int alignment, PrinterState state)
        {
            // The file is loaded first, then turned into a command, then sent. No lock is taken
            // because this path does not touch QRCodeWidthList.
            PrintResults pr = new PrintResults();
            ErrorInfo ei = new ErrorInfo();
            byte[] createCommand = null;
            uint createCommandSize = 0x00;
            Bitmap imageData = null;
            PrinterStateInfo si;

            try
            {
                ei = PrinterStatus(station);
                if (ei.errorCode != ErrorCode.Success)
                {
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;

                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }

                    return pr;
                }
                // CreateBitmap only loads the file into imageData. If it fails or yields null, no
                // command is built and its error passes to the mapping below.
                ei = CreateBitmap(fileName, ref imageData);  //ファイル読込のみ、印字実体は印字処理にて印字コマンド作成
                if (ei.errorCode == ErrorCode.Success && imageData != null)
                {
                    si = new PrinterStateInfo(state);
                    // Only the two exact values Rotate180|Bitmap and Rotate180|Bitmap|Barcode take
                    // the rotated path; any other combination, such as Rotate180|Barcode, uses the
                    // normal builder. The rotated builder gets the file name, a null bitmap and
                    // false as its last argument. Its return value is not kept, so ei still holds
                    // the CreateBitmap result.
                    if ((int)si.RecRotationMode == (int)(PrintRotation.Rotate180 | PrintRotation.Bitmap) || (int)si.RecRotationMode == (int)(PrintRotation.Rotate180 | PrintRotation.Bitmap | PrintRotation.Barcode))
                    {
                        //180度回転印字
                        GetPrintBitmapCommandRotate180(station, fileName, null, width, alignment, ref createCommand, ref createCommandSize, si, false);
                    }
                    else
                    {
                        ei = GetPrintBitmapCommand(station, imageData, width, alignment, ref createCommand, ref createCommandSize, si);   //通常処理:bitmapから印字実体作成
                    }
                }
                // Printing needs a Success result and a non-empty command; a Success with no
                // command sends nothing and leaves pr unchanged.
                if (ei.errorCode == ErrorCode.Success && createCommand != null && createCommandSize != 0)
                {
                    ei = DoPrinting(station, createCommand, createCommandSize, true, true);      //印字データ構築から印刷までの流れが同様のため、DoPrintingで実施
                }

                //エラー処理
                if (ei.errorCode != ErrorCode.Success)
                {
                    // Load, build and print errors all reach this mapping, with the raw codes
                    // logged first.
                    eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "PrintBitmapImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ei.errorCode) + ", ErrorCodeExtended:" + ei.errorExtendedCode);
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;

                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }
                    // Only asynchronous mode raises CancelOnError here as well.
                    if (this.Properties.AsyncMode)
                    {
                        CancelOnError = true;
                    }
                }
            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintBitmapImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "PrintBitmapImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintBitmapImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
                throw e;
            }
            catch (Exception e)
            {
                // The original exception, for example from loading the file, reaches the caller
                // only as Illegal.
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintBitmapImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "PrintBitmapImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintBitmapImpl", "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintBitmapImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), pr.ErrorCode) + "(" + (int)pr.ErrorCode + "),Extended:" + pr.ErrorCodeExtended.ToString());
            return pr;
        }
        #endregion
        #region PrintMemoryBitmap

        /// <summary>
        /// <para>このメソッドは、制御に渡って <c>PrintMemoryBitmapImpl</c> を呼び出す。</para>
        /// <para>メモリ上のビットマップを印刷する。</para>
        /// </summary>
        /// <param name="station">印刷に使用する印刷ステーション。</param>
        /// <param name="bitmap">印刷するビットマップ。</param>
        /// <param name="width">印刷するデータの幅。</param>
        /// <param name="alignment">データの位置揃え。</param>
        /// <param name="state">状態情報。</param>
        /// <returns>印刷結果を含む <c>PrintResults</c> を返す。</returns>
        protected override PrintResults PrintMemoryBitmapImpl(PrinterStation station, Bitmap bitmap,
            int width, int alignment, PrinterState state)
        {
            // Same flow as PrintBitmapImpl without the file step: the caller's bitmap goes
            // straight to the command builder.
            PrintResults pr = new PrintResults();
            ErrorInfo ei = new ErrorInfo();
            byte[] createCommand = null;
            uint createCommandSize = 0x00;
            PrinterStateInfo si;
            try
            {
                ei = PrinterStatus(station);
                if (ei.errorCode != ErrorCode.Success)
                {
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;

                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }

                    return pr;
                }
                si = new PrinterStateInfo(state);
                // Same exact rotation test as for file bitmaps. Here the rotated builder gets an
                // empty file name, the in-memory bitmap and true as its last argument. Its result
                // is not kept, so ei keeps the Success from the status check.
                if ((int)si.RecRotationMode == (int)(PrintRotation.Rotate180 | PrintRotation.Bitmap) || (int)si.RecRotationMode == (int)(PrintRotation.Rotate180 | PrintRotation.Bitmap | PrintRotation.Barcode))
                {
                    //180度回転印字
                    GetPrintBitmapCommandRotate180(station, "", bitmap, width, alignment, ref createCommand, ref createCommandSize, si, true);
                }
                else
                {
                    ei = GetPrintBitmapCommand(station, bitmap, width, alignment, ref createCommand, ref createCommandSize, si);
                }

                // A Success result with no command sends nothing and leaves pr as created.
                if (ei.errorCode == ErrorCode.Success && createCommand != null && createCommandSize != 0)
                {
                    ei = DoPrinting(station, createCommand, createCommandSize, true, true);      //印字データ構築から印刷までの流れが同様のため、DoPrintingで実施
                }

                //エラー処理
                if (ei.errorCode != ErrorCode.Success)
                {
                    // Build and print errors share the same 201..216 Recoverable versus Fatal
                    // mapping as the other methods.
                    eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ei.errorCode) + ", ErrorCodeExtended:" + ei.errorExtendedCode);
                    pr.ErrorCode = ei.errorCode;
                    pr.ErrorCodeExtended = ei.errorExtendedCode;
                    if (ei.errorExtendedCode >= 201 && ei.errorExtendedCode <= 216)
                    {
                        //OPOSエラーコード（拡張）
                        pr.ErrorString = "See ErrorCodeExtended";    //ErrorStringには説明文を格納
                        pr.ErrorLevel = PrinterErrorLevel.Recoverable;
                    }
                    else
                    {
                        pr.ErrorString = "";  //ErrorStringをクリア
                        pr.ErrorCodeExtended = 0x00;  //ErrorCodeExtendedをクリア
                        pr.ErrorLevel = PrinterErrorLevel.Fatal;    //致命的なエラーへ変更
                    }
                    if (this.Properties.AsyncMode)
                    {
                        CancelOnError = true;
                    }
                }
            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
                throw e;
            }
            catch (Exception e)
            {
                // Any non-POS exception, for example from the builder, is logged and replaced by
                // Illegal.
                eventLog.Logput(TraceLogLevel.TRACE, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", e.Message);
                eventLog.Logput(TraceLogLevel.DETAIL, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            }

            // Logs the final codes at ERROR level after a print attempt or a mapped failure.
            eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "PrintMemoryBitmapImpl", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), pr.ErrorCode) + "(" + (int)pr.ErrorCode + "),Extended:" + pr.ErrorCodeExtended.ToString());
            return pr;
        }
        #endregion

        #endregion
    }
}
