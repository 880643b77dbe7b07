///
/// POSPrinterCommon.PortAndImpl.cs
///

using PriraVex;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Text;

namespace DALRATIX {
    /// <summary>
    /// プリンタ共通クラス
    /// </summary>
    public abstract partial class POSPrinterCommon : PosPrinterBase {

        /// <summary>
        /// データ発射処理
        /// </summary>
        /// <param name="PrintData">非同期印刷データ</param>
        protected ErrorInfo PrintOnPrinter(AsyncPrintData PrintData)
        {
            // Sends a print job to the printer port and, when both the job and the CheckResponse
            // setting ask for it, appends a process-ID request and keeps reading the port until
            // the reply pattern shows up, a status bit reports an error, or PortWriteTimeout runs
            // out. Port access takes a named mutex keyed by the port handle, then a response-flag
            // handshake on portMonitor, then the PortMonitor.ReadWrite mutex. The same class reads
            // configuration into fields that the port setup and send paths use later, so
            // configuration must be read before the port is set up or used. It also turns bitmap
            // rows into column slices, copies printer status into the POS properties, and
            // implements the PosPrinterBase print entry points. Normal and immediate printing
            // build printer commands and pass them to DoPrinting, while rotate and page-mode
            // printing go through TransactionPrintImpl.
            ErrorInfo TmpErrorInfo = new ErrorInfo();
            // BuffPtr counts the valid bytes in PrintPtr; AppendChunk grows both together, so they
            // start as null and zero.
            uint BuffPtr = 0;
            byte[] PrintPtr = null;
            int i = 0;
            // Four ID bytes sent after fn and m in the process-ID request.
            byte[] refBuffPtr = { 108, 105, 110, 101 };
            // Six-character pattern searched for in the ASCII-decoded reply; a match is the only
            // thing that ends the read loop with Success.
            string sqrcdstr = "7\"line";
            Stopwatch enableTimer = new Stopwatch();
            string strmsg = null;
            uint msglen = 0;
            uint strLenPtr = 0;
            byte[] TmpbuffRef = null;
            // Port type, looked up only after a good write, to decide whether to pause before
            // reading.
            CheckCommon.PortType tpt = CheckCommon.PortType.ILLEGAL;
            PriraVex.NamedMutex mutex = null;

            // A null job, null data or a zero port handle returns Illegal before any lock is taken
            // or any byte is sent.
            if ((PrintData == null) || (PrintData.Data == null) ||
                (PortRef.PortHandleId == IntPtr.Zero))
            {
                // パラメータエラー
                TmpErrorInfo.errorCode = ErrorCode.Illegal;
                return (TmpErrorInfo);
            }

            // Job data goes first, so in the response branch the ID request travels behind it in
            // the same single write.
            ConstManager.AppendChunk(ref PrintPtr, ref BuffPtr, PrintData.Data, PrintData.BuffSize);

            // どっちも送って待つ
            if ((PrintData.ResponseCheck == true) && (CheckResponse == true))
            {
                // 処理ID応答要求 GS ( H pL pH fn m d1…d4
                ConstManager.AppendChunk(ref PrintPtr, ref BuffPtr, new byte[] { 29, 40, 72 }, 3);
                // pL=6 and pH=0 give a parameter length of 6: fn and m (48, 48) plus the four ID
                // bytes appended next.
                ConstManager.AppendChunk(ref PrintPtr, ref BuffPtr, new byte[] { 6, 0, 48, 48 }, 4);
                ConstManager.AppendChunk(ref PrintPtr, ref BuffPtr, refBuffPtr, 4);

                // The mutex name comes from the port handle value, so all callers using the same
                // handle are serialized here.
                mutex = new PriraVex.NamedMutex(false, "_" + PortRef.PortHandleId.ToString());
                // Lock order is this mutex first and PortMonitor.ReadWrite second, the same in
                // both branches, so the two paths cannot each hold one lock while waiting for the
                // other.
                mutex.WaitOne();
                try
                {
                    // 応答フラグ 
                    System.Threading.Monitor.Enter(portMonitor.GetResponseFlgLock);
                    // Raising GetResponseFlg under its lock signals portMonitor; the loop below
                    // waits until something else clears it before the port is touched.
                    portMonitor.GetResponseFlg = true;
                    System.Threading.Monitor.Exit(portMonitor.GetResponseFlgLock);

                    // 応答フラグがクリアされるまで待つ
                    while (true)
                    {
                        // The lock is held only to read the flag and is released before each 10 ms
                        // sleep, so whoever clears the flag is never kept waiting through the
                        // sleep.
                        System.Threading.Monitor.Enter(portMonitor.GetResponseFlgLock);
                        if (portMonitor.GetResponseFlg == false)
                        {
                            System.Threading.Monitor.Exit(portMonitor.GetResponseFlgLock);
                            break;
                        }
                        System.Threading.Monitor.Exit(portMonitor.GetResponseFlgLock);
                        System.Threading.Thread.Sleep(10);
                    }

                    // ReadWrite is reached through the PortMonitor type, so it is shared by every
                    // instance; it covers the write and all reads below and is released in the
                    // inner finally.
                    PortMonitor.ReadWrite.WaitOne();
                    try
                    {
                        // Only a successful write leads to reading the reply; any other result
                        // skips straight to the status-to-error mapping.
                        TmpErrorInfo = portMonitor.PMWritePort(PortRef, PrintPtr, BuffPtr);
                        if (TmpErrorInfo.errorCode == ErrorCode.Success)
                        {
                            tpt = checkCommon.PortCheck(PortName);
                            if (tpt == CheckCommon.PortType.LPT)
                            {
                                // LPT ports get a 50 ms pause before the first read; other port
                                // types read at once.
                                System.Threading.Thread.Sleep(50);
                            }

                            // The timer limits the read loop to PortWriteTimeout milliseconds (the
                            // WriteTimeout setting); because it is a do-while, at least one read
                            // happens even when the timeout is 0.
                            enableTimer.Start();
                            do
                            {
                                // A fresh 256-byte buffer for each pass; strLenPtr goes in as the
                                // capacity and comes back as the count read, and that count is the
                                // length appended.
                                TmpbuffRef = new byte[256];
                                strLenPtr = 256;
                                TmpErrorInfo = portMonitor.PMReadPort(PortRef, ref TmpbuffRef, ref strLenPtr);
                                if (TmpErrorInfo.errorCode == ErrorCode.Success)
                                {
                                    // Each read is added to portMonitor.StatusData, so an ID reply
                                    // split across two reads is still found in the combined data.
                                    ConstManager.AppendChunk(ref portMonitor.StatusData, ref portMonitor.StatusDataSize, TmpbuffRef, strLenPtr);
                                }

                                // Every pass starts from Timeout in both branches, and only the
                                // pattern match below changes it to Success, so a pass without a
                                // match keeps looping.
                                if (portMonitor.StatusDataSize == 0)
                                {
                                    TmpErrorInfo.errorCode = ErrorCode.Timeout;
                                }
                                else
                                {
                                    TmpErrorInfo.errorCode = ErrorCode.Timeout;
                                    // 応答データ内の処理IDを検索
                                    if (6 < portMonitor.StatusDataSize)
                                    {
                                        strmsg = Encoding.ASCII.GetString(portMonitor.StatusData);

                                        msglen = 0;
                                        // The 6 < size check keeps the unsigned subtraction from
                                        // wrapping; the 6-character window then slides over every
                                        // start, e.g. 10 bytes check starts 0 through 4.
                                        while (msglen <= portMonitor.StatusDataSize - 6)
                                        {
                                            if (strmsg.Substring((int)msglen, 6) == sqrcdstr)
                                            {
                                                TmpErrorInfo.errorCode = ErrorCode.Success;
                                                break;
                                            }
                                            msglen++;
                                        }
                                    }

                                    // ASBdata is tested below only after AnalyzeResponse has been
                                    // given the whole accumulated reply.
                                    if (0 < portMonitor.StatusDataSize)
                                    {
                                        portMonitor.AnalyzeResponse(portMonitor.StatusData, portMonitor.StatusDataSize, ref i);
                                    }
                                }

                                if (TmpErrorInfo.errorCode == ErrorCode.Success)
                                {
                                    break;
                                }

                                // カバーオープン・オフライン・用紙エンドの場合
                                if ((portMonitor.ASBdata & ConstManager.MAKELONG4('(', '\0', '\u000C', '\0')) != 0)
                                {
                                    break;
                                }
                            } while (enableTimer.ElapsedMilliseconds < PortWriteTimeout);
                        }

                        // Reached after a failed write, a timeout or an early stop; status bits
                        // replace the code in the order cover open (201), paper end (203),
                        // offline, and when none is set the existing code, such as Timeout, is
                        // kept.
                        if (TmpErrorInfo.errorCode != ErrorCode.Success)
                        {
                            // msglen is reused to hold the status word for the bit tests.
                            msglen = portMonitor.ASBdata;
                            // エラー取得
                            if ((msglen & ConstManager.MAKELONG4(' ', '\0', '\0', '\0')) != 0)
                            {
                                // カバーオープン
                                TmpErrorInfo.errorCode = ErrorCode.Extended;
                                TmpErrorInfo.errorExtendedCode = 201;
                            }
                            else if ((msglen & ConstManager.MAKELONG4('\0', '\0', '\u000C', '\0')) != 0)
                            {
                                // 用紙エンド
                                TmpErrorInfo.errorCode = ErrorCode.Extended;
                                TmpErrorInfo.errorExtendedCode = 203;
                            }
                            else if ((msglen & ConstManager.MAKELONG4('\u0008', '\0', '\0', '\0')) != 0)
                            {
                                // オフライン
                                TmpErrorInfo.errorCode = ErrorCode.Offline;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception during the write or reads is logged and returned as
                        // Failure; the finally blocks still release both mutexes.
                        eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintOnPrinter", ex.Message);
                        eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintOnPrinter", "\r\n" + ex.StackTrace);
                        TmpErrorInfo.errorCode = ErrorCode.Failure;
                        return (TmpErrorInfo);
                    }
                    finally
                    {
                        PortMonitor.ReadWrite.ReleaseMutex();
                    }
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintOnPrinter", ex.Message);
                    eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintOnPrinter", "\r\n" + ex.StackTrace);
                    TmpErrorInfo.errorCode = ErrorCode.Failure;
                    return (TmpErrorInfo);
                }
                finally
                {
                    // Runs on every path, including the returns inside the catch blocks, so the
                    // handle mutex is never left held.
                    mutex.ReleaseMutex();
                }
            }
            else
            {
                // 即捨てる
                mutex = new PriraVex.NamedMutex(false, "_" + PortRef.PortHandleId.ToString());
                // Same locking and flag handshake as the response branch, but only the write
                // happens; nothing is read back, so the result is the write result alone.
                mutex.WaitOne();
                try
                {
                    // 応答フラグ 
                    System.Threading.Monitor.Enter(portMonitor.GetResponseFlgLock);
                    portMonitor.GetResponseFlg = true;
                    System.Threading.Monitor.Exit(portMonitor.GetResponseFlgLock);

                    // 応答フラグがクリアされるまで待つ
                    while (true)
                    {
                        System.Threading.Monitor.Enter(portMonitor.GetResponseFlgLock);
                        if (portMonitor.GetResponseFlg == false)
                        {
                            System.Threading.Monitor.Exit(portMonitor.GetResponseFlgLock);
                            break;
                        }
                        System.Threading.Monitor.Exit(portMonitor.GetResponseFlgLock);
                        System.Threading.Thread.Sleep(10);
                    }

                    PortMonitor.ReadWrite.WaitOne();
                    try
                    {
                        // No status mapping here, so a failed write returns PMWritePort's own
                        // code.
                        TmpErrorInfo = portMonitor.PMWritePort(PortRef, PrintPtr, BuffPtr);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintOnPrinter", ex.Message);
                        eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintOnPrinter", "\r\n" + ex.StackTrace);
                        TmpErrorInfo.errorCode = ErrorCode.Failure;
                        return (TmpErrorInfo);
                    }
                    finally
                    {
                        PortMonitor.ReadWrite.ReleaseMutex();
                    }
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintOnPrinter", ex.Message);
                    eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintOnPrinter", "\r\n" + ex.StackTrace);
                    TmpErrorInfo.errorCode = ErrorCode.Failure;
                    return (TmpErrorInfo);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            return (TmpErrorInfo);
        }


        /// <summary>
        /// 設定ファイル読込
        /// </summary>
        protected virtual void ReadConfigurationProperties() {
            CheckCommon.PortType prtpt;
            string TmpData = String.Empty;
            UInt32 tmpui32;
            UInt16 tmpui16;
            string VersionWork = String.Empty;

            // DLL外部ファイル情報
            // COMポート情報
            //   デバイス名
            TmpData = GetConfigurationProperty("DeviceName");
            // Each setting is applied only when present (or, for numbers, only when it parses);
            // otherwise the current field value stays, so values set beforehand survive a missing
            // key.
            if (!String.IsNullOrEmpty(TmpData))
            {
                Properties.DeviceName = TmpData;
            }

            //   論理デバイス名
            TmpData = GetConfigurationProperty("PhysicalDeviceID");
            if (!String.IsNullOrEmpty(TmpData))
            {
                PhysicalDeviceID = TmpData;
            }

            //   ポート名
            TmpData = GetConfigurationProperty("Port");
            if (!String.IsNullOrEmpty(TmpData))
            {
                // The PortName read here decides, through PortCheck below, which port-specific
                // settings are read.
                PortName = TmpData;
            }

            //   送信完了タイムアウト
            TmpData = GetConfigurationProperty("WriteTimeout");
            // UInt32.TryParse rejects empty, negative and non-numeric text: "3000" sets 3000,
            // while "-1" leaves the timeout unchanged.
            if (UInt32.TryParse(TmpData, out tmpui32) == true)
            {
                PortWriteTimeout = tmpui32;
            }

            //   送信バッファ量
            TmpData = GetConfigurationProperty("WriteBuffer");
            if (UInt32.TryParse(TmpData, out tmpui32) == true)
            {
                WriteBufferSize = tmpui32;
            }

            //   状態変化応答タイムアウト
            TmpData = GetConfigurationProperty("StatusBackInterval");
            if (UInt32.TryParse(TmpData, out tmpui32) == true)
            {
                StatusBackInterval = tmpui32;
            }

            //   プリンタ機種SKIP設定
            TmpData = GetConfigurationProperty("SkipVendorCheck");
            if (!String.IsNullOrEmpty(TmpData))
            {
                // Only "1" turns the check skip on; any other non-empty text turns it off.
                if (TmpData.CompareTo("1") == 0)
                {
                    SkipVendorCheck = true;
                }
                else
                {
                    SkipVendorCheck = false;
                }
            }

            //   印刷応答チェックす
            TmpData = GetConfigurationProperty("CheckResponse");
            if (!String.IsNullOrEmpty(TmpData))
            {
                // Only "0" changes CheckResponse, turning it off; any other value leaves it as it
                // was, so this key can never turn it on.
                if (TmpData.CompareTo("0") == 0)
                {
                    CheckResponse = false;
                }
            }

            //   ポート種別チェック
            prtpt = checkCommon.PortCheck(PortName);
            // Serial keys are read only for COM ports and network keys only for NET ports; other
            // port types read neither set.
            if (prtpt == CheckCommon.PortType.COM) {
                //   ポートスピード
                TmpData = GetConfigurationProperty("BaudRate");
                // Baud rate, parity and handshake are stored as raw numbers and turned into DCB
                // fields only in SetPortTimeOuts.
                if (UInt32.TryParse(TmpData, out tmpui32) == true) {
                    PortBaudRate = tmpui32;
                }

                //   パリティ
                TmpData = GetConfigurationProperty("Parity");
                if (UInt32.TryParse(TmpData, out tmpui32) == true) {
                    PortParity = tmpui32;
                }

                //   ハードシェイク
                TmpData = GetConfigurationProperty("HandShake");
                if (UInt32.TryParse(TmpData, out tmpui32) == true) {
                    PortHandShake = tmpui32;
                }
                // ビット長
                PortBitLength = 8;
            } else if (prtpt == CheckCommon.PortType.NET) {
                //  IPアドレス情報
                TmpData = GetConfigurationProperty("IP_Addr");
                if (!String.IsNullOrEmpty(TmpData)) {
                    IPAddr = TmpData;
                }

                //  ポート番号
                TmpData = GetConfigurationProperty("PortNo");
                // UInt16 limits the port number to 0–65535; "70000" fails to parse and keeps the
                // old PortNo.
                if (UInt16.TryParse(TmpData, out tmpui16) == true) {
                    PortNo = tmpui16;
                }

                //   PING チェック
                TmpData = GetConfigurationProperty("PingCheck");
                if (!String.IsNullOrEmpty(TmpData)) {
                    if (TmpData.CompareTo("1") == 0) {
                        PingCheck = true;
                    } else {
                        PingCheck = false;
                    }
                }
            }

            // DLLバージョン
            System.Diagnostics.FileVersionInfo Info = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // The version comes from the file version of the running assembly, not from
            // configuration.
            VersionWork = Info.FileVersion;
            int b_index = Properties.ServiceObjectDescription.Length;
            int e_index = Properties.ServiceObjectDescription.LastIndexOf("ver ");
            // b_index - (b_index - e_index) + 4 reduces to e_index + 4: for "Printer ver 1.0",
            // e_index is 8, so the first 12 characters "Printer ver " are kept and the file
            // version is appended; without "ver ", e_index is -1 and only the first 3 characters
            // are kept.
            Properties.ServiceObjectDescription = Properties.ServiceObjectDescription.Substring(0, b_index - (b_index - e_index) + 4) + VersionWork;

            // Needs four dot-separated numeric parts; fewer parts throw IndexOutOfRangeException
            // and a non-numeric part throws FormatException.
            string[] str2 = VersionWork.Split('.');
            Properties.ServiceObjectVersion = new Version(Int32.Parse(str2[0]), Int32.Parse(str2[1]), Int32.Parse(str2[2]), Int32.Parse(str2[3]));
        }

        /// <summary>
        /// (BI)ビットマップデータを１行分印刷処理する前に前処理を行いデータの回転をする処理
        /// </summary>
        /// <param name="bits">回転するビットマップデータ</param>
        /// <param name="x">回転するビットマップデータの列サイズ</param>
        /// <param name="y">回転するビットマップデータの行サイズ</param>
        /// <param name="bmSize">送信データサイズ格納domein</param>
        /// <returns>回転したビットマップデータ</returns>
        protected byte[] RotateBufferInBitSlice(byte[] bits, ref int x, ref int y, ref uint bmSize)
        {
            byte[] rbuff = null;
            int i, j, k, m, l;
            int screenSizeX = x;
            int screenSizeY = y;
            byte scanBit = 0x80;
            // Source rows are padded to a multiple of 32 bits (xBytes), and yBytes pads the column
            // height the same way: y=50 gives ((50+31)/32)*4 = 8 bytes.
            uint yBytes = (uint)(((y + 31) / 32) * 4);
            uint xBytes = (uint)(((x + 31) / 32) * 4);
            byte s = 0;
            byte work = 0;
            int workptr = 0;

            // Null input returns null and leaves bmSize, x and y as they were.
            if (bits == null)
            {
                return (null);
            }

            // One slice of yBytes per source column: x=10, y=50 gives 8*10 = 80 bytes.
            bmSize = yBytes * (uint)screenSizeX;
            rbuff = new byte[bmSize];

            m = i = 0;
            // i walks the source columns; m is the source byte holding column i and scanBit is its
            // bit, highest bit first.
            while (i < screenSizeX)
            {
                l = 0;
                // Each output byte collects 8 consecutive source rows l, with the topmost in bit
                // 7.
                for (j = 0; j < yBytes; j++)
                {
                    s = 0;
                    for (k = 7; 0 <= k; k--)
                    {
                        workptr = (int)(xBytes * l + m);
                        // Rows at or past screenSizeY are only padding; they are not read and
                        // leave zero bits.
                        if (l < screenSizeY)
                        {
                            if ((bits[workptr] & scanBit) == 0)
                            {
                                work = 0;
                            }
                            else
                            {
                                work = 1;
                            }
                            work <<= k;
                            s |= work;
                        }
                        l++;
                    }
                    // Column i's slice starts at offset yBytes*i, so slices lie one after another
                    // in column order.
                    rbuff[((yBytes * i) + j)] = s;
                }

                // After 0x01, dividing by 2 gives 0, so scanBit goes back to 0x80 and m moves on;
                // column 8 therefore reads byte 1, bit 0x80.
                scanBit /= 2;
                if (scanBit < 1)
                {
                    scanBit = 0x80;
                    m++;
                }
                i++;
            }

            // x and y come back unchanged; bmSize is the only new size returned.
            x = screenSizeX;
            y = screenSizeY;
            return (rbuff);
        }

        /// <summary>
        /// デバイスステータスの状態反映処理関数
        /// </summary>
        /// <param name="statusCode">状態値</param>
        protected bool SetDeviceStatusPowerState(PowerState statusCode)
        {
            // データ破棄ならす．
            if (DeviceEnabled == false)
            {
                return (false);
            }

            // With power notification on and no change in state, the current state is queued again
            // as a StatusUpdateEvent; otherwise the new state is stored in both Properties and
            // InnerPowerState, and this method queues nothing itself.
            if ((base.PowerNotify == PowerNotification.Enabled) && (this.Properties.PowerState == statusCode))
            {
                QueueEvent(new StatusUpdateEventArgs((int)Properties.PowerState));
            }
            else
            {
                Properties.PowerState = statusCode;
                InnerPowerState = statusCode;
            }
            return (true);
        }

        /// <summary>
        /// デバイスステータスの状態反映処理関数関数
        /// </summary>
        /// <param name="statusCode">状態値</param>
        protected bool SetDeviceStatusPrinterStatus(int statusCode)
        {
            // データ破棄ならす．
            if (DeviceEnabled == false)
            {
                return (false);
            }

            // Codes other than 24, 25, 26, 11 and 12 change nothing but still return true.
            switch (statusCode)
            {
                // 用紙エンド
                case 24:
                    // Paper end sets RecEmpty and leaves RecNearEnd as it was.
                    Properties.RecEmpty = true;
                    break;
                // 用紙ニアエンド
                case 25:
                    Properties.RecEmpty = false;
                    Properties.RecNearEnd = true;
                    break;
                // 用紙有り
                case 26:
                    // The flags are cleared only when one is set; when both are already clear,
                    // StatusUpdateEvent 26 is queued directly instead.
                    if ((this.Properties.RecEmpty == true) || (this.Properties.RecNearEnd == true))
                    {
                        // 用紙ニアまたは用紙エラー状態が変わる場合
                        Properties.RecNearEnd = false;
                        Properties.RecEmpty = false;
                    }
                    else
                    {
                        QueueEvent(new StatusUpdateEventArgs(26));
                    }
                    break;
                // Cover Open
                case 11:
                    Properties.CoverOpen = true;
                    break;
                // Cover Close
                case 12:
                    // Clears CoverOpen only if it was set; otherwise StatusUpdateEvent 12 is
                    // queued directly.
                    if (this.Properties.CoverOpen == true)
                    {
                        Properties.CoverOpen = false;
                    }
                    else
                    {
                        QueueEvent(new StatusUpdateEventArgs(12));
                    }
                    break;
            }
            return (true);
        }

        /// <summary>
        /// オートカッタエラー時の設定保持
        /// </summary>
        /// <param name="printerErrorLevel"></param>
        protected bool SetAutoCutterError(PrinterErrorLevel printerErrorLevel)
        {
            // データ破棄ならす．
            if (DeviceEnabled == false)
            {
                return (false);
            }

            // Only Fatal moves the control to Error with the receipt station; any other level
            // restores Idle with no error station, and the level is recorded in both cases.
            if (printerErrorLevel == PrinterErrorLevel.Fatal)
            {
                Properties.State = ControlState.Error;
                Properties.ErrorStation = PrinterStation.Receipt;
                Properties.ErrorLevel = printerErrorLevel;
            }
            else
            {
                Properties.State = ControlState.Idle;
                Properties.ErrorStation = PrinterStation.None;
                Properties.ErrorLevel = printerErrorLevel;
            }
            return (true);
        }

        /// <summary>
        /// ポートのタイム値設定
        /// </summary>
        protected ErrorInfo SetPortTimeOuts()
        {
            ErrorInfo TmpErrorInfo = new ErrorInfo();
            CheckCommon.PortType dllpt = CheckCommon.PortType.ILLEGAL;
            PortServiceRemote.DCB pDCB;
            pDCB = default(PortServiceRemote.DCB);

            // ポート名情報エラー
            if (String.IsNullOrEmpty(PortName))
            {
                // An empty port name fails before the port is touched.
                TmpErrorInfo.errorCode = ErrorCode.Failure;
                return (TmpErrorInfo);
            }

            dllpt = checkCommon.PortCheck(PortName);

            // The read-total constant comes from StatusBackInterval and is kept in the field, so
            // the NET branch below uses it as well.
            RTotalTimeoutConstant = StatusBackInterval;
            if ((dllpt == CheckCommon.PortType.LPT) || (dllpt == CheckCommon.PortType.PnPUSB) || (dllpt == CheckCommon.PortType.NoPnPUSB)) {
                // A Failure from setting timeouts is reported as Timeout; any other code goes back
                // to the caller unchanged.
                TmpErrorInfo = portMonitor.PMSetPortTimeOuts(PortRef, RIntervalTimeout, RTotalTimeoutMultiplier, RTotalTimeoutConstant, WTotalTimeoutMultiplier, WTotalTimeoutConstant);
                if (TmpErrorInfo.errorCode == ErrorCode.Failure) {
                    TmpErrorInfo.errorCode = ErrorCode.Timeout;
                    return TmpErrorInfo;
                }
            } else if (dllpt == CheckCommon.PortType.COM) {
                // The current DCB is read first, so only the fields set below change.
                portMonitor.PMGetPortProperties(PortRef, ref pDCB);
                pDCB.BaudRate = PortBaudRate;
                pDCB.ByteSize = (byte)PortBitLength;
                pDCB.Parity = (byte)PortParity;
                pDCB.StopBits = 0;
                // Bit 0 is always set; bit 1 follows parity, set when PortParity is nonzero and
                // cleared when it is 0.
                pDCB.flags = pDCB.flags | 0x00000001;
                if (PortParity != 0) {
                    pDCB.flags = pDCB.flags | 0x00000002;
                } else {
                    pDCB.flags = pDCB.flags & 0xfffffffd;
                }

                // h/w
                if (PortHandShake == 0) {
                    // Handshake 0 sets bit 3; any nonzero handshake clears it.
                    pDCB.flags = pDCB.flags | 0x00000008;
                } else {
                    pDCB.flags = pDCB.flags & 0xfffffff7;
                }
                // Clears bits 4–5 and writes 1 into that two-bit field; the next two lines clear
                // bits 6 and 7.
                pDCB.flags = (pDCB.flags & 0xffffffcf) | 0x00000010;
                pDCB.flags = pDCB.flags & 0xffffffbf;
                pDCB.flags = pDCB.flags & 0xffffff7f;
                // A nonzero handshake sets bits 8 and 9 (this line and the block below it); 0
                // clears both.
                if (PortHandShake != 0) {
                    pDCB.flags = pDCB.flags | 0x00000100;
                } else {
                    pDCB.flags = pDCB.flags & 0xfffffeff;
                }

                if (PortHandShake != 0) {
                    pDCB.flags = pDCB.flags | 0x00000200;
                } else {
                    pDCB.flags = pDCB.flags & 0xfffffdff;
                }
                // Clears bit 11, then sets bit 14, before the DCB is written back.
                pDCB.flags = pDCB.flags & 0xfffff7ff;
                pDCB.flags = pDCB.flags | 0x00004000;
                portMonitor.PMSetPortProperties(PortRef, pDCB);

                // Timeouts are applied after the serial properties have been written.
                TmpErrorInfo = portMonitor.PMSetPortTimeOuts(PortRef, RIntervalTimeout, RTotalTimeoutMultiplier, RTotalTimeoutConstant, WTotalTimeoutMultiplier, WTotalTimeoutConstant);
                if (TmpErrorInfo.errorCode == ErrorCode.Failure) {
                    TmpErrorInfo.errorCode = ErrorCode.Timeout;
                    return TmpErrorInfo;
                }
            } else if (dllpt == CheckCommon.PortType.NET) {
                uint w;
                // ビジー対策
                if (RTotalTimeoutConstant < 100) {
                    // The socket read timeout has a floor of 100 ms: StatusBackInterval 50 gives
                    // 100, while 300 stays 300.
                    w = 100;
                } else {
                    w = RTotalTimeoutConstant;
                }
                TmpErrorInfo = portMonitor.PMSetSocketTO(PortRef, WTotalTimeoutConstant, w);
                // Port types other than LPT, the two USB kinds, COM and NET are not configured,
                // and the fresh ErrorInfo is returned.
                if (TmpErrorInfo.errorCode != ErrorCode.Success) {
                    return TmpErrorInfo;
                }
            }
            return (TmpErrorInfo);
        }

        /// <summary>
        /// 送信バッファ量等の設定を行う
        /// </summary>
        protected ErrorInfo SetPortOther()
        {
            ErrorInfo TmpErrorInfo = new ErrorInfo();

            // WriteBufferSize comes from the WriteBuffer key; the result is returned whether or
            // not it is Success.
            TmpErrorInfo = portMonitor.PMSetPortOther(PortRef, WriteBufferSize, SendBufferClearAtError);
            if (TmpErrorInfo.errorCode != ErrorCode.Success)
            {
                return (TmpErrorInfo);
            }

            return (TmpErrorInfo);
        }

        // POSPrinterBase
        /// <summary>
        /// バーコード印刷処理（未対応のため何もしない）
        /// </summary>
        /// <param name="station"></param>
        /// <param name="data"></param>
        /// <param name="symbology"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="alignment"></param>
        /// <param name="textPosition"></param>
        /// <param name="state"></param>
        /// <returns>PrintResults</returns>
        protected override PrintResults PrintBarCodeImpl(PrinterStation station, string data,
            BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition, PrinterState state) {
            // Returns a default PrintResults and sends nothing.
            PrintResults Result = new PrintResults();
            return Result;
        }

        /// <summary>
        /// ビットマップファイル印刷処理（未対応のため何もしない）
        /// </summary>
        /// <param name="station"></param>
        /// <param name="fileName"></param>
        /// <param name="width"></param>
        /// <param name="alignment"></param>
        /// <param name="state"></param>
        /// <returns>PrintResults</returns>
        protected override PrintResults PrintBitmapImpl(PrinterStation station, string fileName,
            int width, int alignment, PrinterState state) {
            // Returns a default PrintResults and sends nothing.
            PrintResults Result = new PrintResults();
            return Result;
        }

        /// <summary>
        /// メモリビットマップ印刷処理（未対応のため何もしない）
        /// </summary>
        /// <param name="station"></param>
        /// <param name="bitmap"></param>
        /// <param name="width"></param>
        /// <param name="alignment"></param>
        /// <param name="state"></param>
        /// <returns>PrintResults</returns>
        protected override PrintResults PrintMemoryBitmapImpl(PrinterStation station, Bitmap bitmap, int width, int alignment, PrinterState state) {
            // Returns a default PrintResults and sends nothing.
            PrintResults Result = new PrintResults();
            return Result;
        }

        /// <summary>
        /// 即時印刷処理
        /// </summary>
        /// <param name="station"></param>
        /// <param name="data"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        protected override PrintResults PrintImmediateImpl(PrinterStation station, string data,
            PrinterState state) {
            PrintResults Result = new PrintResults();

            ErrorInfo TmpErrorInfo = new ErrorInfo();

            // EncodingCodePage selects the code page used to turn the text into bytes; only
            // GetBytes is inside the try that maps failures to Illegal.
            Encoding dataSet = Encoding.GetEncoding(EncodingCodePage);

            byte[] tempdata = null;

            byte[] printdata = null;
            uint strlen = 0;
            uint qrcodeWidthListRemoveCnt = 0;

            try
            {
                tempdata = dataSet.GetBytes(data);
            }
            catch (Exception ex)
            {
                eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintImmediateImpl", ex.Message);
                eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintImmediateImpl", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PrintImmediateImpl", String.Concat(new object[] { "ErrorCode:", System.Enum.GetName(typeof(ErrorCode), ErrorCode.Illegal), "(", (int)ErrorCode.Illegal, "),Extended:", 0.ToString() }));
                Result.ErrorCode = ErrorCode.Illegal;
                return Result;
            }

            PrinterStateInfo DocPrinterState = new PrinterStateInfo(state);
            // Passes GetQRCodeWidth.Get where PrintNormalImpl passes GetAndDelete, and this method
            // never reads the removal count afterwards.
            TmpErrorInfo = DoValidateData(station, tempdata, ref printdata, ref strlen, false, (UInt32)tempdata.Length, DocPrinterState, false, POSPrinterCommon.GetQRCodeWidth.Get, ref qrcodeWidthListRemoveCnt);
            // Nothing is sent when validation fails or produces no data.
            if ((TmpErrorInfo.errorCode == ErrorCode.Success) && (null != printdata) && (0 < strlen))
            {
                // Sends through the same DoPrinting call, with the same flags, as normal printing.
                TmpErrorInfo = DoPrinting(station, printdata, strlen, true, true);
            }

            // Result codes are copied only on failure; on success the default PrintResults is
            // returned.
            if (TmpErrorInfo.errorCode != ErrorCode.Success)
            {
                Result.ErrorCode = TmpErrorInfo.errorCode;
                Result.ErrorCodeExtended = TmpErrorInfo.errorExtendedCode;
            }
            eventLog.Logput(TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PrintImmediateImpl", String.Concat(new object[] { "ErrorCode:", System.Enum.GetName(typeof(ErrorCode), Result.ErrorCode), "(", (int)Result.ErrorCode, "),Extended:", Result.ErrorCodeExtended.ToString() }));
            return Result;
        }

        /// <summary>
        /// 通常印刷処理
        /// </summary>
        /// <param name="station"></param>
        /// <param name="state"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override PrintResults PrintNormalImpl(PrinterStation station, PrinterState state, string data) {
            PrintResults Result = new PrintResults();
            // 各エラー判定フラグ
            ErrorInfo TmpErrorInfo = new ErrorInfo();
            byte[] normaldata = null;
            UInt32 normaldatasize = 0;
            UInt32 qrcodeWidthListRemoveCnt = 0;

            // QRCodeWidthListLock is held for the whole method and released in finally, so taking
            // widths while building commands and removing them happen under one lock.
            QRCodeWidthListLock.WaitOne();
            try {

                //プリンター状態を確認＆現状を取得する
                TmpErrorInfo = PrinterStatus(station);
                // The printer status is checked before any command is built; a failure returns
                // without sending anything.
                if (TmpErrorInfo.errorCode != ErrorCode.Success) {
                    Result.ErrorCode = TmpErrorInfo.errorCode;
                    Result.ErrorCodeExtended = TmpErrorInfo.errorExtendedCode;

                    // デバイス異常を返却か、連続印刷続行ISEを返却か...
                    if ((TmpErrorInfo.errorExtendedCode >= 201) && (TmpErrorInfo.errorExtendedCode <= 216)) {
                        // Extended codes 201–216, such as 201 and 203 from PrintOnPrinter, are
                        // reported as Recoverable with the extended code kept; any other failure
                        // becomes Fatal with the extended code reset to 0.
                        Result.ErrorString = "See ErrorCodeExtended";
                        Result.ErrorLevel = PrinterErrorLevel.Recoverable;
                    } else {
                        Result.ErrorCodeExtended = 0;
                        Result.ErrorString = "";
                        Result.ErrorLevel = PrinterErrorLevel.Fatal;
                    }
                    return Result;
                }

                PrinterStateInfo DocPrinterState = new PrinterStateInfo(state);
                // GetAndDelete tells GetPrintNormalCommand to take widths from the list.
                // qrcodeWidthListRemoveCnt counts them for removal in finally.
                TmpErrorInfo = GetPrintNormalCommand(station, data, ref normaldata, ref normaldatasize, DocPrinterState, false, POSPrinterCommon.GetQRCodeWidth.GetAndDelete, ref qrcodeWidthListRemoveCnt);
                if (TmpErrorInfo.errorCode == ErrorCode.Success) {
                    if (null != normaldata && 0 < normaldatasize) {
                        TmpErrorInfo = DoPrinting(station, normaldata, normaldatasize, true, true);
                    }
                }

                //同期実行時
                if (!Properties.AsyncMode) {
                    // In synchronous mode every call waits 10 ms after sending, whether or not it
                    // succeeded.
                    this.eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintNormalImpl", "Sleep(10)");
                    System.Threading.Thread.Sleep(10);
                }

                //送信できていない場合
                if (TmpErrorInfo.errorCode != ErrorCode.Success) {
                    // A send failure uses the same Recoverable or Fatal split as the status check
                    // above.
                    this.eventLog.Logput(TraceLogLevel.Warning, "DALRATIX.dll", ClassName, "PrintNormalImpl", String.Concat(new object[] { "ErrorCode:", System.Enum.GetName(typeof(ErrorCode), TmpErrorInfo.errorCode), ", ErrorCodeExtended:", TmpErrorInfo.errorExtendedCode }));
                    Result.ErrorCode = TmpErrorInfo.errorCode;
                    Result.ErrorCodeExtended = TmpErrorInfo.errorExtendedCode;

                    // デバイス異常を返却か、連続印刷続行ISEを返却か...
                    if ((TmpErrorInfo.errorExtendedCode >= 201) && (TmpErrorInfo.errorExtendedCode <= 216)) {
                        Result.ErrorString = "See ErrorCodeExtended";
                        Result.ErrorLevel = PrinterErrorLevel.Recoverable;
                    } else {
                        Result.ErrorCodeExtended = 0;
                        Result.ErrorString = "";
                        Result.ErrorLevel = PrinterErrorLevel.Fatal;
                    }
                    // In asynchronous mode a failure sets CancelOnError.
                    if (Properties.AsyncMode) {
                        // 非同期印刷時はエラーで印刷をキャンセルする
                        CancelOnError = true;
                    }
                }
            } catch (PosControlException exResult) {
                eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintNormalImpl", exResult.Message);
                eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintNormalImpl", "\r\n" + exResult.StackTrace);
                eventLog.Logput(TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PrintNormalImpl", String.Concat(new object[] { "ErrorCode:", System.Enum.GetName(typeof(ErrorCode), exResult.ErrorCode), "(", (int)exResult.ErrorCode, "),Extended:", exResult.ErrorCodeExtended.ToString() }));
                // Control exceptions are logged and thrown again as they are; any other exception
                // becomes Illegal.
                throw exResult;
            } catch (Exception ex) {
                eventLog.Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "PrintNormalImpl", ex.Message);
                eventLog.Logput(TraceLogLevel.Stacktrace, "DALRATIX.dll", ClassName, "PrintNormalImpl", "\r\n" + ex.StackTrace);
                eventLog.Logput(TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PrintNormalImpl", "ErrorCode:Illegal(106),Extended:0");
                throw new PosControlException("", ErrorCode.Illegal);
            } finally {

                // Widths are removed from the front of the list only on success or when the
                // control is Idle; a count of 2 drops the first two entries.
                if ((Result.ErrorCode == ErrorCode.Success) || (this.Properties.State == ControlState.Idle)) {
                    for (int i = 0; i < qrcodeWidthListRemoveCnt; i++) {
                        QRCodeWidthList.RemoveAt(0);
                    }
                }
                QRCodeWidthListLock.ReleaseMutex();
            }
            // Logs the final code; this point is reached only when no exception was thrown.
            eventLog.Logput(TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PrintNormalImpl", String.Concat(new object[] { "ErrorCode:", System.Enum.GetName(typeof(ErrorCode), Result.ErrorCode), "(", (int)Result.ErrorCode, "),Extended:", Result.ErrorCodeExtended.ToString() }));
            return Result;
        }

        /// <summary>
        /// 回転印刷処理（トランザクション印刷と同じ処理で印刷する）
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        protected override PrintResults RotatePrintImpl(RotatePrintCollection collection) {
            // Wraps the request in a one-operation collection for the same station and lets
            // TransactionPrintImpl print it.
            PrintOperationCollection operations = new PrintOperationCollection(collection.Station);
            operations.Add(new RotatePrintOperation(collection));
            return TransactionPrintImpl(operations);
        }

        /// <summary>
        /// ビットマップ登録処理（ESC|#B で印刷するビットマップを保持する）
        /// </summary>
        /// <param name="bitmapNumber"></param>
        /// <param name="station"></param>
        /// <param name="fileName"></param>
        /// <param name="width"></param>
        /// <param name="alignment"></param>
        protected override void SetBitmapImpl(int bitmapNumber, PrinterStation station, string fileName,
            int width, int alignment) {
            // Only stores the bitmap for later ESC|#B use; nothing is sent to the printer here.
            StoreSetBitmap(bitmapNumber, station, fileName, width, alignment);
        }

        /// <summary>
        /// ページモード印刷処理（トランザクション印刷と同じ処理で印刷する）
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        protected override PrintResults PageModePrintImpl(PageModePrintCollection collection) {
            // Same wrapping as RotatePrintImpl: one page-mode operation printed through
            // TransactionPrintImpl.
            PrintOperationCollection operations = new PrintOperationCollection(collection.Station);
            operations.Add(new PageModePrintOperation(collection));
            return TransactionPrintImpl(operations);
        }
    }
}
